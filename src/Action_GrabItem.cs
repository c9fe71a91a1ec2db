/*
 * Starts the grab of the HiddenItem at path "widget"; if the path resolves to null the action does
 * nothing, while a widget of another type fails the cast.
 */
using UnityEngine;

public class Action_GrabItem : GCAction 
{
	private string widgetID = string.Empty;
    public Action_GrabItem()
    {
    }
	
    public override void activate()
    {
		HiddenItem item = (HiddenItem)this.scene.getWidgetByPath(this.widgetID);
		
		if(item != null)
		{
			item.startGrab();
		}
	}
	
	public override void initialize (Scene scene, GCXmlNode node)
	{
		base.initialize (scene, node);
		
		this.widgetID = node.getAttribute("widget");
	}
}
