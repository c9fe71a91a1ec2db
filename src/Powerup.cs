/// <summary>
/// Behaviour behind an inventory item with a "class" attribute. The item's name is the ID.
/// </summary>
[System.Serializable]
public class Powerup
{
	public string ID = string.Empty;

	public virtual bool CanBeUsed
	{
		get { return true; }
	}

	public virtual void Initialize(GCXmlNode node)
	{
		ID = node.getAttribute("name");
	}

	public virtual bool Activate()
	{
		return true;
	}

	public virtual void PowerupAdded()
	{
	}

	/// <summary>
	/// Pays the item's price with held coins (PURCHASE_RESOURCES) or diamonds (any other type) and
	/// reports the result through PurchaseVerified; without enough, opens the currency store.
	/// </summary>
	public virtual void RequestPurchase(Gui sender)
	{
		myProfile profile = myProfileManager.currentProfile;
		InventoryItem item = profile.getItem(ID);
		StoreData.CurrencyType type = item.Default_purchase_type;
		bool coins = type == StoreData.CurrencyType.PURCHASE_RESOURCES;
		bool paid = coins ? profile.SpendNCurrency((ulong)item.GetNonPremiumCost()) : profile.SpendPCurrency((ulong)item.GetPremiumCost());
		PurchaseVerified(paid, type);
		if (paid)
			Main.PurchaseFromStore(item, type);
		else
			((Gui_CurrencyStoreWindow)GuiManager.current.getGui("currency_store_window")).openToTab(coins ? "coins" : "diamonds");
	}

	public virtual void PurchaseVerified(bool success, StoreData.CurrencyType type)
	{
	}
}
