/*
 * Initialize binds a row to its store window and item, scales the picture and fills the row.
 * Refresh redraws the name, the held quantity, the price in the item's default currency and the
 * buy button's state. Refresh runs again on enable, on a language change and after each purchase
 * request.
 */
using UnityEngine;

/// <summary>
/// One item row of a shop or storage window: name, picture, quantity held and price, with a buy
/// button that is locked while the store's lock variable is below 1.
/// </summary>
public class Gui_ItemTemplate : MonoBehaviour
{
	public UILabel nameLabel;
	public UISprite itemImage;
	public UILabel quantityLabel;
	public UILabel costLabel;
	public UIButton buyButton;

	protected InventoryItem inventoryItem;
	private Gui store;
	private Vector3 targetScale;

	public InventoryItem InventoryItem
	{
		get { return inventoryItem; }
	}

	private void Awake()
	{
		// Captured in Awake, so ScaleSprite scales each new picture towards the prefab's original
		// scale rather than towards a previous item's.
		targetScale = itemImage.transform.localScale;
	}

	public void Initialize(Gui window, InventoryItem item)
	{
		store = window;
		inventoryItem = item;
		itemImage.spriteName = item.SpriteName;
		GCTools.ScaleSprite(itemImage, targetScale, true);
		Refresh();
	}

	private void Refresh()
	{
		nameLabel.text = Localization.Localize(inventoryItem.name);
		quantityLabel.text = inventoryItem.Quantity.ToString();
		if (inventoryItem.Default_purchase_type == StoreData.CurrencyType.PURCHASE_RESOURCES)
		{
			// "#,##0" groups thousands with no decimals: 12500 shows as "12,500", with the
			// separator taken from the current culture.
			costLabel.text = inventoryItem.GetNonPremiumCost().ToString("#,##0") + " " + Localization.Localize("credits");
		}
		else
		{
			costLabel.text = inventoryItem.GetPremiumCost().ToString("#,##0") + " " + Localization.Localize("cash");
		}
		string lockedVar = inventoryItem.StoreData.GetLockedVar(store.id);
		// A null or empty lock name leaves the button enabled. getVar gives 0 for a variable never
		// set, so a named but unset lock keeps the button disabled.
		buyButton.isEnabled = string.IsNullOrEmpty(lockedVar) || myProfileManager.currentProfile.getVar(lockedVar) >= 1;
	}

	private void OnEnable()
	{
		// Null before Initialize, so a fresh row's first enable skips Refresh.
		if (inventoryItem != null)
		{
			Refresh();
		}
	}

	private void OnLocalize(Localization loc)
	{
		OnEnable();
	}

	private void buy_onMouseClick()
	{
		inventoryItem.ItemClass.RequestPurchase(store);
		Refresh();
	}
}
