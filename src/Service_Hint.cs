using UnityEngine;

/// <summary>
/// The hint meter, which fills in fillDuration seconds and is spent by a hint that gets shown, and
/// the skip bar of a puzzle, which fills while it is on and runs the puzzle's skip script.
/// </summary>
public class Service_Hint : Service
{
	public float fill = 0f;

	private bool skipBarOn = false;
	public float skipFill = 0f;
	private string skipScript = string.Empty;

	public float fillDuration
	{
		get { return 1f / Constants.HINT_FILL_RATE; }
	}

	public bool isHintFull
	{
		get { return fill >= fillDuration; }
	}

	/// <summary>
	/// A hidden-object hint stays active until the item it points at is found.
	/// </summary>
	public bool HintActive
	{
		get { return Service.get<Service_RHog>().HintWasUsed; }
	}

	public override void update(float deltaTime)
	{
		fill = Mathf.Min(fill + deltaTime, fillDuration);
		if (skipBarOn)
		{
			skipFill = Mathf.Min(skipFill + deltaTime * Constants.SKIP_PUZZLE_FILL_RATE, 1f);
		}
	}

	public void UseQuestHint()
	{
		useHint();
	}

	public void UseRHogInstantHint()
	{
		useHint();
	}

	// The objectives pick the hint: a forced one, the hidden-object round's, or the first active
	// objective. The meter is only spent when a hint was shown.
	private void useHint()
	{
		if (myProfileManager.currentProfile.objectives.attemptHint(false))
		{
			fill = 0f;
		}
	}

	public void UseRadar()
	{
		foreach (object item in Service.get<Service_RHog>().getCurrentUnfoundItems())
		{
			if (item is RHItem) ((RHItem)item).DoHighlightEffect();
		}
	}

	public bool isSkipBarOn()
	{
		return skipBarOn;
	}

	public void startSkipPuzzle(Point2D barLocation, string script, InventoryItem itemForPurchase)
	{
		skipBarOn = true;
		skipFill = 0f;
		skipScript = script;
		((Gui_SkipBar)GuiManager.current.getGui("skip_bar")).show(barLocation, itemForPurchase);
	}

	/// <summary>
	/// Runs the skip script once the bar is full, or at once when forced.
	/// </summary>
	public void skip(bool force)
	{
		if (skipBarOn && (force || skipFill >= 1f))
		{
			PuzzleCompleted();
			Service.get<Service_Scripting>().runScript(skipScript);
		}
	}

	public void PuzzleCompleted()
	{
		skipBarOn = false;
	}
}
