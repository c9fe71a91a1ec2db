/*
 * A peg piece for the fuse puzzle. Any occupied peg counts as correct, and the piece reports won
 * once its parent FuseWorkspace has been solved.
 */
using UnityEngine;

public class Fuse : PeggableItem 
{
	private FuseWorkspace workspace;
	
	public Fuse()
	{
	}
	
	public override void postInit()
	{
		base.postInit();
		if (this.parent is FuseWorkspace)
		{
			this.workspace = (FuseWorkspace)this.parent;
		}
	}

	public override bool CheckIsWon()
	{
		return this.workspace.bWon;
	}

	public override bool isOnRightPeg()
	{
		if (this.occupiedPeg != null)
		{
			this.bIsCorrect = true;
			return true;
		}
		return false;
	}
}
