using UnityEngine;
using System;

/// <summary>
/// Asks the player to confirm a purchase; the callback gets true on confirm and false on cancel,
/// after the window starts closing.
/// </summary>
public class Gui_ConfirmPurchaseWindow : Gui
{
	public UILabel titleLabel;
	public UILabel descriptionLabel;
	public UILabel priceLabel;
	public UILabel buttonLabel;
	public UISprite itemImage;

	private Action<bool> callback;
	private Vector3 targetScale;

	protected override void localAwake()
	{
		targetScale = itemImage.transform.localScale;
	}

	public void Open(string title, string description, string price, UIAtlas atlas, string spriteName, Action<bool> onConfirm, string buttonText)
	{
		callback = onConfirm;

		NGUITools.SetActive(gameObject, true);
		titleLabel.text = title;
		descriptionLabel.text = description;
		priceLabel.text = price;
		buttonLabel.text = buttonText;
		itemImage.atlas = atlas;
		itemImage.spriteName = spriteName;
		GCTools.ScaleSprite(itemImage, targetScale, true);

		Service_Sound.play(SoundsManager.requestAudioClip("ui_menu_swoosh_in"), SoundType.EFFECT);
		GCTools.playTweens(gameObject, 0, true, false, null, string.Empty);
		UIDarkener.Instance.Show(gameObject, 0f);
	}

	private void answer(bool confirmed)
	{
		Service_Sound.play(SoundsManager.requestAudioClip("ui_menu_swoosh_out"), SoundType.EFFECT);
		GCTools.playTweens(gameObject, 0, false, false, gameObject, "onFadeComplete");
		UIDarkener.Instance.Hide(gameObject);

		// Cleared first, so a second click while the window fades answers nothing.
		Action<bool> answerTo = callback;
		callback = null;
		if (answerTo != null)
		{
			answerTo(confirmed);
		}
	}

	private void confirm_onMouseClick()
	{
		answer(true);
	}

	private void cancel_onMouseClick()
	{
		answer(false);
	}

	private void onFadeComplete()
	{
		NGUITools.SetActive(gameObject, false);
	}
}
