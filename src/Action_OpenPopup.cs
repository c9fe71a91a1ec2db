/*
 * Makes the widget at path "widget" visible, resolving the path again on every activation and
 * keeping the result; quiet activation does exactly the same as a normal one.
 */
using UnityEngine;

internal class Action_OpenPopup : GCAction
{
	private string widgetID = string.Empty;
	private Widget popupWidget;
	
    public Action_OpenPopup()
    {
    }
	
    public override void activate()
    {
		this.popupWidget = this.scene.getWidgetByPath(widgetID);
		this.popupWidget.visible = true;
    }
	
	public override void activateQuiet ()
	{
		this.activate();
	}
	
	public override void postInit ()
	{
		base.postInit ();
	}
	
	public override void initialize (Scene scene, GCXmlNode node)
	{
		base.initialize (scene, node);
		this.widgetID = node.getAttribute("widget");
	}
}
