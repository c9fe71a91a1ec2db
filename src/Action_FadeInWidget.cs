/*
 * Splits "widget" into a list at initialize and, on activation, fades in each listed widget in
 * order; each must be a FadingWidget for the cast to succeed.
 */
using UnityEngine;
using System.Collections.Generic;

public class Action_FadeInWidget : GCAction 
{
    private List<string> widgetID = new List<string>();

    public Action_FadeInWidget()
    {
    }

    public override void activate()
    {
		foreach(string id in widgetID)
		{
			FadingWidget widget = (FadingWidget)this.scene.getWidgetByPath(id);
			widget.fadeIn();
		}
    }
	
    public override void initialize(Scene scene, GCXmlNode node)
    {
		base.initialize(scene, node);
		this.widgetID = GCTools.csvToStringList(node.getAttribute("widget"));
    }
}
