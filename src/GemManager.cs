/*
 * Coordinates a gem-swap puzzle. postInit collects the sibling GemSwap slots. Selecting a slot
 * shows the selected effect and highlights the gems in its linked slots. A swap is allowed only
 * with a linked slot unless it is forced. After each swap every slot is checked, and the winning
 * script runs when all of them hold gems of their own group.
 */
using System.Collections.Generic;
using UnityEngine;

public class GemManager : GhostGameWidget 
{
	public GemSwap Selected;
	string winningScript;
	GameObject selectedEffect;
	string selectedEffectName;

	List<GemSwap> Slots = new List<GemSwap>();

	public override void initFromXmlNode (GCXmlNode node)
	{
		base.initFromXmlNode (node);

		winningScript = node.getAttribute("winning_script");

		selectedEffectName = node.getAttribute("selected_effect");
	}

	public override void postInit ()
	{
		base.postInit ();

		foreach (Widget child in parent.getChildren())
		{
			if (child is GemSwap)
			{
				Slots.Add(child as GemSwap);
			}
		}

	}

	public void Select(GemSwap target)
	{
		// Highlights are cleared before Selected changes, because clearHighlights walks the links
		// of the slot that was selected before.
		clearHighlights();
		if (selectedEffect != null)
		{
			Destroy(selectedEffect);
			selectedEffect = null;
		}

		Selected = target;

		if (!string.IsNullOrEmpty(selectedEffectName))
		{
			Object effect = myBundleManager.loadPrefabFromAssetBundle( selectedEffectName );
			if (effect != null)
			{
				selectedEffect = (GameObject)Object.Instantiate(effect);
				selectedEffect.transform.position = Selected.transform.position;
				selectedEffect.transform.parent = Selected.transform;
			}
		}

		highlightLinks();
	}

	public bool AttemptSwapWith(GemSwap target, bool forceSwap)
	{
		if (Selected != null)
		{
			// forceSwap skips the link check, which lets SkipPuzzle move gems between slots that
			// are not linked.
			if (Selected.LinkedSlots.Contains(target) || forceSwap)
			{
				clearHighlights();

				if (selectedEffect != null)
				{
					Destroy(selectedEffect);
					selectedEffect = null;
				}

				//swap
				target.CurrentGem.CurrentSlot = Selected;

				if (CheckWin())
				{
					if (!string.IsNullOrEmpty(winningScript))
						Service.get<Service_Scripting>().runScript(winningScript);
				}

				clearHighlights();
				ClearSelection();

				return true;
			}
		}

		return false;
	}

	public void ClearSelection()
	{
		Selected = null;
		if (selectedEffect != null)
		{
			Destroy(selectedEffect);
			selectedEffect = null;
		}
	}

	void highlightLinks()
	{
		if (Selected == null)
		{
			return;
		}

		foreach (GemSwap slot in Selected.LinkedSlots)
		{
			slot.CurrentGem.highlight();
		}
	}

	public void clearHighlights()
	{
		if (Selected == null)
		{
			return;
		}

		foreach (GemSwap slot in Selected.LinkedSlots)
		{
			slot.CurrentGem.clearHighlight();
		}
	}

	bool CheckWin()
	{
		bool isCorrect =  true;
		// There is no early exit, so every slot's isCorrect runs and adds or removes its own
		// correct effect.
		foreach (GemSwap slot in Slots)
		{
			if (!slot.isCorrect())
			{
				isCorrect = false;
			}
		}
		return isCorrect;
	}

	/// <summary>
	/// Gems are copied out first, because swaps change which slot holds which gem. For each
	/// misplaced gem, the first slot of that gem's group holding a wrong gem receives it by a
	/// forced swap. For example, a group-1 gem in a group-2 slot moves to a group-1 slot that holds
	/// a group-2 gem.
	/// </summary>
	public void SkipPuzzle()
	{
		//LoadGems
		List<Gem> Gems = new List<Gem>();

		foreach (GemSwap slot in Slots)
		{
			Gems.Add(slot.CurrentGem);
		}

		foreach (Gem gem in Gems)
		{
			if (gem.GemGroup != gem.CurrentSlot.GemGroup)
			{
				foreach (GemSwap slot in Slots)
				{
					if (slot.CurrentGem.GemGroup != slot.GemGroup && slot.GemGroup == gem.GemGroup)
					{
						Select(gem.CurrentSlot);
						AttemptSwapWith(slot, true);
						break;
					}
				}
			}
		}
	}

}
