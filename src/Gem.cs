/*
 * A gem that lives in a GemSwap slot, follows that slot's location each frame and can show a
 * highlight effect when asked. The CurrentSlot setter keeps the link between gem and slot pointing
 * both ways, and assigning an occupied slot swaps the two gems.
 */
using UnityEngine;

public class Gem : GhostGameWidget 
{
	string startingSlotID;
	/// <summary>
	/// Group number matched against GemSwap.GemGroup to decide whether a gem sits in a correct
	/// slot; it defaults to 0.
	/// </summary>
	public int GemGroup;

	public GameObject highlightEffect;

	public string highlightEffectName;

	private GemSwap _currentSlot;
	public GemSwap CurrentSlot
	{
		get
		{
			return _currentSlot;
		}

		set
		{

			// Example: gem A is in slot 1 and gem B is in slot 2. Setting A.CurrentSlot = slot 2
			// stores B in slot 1, then B's setter sees that slot 1 already holds B and only
			// records it. Finally slot 2 takes A. An occupied target needs _currentSlot to be set
			// already.
			if (value.CurrentGem != this)
			{

				if (value.CurrentGem != null)
				{
					//Manage current slot
					_currentSlot.CurrentGem = value.CurrentGem;
					_currentSlot.CurrentGem.CurrentSlot = _currentSlot;
				}

				//Manage new slot
				value.CurrentGem = this;
			}

			_currentSlot = value;

		}
	}

	public override void initFromXmlNode (GCXmlNode node)
	{
		GemGroup = GCTools.stringToInt(node.getAttribute("group", "0"));

		startingSlotID = node.getAttribute("slot");
		highlightEffectName = node.getAttribute("highlight_effect");

		base.initFromXmlNode (node);
	}

	public override void postInit ()
	{
		base.postInit ();

		Widget CurrentWidget = parent.getChild(startingSlotID);

		if (CurrentWidget != null && CurrentWidget is GemSwap)
		{
			CurrentSlot = CurrentWidget as GemSwap;
			// Called so the starting slot creates its correct-placement effect if this gem already
			// matches it.
			CurrentSlot.isCorrect();
		}
	}

	public override void localUpdate (float deltaTime)
	{
		base.localUpdate (deltaTime);

		// Needs a slot to have been assigned in postInit, because the gem has no position of its
		// own.
		location = CurrentSlot.location;
	}

	public void highlight()
	{
		// Each call creates a new effect; GemManager clears the earlier ones before it highlights.
		if (!string.IsNullOrEmpty(highlightEffectName))
		{
			Object effect = myBundleManager.loadPrefabFromAssetBundle( highlightEffectName );
			if (effect != null)
			{
				highlightEffect = (GameObject)Object.Instantiate(effect);
				highlightEffect.transform.position = transform.position;
				highlightEffect.transform.parent = transform;
			}
		}
	}

	public void clearHighlight()
	{
		if (highlightEffect != null)
		{
			// DESTROY!
			Destroy(highlightEffect);
			highlightEffect = null;
		}
	}
}
