/*
 * Turns off ActiveEnabled on the scene child named by "activator" and does the same on quiet
 * activation, so the child ends disabled whichever activation path runs.
 */
using UnityEngine;

public class Action_DisableActivator : GCAction 
{
	private string activatorID = string.Empty;
	
	public Action_DisableActivator ()
	{
	}
	
	public override void initialize(Scene scene, GCXmlNode node)
	{
		base.initialize (scene, node);
		this.activatorID = node.getAttribute("activator");
	}
	
	public override void activate ()
	{
		base.activate ();
		
		this.scene.getChild(this.activatorID).ActiveEnabled = false;
	}
	
	public override void activateQuiet()
	{
		base.activateQuiet ();
		
		this.scene.getChild(this.activatorID).ActiveEnabled = false;
	}
}
