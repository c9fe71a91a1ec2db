using UnityEngine;

/**
 * Use this action to display a debug output message when activated
 */ 
public class Action_Debug : GCAction
{
    /// <summary>
    /// Read from the "msg" attribute.
    /// </summary>
    private string message;

    public Action_Debug()
    {
    }

    public override void activate()
    {
		Debug.Log(this.message);
    }

    public override void initialize(Scene scene, GCXmlNode node)
    {
		base.initialize(scene, node);
		this.message = node.getAttribute("msg");
    }
}
