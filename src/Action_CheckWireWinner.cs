/*
 * Finds the widget at path "widget" in its scene and asks it to check for a winner; the widget
 * must be an A2B_Workspace for the cast to succeed.
 */
using UnityEngine;

public class Action_CheckWireWinner : GCAction
{
	private string widgetID = string.Empty;
	
	public Action_CheckWireWinner ()
	{
	}
	
	public override void activate ()
	{
		A2B_Workspace workspace = (A2B_Workspace)this.scene.getWidgetByPath(this.widgetID);
		workspace.checkWinner();
	}
	
	public override void initialize (Scene scene, GCXmlNode node)
	{
		base.initialize (scene, node);
		this.widgetID = node.getAttribute("widget");
	}
}
