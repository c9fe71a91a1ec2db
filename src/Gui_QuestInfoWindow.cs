using UnityEngine;
using System;

/// <summary>
/// A quest's name, picture, description and task slots. Each open task shows its progress, a
/// helper button when its helper can act, and a skip button priced in diamonds when it can be
/// skipped.
/// </summary>
public class Gui_QuestInfoWindow : Gui
{
	public UILabel nameLabel;
	public UILabel descriptionLabel;
	public UITexture questImage;
	public GameObject[] taskSlots;
	public UILabel[] taskLabels;
	public GameObject[] helperButtons;
	public GameObject[] skipButtons;

	private QuestData quest;

	protected override void localAwake()
	{
		foreach (GameObject button in helperButtons)
		{
			UIEventListener.Get(button).onClick += helperClicked;
		}
		foreach (GameObject button in skipButtons)
		{
			UIEventListener.Get(button).onClick += skipClicked;
		}
	}

	public void openWindow(QuestData questData)
	{
		quest = questData;
		if (!NGUITools.GetActive(gameObject))
		{
			NGUITools.SetActive(gameObject, true);
			Service_Sound.play(SoundsManager.requestAudioClip("ui_menu_swoosh_in"), SoundType.EFFECT);
			GCTools.playTweens(gameObject, 0, true, false, null, string.Empty);
			UIDarkener.Instance.Show(gameObject, 0f);
		}
		refresh();
	}

	private void refresh()
	{
		nameLabel.text = Localization.Localize(quest.Name);
		descriptionLabel.text = Localization.Localize(quest.Description);
		questImage.mainTexture = TextureManager.loadTexture("data/images/" + quest.Image);

		for (int i = 0; i < taskSlots.Length; i++)
		{
			NGUITools.SetActive(taskSlots[i], i < quest.tasks.Count);
			if (i < quest.tasks.Count)
			{
				QuestData.Task task = quest.tasks[i];
				// IsComplete is read first: some tasks refresh the progress they report from it.
				bool done = task.IsComplete;
				taskLabels[i].text = Localization.Localize(task.Description) + " " + task.CurrentQuantity + "/" + task.TargetQuantity;
				NGUITools.SetActive(helperButtons[i], !done && task.Helper != null && task.Helper.CanActivate());
				NGUITools.SetActive(skipButtons[i], !done && task.PayToSkipCost > 0);
				if (!done && task.PayToSkipCost > 0)
				{
					skipButtons[i].GetComponentInChildren<UILabel>().text = task.PayToSkipCost.ToString();
				}
			}
		}
	}

	private void helperClicked(GameObject button)
	{
		quest.tasks[Array.IndexOf(helperButtons, button)].Helper.Activate(this);
	}

	/// <summary>
	/// Pays the skip cost in diamonds; without enough diamonds the diamond store opens instead.
	/// </summary>
	private void skipClicked(GameObject button)
	{
		QuestData.Task task = quest.tasks[Array.IndexOf(skipButtons, button)];
		if (myProfileManager.currentProfile.SpendPCurrency((ulong)task.PayToSkipCost))
		{
			task.SetTaskToComplete();
			myProfileManager.currentProfile.SaveProfile();
			if (QuestManager.CanComplete(quest.ID))
			{
				Service.get<Service_Quests>().AddCompletedQuest(quest);
				Close();
			}
			else
			{
				refresh();
			}
		}
		else
		{
			((Gui_CurrencyStoreWindow)GuiManager.current.getGui("currency_store_window")).openToTab("diamonds");
			Analytics.PurchaseType = Analytics.EPurchaseType.BUYDIAMONDS;
			Analytics.PurchaseLocation = Analytics.EPurchaseLocation.QUEST;
		}
	}

	private void close_onMouseClick()
	{
		Close();
	}

	public void Close()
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
