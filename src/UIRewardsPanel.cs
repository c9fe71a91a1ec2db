/*
 * SetLoot turns a loot result into Reward entries: credits first, then cash, then each item with
 * its quantity. SetRewards then replaces the grid's rows with one instantiated template per entry,
 * named after the reward, and repositions the grid.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Grid of reward rows (Gui_RewardTemplate), filled from a loot result or a list of rewards.
/// </summary>
public class UIRewardsPanel : MonoBehaviour
{
	public class Reward
	{
		public string name;
		public string textureId;
		/// <summary>
		/// The prefix shown with the count; callers such as the collections window overwrite it.
		/// </summary>
		public string prefix = "x";
		public int count;
		public string tooltip;

		public Reward(string name, string textureId, int count)
		{
			this.name = name;
			this.textureId = textureId;
			this.count = count;
			tooltip = Localization.Localize(name);
		}
	}

	public UIGrid grid;
	public GameObject rewardTemplate;
	public string coinSprite = "coins_6";
	public string cashSprite = "cash";

	public void SetRewards(List<Reward> rewards)
	{
		GCTools.DestroyChildGameObjects(grid.transform);
		foreach (Reward reward in rewards)
		{
			GameObject row = NGUITools.AddChild(grid.gameObject, rewardTemplate);
			row.name = reward.name;
			row.GetComponent<Gui_RewardTemplate>().Initialize(reward);
		}
		grid.Reposition();
	}

	public void SetLoot(Service_Loot.LootResult loot)
	{
		List<Reward> rewards = new List<Reward>();
		// A zero amount adds no row, so loot holding only items shows no currency rows.
		if (loot.NCurrency > 0)
		{
			rewards.Add(new Reward("credits", coinSprite, loot.NCurrency));
		}
		if (loot.PCurrency > 0)
		{
			rewards.Add(new Reward("cash", cashSprite, loot.PCurrency));
		}
		foreach (KeyValuePair<InventoryItem, int> item in loot.Items)
		{
			rewards.Add(new Reward(item.Key.name, item.Key.SpriteName, item.Value));
		}
		SetRewards(rewards);
	}
}
