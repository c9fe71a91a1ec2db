/*
 * Stops the script named by "script" in the scene the action was initialized with, on each
 * activation.
 */
using UnityEngine;

public class Action_HaltScript : GCAction 
{
	private string scriptID;
	public Action_HaltScript ()
	{
	}
	
	public override void initialize (Scene scene, GCXmlNode node)
	{
		base.initialize (scene, node);
		this.scriptID = node.getAttribute("script");
	}
	
	public override void activate ()
	{
		base.activate ();
		this.scene.haltScript(this.scriptID);
	}
}
