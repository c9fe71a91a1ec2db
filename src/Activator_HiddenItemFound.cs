using UnityEngine;

//------------------------------------------------------------------------------
public class Activator_HiddenItemFound : Activator
//------------------------------------------------------------------------------
{
	private string itemId;

	//------------------------------------------------------------------------------
	public override void initFromXmlNode(GCXmlNode node)
	//------------------------------------------------------------------------------
	{
		base.initFromXmlNode(node);
		itemId = node.getAttribute("item", string.Empty);

	}
	
	//------------------------------------------------------------------------------
	public void itemFound(FlourishableItem item)
	// if the itemId field is specified, then we'll check for specific items to be found,
	// else any item found will call the activate function.
	//------------------------------------------------------------------------------
	{
		// An empty item id matches any found item.
		if ( itemId == string.Empty || item.id == itemId )
		{
			activate();
		}
	}
}
