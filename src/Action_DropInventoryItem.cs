/*
 * Drops the "item" from the current profile's inventory, then empties the gui manager's dragger in
 * the same activation.
 */
using UnityEngine;

/**
 * Use this action drop an item from the inventory.
 */ 
class Action_DropInventoryItem : GCAction
{
    private string item = string.Empty;

    public Action_DropInventoryItem()
    {
    }

    public override void activate()
    {
    	myProfileManager.currentProfile.inventory.drop(item);
        Game.current.guiManager.emptyDragger();
    }

    public override void initialize(Scene scene, GCXmlNode node)
    {
        base.initialize(scene, node);
        this.item = node.getAttribute("item");
    }
}
