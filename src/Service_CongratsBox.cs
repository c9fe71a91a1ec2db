using System.Collections.Generic;

/// <summary>
/// Carries what a finished hidden-object round (or a scripted congratulation) won to the windows
/// that show it: activate opens them, deactivate closes them, and Reset clears it afterwards.
/// </summary>
public class Service_CongratsBox : Service
{
	public string scriptID = string.Empty;
	public string textureID = string.Empty;
	public Dictionary<InventoryItem, int> FoundItems = new Dictionary<InventoryItem, int>();
	public int NCurrency;
	public int PCurrency;
	public int stars;

	/// <summary>
	/// stars are the ranks the last round's puzzle went up since it began.
	/// </summary>
	public override void activate()
	{
		Puzzle puzzle = myProfileManager.currentProfile.puzzles.getByName(Service_RHog.lastPuzzleInstance);
		stars = (puzzle != null) ? puzzle.Ranking - puzzle.StartRanking : 0;
		base.activate();
	}

	public void Reset()
	{
		scriptID = string.Empty;
		textureID = string.Empty;
		FoundItems = new Dictionary<InventoryItem, int>();
		NCurrency = 0;
		PCurrency = 0;
		stars = 0;
	}
}
