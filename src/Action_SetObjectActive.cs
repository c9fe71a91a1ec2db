/*
 * Finds a GameObject by the target name on activation and sets its active state through
 * NGUITools.SetActive. The state comes from the sprite attribute and defaults to true, and a
 * missing object is skipped.
 */
using UnityEngine;

public class Action_SetObjectActive : GCAction 
{
	private string targetName;
	private bool targetState = true;
	
	public override void initialize(Scene scene, GCXmlNode node) 
	{
		base.initialize(scene, node);
		this.targetName = node.getAttribute("target");
		targetState = GCTools.stringToBool(node.getAttribute("sprite"), true);
	}
	
	public override void activate() 
	{
		base.activate();
		GameObject target = GameObject.Find(targetName);

		if (target != null)
		{
			NGUITools.SetActive(target, targetState);
		}
	}
}
