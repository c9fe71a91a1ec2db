/*
 * Defines one inventory entry as read from an item XML node: its images, use counts, store data,
 * optional powerup object and gift levels, plus the ItemStatus it is in. Inventory changes Status
 * and Quantity and reads the flags, and getRawData turns the status into an integer stored under
 * the item's name. Gift methods search a table from unlock level to quantity. Ask-to-wall timing
 * lives in a static table shared by all items with the same publish id and is compared with
 * Main.ServerTimestamp. Powerup counts change through AddPowerup, UsePowerup and UseItem, kept
 * within zero checks and the Quantity clamp.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// These numeric values are what getRawData writes, so renumbering them changes what the stored
/// integers mean.
/// </summary>
public enum ItemStatus
{
    NOT_YET_FOUND = 0,
    NO_LONGER_NEEDED = 1,
    TO_BE_FOUND = 2,
    IN_HAND = 3
}

public class InventoryItem
{
    /// <summary>
    /// Key for Inventory lookups and for getRawData; a repeated name makes the Dictionary.Add there
    /// fail.
    /// </summary>
    public string name = string.Empty;
    private string imageNormID = string.Empty;
    private string imageHideID = string.Empty;
    private string imageGlowID = string.Empty;
    /// <summary>
    /// Replaced in the constructor by num_uses, which also defaults to 1.
    /// </summary>
    private int m_quantity = 1;
    private ItemStatus m_status;
    public string objectiveName;

    /// <summary>
    /// Maps the level at which a gift unlocks to a quantity, filled from gift_level list entries.
    /// </summary>
    private Dictionary<int, int> giftlevels = new Dictionary<int, int>();

    /// <summary>
    /// A value of 0 means the Quantity setter applies no cap.
    /// </summary>
    private int m_maxQuantity;

    public string cacheID;
    public ItemUsage usage = ItemUsage.DRAG;
    private bool purchasable;
    private StoreData.CurrencyType default_purchase_type;
    private bool giftable;
    private bool askToWall;
    private string publishID;
    private string m_tooltip;
    private string inventoryTab = string.Empty;
    private StoreData storeData;
    private ItemType itemType;
    private ItemType analyticsType;
    private Powerup itemClass;
    public int UnlockLevel = 0;

    /// <summary>
    /// Static and keyed by PublishID, so items sharing a publish id share one timer, and entries
    /// last for the whole run.
    /// </summary>
    public static Dictionary<string, System.DateTime> AskToWallTimers = new Dictionary<string, System.DateTime>();

    //pet selection
    private static InventoryItem m_selectedGift = null;

    public InventoryItem(GCXmlNode node)
    {
        this.name = node.getAttribute("name");
        this.imageNormID = node.getAttribute("image");
        this.imageHideID = node.getAttribute("image_hide");
        this.imageGlowID = node.getAttribute("image_glow");
        this.objectiveName = node.getAttribute("objective", string.Empty);
        this.cacheID = node.getAttribute("itemcache");
        // num_uses and max_uses fall back to 1 and 0, and a max of 0 leaves Quantity uncapped.
        this.m_quantity = node.getAttribute("num_uses", "1").stringToInt();
        this.m_maxQuantity = node.getAttribute("max_uses", "0").stringToInt();
        this.usage = node.getAttribute("usage").stringToItemUsage(ItemUsage.DRAG);
        // The attribute default and the parse fallback both give PURCHASE_PREMIUM.
        this.default_purchase_type = node.getAttribute("default_purchase_type", "PURCHASE_PREMIUM").stringTo<StoreData.CurrencyType>(StoreData.CurrencyType.PURCHASE_PREMIUM);
        this.purchasable = node.getAttribute("purchasable").stringToBool(false);
        this.storeData = new StoreData(node.getChildren());
        this.itemType = node.getAttribute("type", "inventory").stringTo<ItemType>(ItemType.INVENTORY);
        // A missing analytics_type yields inventory, while a value that does not parse falls back
        // to the item's own type.
        this.analyticsType = node.getAttribute("analytics_type", "inventory").stringTo<ItemType>(this.itemType);
        this.inventoryTab = node.getAttribute("tab", "main");
        this.m_tooltip = node.getAttribute("tooltip");
        this.UnlockLevel = node.getAttribute("unlock_level", "0").stringToInt();

        // getChildSafe serves only as a presence test; the node is then fetched again with
        // getChild.
        if (node.getChildSafe("giftable") != null)
        {
            this.giftable = node.getChild("giftable").getAttribute("value").stringToBool();
            if (node.getChild("giftable").hasAttribute("type"))
            {
                // askToWall is true only for a giftable node of type askwall, and stays false when
                // type is absent.
                askToWall = (node.getChild("giftable").getAttribute("type") == "askwall");
            }
        }

        if (node.getChildSafe("publish_link_id") != null)
        {
            this.publishID = node.getChild("publish_link_id").getAttribute("value");
        }
        else
        {
            this.publishID = string.Empty;
        }

        string itemClassName = node.getAttribute("class");
        if (!string.IsNullOrEmpty(itemClassName))
        {
            // A class name without the Powerup_ prefix gets it added, so Speed and Powerup_Speed
            // name the same type. That type is resolved by name, created with its parameterless
            // constructor and initialised from the same node.
            if (!itemClassName.StartsWith("Powerup_")) itemClassName = "Powerup_" + itemClassName;
            itemClass = (Powerup)global::System.Activator.CreateInstance(System.Type.GetType(itemClassName));
            itemClass.Initialize(node);
        }


        List<GCXmlNode> listNodes = node.getChildren("list");
        foreach (GCXmlNode listNode in listNodes)
        {
            if (listNode.getAttribute("type") == "gift_level")
            {
                List<GCXmlNode> giftLevelNodes = listNode.getChildren("gift_level");

                foreach (GCXmlNode giftLevelNode in giftLevelNodes)
                {
                    int level = giftLevelNode.getAttribute("value").stringToInt();
                    int quantity = giftLevelNode.getAttribute("quantity").stringToInt();
                    // Dictionary.Add throws when two gift_level entries share a value.
                    this.giftlevels.Add(level, quantity);
                }
            }
        }
    }

    public ItemStatus Status
    {
        get { return m_status; }
        set 
        { 
            if (this.m_status != value)
            { 
                this.m_status = value; 
            }                
        }
    }

    /// <summary>
    /// Sets the status directly; Inventory uses this for states supplied by the server.
    /// </summary>
    public void InitializeStatus(ItemStatus status)
    {
        m_status = status;
    }

    //gift helper methods
    public bool CanSendGiftAtLevel(int level)
    {
        // True if any unlock level is at or below the given level, and false for an empty table.
        foreach (KeyValuePair<int, int> gift in this.giftlevels)
        {
            if (gift.Key <= level) return true;
        }

        return false;
    }

    public int GetGiftUnlockLevel()
    {
        // Returns the key of the first entry enumerated, with no comparison, or 0 when there are
        // no gift levels.
        foreach (KeyValuePair<int, int> gift in this.giftlevels)
        {
            return gift.Key;
        }

        return 0;
    }

    public int CurrentGiftLevel(int level)
    {
        // Finds the highest unlock level not above level, or 0 if none: with keys 3, 7 and 12,
        // level 8 gives 7.
        int retVal = 0;
        foreach (KeyValuePair<int, int> gift in this.giftlevels)
        {
            if (gift.Key <= level && gift.Key >= retVal)
                retVal = gift.Key;
        }

        return retVal;
    }

    public int NextGiftLevel(int level)
    {
        // Finds the lowest unlock level above level: with keys 3, 7 and 12, level 8 gives 12, and
        // level 12 gives int.MaxValue, meaning none is left.
        int retVal = int.MaxValue;
        foreach (KeyValuePair<int, int> gift in this.giftlevels)
        {
            //gift level is higher than ours, is it the one that is the closest thats still higher than ours
            if (gift.Key > level && gift.Key <= retVal)
                retVal = gift.Key;
        }

        return retVal;
    }

    public System.DateTime AskToWallTimer
    {
        get
        {
            // A missing entry reads as DateTime.MinValue, meaning no recorded time.
            if (AskToWallTimers.ContainsKey(this.PublishID))
                return AskToWallTimers[this.PublishID];
            else
                return System.DateTime.MinValue;
        }
        set
        {
            // Assigning adds or overwrites the shared entry for this publish id.
            AskToWallTimers[this.PublishID] = value;
        }
    }

    public bool CanAskToWall
    {
        get
        {
            if (AskToWallTimers.ContainsKey(this.PublishID))
            {
                // Allowed once the stored time plus Constants.TIMERINMINUTES_ASKTOWALL minutes is
                // before the server time; an item with no stored time may ask at once.
                return (AskToWallTimers[this.PublishID].Add(new System.TimeSpan(0, Constants.TIMERINMINUTES_ASKTOWALL, 0)) < Main.ServerTimestamp);
            }
            else
            {
                return true;
            }
        }
    }

    public string TimeToWallPost
    {
        get
        {
            // No publish id gives empty text, while an absent or finished timer gives 0:00.
            if (string.IsNullOrEmpty(this.PublishID))
                return string.Empty;

            if (!AskToWallTimers.ContainsKey(this.PublishID))
            {
                return "0:00";
            }

            if (AskToWallTimers[this.PublishID].Add(new System.TimeSpan(0, Constants.TIMERINMINUTES_ASKTOWALL, 0)) < Main.ServerTimestamp)
            {
                return "0:00";
            }

            System.TimeSpan diff = AskToWallTimers[this.PublishID].Add(new System.TimeSpan(0, Constants.TIMERINMINUTES_ASKTOWALL, 0)) - Main.ServerTimestamp;

            // Minutes and seconds use two digits, and hours are prefixed only when non-zero, so 1
            // h 2 min 5 s remaining gives 1:02:05.
            string time = diff.Minutes.ToString("00") + ":" + diff.Seconds.ToString("00");

            if (diff.Hours > 0)
            {
                time = diff.Hours.ToString() + ":" + time;
            }

            return time;
            
        }
    }

    public static InventoryItem SelectedGift
    {
        get { return m_selectedGift; }
        set { m_selectedGift = value; }
    }

    public string TextureID
    {
        get
        {
            // The glow image takes precedence over the normal image when it is set.
            if (!string.IsNullOrEmpty(imageGlowID))
                return imageGlowID;
            else
                return imageNormID;
        }
    }
    public string SpriteName
    {
        get
        {
            return TextureID.getSpriteNameFromTextureName();
        }
    }

    public string HiddenSprite
    {
        // Keeps the text after the last slash. With no slash, LastIndexOf gives -1 and the whole
        // ID is returned; ui/items/key_hide gives key_hide.
        get { return imageHideID.Substring(imageHideID.LastIndexOf("/") + 1); }
    }

    public int Quantity
    {
        get { return m_quantity; }
        set
        {
            // Values above a positive max_uses are clamped, so with max 5, setting 7 stores 5;
            // there is no lower bound here.
            m_quantity = value;
            if (m_maxQuantity > 0 && m_quantity > m_maxQuantity)
                m_quantity = m_maxQuantity;
        }
    }

    public int MaxQuantity
    {
        get { return m_maxQuantity; }
    }

    public bool Purchasable
    {
        get { return purchasable; }
    }
    public StoreData.CurrencyType Default_purchase_type
    {
        get { return default_purchase_type; }
    }

    public bool Giftable
    {
        get { return giftable; }
    }
    public bool AskToWall
    {
        get { return askToWall; }
    }

    public string PublishID
    {
        get { return publishID; }
    }

    public string ToolTip
    {
        get { return m_tooltip; }
    }

    public StoreData StoreData
    {
        get { return storeData; }
    }

    public ItemType ItemType
    {
        get { return itemType; }
    }

    public ItemType AnalyticsType
    {
        get { return analyticsType; }
    }

    /// <summary>
    /// Powerup class linked to the specific powerup.
    /// </summary>
    public Powerup ItemClass
    {
        get { return itemClass; }
    }

    public bool IsPowerUp
    {
        get { return analyticsType == ItemType.POWERUP; }
    }

    public bool IsMaterial
    {
        // Every material is also purchaseable, since both need an item class.
        get { return itemClass != null && itemClass is Powerup_Material; }
    }

    public bool IsEnergy
    {
        get { return analyticsType == ItemType.ENERGY; }
    }

    public bool IsUpgrade
    {
        get { return analyticsType == ItemType.UPGRADE; }
    }

    public bool IsPurchaseable
    {
        // True for every item that has a powerup class, not only items sold in a store.
        get { return itemClass != null; }
    }

    public string InventoryTab
    {
        get { return inventoryTab; }
    }

    public bool IsPendulum
    {
        get { return name == "obj_pendulum"; }
    }

    //Holds the itemcache limit.
    private static Dictionary<string, int> itemCacheLimits;
    //Holds the item limit.
    private static Dictionary<string, int> itemLimits;

    public bool shouldBeInScene()
    {
        // Items not yet found or still requested appear in the scene.
        return (Status == ItemStatus.NOT_YET_FOUND || Status == ItemStatus.TO_BE_FOUND);
    }

    //only adds itself to the list now,  ItemCaches will alter the returned list in the future
    public virtual void getRawData(ref Dictionary<string, int> dataList)
    {
        // Dictionary.Add throws if this name is already in dataList; InventoryCache adds a second
        // name_count entry after this one.
        dataList.Add(name, (int)Status);
    }
    
    public void AddPowerup()
    {
        if (ItemClass != null)
        {
            // Goes through the clamped setter, so a full stack stays at max_uses while
            // PowerupAdded is still called.
            ++Quantity;
            ItemClass.PowerupAdded();            
        }
    }
    
    public void AddMaterial()
    {
        // Only items whose type is MATERIAL gain a unit.
        if (ItemType == ItemType.MATERIAL)
        ++Quantity;
    }

    public bool UsePowerup()
    {
        // Activate runs only when a unit is left, and the unit is spent and the profile saved only
        // if Activate reports success.
        if (ItemClass != null && Quantity > 0 && ItemClass.Activate())
        {
            --Quantity;
            myProfileManager.currentProfile.SaveProfile();
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// returns true if the powerup can be used since you'll just want to display feedback and return and not use the item if it's not ready yet
    /// if you return true here we are going to use the item with this.UsePowerup().
    /// </summary>
    /// <returns></returns>
    public bool CanUsePowerup()
    {
        if (ItemClass != null && Quantity > 0 )
        {
            // The powerup object decides readiness; a count of zero or no class gives false.
            return ItemClass.CanBeUsed;
        }
        return false;
    }

    public void UseItem()
    {
        // Never goes below zero.
        if (Quantity > 0)
        {
            --Quantity;
        }
    }
	
	
	
	/// <summary>
	/// Gets the cost of an item purchased with premium currency
	/// Eventually we'll add more things as the XML mature..
	/// This does not work with Freegiftpet or Freegiftcat
	/// </summary>
	/// <returns>
	/// A <see cref="System.Int32"/>
	/// </returns>
	public int GetPremiumCost()
	{
		int cost = 0;
		
		// Sums only the cash entry of the PURCHASE_PREMIUM lists; other currency keys are ignored,
		// and 0 means there is no cash price.
		foreach(KeyValuePair<string, int> kvp in StoreData.getPurchaseCosts(StoreData.CurrencyType.PURCHASE_PREMIUM))
		{
			switch (kvp.Key)
			{
			case "cash":
				cost += kvp.Value;
				break;
			}
		}
		return cost;
	}
	
	/// <summary>
	/// Gets the cost of an item purchased with nonpremium currency
	/// Eventually we'll add more things as the XML mature..
	/// This does not work with Freegiftpet or Freegiftcat
	/// </summary>
	/// <returns>
	/// A <see cref="System.Int32"/>
	/// </returns>
	public int GetNonPremiumCost()
	{
		int cost = 0;
		
		// Follows the same pattern for the credits entry of the PURCHASE_RESOURCES lists.
		foreach(KeyValuePair<string, int> kvp in StoreData.getPurchaseCosts(StoreData.CurrencyType.PURCHASE_RESOURCES))
		{
			switch (kvp.Key)
			{
			case "credits":
				cost += kvp.Value;
				break;
			}
		}
		return cost;
	}
}
