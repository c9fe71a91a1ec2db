/*
 * Base for sub-scenes: show and hide change state only when isActive actually changes and return
 * whether they did, switching ActiveEnabled and the children's active state together. While
 * hidden, localUpdate skips the base update, and the lock flag is cleared on every hide.
 */
using UnityEngine;

public class SubSceneBase : GhostGameWidget
{
	public bool isActive;
	public bool isLocked;

	public VoidEvent onClose;

	public override void initFromXmlNode (GCXmlNode node)
	{
		// Set before the base initialisation runs.
		isClickable = true;
		base.initFromXmlNode (node);
	}

	public override void postInit()
	{
		base.postInit();

		ActiveEnabled = false;
        Game.current.currentScene.onSceneChangeRequest += SubSceneDestroyOnSceneChange;
        NGUITools.SetActiveChildren(gameObject, false);
    }

    private void SubSceneDestroyOnSceneChange(SceneTransitionData data)
    {
        // Only unsubscribes itself, so this handler runs once, on the first scene change request
        // after postInit.
        Game.current.currentScene.onSceneChangeRequest -= SubSceneDestroyOnSceneChange;
    }

	public override void localUpdate (float deltaTime)
	{
		if(isActive)
		{
			base.localUpdate(deltaTime);
		}
	}

	public virtual bool show(bool locked)
	{
		if(isActive == false)
		{
			isLocked = locked;
			isActive = true;
			ActiveEnabled = true;
			NGUITools.SetActiveChildren(gameObject, true);
			return true;
		}
		return false; 
	}
	
	public virtual void setLocked(bool locked)
	{
		isLocked = locked;
	}
	
	public virtual bool hide()
	{
		if(isActive)
		{
			isActive = false;
			isLocked = false;
			ActiveEnabled = false;
            NGUITools.SetActiveChildren(gameObject, false);
            return true;
		}
		return false; 
	}
}
