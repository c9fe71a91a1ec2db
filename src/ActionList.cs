/*
 * Builds an ordered list of actions from the node's "action" children and passes each lifecycle
 * call (activate, activateQuiet, postInit) on to every entry in list order.
 */
using System.Collections.Generic;

// This is a collection of Actions
public class ActionList : List<GCAction>
{
	public ActionList(GCXmlNode node, Scene scene)
	{
		foreach(GCXmlNode child in node.getChildren("action"))
		{
			GCAction action = GCAction.instantiate(scene, child);
			this.Add(action);
		}	
	}
	
	public void activate()
	{
		foreach(GCAction action in this)
		{
			action.activate();
		}
	}
	
	public void activateQuiet()
	{
		foreach(GCAction action in this)
		{
			action.activateQuiet();
		}
	}
	
	public void postInit()
	{
		foreach(GCAction action in this)
		{
			action.postInit();
		}
	}
}
