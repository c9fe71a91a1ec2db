/*
 * Loads the inventory XML into one list of items and caches and one list of premium store offers.
 * It then moves items between the four ItemStatus states as levels request them, the player grabs
 * or drops them, and the server reports them. State changes that come from play pass through
 * Main.SetItem and raise one of the item or item-list events, which listeners receive by assigning
 * delegates; server-sorted items only have their status set and their events raised. Caches sit in
 * the same list as ordinary items, and grabbing an item that names a cache counts a piece on that
 * cache instead of pocketing the item.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Main class for all inventory management.
/// </summary>
public class Inventory
{
	/// <summary>
	/// Offers from the premium list in the constructor, kept in file order; getPremiumPurchaseByID
	/// searches it linearly.
	/// </summary>
	public List<PremiumPurchase> premiumpurchases = new List<PremiumPurchase>();
	
	/// <summary>
	/// Holds caches first and then ordinary items, each in file order, so a name lookup reaches a
	/// cache before an item with the same name.
	/// </summary>
	public List<InventoryItem> items;

    #region Event Delegates

    /// <summary>item event delegate.</summary>
    /// <remarks>
    /// Item event delegate used by the onItemClicked and OnItemLost events.
    /// </remarks>
    public delegate void itemEvent(InventoryItem item);
    /// <summary>item list event delegate.</summary>
    /// <remarks>
    /// Item list event delegate used by the onNewItemsToFind, onNewItemsFound, onNewItemsInHand events.
    /// </remarks>
    public delegate void itemListEvent(List<InventoryItem> list);
    #endregion

    #region Events
    /// <summary>Called when a new object has been requested by the level.</summary>
    public itemListEvent onNewItemsToFind;
    /// <summary>Called when the player finds an item from the requested list.</summary>
    public itemListEvent onNewItemsFound;
    /// <summary>
    /// Raised with the items that have just become IN_HAND; when a cache gets its first piece, the
    /// list holds the cache rather than the piece.
    /// </summary>
    public itemListEvent onNewItemsInHand;
    /// <summary>
    /// Raised with a single item when drop or SortItemFromServer moves it to NO_LONGER_NEEDED.
    /// </summary>
    public itemEvent onItemLost;
    /// <summary>
    /// Raised only from itemClicked.
    /// </summary>
    public itemEvent onItemClicked;
    #endregion

    #region Public Properties
    /// <summary>Count the total number of items.</summary>
    public int Count
    {
        // Includes caches, since they share the list with ordinary items.
        get { return items.Count; }
    }
    #endregion

 	public Inventory(){
		// Created before the file is read, so the list exists, and stays empty, when the file
		// cannot be opened.
		items = new List<InventoryItem>();
			
		XmlFile file = new XmlFile("data/xml/inventory");
		
		if (file.status) {
			// Caches are read first; InventoryCache adds a max count to the normal item fields.
			List<GCXmlNode> caches = file.root.getChildren("itemcache");
			foreach (GCXmlNode cache in caches) {
				items.Add(new InventoryCache(cache));
			}
			
			List<GCXmlNode> itemList = file.root.getChildren("item");
			foreach (GCXmlNode node in itemList) {
				items.Add ( new InventoryItem(node) );	
			}
			
			List<GCXmlNode> stores = file.root.getChildren("list");
			foreach ( GCXmlNode node in stores ) {
				// Only list nodes of type premium are read here; other lists are skipped.
				if ( node.getAttribute("type") == "premium" ) {
					foreach ( GCXmlNode premium in node.getChildren("premium") ) {
						// A field whose child node is missing keeps the default set in
						// PremiumPurchase, and only a log line records the gap.
						PremiumPurchase purchase = new PremiumPurchase();
						
						if( premium.hasChild("id") ) {
							purchase.id = premium.getChild("id").getAttribute("value");
						}
						else {
							Debug.Log ("Missing an id from a premium purchase node!");
						}
						
						if( premium.hasChild("description") ) {
							purchase.description = premium.getChild("description").getAttribute("value");
						}
						else {
							Debug.Log ("Missing a description from a premium purchase node!");
						}
						
						if( premium.hasChild("quantity") ) {
							purchase.quantity = premium.getChild("quantity").getAttribute("value").stringToInt();
						}
						else {
							Debug.Log ("Missing a quantity from a premium purchase node!");
						}
						
						if( premium.hasChild("bonus") ) {
							purchase.bonus = premium.getChild("bonus").getAttribute("value").stringToInt();
						}
						else {
							Debug.Log ("Missing a bonus from a premium purchase node!");
						}
						
						if( premium.hasChild("credits") ) {
							purchase.credits = premium.getChild("credits").getAttribute("value").stringToInt();
						}
						else {
							Debug.Log ("Missing a credits from a premium purchase node!");
						}
						
						// saleItem, replace, sale, promo and storeGroup are optional and are not
						// logged when absent.
						if( premium.hasChild("saleItem") ) {
							purchase.saleItem = premium.getChild("saleItem").getAttribute("value");
						}
						
						if( premium.hasChild("replace") ) {
							purchase.replace = premium.getChild("replace").getAttribute("value");
						}
						
						if( premium.hasChild("conversion") ) {
							// 0.1 is the fallback passed to stringToFloat, the same as the field's
							// own default.
							purchase.conversion = premium.getChild("conversion").getAttribute("value").stringToFloat( 0.1f );
						}
						else {
							Debug.Log ("Missing a credits from a premium purchase node!");
						}
						
						if( premium.hasChild("item_link_id") ) {
							purchase.item_link_id = premium.getChild("item_link_id").getAttribute("value");
						}
						else {
							Debug.Log ("Missing an item_link_id from a premium purchase node!");
						}
						
						if( premium.hasChild("image") ) {
							purchase.imageID = premium.getChild("image").getAttribute("value");
						}
						else {
							Debug.Log ("Missing a texture_id from a premium purchase node!");
						}
						
						if( premium.hasChild("sale") ) {
							// Sale text comes from the string attribute, not value, with empty
							// text as the fallback.
							purchase.saleString = premium.getChild("sale").getAttribute("string", string.Empty);
						}
						
						if( premium.hasChild("promo") ) {
							purchase.promoString = premium.getChild("promo").getAttribute("string", string.Empty);
						}
						
						if( premium.hasChild("tab") ) {
							purchase.tab = premium.getChild("tab").getAttribute("value");
						}
						else {
							Debug.Log ("Missing a tab from a premium purchase node!");
						}
						
						if( premium.hasChild("tier") ) {
							purchase.tier = premium.getChild("tier").getAttribute("value");
						}
						else {
							Debug.Log ("Missing a tier from a premium purchase node!");
						}
						
						if( premium.hasChild("appstore_id") ) {
							purchase.appStoreID = premium.getChild("appstore_id").getAttribute("value");
						}
						else {
							Debug.Log ("Missing an appstore id from a premium purchase node!");
						}
						
						if ( premium.hasChild("storeGroup") ) {
							purchase.storeGroup = premium.getChild("storeGroup").getAttribute("value");
						}
						
						// An expires flag that parses true starts the expiry clock at load time
						// and, through SetExpiry, may make this offer the profile's current promo.
						if ( premium.hasChild("expires") && premium.getChild("expires").getAttribute("value").stringToBool() ) {
							purchase.SetExpiry(System.DateTime.Now);
						}
						
						premiumpurchases.Add ( purchase );
					}
				}
			}
		}
		else {
			// Both lists stay empty in this case, so later lookups return null or empty results.
			Debug.LogError("Couldn't open inventory.xml");
		}
	}

    //receives the item for the first time from the server format
    public void SortItemFromServer(InventoryItem item, ItemStatus status)
    {
        // Uses InitializeStatus, and unlike the play paths below it passes nothing to
        // Main.SetItem. Each case wraps the item in a one-element list wherever a list event needs
        // one.
        switch (status)
        {

            case ItemStatus.IN_HAND:
                item.InitializeStatus(ItemStatus.IN_HAND);
                List<InventoryItem> inHandItems = new List<InventoryItem>();
                inHandItems.Add(item);
                
                // An item already in hand also counts as found, so listeners get onNewItemsFound
                // before onNewItemsInHand.
                if (onNewItemsFound != null) 
				{
					onNewItemsFound(inHandItems);
				}
				
				if (onNewItemsInHand != null) 
				{
					onNewItemsInHand(inHandItems);
				}
				
                break;
            case ItemStatus.NOT_YET_FOUND:
                item.InitializeStatus(ItemStatus.NOT_YET_FOUND);
                // A not-yet-found item is no longer requested, so its objective is switched off.
                if (item.objectiveName != string.Empty) myProfileManager.currentProfile.objectives.disable(item.objectiveName);
                
                List<InventoryItem> notFoundItems = new List<InventoryItem>();
                notFoundItems.Add(item);
				if (onNewItemsFound != null) 
				{
					onNewItemsFound(notFoundItems);
				}
                break;
            case ItemStatus.NO_LONGER_NEEDED:
                item.InitializeStatus(ItemStatus.NO_LONGER_NEEDED);
                
                if (onItemLost != null) 
				{
					onItemLost(item);
				}
                break;
            case ItemStatus.TO_BE_FOUND:
                item.InitializeStatus(ItemStatus.TO_BE_FOUND);
                
                // A requested item turns its objective on, as newItemsToFind does.
                if (item.objectiveName != string.Empty) myProfileManager.currentProfile.objectives.activate(item.objectiveName);

                List<InventoryItem> toFindItems = new List<InventoryItem>();
                toFindItems.Add(item);
				if (onNewItemsToFind != null)
				{
					onNewItemsToFind(toFindItems);
				}
                break;
        }
    }
	
	public List<InventoryItem> getItemsByStatus(ItemStatus testStatus)
	{
		// Builds a new list on each call, in items order; caches are included when their status
		// matches.
		List<InventoryItem> retList = new List<InventoryItem>();
		foreach (InventoryItem item in items)
		{
			if ( item.Status == testStatus)
			{
				retList.Add (item);
			}
		}
		return retList;
	}

    /// <summary>Get an inventory item by name/id.</summary>
    /// <returns>Returns an item on success, returns null upon failure.</returns>
    /// <remarks>
    /// Finds an item based on the id/name given. Returns null if nothing is found.
    /// </remarks>
    public InventoryItem getItemByName(string name)
    {
        // Returns the first item whose name matches exactly and case-sensitively; caches are
        // searched as well.
        foreach (InventoryItem item in items)
        {
			if (item.name == name)
			{
	            return item;
			}
        }

        // The miss is logged only in the editor; callers must handle the null result.
        if ( Application.isEditor )
            Debug.Log("InventoryItem '"+name+"' not found");
        return null;
    }
    
    public PremiumPurchase getPremiumPurchaseByID(string id)
    {
        foreach(PremiumPurchase purchase in premiumpurchases)
        {
            // Logs the id of each offer it checks, including the match, before comparing.
            Debug.Log(purchase.id);
            if (purchase.id == id) return purchase;
        }

        return null;
    }
	
	public List<InventoryItem> getPurchasable()
	{
		List<InventoryItem> retList = new List<InventoryItem>();
		foreach (InventoryItem item in items)
		{
			// Purchasable comes from the item's purchasable attribute, not from whether the item
			// has a powerup class.
			if (item.Purchasable) retList.Add(item);
		}
		return retList;
	}
	
	public List<InventoryItem> getUnlockable()
	{
		List<InventoryItem> retList = new List<InventoryItem>();
		foreach (InventoryItem item in items)
		{
			// UnlockLevel is 0 when the attribute is missing, so only items given a positive level
			// are returned.
			if (item.UnlockLevel > 0) retList.Add(item);
		}
		return retList;
	}

    /// <summary>Set an item state to 'To Be Found'.</summary>
    /// <remarks>
    /// Puts an item into the 'To Be Found' state. Level Designer courses call this to 'request' an item.
    /// </remarks>
    public void newItemsToFind(List<InventoryItem> list)
    {
        // Each item is updated and persisted one at a time, but listeners are told about the whole
        // list once, after the loop.
        for (int ii = 0; ii < list.Count; ++ii)
        {
            list[ii].Status = ItemStatus.TO_BE_FOUND;
            Main.SetItem(list[ii]);

            //subscribe this object's tasks to the profile
            if (list[ii].objectiveName != string.Empty) myProfileManager.currentProfile.objectives.activate(list[ii].objectiveName);
        }

        if (onNewItemsToFind != null) 
		{
			onNewItemsToFind(list);
		}
    }

    /// <summary>
    /// Returns a requested item to NOT_YET_FOUND, disables its objective and announces it through
    /// onNewItemsFound, the same event a real pickup uses.
    /// </summary>
    public void clearItemToFind(string id)
    {

		// The id must name an existing item, because the result is used directly.
		InventoryItem item = getItemByName(id);
		item.Status = ItemStatus.NOT_YET_FOUND;
		Main.SetItem(item);

        if (item.objectiveName != string.Empty) myProfileManager.currentProfile.objectives.disable(item.objectiveName);
		
		List<InventoryItem> tempList = new List<InventoryItem>();
		tempList.Add(item);
		if (onNewItemsFound != null) onNewItemsFound(tempList);
	}
    
    public bool verifyItemWillBeGrabbed(string id)
    {
        InventoryItem item = getItemByName(id);
        // True only while the item is requested; an unknown name also gives false.
        if (item != null && item.Status == ItemStatus.TO_BE_FOUND)
        {
            return true;
        }
        
        return false;
    }

    public bool itemGrabbed(string id)
    {
        // Shorthand for a normal pickup that puts the item in hand.
        return itemGrabbed(id, true, false);
    }

    /// <summary>When the player finds an item, set it to 'IN_HAND', unless it has a cache.</summary>
    /// <remarks>
    /// Puts an item into the 'IN_HAND' state. Level Designer courses call this to when the player picks up an item.
    /// </remarks>
	public bool itemGrabbed(string id, bool checkStatus, bool doNotPocket)
	{
		// Returns true when the grab changed state and was persisted, and false when the item or
		// its cache is unknown or a plain item is already in hand.
		InventoryItem item = getItemByName(id);

		if (item == null) {
			Debug.LogWarning("Item '"+id+"' does not exist in Inventory List.");
			return false;
		}

        // Items with a powerup class, materials included, can be grabbed again while in hand, so
        // repeat pickups still raise events; any other item already in hand is refused.
        if ( item.Status == ItemStatus.IN_HAND && !item.IsPurchaseable && !item.IsMaterial)
            return false;

		if (item.cacheID == string.Empty) {
			// doNotPocket records the pickup as done but skips the hand, so only onNewItemsFound
			// fires.
			if ( doNotPocket ) {
				item.Status = ItemStatus.NO_LONGER_NEEDED;
				List<InventoryItem> list = new List<InventoryItem>();
				list.Add(item);
				if (onNewItemsFound != null) onNewItemsFound(list);
				Main.SetItem(item);
				return true;
			}
			item.Status = ItemStatus.IN_HAND;
			List<InventoryItem> addList = new List<InventoryItem>();
			addList.Add(item);
			if (onNewItemsFound != null) onNewItemsFound(addList);
			if (onNewItemsInHand != null) onNewItemsInHand(addList);
			Main.SetItem(item);			
			return true;
		}

		// With a cacheID the item itself is used up, and the cache, found by name among the items,
		// collects it.
		InventoryCache cache = getCacheItem(item.cacheID);
		if (cache == null) {
			Debug.LogWarning("Cache \""+item.cacheID+"\" does not exist for item \""+id+"\"");
			return false;
		}

        // The count stops at max: with max 3, successive grabs take it from 0 to 1, 2 and 3, and a
        // fourth grab leaves it at 3.
        if (cache.max > cache.count)
            cache.count++;

		item.Status = ItemStatus.NO_LONGER_NEEDED;
		Main.SetItem(item);

		List<InventoryItem> tempList = new List<InventoryItem>();
		tempList.Add(item);
        //item pickup event 
		if (onNewItemsFound != null) onNewItemsFound(tempList);
		

		// The first piece puts the cache itself in hand and announces the cache; later pieces
		// announce only the piece. With max 1, every later grab leaves count at 1, so the cache is
		// announced again.
		if (cache.count == 1) {
			cache.Status = ItemStatus.IN_HAND;
			List<InventoryItem> cacheInHand = new List<InventoryItem>();
			cacheInHand.Add(cache);
            //item pickup event 
			if (onNewItemsInHand != null) onNewItemsInHand(cacheInHand);
            
        } else {
			List<InventoryItem> pieceInHand = new List<InventoryItem>();
			pieceInHand.Add(item);
            //item pickup event 
			if (onNewItemsInHand != null) onNewItemsInHand(pieceInHand);
        }
		// The cache is persisted after the item, even when its count did not change.
		Main.SetItem(cache);

		return true;
	}

    internal void itemClicked(InventoryItem item)
    {
        //trigger the event!
        if(onItemClicked != null)
			onItemClicked(item);
    }

    internal void drop(InventoryItem item)
    {
        // A null item, such as the result of an unknown name in drop(string), is ignored.
        if (item == null)
            return;

        //lets check for who called this function, we need to see if the item was just in the process of being found
        if (item.Status == ItemStatus.TO_BE_FOUND)
            clearItemToFind(item.name);
        else
        {
            // A requested item is sent back to NOT_YET_FOUND through clearItemToFind instead. Any
            // other status, including NOT_YET_FOUND itself, ends as NO_LONGER_NEEDED, is persisted
            // and raises onItemLost.
            item.Status = ItemStatus.NO_LONGER_NEEDED;
            Main.SetItem(item);

            //itemDrop event
            if (onItemLost != null)
                onItemLost(item);
        }
    }

    internal void drop(string itemID)
    {
        // Resolves the item by name; an unknown name is logged in the editor and then nothing
        // happens.
        InventoryItem item = getItemByName(itemID);

        drop(item);
    }
	
	internal void AddMaterial(InventoryItem ii)
	{
		// Raises Quantity only when the item's type is MATERIAL, clamped to max_uses when that is
		// set.
		ii.AddMaterial();
		// mark updated
		if(ii.InventoryTab != "none")
		{
			// Items shown in a tab go through a grab, so events fire and the item is persisted
			// there; Main.SetItem is called here only if the grab returned false. Items with tab
			// none are persisted without events.
			if(!itemGrabbed(ii.name, false, false) )
				Main.SetItem(ii);
		}
		else
		{
			Main.SetItem(ii);
		}
	}

	internal void AddPowerup(Powerup pu)
	{
		foreach(InventoryItem ii in items)
		{
			// Matches both the runtime type of the powerup and its ID against the item name. Only
			// the first match is updated, and an unmatched powerup changes nothing.
			if(ii.ItemClass != null && ii.ItemClass.GetType() == pu.GetType() && pu.ID == ii.name)
			{
				// Quantity rises through its clamped setter, and the item's powerup object is
				// notified.
				ii.AddPowerup();
				// mark updated
				if(ii.InventoryTab != "none")
				{
					if(!itemGrabbed(ii.name, false, false) )
						Main.SetItem(ii);
				}
				else
				{
					Main.SetItem(ii);
				}
				break;
			}
		}
	}
	
	internal void SetNumUses(string id, int numUses)
	{
		InventoryItem ii = getItemByName(id);
		// Only existing items without a powerup class are changed here; the value is clamped by
		// Quantity and then persisted.
		if(ii != null && !ii.IsMaterial && !ii.IsPurchaseable)
		{
			ii.Quantity = numUses;
			Main.SetItem(ii);
		}
	}

	internal InventoryCache getCacheItem(string id)
	{
		foreach (InventoryItem item in items) {
			// Checks the runtime type, so an ordinary item that shares the cache's name is
			// skipped.
			if (item is InventoryCache && item.name == id) {
				return (InventoryCache)item;
			}
		}
		return null;
	}
	
	/// <summary>
	/// One premium store offer as read from the inventory file, with an optional countdown after
	/// which it counts as expired.
	/// </summary>
	public class PremiumPurchase
    {
        public string id = string.Empty;
        public string description = string.Empty;
        public int quantity;
        public int bonus;
        public int credits;
        public string saleItem = string.Empty;
        public string replace = string.Empty;
        public float conversion = 0.1f;
        public string item_link_id = string.Empty;
        public string imageID = string.Empty;
        public string saleString = string.Empty;
        public string promoString = string.Empty;
        public string tab = string.Empty;
        public string tier = string.Empty;
        public string appStoreID = string.Empty;
        /// <summary>
        /// template and storeGroup have fixed defaults; of the two, only storeGroup is read from
        /// the file in this code.
        /// </summary>
        public string template = "shop_item_template";
        public string storeGroup = "StoreC";

        /// <summary>
        /// Stays false until SetExpiry is called, and while false IsExpired is always false.
        /// </summary>
        private bool expires;
        /// <summary>
        /// Starts at construction time and only matters once expires is set.
        /// </summary>
        private System.DateTime expiry = System.DateTime.Now;

        public PremiumPurchase()
        {
        }

        public bool Expires
        {
            get { return expires; }
        }

        public int totalQuantity
        {
		    // Bonus is added on top, for example quantity 100 and bonus 20 give 120.
		    get {return quantity + bonus;}
        }
        
        public string TimeRemaining
        {
            get 
			{
				// Hours is only the hour part of the span and is shown only when non-zero: 1 h 5
				// min 9 s gives 1:05:09, and 4 min 3 s gives 04:03. An expired offer shows 00:00.
				if (!IsExpired)
				{
					System.TimeSpan timeDiff = expiry.Subtract(System.DateTime.Now);
					string ret = string.Empty;
					if (timeDiff.Hours > 0) 
					{
						ret = timeDiff.Hours.ToString() + ":";
					}
					
					ret += timeDiff.Minutes.ToString("00") +":"+timeDiff.Seconds.ToString("00");
					return ret;
				}
				return "00:00";
			}
        }

        public System.DateTime ExpiryDate
        {
            get { return expiry; }
        }

        public bool IsExpired
        {
            get
            {
                // Needs both the flag and an expiry that is not in the future; an expiry equal to
                // now already counts as expired.
                if (expires && expiry <= System.DateTime.Now)
                    return true;
                return false;
            }
        }

        public void SetExpiry(System.DateTime expiryDate)
        {
            expiry = expiryDate;
            expires = true;

            // Without a current profile, only the fields change. Otherwise this offer replaces the
            // current promo unless that promo is still running and ends earlier, so a promo ending
            // in 1 hour is kept over one ending in 3.
            if (myProfileManager.currentProfile != null)
            {
                if (myProfileManager.currentProfile.currentPromo != null && !myProfileManager.currentProfile.currentPromo.IsExpired && myProfileManager.currentProfile.currentPromo.expiry < expiry)
                    return;
                myProfileManager.currentProfile.currentPromo = this;
            }
        }

        public virtual void RequestPurchase(Gui sender)
        {
            // No store billing in this build: the request is answered unpaid at once, so the
            // loader that Gui_PremiumItemTemplate.Purchase faded in goes away again.
            Gui_ActivityBlocker loader = GuiManager.current.getGui("purchase_loader") as Gui_ActivityBlocker;
            // The as cast gives null when the GUI found is not a Gui_ActivityBlocker, and nothing
            // is faded in that case.
            if (loader != null)
                loader.FadeOut();
        }
    }
	
	/// <summary>
	/// Looks up display details for one currency code in the localization file. The field defaults
	/// stay in place when the file, the currencies list or the code is not found, and then the
	/// conversionRate argument is not applied either.
	/// </summary>
	public class CurrencyData 
	{		
		public float ConversionRate = 1.0f;
		public string CurrencySymbol = "$";
		public string CurrencyString = "USD";
		public bool SupportsCents = true;
		
		public CurrencyData( float conversionRate, string currencyString )
		{
			XmlFile file = new XmlFile("data/xml/localization");
			
			if (file.status)
			{
				List<GCXmlNode> cList = file.root.getChildren("list");
				foreach ( GCXmlNode node in cList )
				{
					if ( node.getAttribute("id") == "currencies" )
					{
						foreach ( GCXmlNode currencyNode in node.getChildren("currency") )
						{
							if ( currencyNode.getAttribute("id") == currencyString )
							{
								// The symbol is the node's inner text; the rate and code are
								// stored only once a match is found.
								CurrencySymbol = currencyNode.text;
								ConversionRate = conversionRate;
								CurrencyString = currencyString;
								// cents is read with true as the fallback, so only a value that
								// parses as false turns cents off.
								if ( !currencyNode.getAttribute("cents").stringToBool(true) )
								{
									SupportsCents = false;
								}
								// Stops at the first matching currency node.
								return;
							}
						}
					}
				}
			}
		}
	}
}
