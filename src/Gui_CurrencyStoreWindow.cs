using UnityEngine;

/// <summary>
/// Store of premium purchases (coin and diamond packs), one tab at a time. Buying goes through
/// Inventory.PremiumPurchase.RequestPurchase, which takes no real money in this build.
/// </summary>
public class Gui_CurrencyStoreWindow : Gui
{
	public UIGrid grid;
	public GameObject itemTemplate;

	/// <summary>
	/// Lists the tab's offers, leaving out expired promotions and the offers a running promotion
	/// replaces.
	/// </summary>
	public void openToTab(string tab)
	{
		GCTools.DestroyChildGameObjects(grid.transform);
		foreach (Inventory.PremiumPurchase purchase in myProfileManager.currentProfile.inventory.premiumpurchases)
		{
			if (purchase.tab == tab && !purchase.IsExpired && !isReplaced(purchase))
			{
				NGUITools.AddChild(grid.gameObject, itemTemplate).GetComponent<Gui_PremiumItemTemplate>().Initialize(purchase, this);
			}
		}
		grid.Reposition();

		if (!NGUITools.GetActive(gameObject))
		{
			NGUITools.SetActive(gameObject, true);
			Service_Sound.play(SoundsManager.requestAudioClip("ui_menu_swoosh_in"), SoundType.EFFECT);
			GCTools.playTweens(gameObject, 0, true, false, null, string.Empty);
			UIDarkener.Instance.Show(gameObject, 0f);
		}
	}

	private bool isReplaced(Inventory.PremiumPurchase purchase)
	{
		foreach (Inventory.PremiumPurchase promo in myProfileManager.currentProfile.inventory.premiumpurchases)
		{
			if (promo.Expires && !promo.IsExpired && promo.replace == purchase.id)
			{
				return true;
			}
		}
		return false;
	}

	private void diamonds_onMouseClick()
	{
		openToTab("diamonds");
	}

	private void coins_onMouseClick()
	{
		openToTab("coins");
	}

	private void close_onMouseClick()
	{
		Service_Sound.play(SoundsManager.requestAudioClip("ui_menu_swoosh_out"), SoundType.EFFECT);
		GCTools.playTweens(gameObject, 0, false, false, gameObject, "onFadeComplete");
		UIDarkener.Instance.Hide(gameObject);
	}

	private void onFadeComplete()
	{
		NGUITools.SetActive(gameObject, false);
	}
}
