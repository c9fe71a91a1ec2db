/*
 * Marks one item, or each item of a comma-separated "item" list, as newly to be found, filtering
 * the items first and handing the survivors to the inventory in one call.
 */
using System.Collections.Generic;
using UnityEngine;

public class Action_NewItemToFind : GCAction
{
    private string itemID;
	private bool forceGrab;

    public Action_NewItemToFind()
    {
    }

    public override void initialize(Scene scene, GCXmlNode node)
    {
        base.initialize(scene, node);
        this.itemID = node.getAttribute("item");
		this.forceGrab = GCTools.stringToBool(node.getAttribute("force_grab", "false"));
    }

    public override void activate()
    {
        base.activate();
		
		List <InventoryItem> items = new List<InventoryItem>();

        if (this.itemID.Contains(","))  // imports multiple items
        {
            foreach (string itemID in GCTools.csvToStringList(this.itemID))
            {
                InventoryItem item = myProfileManager.currentProfile.inventory.getItemByName(itemID);
				
				// Skips unknown names and items already TO_BE_FOUND or IN_HAND; a NO_LONGER_NEEDED
				// item passes only when force_grab is true, which defaults to false.
				if(item != null && item.Status != ItemStatus.TO_BE_FOUND && item.Status != ItemStatus.IN_HAND)
				{
					if(this.forceGrab || item.Status != ItemStatus.NO_LONGER_NEEDED)
					{
						items.Add (item);
					}
				}
            }
        }
        else
        {
            InventoryItem item = myProfileManager.currentProfile.inventory.getItemByName(this.itemID);
			
			if(item != null && item.Status != ItemStatus.TO_BE_FOUND && item.Status != ItemStatus.IN_HAND)
			{
				if(this.forceGrab || item.Status != ItemStatus.NO_LONGER_NEEDED)
				{
					items.Add (item);
				}
			}
        }
		
		// An empty result, for example when every named item is already in hand, makes no
		// inventory call.
		if(items.Count > 0)
		{
			myProfileManager.currentProfile.inventory.newItemsToFind(items);
		}
    }
}
