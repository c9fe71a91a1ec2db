using System.Collections.Generic;

/// <summary>
/// An item that pieces collect into; count stays between 0 and max once pickups start.
/// </summary>
public class InventoryCache : InventoryItem
{
    public int max;
    public int count;

    public InventoryCache(GCXmlNode node)
        : base(node)
    {
        // max comes from the "max" attribute, parsed as an int.
        max = node.getAttribute("max").stringToInt();
    }

    public override void getRawData(ref Dictionary<string, int> dataList)
    {
        //InventoryCache uses "_count" suffixed on the name for its saved data
        base.getRawData(ref dataList);
        // Throws if the dictionary already holds this key, since Dictionary.Add does not
        // overwrite.
        dataList.Add(name + "_count", count);
    }
}
