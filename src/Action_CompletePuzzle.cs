/*
 * Looks up the puzzle at initialize, so it is bound to the profile current then; activation
 * completes that stored puzzle, and a failed lookup is only logged.
 */
using UnityEngine;

public class Action_CompletePuzzle : GCAction 
{
	private Puzzle puzzle;
    public Action_CompletePuzzle()
    {
    }
	
	public override void activate()
	{
		this.puzzle.complete();
	}
	
	public override void initialize(Scene scene, GCXmlNode node)
	{
		base.initialize (scene, node);
		this.puzzle = myProfileManager.currentProfile.puzzles.getByName(node.getAttribute("puzzle"));
		
		if(this.puzzle == null)
		{
			Debug.LogError("Couldn't located a puzzle named '" + node.getAttribute("puzzle") + "'");
		}
	}
}
