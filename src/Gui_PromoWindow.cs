/*
 * Shows a single promo offer. Open stamps the purchase's expiry, fills the title and description,
 * initializes the premium row, then fades in with the darkener. Unlike the queued windows it takes
 * no exclusivity and does not pause scripts, and closing only fades out and deactivates.
 */
using UnityEngine;

/// <summary>
/// Time-limited offer: starts the purchase's countdown (it becomes the profile's current promo) and
/// shows it as one premium row.
/// </summary>
public class Gui_PromoWindow : Gui
{
	public UILabel titleLabel;
	public UILabel descriptionLabel;
	public Gui_PremiumItemTemplate offer;

	public void Open(string title, string description, Inventory.PremiumPurchase purchase, int seconds)
	{
		// Expiry is the local clock plus seconds: 3600 ends the offer one hour after Open.
		purchase.SetExpiry(System.DateTime.Now.AddSeconds(seconds));

		NGUITools.SetActive(gameObject, true);
		titleLabel.text = Localization.Localize(title);
		descriptionLabel.text = Localization.Localize(description);
		offer.Initialize(purchase, this);

		Service_Sound.play(SoundsManager.requestAudioClip("ui_menu_swoosh_in"), SoundType.EFFECT);
		GCTools.playTweens(gameObject, 0, true, false, null, string.Empty);
		UIDarkener.Instance.Show(gameObject, 0f);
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
