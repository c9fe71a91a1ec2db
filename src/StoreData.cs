/*
 * Answers store questions for one item from the child nodes of its XML node: which stores list it,
 * under which tab, template and var, and what it costs in each currency type. Each query scans the
 * node list in order and uses the first store node that matches.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreData 
{	
	private List<GCXmlNode> nodes;
	
	public StoreData( List<GCXmlNode> data )
	{
		nodes = data;
	}
	
	public bool containsStore( string storeID )
	{
		foreach ( GCXmlNode node in nodes )
		{
			if ( node.name == "store" && node.getAttribute("id") == storeID )
			{
				return true;
			}
		}
		
		return false;
	}
	
	public string getTabID( string storeID )
	{
		foreach ( GCXmlNode node in nodes )
		{
			if ( node.name == "store" && node.getAttribute("id") == storeID )
			{
				return node.getAttribute("tab");
			}
		}
		
		return string.Empty;
	}

    /// <summary>get the template name to <see="List_modifyTemplateData"/></summary>
    /// <returns>the name of the templat to be displayed in this store</returns>
    public string getStoreTemplate(string storeID)
    {
        foreach (GCXmlNode node in nodes)
        {
            // Only a matching store node that has a template attribute counts; otherwise the
            // default shop_item_template is returned.
            if (node.name == "store" && node.getAttribute("id") == storeID && node.hasAttribute("template"))
            {
                return node.getAttribute("template");
            }
        }
        return "shop_item_template";
    }

	public enum CurrencyType
	{
		PURCHASE_PREMIUM,
		PURCHASE_RESOURCES,
		GIFT_LEVEL,
		NONE,
	};

	// returns (value:quantity)
	public Dictionary< string, int > getPurchaseCosts( CurrencyType currency )
	{
		/* EXAMPLE
		<list type="PURCHASE_RESOURCES">
			<fungible value="credits" quantity="3000" />
		</list>
		 */

		Dictionary< string, int > currencies = new Dictionary< string, int >();

		foreach ( GCXmlNode node in nodes )
		{
			// A list with no type, or with one that does not parse, counts as NONE and so matches
			// only a NONE request.
			if ( node.name == "list" && node.getAttribute("type", "NONE").stringTo( CurrencyType.NONE ) == currency)
			{
				foreach (GCXmlNode currencyNode in node.getChildren())
				{
					// Keys are the value attributes, and a missing quantity counts as 0; the same
					// value in two matching lists makes Dictionary.Add throw.
					currencies.Add(currencyNode.getAttribute("value"), currencyNode.getAttribute("quantity", "0").stringToInt());	
				}
			}
		}
		
		return currencies;
	}

    public string GetLockedVar(string storeID)
    {
        foreach (GCXmlNode node in nodes)
        {
            if (node.name == "store" && node.getAttribute("id") == storeID)
            {
                // Returns the var attribute of the first store with this id, or empty text when no
                // store matches.
                return node.getAttribute("var");
            }
        }

        return string.Empty;
    }
}
