/*
 * Sets the use count of one item, or of each item in a comma-separated "item" list, in the current
 * inventory to the parsed "num" value.
 */
using System;
using UnityEngine;

/**
 * Use this action to set the number of uses on an item.
 */
public class Action_SetNumUses : GCAction
{
    private string itemID;
	private int num;
	
    public Action_SetNumUses()
    {
    }

    public override void initialize(Scene scene, GCXmlNode node)
    {
        base.initialize(scene, node);
        this.itemID = node.getAttribute("item");
		this.num = GCTools.stringToInt(node.getAttribute("num"));
    }

    public override void activate()
    {
        base.activate();

        // With "a,b" and num 3, SetNumUses runs for a and then b, each with 3.
        if (this.itemID.Contains(","))  // item imports multiple widgets
        {
            foreach (string itemID in GCTools.csvToStringList(this.itemID))
            {
                myProfileManager.currentProfile.inventory.SetNumUses(itemID, this.num);
            }
        }
        else
        {
            myProfileManager.currentProfile.inventory.SetNumUses(this.itemID, this.num);
        }
    }
}
