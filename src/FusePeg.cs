/*
 * A grid cell of the fuse puzzle at a given row and column. When a piece is attached, it asks its
 * FuseWorkspace to clear conflicts, and only a conflict-free placement triggers the solution
 * check.
 */
using UnityEngine;

public class FusePeg : Peg 
{
	private FuseWorkspace workspace;
	public int row;
	public int column;

	public FusePeg()
	{
	}

	public override void initFromXmlNode(GCXmlNode node)
	{
		base.initFromXmlNode(node);
		this.row = GCTools.stringToInt(node.getAttribute("row", "0"));
		this.column = GCTools.stringToInt(node.getAttribute("column", "0"));
	}
	
	public override void postInit()
	{
		base.postInit();
		if (this.parent is FuseWorkspace)
		{
			this.workspace = (FuseWorkspace)this.parent;
		}
	}
	
	public override void PegAttached()
	{
		base.PegAttached();
		if (this.workspace.CheckPegLocation(this.row, this.column))
		{
			this.workspace.CheckSolution();
		}
	}

	public void EjectPeg()
	{
		if (this.occupant != null)
		{
			// Returns the piece to its reset position, then empties this cell.
			this.occupant.ResetPosition();
			this.ClearPeg();
		}
	}
}
