using UnityEngine;

/// <summary>
/// One store offer row; fills its labels from a premium purchase tier and starts the buy request.
/// </summary>
public class Gui_PremiumItemTemplate : MonoBehaviour
{
	public UILabel nameLabel;
	public UISprite itemImage;
	public UILabel quantityLabel;
	public CurrencyLabel costLabel;
	public CurrencyLabel saleCostLabel;
	public GameObject saleCostObject;
	public GameObject saleBadgeObject;
	public UILabel saleBadgeLabel;
	public UILabel promoTimer;
	public GameObject promoBadge;
	public UILabel promoLabel;
	public UIButton buyButton;
	
	private Inventory.PremiumPurchase PPTier;
	private Gui Store;
	private Vector3 targetScale;
	private Gui_ActivityBlocker PurchaseLoader;
	
	private void Awake()
	{
		// Captured once in Awake so every Initialize scales the new sprite to the prefab's
		// original size, not to a size left by an earlier sprite.
		targetScale = itemImage.transform.localScale;
	}

	public void Initialize(Inventory.PremiumPurchase tier, Gui store)
	{
		Store = store;
		PPTier = tier;
		
		// The name is built from quantity padded to six digits and tier padded to three, so
		// sorting by name orders rows by quantity then tier. Example: quantity 500, tier "2" gives
		// "000500002_" followed by the id.
		name = PPTier.quantity.ToString().PadLeft(6, '0') + PPTier.tier.PadLeft(3, '0') + "_" + PPTier.id;
		
		itemImage.spriteName = tier.imageID;
		GCTools.ScaleSprite(itemImage, targetScale, true);
		
		setCurrencyLabels();
	}
	
	/// <summary>
	/// Called again from OnEnable and OnLocalize, so it has to rebuild every label and badge from
	/// PPTier alone. Does nothing until Initialize has set a tier.
	/// </summary>
	private void setCurrencyLabels()
	{
		if(PPTier != null)
		{
			nameLabel.text = Localization.Localize(PPTier.description);
			quantityLabel.text = PPTier.quantity.ToString("#,##0");
			
			// A tier on sale names in saleItem the tier it is sold in place of: that tier's price is
			// the cost, and this one's the sale cost. The price is the tier's credits in dollars.
			Inventory.PremiumPurchase regularTier = string.IsNullOrEmpty(PPTier.saleItem) ? null : myProfileManager.currentProfile.inventory.getPremiumPurchaseByID(PPTier.saleItem);
			NGUITools.SetActive(saleCostObject, regularTier != null);
			if(regularTier != null)
			{
				costLabel.SetPrice(splitPriceString((regularTier.credits * regularTier.conversion).ToString("$0.00")));
				saleCostLabel.SetPrice(splitPriceString((PPTier.credits * PPTier.conversion).ToString("$0.00")));
			}
			else
			{
				costLabel.SetPrice(splitPriceString((PPTier.credits * PPTier.conversion).ToString("$0.00")));
			}
			
			// An empty sale or promo string hides its badge, so a reused row never keeps a stale
			// badge.
			if(!string.IsNullOrEmpty(PPTier.saleString))
			{
				NGUITools.SetActive(saleBadgeObject, true);
				saleBadgeLabel.text = Localization.Localize(PPTier.saleString);
			}
			else
			{
				NGUITools.SetActive(saleBadgeObject, false);
			}
			
			if(!string.IsNullOrEmpty(PPTier.promoString))
			{
				NGUITools.SetActive(promoBadge, true);
				promoLabel.text = Localization.Localize(PPTier.promoString);
			}
			else
			{
				NGUITools.SetActive(promoBadge, false);
			}
			
			// The timer label is optional on the prefab, and it is shown only for tiers that
			// expire.
			if(promoTimer != null)
			{
				if(PPTier.Expires)
				{
					NGUITools.SetActive(promoTimer.gameObject, true);
					UpdateTimer();
				}
				else
				{
					NGUITools.SetActive(promoTimer.gameObject, false);
				}
			}
		}
	}
	
	/// <summary>
	/// Example: "$4.99" splits into "$" and "4.99". A price of "12" gives an empty symbol, and one
	/// with no digit gives an empty numeric part.
	/// </summary>
	private string[] splitPriceString(string price)
	{
		// An empty price returns two empty parts rather than falling through to the loop.
		if(price.Length == 0)
		{
			return new string[] {string.Empty, string.Empty};
		}
		
		//price string going in is formed as "$xx.xx"
		//this method finds the first number in the string, and splits the string there.
		//returns the entire string if no number is found.
		
		for (int i = 0; i < price.Length; i++)
		{
			char c = price[i];
			
			if(char.IsNumber(c))
			{
				if(i > 0)
				{
					//return two substrings, the currency symbol and a numeric string
					return new string[] {price.Substring(0, i), price.Substring(i)};
				}
				else
				{
					//can't find the symbol part, return empty for symbol part and price with no change for price part
					return new string[] {string.Empty, price};
				}
			}
		}
		
		//can't find number part, return price with no changes for symbol part and empty for price part
		return new string[] {price, string.Empty};
	}
	
	private void OnLocalize(Localization loc)
	{
		setCurrencyLabels();
	}
	
	/// <summary>
	/// Shows the purchase loader before the request is sent. The loader is looked up once and
	/// cached, and the purchase still goes ahead if no loader is found.
	/// </summary>
	public void Purchase()
	{
		Debug.Log("Purchase Called");
		if(PPTier != null)
		{
			//animate in purchase blocker
			if(PurchaseLoader == null)
			{
				PurchaseLoader = GuiManager.current.getGui("purchase_loader") as Gui_ActivityBlocker;
			}
			if(PurchaseLoader != null)
			{
				PurchaseLoader.FadeIn();
			}
			
			PPTier.RequestPurchase(Store);
		}
	}

	private void OnEnable()
	{
		setCurrencyLabels();
	}
	
	private void Update()
	{
		UpdateTimer();
	}
	
	/// <summary>
	/// Runs every frame. Once the tier has expired the buy button stays disabled, and nothing here
	/// enables it again.
	/// </summary>
	public void UpdateTimer()
	{
		if(promoTimer != null && NGUITools.GetActive(promoTimer.gameObject) && PPTier != null)
		{
			if(PPTier.IsExpired)
			{
				buyButton.isEnabled = false;
			}
			promoTimer.text = PPTier.TimeRemaining;
		}
	}
}
