/*
 * Begins each puzzle named in the comma-separated "puzzle" attribute, looking it up in the current
 * profile at activation; names that match no puzzle are logged as errors and the rest still begin.
 */
using System.Collections.Generic;
using UnityEngine;

public class Action_BeginPuzzle : GCAction
{
	private string puzzleList;
	
	public Action_BeginPuzzle()
	{
	}
	
	public override void activate()
	{
		List<string> puzzles = GCTools.csvToStringList(this.puzzleList);
		
		foreach(string puzzleName in puzzles)
		{
			Puzzle puzzle = myProfileManager.currentProfile.puzzles.getByName(puzzleName);
			
			if(puzzle == null)
			{
				Debug.LogError("Couldn't locate a puzzle named '" + puzzleName + "'");
			}
			else
			{
				puzzle.begin();
			}
		}
	}
	
	public override void initialize(Scene scene, GCXmlNode node)
	{
		base.initialize(scene, node);
		this.puzzleList = node.getAttribute("puzzle");
	}
}
