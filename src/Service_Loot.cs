/*
 * Turns drop tables into rewards for the current profile. ProcessLootTable parses drop_table nodes
 * into LootDrop objects kept in a static dictionary shared by every instance. Loot reads one roll
 * per table visit from the profile's LootRolls at LootCounter and advances the counter. It grants
 * each row whose inclusive range holds the roll and recurses into linked tables. GetLootResult
 * walks the same tables from a local copy of the counter and grants nothing, so with checkLootRoll
 * true it predicts what the next Loot call returns. GetDropRates flattens the item rows of a table
 * and its links.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using GCXmlNodeList = System.Collections.Generic.List<GCXmlNode>;

public class Service_Loot: Service {
    
    /// <summary>
    /// Totals from one loot walk: NCurrency from credits rows, PCurrency from cash rows, and Items
    /// mapping each inventory item to its quantity, with counts from linked tables summed in.
    /// </summary>
    public class LootResult
    {
        public Dictionary<InventoryItem,int> Items = new Dictionary<InventoryItem, int>();
        public Dictionary<string, Currency> Currencies = new Dictionary<string, Currency>();
        public int NCurrency;
        public int PCurrency;
        public bool isEmpty;

        public LootResult() {}
        
        /// <summary>
        /// Builds a result that holds exactly one of the given item.
        /// </summary>
        public LootResult(int ncurrency, int pcurrency, InventoryItem item)
        {
            NCurrency = ncurrency;
            PCurrency = pcurrency;
            Items.Add(item,1);
        }

        public struct Currency {
            public enum eCurrencyType {
                GRIND,
                PREMIUM,
                PREMIUM_GRIND,
                REAL
            }

            public eCurrencyType CurrencyType;
            public int Amount;

            public Currency(eCurrencyType currencyType, int amount)
            {
                CurrencyType = currencyType;
                Amount = amount;
            }
        }
    }
    
    /// <summary>
    /// Keyed by the id child of each drop_table node; because it is static, tables loaded by any
    /// instance are seen by all of them.
    /// </summary>
    private static Dictionary<string, LootDrop> DropTables = new Dictionary<string, LootDrop>();

    //loot is currently an xml node with a set of drop_table nodes.
    public void ProcessLootTable(GCXmlNode node)
    {
        GCXmlNodeList droptables = node.getChildren("drop_table");
        foreach (GCXmlNode dt in droptables)
        {
            // DropTables.Add throws when two drop_table nodes share an id, including an id already
            // loaded by an earlier call.
            string DropTableID = dt.getChild("id").getAttribute("value");
            LootDrop droptable = new LootDrop(dt.getChild("list"));
            DropTables.Add(DropTableID, droptable);
        }
    }
    
    public LootResult GetLootResult(string id)
    {
        return GetLootResult(id, false);
    }

    private static Dictionary<string, int> libertyCapDropRateist;
    private static Dictionary<string, int> queenCapDropRateList;

    /// <summary>
    /// Returns the numbers 1 to 100 in random order, each exactly once, by repeatedly drawing and
    /// removing a random entry from the remaining pool; Random.Range with int arguments excludes
    /// its upper bound, so any index from 0 to Count-1 can be drawn.
    /// </summary>
    public static List<int> GenerateLootRoll()
    {
        List<int> LootRollPool = new List<int>();

        for(int i = 1; i <= 100; i++)
        {
            LootRollPool.Add(i);
        }

        int rndIndex = 0;

        List<int> LootRolls = new List<int>();

        while(LootRollPool.Count > 0)
        {
            rndIndex = Random.Range(0, LootRollPool.Count);
            LootRolls.Add(LootRollPool[rndIndex]);
            LootRollPool.RemoveAt(rndIndex);
        }

        return LootRolls;
    }

    //check loot roll is for HIP drops
    public LootResult GetLootResult(string id, bool checkLootRoll)
    {
        // A copy of LootCounter is passed by ref, so the walk can step through later rolls while
        // the profile's own counter stays where it is.
        int counter = myProfileManager.currentProfile.LootCounter;
        LootResult lootResult = GetLootResult(id, checkLootRoll, ref counter);

        // Doubles the combined credits, linked tables included, to match Loot, which doubles each
        // credits row as it grants it; cash is doubled in neither.
        if (myProfileManager.currentProfile.DoubleCoinBoost)
        {
            lootResult.NCurrency *= 2;
        }

        return lootResult;
    }

    private LootResult GetLootResult(string id, bool checkLootRoll, ref int counter)
    {
        var lootResult = new LootResult();
        if (DropTables.ContainsKey(id))
        {
            LootDrop droptable = DropTables[id];

            // Reads the rolls from the current LootCounter on without advancing it, so a preview
            // shows the rolls that the next Loot call will use, links included. It throws if
            // LootCounter is past the end of LootRolls.
            int LootRoll = myProfileManager.currentProfile.LootRolls[counter++];
            
            // With checkLootRoll false, every row is taken whatever the roll, which gives the full
            // contents of the table.
            foreach(LootDrop.drop itemDrop in droptable.ItemDrops)
            {
                //if verification check is on, continue to next item drop
                if (checkLootRoll && (LootRoll < itemDrop.StartRange ||
                    LootRoll > itemDrop.EndRange))
                {
                    continue;
                }

                // xp rows match but add nothing, and credits and cash add their Quantity; any
                // other id is matched by inventory item name, and an id with no matching item adds
                // nothing.
                switch (itemDrop.ID)
                {
                    // IMPORTANT Loot results are here and not having them causes the loot result objs to be empty.
                    case "xp":
                        break;
                    case "credits":
                        lootResult.NCurrency += itemDrop.Quantity;
                        break;
                    case "cash":
                        lootResult.PCurrency += itemDrop.Quantity;
                        break;
                    default:
                        foreach (var item in myProfileManager.currentProfile.inventory.items)
                        {
                            if (item.name != itemDrop.ID) continue;
                            
                            // Dictionary.Add throws if the same inventory item is added twice, for
                            // example two drop rows with the same id.
                            lootResult.Items.Add(item, itemDrop.Quantity);
                        }
                        break;
                }
            }
            // Each link repeats Quantity times, and every repeat walks the linked table with the
            // next roll, reading rolls in the same depth-first order as Loot. With checkLootRoll
            // false, every link is walked whatever the roll, so later rolls no longer line up with
            // Loot.
            foreach(LootDrop.drop dropLink in droptable.Links)
            {
                if (checkLootRoll && (LootRoll < dropLink.StartRange ||
                    LootRoll > dropLink.EndRange))
                {
                    continue;
                }

                for(int i = dropLink.Quantity; i > 0; i--)
                {
                    var linkResult = GetLootResult(dropLink.ID, checkLootRoll, ref counter);
                    lootResult.NCurrency += linkResult.NCurrency;
                    lootResult.PCurrency += linkResult.PCurrency;
                    foreach (var item in linkResult.Items)
                    {
                        // An item already present, e.g. from an earlier repeat, adds to its count.
                        int count;
                        lootResult.Items.TryGetValue(item.Key, out count);
                        lootResult.Items[item.Key] = count + item.Value;
                    }
                }
            }
            
        }

        return lootResult;
    }

    /// <summary>
    /// Collects the item rows of a table and, recursively, of every linked table, skipping credits,
    /// cash, xp and ids the profile has no item for. Link ranges are ignored, and each returned row
    /// keeps the range that applies to its own table's roll, not the top table's. An unknown id
    /// gives an empty list.
    /// </summary>
    public List<LootDrop.drop> GetDropRates(string id)
    {
        List<LootDrop.drop> DropList = new List<LootDrop.drop>();

        if (DropTables.ContainsKey(id))
        {
            LootDrop droptable = DropTables[id];

            foreach (LootDrop.drop dropItem in droptable.ItemDrops)
            {
                if (dropItem.ID != "credits" && dropItem.ID != "cash" && dropItem.ID != "xp")
                {
                    if (myProfileManager.currentProfile.getItem(dropItem.ID) != null)
                    {
                        DropList.Add(dropItem);
                    }
                }
            }

            foreach (LootDrop.drop dropLink in droptable.Links)
            {
                List<LootDrop.drop> SubDropList = GetDropRates(dropLink.ID);
                foreach (LootDrop.drop dr in SubDropList)
                {
                    DropList.Add(dr);
                }
            }

        }

        return DropList;
    }

    public LootResult Loot(string id)
    {
        LootResult lootResult = new LootResult();

        if (DropTables.ContainsKey(id))
        {
            LootDrop droptable = DropTables[id];

            // The roll is read and LootCounter advanced before any row is granted, so each linked
            // table visited below reads the next roll in turn.
            int LootRoll = myProfileManager.currentProfile.LootRolls[myProfileManager.currentProfile.LootCounter];
            myProfileManager.currentProfile.LootCounter++;

            foreach (LootDrop.drop itemDrop in droptable.ItemDrops)
            {
                // Ranges are inclusive at both ends: a row from 1 to 25 matches rolls 1 through
                // 25, which is a dropChance of 25.
                if (LootRoll >= itemDrop.StartRange && LootRoll <= itemDrop.EndRange)
                {
                    switch (itemDrop.ID)
                    {
                        case "xp":
                            break;
                        case "credits":
                            // The double coin boost doubles what is granted. The cast to ulong
                            // turns a negative quantity into a very large grant.
                            int credits = myProfileManager.currentProfile.DoubleCoinBoost ? itemDrop.Quantity * 2 : itemDrop.Quantity;
                            myProfileManager.currentProfile.GrantNCurrency((ulong)credits, false);
                            lootResult.NCurrency += credits;
                            break;
                        case "cash":
                            myProfileManager.currentProfile.GrantPCurrency((ulong)itemDrop.Quantity, false);
                            lootResult.PCurrency += itemDrop.Quantity;
                            break;
                        default:
                            // Each unit of Quantity is granted separately: purchasable items
                            // become a powerup of their class, materials go through AddMaterial,
                            // and anything else is grabbed into the inventory by id.
                            foreach (InventoryItem item in myProfileManager.currentProfile.inventory.items)
                            {
                                if (item.name == itemDrop.ID)
                                {
                                    for (int i = itemDrop.Quantity; i > 0; i--)
                                    {
                                        if (item.IsPurchaseable)
                                        {
                                            myProfileManager.currentProfile.AddPowerup(item.ItemClass);
                                        }
                                        else if (item.IsMaterial)
                                        {
                                            myProfileManager.currentProfile.AddMaterial(item);
                                        }
                                        else
                                        {
                                            myProfileManager.currentProfile.inventory.itemGrabbed(itemDrop.ID, false, false);
                                        }
                                    }
                                    // As in the preview, Add throws if this result already holds
                                    // the same item.
                                    lootResult.Items.Add(item, itemDrop.Quantity);
                                }
                            }
                            break;
                    }
                }
            }
            foreach (LootDrop.drop dropLink in droptable.Links)
            {
                // Link rows use the same inclusive test against this table's roll. Each of the
                // Quantity repeats calls Loot again, which uses another roll and grants its own
                // rewards before its totals are merged here.
                if (LootRoll >= dropLink.StartRange && LootRoll <= dropLink.EndRange)
                {
                    for (int i = dropLink.Quantity; i > 0; i--)
                    {
                        LootResult linkResult = Loot(dropLink.ID);
                        lootResult.NCurrency += linkResult.NCurrency;
                        lootResult.PCurrency += linkResult.PCurrency;
                        foreach (KeyValuePair<InventoryItem, int> item in linkResult.Items)
                        {
                            int count;
                            lootResult.Items.TryGetValue(item.Key, out count);
                            lootResult.Items[item.Key] = count + item.Value;
                        }
                    }
                }
            }
        }
        else
        {
            // An unknown id uses no roll and returns an empty result.
            Debug.Log("Loot table '" + id + "' is not defined!");
        }

        return lootResult;
    }
}

/// <summary>
/// Parsed contents of one drop table: ItemDrops are rewards granted directly and Links are other
/// tables to visit. Both use drop, whose ID is a reward name for item rows and a table id for link
/// rows.
/// </summary>
public class LootDrop 
{
    public List<drop> ItemDrops = new List<drop>();
    public List<drop> Links = new List<drop>();
    public struct drop {
        public int StartRange;
        public int EndRange;
        public string ID;
        public int Quantity;
        public int dropChance;

        public drop(int start, int end, string id, int quantity)
        {
            StartRange = start;
            EndRange = end;
            ID = id;
            Quantity = quantity;
            // Size of the inclusive range; for example, start 26 and end 50 give 25.
            dropChance = (end - start) + 1;
        }
    }

    /// <summary>
    /// Reads drop_item children into ItemDrops and drop_droptable children into Links; each row
    /// takes start, end, link_id and quantity from the value attribute of child nodes with those
    /// names.
    /// </summary>
    public LootDrop(GCXmlNode dropList) {
        GCXmlNodeList itemRows = dropList.getChildren("drop_item");
        foreach (GCXmlNode dt in itemRows)
        {
            int StartRange = GCTools.stringToInt(dt.getChild("start").getAttribute("value"));
            int EndRange = GCTools.stringToInt(dt.getChild("end").getAttribute("value"));
            string ID = dt.getChild("link_id").getAttribute("value");
            int Quantity = GCTools.stringToInt(dt.getChild("quantity").getAttribute("value"));
            drop dropItem = new drop(StartRange, EndRange, ID, Quantity);
            ItemDrops.Add(dropItem);
        }
        GCXmlNodeList links = dropList.getChildren("drop_droptable");
        foreach (GCXmlNode dt in links)
        {
            int StartRange = GCTools.stringToInt(dt.getChild("start").getAttribute("value"));
            int EndRange = GCTools.stringToInt(dt.getChild("end").getAttribute("value"));
            string ID = dt.getChild("link_id").getAttribute("value");
            int Quantity = GCTools.stringToInt(dt.getChild("quantity").getAttribute("value"));
            drop dropItem = new drop(StartRange, EndRange, ID, Quantity);
            Links.Add(dropItem);
        }

    }
}
