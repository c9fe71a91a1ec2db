/*
 * Mouse-approach activator that only reacts while Gui_Dragger.instance.Item is the inventory item
 * named by the item attribute.
 */
using UnityEngine;

//------------------------------------------------------------------------------
public class Activator_MouseApproachWhenToolActive : Activator_MouseApproach
//------------------------------------------------------------------------------
{
	private InventoryItem item;

    //------------------------------------------------------------------------------
    public override void initFromXmlNode(GCXmlNode node)
    //------------------------------------------------------------------------------
	{
		base.initFromXmlNode(node);
		// Resolved once from the current profile's inventory at init; the lookup is not repeated.
		item = myProfileManager.currentProfile.inventory.getItemByName(node.getAttribute("item"));
	}

	//------------------------------------------------------------------------------
	public override void mouseMove(Point2D location)
	//------------------------------------------------------------------------------
	{
		// Moves dropped here leave entered unchanged, so enter and exit edges only count while
		// that item is dragged.
		if (ActiveEnabled && item == Gui_Dragger.instance.Item)
			base.mouseMove(location);
	}
}
