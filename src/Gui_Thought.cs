using UnityEngine;

/// <summary>
/// The thought bubble (Gui "thought"): text, speaker and a portrait on the left or right side. A
/// thought without a portrait shows the profile's default portrait; Alignment.NONE shows none.
/// </summary>
public class Gui_Thought : Gui
{
	public UILabel textLabel;
	public UILabel speakerLabel;
	public UISprite portraitLeft;
	public UISprite portraitRight;

	private Vector3 homePosition;

	public override void LocalStart()
	{
		homePosition = transform.localPosition;
	}

	public void show(string text, string portrait, Alignment portraitSide, Point2D locationOffset, string speaker)
	{
		NGUITools.SetActive(gameObject, true);
		transform.localPosition = homePosition + new Vector3(locationOffset.x, -locationOffset.y, 0f);

		textLabel.text = Localization.Localize(text);
		speakerLabel.text = string.IsNullOrEmpty(speaker) ? string.Empty : Localization.Localize(speaker);

		if (string.IsNullOrEmpty(portrait)) portrait = myProfileManager.currentProfile.Default_portrait;
		if (string.IsNullOrEmpty(portrait)) portrait = Constants.DEFAULT_PORTRAIT;
		portrait = portrait.Substring(portrait.LastIndexOf("/") + 1);
		portraitLeft.spriteName = portrait;
		portraitRight.spriteName = portrait;
		NGUITools.SetActive(portraitLeft.gameObject, portraitSide == Alignment.LEFT);
		NGUITools.SetActive(portraitRight.gameObject, portraitSide == Alignment.RIGHT);
	}

	public void hide()
	{
		NGUITools.SetActive(gameObject, false);
	}

	private void bubble_onClick()
	{
		Service.get<Service_Conversation>().bubbleClicked();
	}
}
