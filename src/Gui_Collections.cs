/*
 * Opens a modal window that lists every collection as one reward row, with the collection's level
 * as the count and a localized level label as the prefix. Open fills the panel, claims
 * exclusivity, pauses scripts, plays the swoosh and tweens, and darkens the screen behind it.
 * Close starts the fade-out. The tween's onFadeComplete callback then deactivates the window,
 * drops exclusivity, resumes scripts and raises OnClose.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The exhibits (collections) with their levels. OpenToCollection titles the window with the one
/// exhibit asked about, such as the exhibit that unlocks an episode.
/// </summary>
public class Gui_Collections : GuiWindow
{
	public UILabel titleLabel;
	public UIRewardsPanel collectionsPanel;

	private Service_Exclusivity exclusivity = Service.get<Service_Exclusivity>();

	public void openMenu()
	{
		Open();
	}

	public void closeMenu()
	{
		Close();
	}

	public void OpenToCollection(string collectionID)
	{
		Open();
		// Runs after Open, so it overwrites the generic title that Open has just set.
		titleLabel.text = Localization.Localize(collectionID);
	}

	public override void Open()
	{
		NGUITools.SetActive(gameObject, true);
		titleLabel.text = Localization.Localize("ui_collections_title");
		List<UIRewardsPanel.Reward> exhibits = new List<UIRewardsPanel.Reward>();
		foreach (Collection collection in Collection.collections)
		{
			UIRewardsPanel.Reward exhibit = new UIRewardsPanel.Reward(collection.ID, collection.ID, collection.Level);
			// Replaces the Reward's default "x" prefix with the localized level label and a
			// trailing space.
			exhibit.prefix = Localization.Localize("ui_collections_level") + " ";
			exhibits.Add(exhibit);
		}
		collectionsPanel.SetRewards(exhibits);

		exclusivity.request(this);
		Game.current.PauseScripts = true;
		Service_Sound.play(SoundsManager.requestAudioClip("ui_menu_swoosh_in"), SoundType.EFFECT);
		GCTools.playTweens(gameObject, 0, true, false, null, string.Empty);
		UIDarkener.Instance.Show(gameObject, 0f);
	}

	private void close_onMouseClick()
	{
		Close();
	}

	public override void Close()
	{
		Service_Sound.play(SoundsManager.requestAudioClip("ui_menu_swoosh_out"), SoundType.EFFECT);
		// Names onFadeComplete as the finish callback, so deactivation and cleanup wait until the
		// fade-out has played instead of cutting it short.
		GCTools.playTweens(gameObject, 0, false, false, gameObject, "onFadeComplete");
		UIDarkener.Instance.Hide(gameObject);
	}

	private void onFadeComplete()
	{
		NGUITools.SetActive(gameObject, false);
		exclusivity.drop(this);
		Game.current.PauseScripts = false;

		if (OnClose != null)
		{
			OnClose(this);
		}
	}

	public override void Enqueue(Dictionary<string, string> parameters)
	{
	}
}
