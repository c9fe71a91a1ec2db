/*
 * Activates through a OneShot trigger from localUpdate, but only once any running scene transition
 * has moved past TX_POST_FADE_OUT.
 */
using UnityEngine;

//------------------------------------------------------------------------------
public class Activator_SceneEntry : Activator
//------------------------------------------------------------------------------
{
	private OneShot entryActivation = new OneShot();

    //------------------------------------------------------------------------------
    public override void initFromXmlNode(GCXmlNode node)
    //------------------------------------------------------------------------------
	{
		base.initFromXmlNode(node);
	}
	
	//------------------------------------------------------------------------------
	public override void localUpdate(float deltaTime)
	//------------------------------------------------------------------------------
	{
		// The <= test relies on the declaration order of SceneTransition.Mode: every mode up to
		// and including TX_POST_FADE_OUT blocks, and having no transition lets the trigger run.
		if (Game.current.sceneTransition != null && Game.current.sceneTransition.CurrentMode <= SceneTransition.Mode.TX_POST_FADE_OUT)
		{ // Don't trigger while the scene transition has not yet passed the post fade out
			return;
		}
		if (entryActivation.trigger())
		{
			activate();
		}
	}
}
