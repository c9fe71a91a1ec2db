/*
 * Looks up the named puzzle in the current profile on activation and opens either the ranked or
 * the unranked confirmation window, passing both the same puzzle, scene and script IDs.
 */
using UnityEngine;

class Action_PlayHOB : GCAction 
{
	string SceneID = string.Empty;
	string PuzzleID = string.Empty;
	string ScriptID = string.Empty;

	public override void initialize(Scene scene, GCXmlNode node) 
	{
		base.initialize(scene, node);
		SceneID = node.getAttribute("scene");
		PuzzleID = node.getAttribute("puzzle");
		ScriptID = node.getAttribute("script", string.Empty);
	}
	public override void activate()
	{
		base.activate();
		
		// The lookup happens at activation, so it reflects whichever profile is current at that
		// moment.
		Puzzle puz = myProfileManager.currentProfile.puzzles.getByName(PuzzleID);

		// If ranked
		if (puz.RankedPuzzle)
		{
			Gui_HobRankedConfirmationWindow hobConfirm = (Gui_HobRankedConfirmationWindow)GuiManager.current.getGui("hob_ranked_confirm");
			hobConfirm.Open(PuzzleID, SceneID, ScriptID);
		}
		else
		{
			Gui_HobUnrankedConfirmationWindow hobConfirm = (Gui_HobUnrankedConfirmationWindow)GuiManager.current.getGui("hob_unranked_confirm");
			hobConfirm.Open(PuzzleID, SceneID, ScriptID);
		}
	}
}
