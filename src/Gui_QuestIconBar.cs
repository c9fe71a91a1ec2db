/*
 * updateQuestIcons rebuilds the grid from scratch with one icon per shown quest. Each icon is
 * named by its quest ID, so the click handler can look the quest up again and open the quest_info
 * window with it.
 */
using UnityEngine;

/// <summary>
/// One icon for each begun, unfinished quest; clicking an icon opens the quest's info window.
/// </summary>
public class Gui_QuestIconBar : Gui
{
	public UIGrid grid;
	public GameObject iconTemplate;

	public override void LocalStart()
	{
		base.LocalStart();
		updateQuestIcons();
	}

	public void updateQuestIcons()
	{
		GCTools.DestroyChildGameObjects(grid.transform);
		foreach (QuestData quest in QuestManager.GetActiveQuests())
		{
			// Same filter that SaveProfile uses for activeQuests, so the bar shows exactly the
			// quests that get saved as begun.
			if (quest.ServerNotifiedActive && !quest.IsComplete)
			{
				GameObject icon = NGUITools.AddChild(grid.gameObject, iconTemplate);
				icon.name = quest.ID;
				icon.GetComponentInChildren<UITexture>().mainTexture = TextureManager.loadTexture("data/images/" + quest.Image);
				UIEventListener.Get(icon).onClick += iconClicked;
			}
		}
		grid.Reposition();
	}

	private void iconClicked(GameObject icon)
	{
		(GuiManager.current.getGui("quest_info") as Gui_QuestInfoWindow).openWindow(QuestManager.GetQuestData(icon.name));
	}
}
