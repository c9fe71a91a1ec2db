/*
 * Shows the profile's premium currency in a label and a promotion countdown in a timer label.
 * LocalStart subscribes to the profile's currency-change event and OnDestroy removes that handler.
 * If the label carries a rolling counter, changes animate through it; otherwise the text is set
 * directly. localUpdate refreshes the countdown on every update.
 */
using UnityEngine;

public class Gui_CashBar : Gui {

    //vars
	public UILabel diamondsText;
	private UIRollingCounter counter;
    public UILabel timerText;

	//override methods
	public override void LocalStart () {
        base.LocalStart(); 

		if (diamondsText != null) {
			counter = diamondsText.GetComponent<UIRollingCounter>();
			// The handler is subscribed before the counter check, so it runs on either display
			// path.
			myProfileManager.currentProfile.onPCurrencyChanged += valueChanged;
			if (counter != null) {
				counter.Init(myProfileManager.currentProfile.PCurrency, "#,###,##0", string.Empty, string.Empty, true);
			}
			else {
				diamondsText.text = myProfileManager.currentProfile.PCurrency.ToString("#,###,##0");
			}
		}
	}

	void OnDestroy() {
		myProfileManager.currentProfile.onPCurrencyChanged -= valueChanged;
	}

	public void SetDelegates() {
		// Adds the handler only when the event has no subscribers at all; if any other handler is
		// attached, nothing is added.
		if (myProfileManager.currentProfile.onPCurrencyChanged == null) {
			myProfileManager.currentProfile.onPCurrencyChanged += valueChanged;
		}
	}

    private void valueChanged( ulong newValue, ulong oldValue ) {
		if(counter != null) {
			counter.SetLabel(newValue, "#,###,##0", string.Empty, string.Empty, 0.5f, true);
		}
		else {
			diamondsText.text = newValue.ToString("#,###,##0");
		}
	}

	/// <summary>
	/// Opens the currency store on its diamonds tab and records the purchase type and top-bar
	/// location for analytics.
	/// </summary>
	public void addCoins() {
		((Gui_CurrencyStoreWindow)GuiManager.current.getGui("currency_store_window")).openToTab("diamonds");
		Analytics.PurchaseType = Analytics.EPurchaseType.BUYDIAMONDS;
		Analytics.PurchaseLocation = Analytics.EPurchaseLocation.TOPBAR;
	}
    
    protected override void localUpdate()
    {
        base.localUpdate();

        if (timerText != null)
        {
            if (myProfileManager.currentProfile.currentPromo != null)
            {
                // Once the promo expires, the timer is blanked. Each premium purchase that expires
                // but has not yet expired has its expiry set again to its own date. The return
                // skips the countdown text.
                if (myProfileManager.currentProfile.currentPromo.IsExpired)
                {
                    timerText.text = string.Empty;

                    foreach (Inventory.PremiumPurchase pp in myProfileManager.currentProfile.inventory.premiumpurchases)
                    {
                        if (pp.Expires && !pp.IsExpired)
                            pp.SetExpiry(pp.ExpiryDate);
                    }

                    return;
                }
                else
                {
                    timerText.text = myProfileManager.currentProfile.currentPromo.TimeRemaining;
                }
            }
            else
            {
                timerText.text = string.Empty;
            }
        }
    }
}
