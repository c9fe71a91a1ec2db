/*
 * Script action that reads a tray index from its XML node, finds the circuit puzzle object by
 * name, and activates that tray when run.
 */
using UnityEngine;

public class Action_SetTrayActive : GCAction{
	
	private int trayIndex;
	private CircuitPuzzle puzzle;
	
	public override void initialize (Scene scene, GCXmlNode node)
	{
		base.initialize (scene, node);
		trayIndex = GCTools.stringToInt(node.getAttribute("index"));

		GameObject puzzleGameObject = GameObject.Find("CircuitPuzzleGameObject");
		
		puzzle = puzzleGameObject.GetComponent<CircuitPuzzle>();
	}
	
	public override void activate()
	{
		base.activate();

		puzzle.setTrayActive(trayIndex);
	}
}
