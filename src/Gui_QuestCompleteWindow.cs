using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shown through the window queue when a quest's tasks are all done; claiming grants the quest's
/// loot and completes the quest.
/// </summary>
public class Gui_QuestCompleteWindow : GuiWindow
{
	public UILabel nameLabel;
	public UITexture questImage;
	public UIRewardsPanel rewardsPanel;

	private QuestData quest;
	private Service_Loot.LootResult loot;
	private Service_Exclusivity exclusivity = Service.get<Service_Exclusivity>();

	public void openWindow(Service_Loot.LootResult result, string questID)
	{
		loot = result;
		quest = QuestManager.GetQuestData(questID);
		WindowQueue.Instance.Enqueue(this);
	}

	public override void Open()
	{
		NGUITools.SetActive(gameObject, true);
		nameLabel.text = Localization.Localize(quest.Name);
		questImage.mainTexture = TextureManager.loadTexture("data/images/" + quest.Image);
		rewardsPanel.SetLoot(loot);

		exclusivity.request(this);
		Game.current.PauseScripts = true;
		Service_Sound.play(SoundsManager.requestAudioClip("ui_menu_swoosh_in"), SoundType.EFFECT);
		GCTools.playTweens(gameObject, 0, true, false, null, string.Empty);
		UIDarkener.Instance.Show(gameObject, 0f);
	}

	/// <summary>
	/// The shown loot was a preview of the next roll; Loot rolls that same roll and grants it. Only
	/// the first click claims.
	/// </summary>
	private void claim_onMouseClick()
	{
		if (loot == null)
		{
			return;
		}
		loot = null;
		Analytics.QuestCompleteEvent(quest, Service.get<Service_Loot>().Loot(quest.DropTableID));
		QuestManager.SetCompleteAndNotifyServer(quest.ID);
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
		Service.get<Service_Quests>().WindowDismissed(this);

		if (OnClose != null)
		{
			OnClose(this);
		}
	}

	public override void Enqueue(Dictionary<string, string> parameters)
	{
	}
}
