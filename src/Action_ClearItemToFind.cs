/*
 * Clears the inventory's item-to-find entry for the "item" attribute on activation, acting on
 * whichever profile is current at that moment.
 */
using UnityEngine;

public class Action_ClearItemToFind : GCAction 
{
    private string itemID;

    public Action_ClearItemToFind()
    {
    }

    public override void initialize(Scene scene, GCXmlNode node)
    {
        base.initialize(scene, node);
        this.itemID = node.getAttribute("item");
    }

    public override void activate()
    {
        base.activate();
        myProfileManager.currentProfile.inventory.clearItemToFind(this.itemID);
    }
}
