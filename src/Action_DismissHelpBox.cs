using UnityEngine;

/**
 * Use this action to dismiss the currently-open help box, if it should exist.
 */ 
public class Action_DismissHelpBox : GCAction
{
    /// <summary>
    /// Resolved when the action object is built.
    /// </summary>
    private Service_HelpBox helpSvc = Service.get<Service_HelpBox>();

    public Action_DismissHelpBox()
    {
    }

    public override void activate()
    {
    	// Dismisses whatever help box is open.
    	this.helpSvc.dismissHelpBox();
    }
}
