/*
 * Takes the episode ID left in Service_EpisodeRewardsWindow and rolls that episode's drop through
 * Service_Loot. It reports the episode and loot to analytics, saves the profile, and only then
 * shows the episode title and the loot rows. Opening and closing follow the same sequence as the
 * other menu windows: exclusivity, script pause, tweens, and cleanup in onFadeComplete.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shown through the window queue after an episode is finished: it grants the episode's drop and
/// lists what it gave.
/// </summary>
public class Gui_EpisodeRewardsWindow : GuiWindow
{
	public UILabel titleLabel;
	public UIRewardsPanel rewardsPanel;

	private Service_EpisodeRewardsWindow episodeRewardsSvc = Service.get<Service_EpisodeRewardsWindow>();
	private Service_Exclusivity exclusivity = Service.get<Service_Exclusivity>();

	public override void Open()
	{
		EpisodeData episode = EpisodeManager.GetEpisodeData(episodeRewardsSvc.EpisodeID);
		// Cleared right after it is read, so each stored episode ID is used by a single Open.
		episodeRewardsSvc.EpisodeID = string.Empty;
		Service_Loot.LootResult loot = Service.get<Service_Loot>().Loot(episode.Drop);
		Analytics.EpisodeCompleteEvent(episode, loot);
		// The save comes before anything is shown, so the granted loot is already written into the
		// profile when the window appears.
		myProfileManager.currentProfile.SaveProfile();

		NGUITools.SetActive(gameObject, true);
		titleLabel.text = Localization.Localize(episode.ID);
		rewardsPanel.SetLoot(loot);

		exclusivity.request(this);
		Game.current.PauseScripts = true;
		Service_Sound.play(SoundsManager.requestAudioClip("ui_menu_swoosh_in"), SoundType.EFFECT);
		GCTools.playTweens(gameObject, 0, true, false, null, string.Empty);
		UIDarkener.Instance.Show(gameObject, 0f);
	}

	private void claim_onMouseClick()
	{
		Close();
	}

	public override void Close()
	{
		Service_Sound.play(SoundsManager.requestAudioClip("ui_menu_swoosh_out"), SoundType.EFFECT);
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
