/*
 * Turns on ActiveEnabled on one scene widget path, or on each path in a comma-separated "target"
 * list; paths that resolve to nothing are logged and skipped.
 */
using UnityEngine;

public class Action_EnableTarget : GCAction 
{
	private string targetID;
	
	public Action_EnableTarget ()
	{
	}
	
	public override void initialize(Scene scene, GCXmlNode node)
	{
		base.initialize (scene, node);
		this.targetID = node.getAttribute("target");
	}
	
	public override void activate ()
	{
		base.activate ();
		
        // With "a,b", a and b are enabled in turn, and a missing a does not stop b; a value
        // without a comma is used whole.
        if (this.targetID.Contains(","))  // item imports multiple widgets
        {
            foreach (string itemID in GCTools.csvToStringList(this.targetID))
            {
                this.attemptToSetEnabled(itemID);
            }
        }
        else
        {
            this.attemptToSetEnabled(this.targetID);
        }
	}
	
	private void attemptToSetEnabled(string itemToEnable)
	{
        // The path is resolved twice, once to test it and once to set the flag.
        if (this.scene.getWidgetByPath(itemToEnable) == null)
        {
            Debug.LogError("Couldn't find target '" + itemToEnable + "'");
        }
        else
        {
            this.scene.getWidgetByPath(itemToEnable).ActiveEnabled = true;
        }
	}
}
