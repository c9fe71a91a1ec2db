/*
 * Gives the player one item, or each item of a comma-separated list, looking each name up in the
 * current inventory and routing it by kind into power-ups, materials or ordinary grabs.
 */
using System;
using UnityEngine;

/**
 * Use this action to give the player an item.
 */ 
public class Action_GiveItem : GCAction
{
    private string itemID;
    private bool forceGive;

    public Action_GiveItem()
    {
    }

    public override void initialize(Scene scene, GCXmlNode node)
    {
        // items can be in csv separated list
        base.initialize(scene, node);
        this.itemID = node.getAttribute("item");
        this.forceGive = GCTools.stringToBool(node.getAttribute("force_give", "false"));
    }

    public override void activate()
    {
        base.activate();

        if (this.itemID.Contains(","))  // item imports multiple widgets
        {
            foreach (string itemID in GCTools.csvToStringList(this.itemID))
            {
                this.attemptToGive(itemID);
            }
        }
        else
        {
            this.attemptToGive(this.itemID);
        }
    }

    private void attemptToGive(string itemToGive)
    {
        // A name the inventory does not know is skipped with no log.
        InventoryItem item = myProfileManager.currentProfile.inventory.getItemByName(itemToGive);

        if (item != null)
        {
            if (item.IsPowerUp)
            {
                // Power-ups are added by their item class, not by name.
                myProfileManager.currentProfile.inventory.AddPowerup(item.ItemClass);
            }
            else if (item.IsMaterial)
            {
                myProfileManager.currentProfile.inventory.AddMaterial(item);
            }
            else
            {
                // force_give is inverted into the second argument, so force_give="true" passes
                // false; the third argument is always false here.
                myProfileManager.currentProfile.inventory.itemGrabbed(itemToGive, !this.forceGive, false);
            }
        }
    }
}
