/*
 * Follows the same flow as the target-enabling action but reads the "widget" attribute and casts
 * each found widget to GhostGameWidget before setting ActiveEnabled, so a widget of another type
 * throws InvalidCastException.
 */
using System;
using UnityEngine;

public class Action_EnableWidget : GCAction
{
    private string widgetID;

    public Action_EnableWidget()
    {
    }

    public override void initialize(Scene scene, GCXmlNode node)
    {
        base.initialize(scene, node);
        this.widgetID = node.getAttribute("widget");
    }

    public override void activate()
    {
        base.activate();

        // With "a,b", a and b are handled separately; a missing name is logged without stopping
        // the other.
        if (this.widgetID.Contains(","))  // item imports multiple widgets
        {
            foreach (string itemID in GCTools.csvToStringList(this.widgetID))
            {
                this.attemptToSetEnabled(itemID);
            }
        }
        else
        {
            this.attemptToSetEnabled(this.widgetID);
        }
    }

    private void attemptToSetEnabled(string itemToEnable)
    {
        if (this.scene.getWidgetByPath(itemToEnable) == null)
        {
            Debug.LogError("Couldn't find target '" + itemToEnable + "'");
        }
        else
        {
            ((GhostGameWidget)this.scene.getWidgetByPath(itemToEnable)).ActiveEnabled = true;
        }
    }
}
