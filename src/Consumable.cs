/*
 * Each click while enabled and visible plays the script, activates the action list and starts the
 * fade, then turns ActiveEnabled off so later clicks return false.
 */
using UnityEngine;

/// <summary>
/// A clickable widget that runs its script and actions once, then fades out.
/// </summary>
public class Consumable : FadingWidget
{
    private string scriptID;
    private ActionList actionList;
    
    public Consumable()
        : base()
    {
    }

    public override void initFromXmlNode(GCXmlNode node)
    {
        isClickable = true;
        base.initFromXmlNode(node);

        scriptID = node.getAttribute("script");
		// The action list is built from the same XML node as the widget itself.
		actionList = new ActionList( node, scene );
    }

    public override void postInit()
    {
        base.postInit();
    }

    public override bool mouseDown(Point2D mouseLoc)
    {
        if (ActiveEnabled && visible)
        {
			scene.playScript(scriptID);                    
			actionList.activate();
			fadeOut();
			ActiveEnabled = false;
			return true;
        }
		return false;
    }
}
