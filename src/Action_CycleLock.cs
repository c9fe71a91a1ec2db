/*
 * Binds at initialize to a JewelryBoxPuzzle child of the scene and a lock ID, then cycles that
 * lock on each activation.
 */
using UnityEngine;

public class Action_CycleLock : GCAction
{
	private string lockID;
	private JewelryBoxPuzzle puzzle;
	
	public Action_CycleLock ()
	{
	}
	
	public override void initialize (Scene scene, GCXmlNode node)
	{
		base.initialize (scene, node);
		this.lockID = node.getAttribute("lockID");
		
		this.puzzle = this.scene.getChild(node.getAttribute("puzzleID")) as JewelryBoxPuzzle;
		
		// The as-cast yields null both for a missing child and for a child of another type, so
		// both cases reach this log; initialize carries on either way.
		if(this.puzzle == null)
		{
			Debug.LogError ("Can not find puzzle \"" + node.getAttribute("puzzleID") + "\" in scene \"" + this.scene.id );
		}
		
		if(this.lockID == string.Empty)
		{
			Debug.LogError ("No target specified for Action_CycleLock");	
		}
	}
	
	public override void activate ()
	{
		base.activate ();
		this.puzzle.CycleLocks(this.lockID, false);
	}
}
