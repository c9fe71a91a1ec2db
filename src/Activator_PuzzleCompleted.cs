/*
 * Polls every frame. While validation passes, it looks up the puzzle named by the puzzle attribute
 * in the current profile and activates once that puzzle's status is COMPLETED.
 */
using System;

//------------------------------------------------------------------------------
public class Activator_PuzzleCompleted : Activator
//------------------------------------------------------------------------------
{
	private string puzzleID;
	private Puzzle puzzle;

    //------------------------------------------------------------------------------
    public override void initFromXmlNode(GCXmlNode node)
    //------------------------------------------------------------------------------
	{
		base.initFromXmlNode(node);
		puzzleID = node.getAttribute("puzzle");
	}

	//------------------------------------------------------------------------------
	public override void localUpdate(float deltaTime)
	//------------------------------------------------------------------------------
	{
		base.localUpdate(deltaTime);
		
		if (validateActivation())
		{
			if (puzzle == null)
			{
				// Looked up on the first passing frame and cached, so later frames skip the
				// profile lookup.
				puzzle = myProfileManager.currentProfile.puzzles.getByName(puzzleID);
			}
			
			if (puzzle.status == Puzzle.Status.COMPLETED)
			{
				activate();
			}
		}
	}
}
