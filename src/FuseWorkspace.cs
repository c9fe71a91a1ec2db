/*
 * Runs the fuse puzzle, a grid where no two pieces may share a row, column or diagonal. FusePegs
 * are registered in PegGrid by column and row during postInit. Each placement calls
 * CheckPegLocation, which ejects every piece that conflicts with the new one. A clean placement
 * leads to CheckSolution, which declares a win once gridSize pieces are on the board.
 */
using System;
using UnityEngine;

public class FuseWorkspace : GhostGameWidget 
{
	private FusePeg[,] PegGrid;
	private int gridSize;
	private string victoryScript;
	private string failscript;
	private int resetCount = 0;
	private int failscriptThreshold = 3;
	public string FailSound;
	public bool bWon = false;

	public FuseWorkspace()
	{
	}
	
	public override void initFromXmlNode(GCXmlNode node)
	{
		base.initFromXmlNode(node);
		this.gridSize = GCTools.stringToInt(node.getAttribute("grid_size", "0"));
		this.victoryScript = node.getAttribute("victory_script");
		this.failscript = node.getAttribute("failure_script");
		this.failscriptThreshold = GCTools.stringToInt(node.getAttribute("fail_threshold","3"));
		this.FailSound = node.getAttribute("fail_sound");
		this.PegGrid = new FusePeg[this.gridSize, this.gridSize];
		this.isClickable = true;
	}

	public override void postInit()
	{
		foreach (Widget child in this.getChildren())
		{
			if (child is FusePeg)
			{
				FusePeg peg = (FusePeg)child;
				// Indexed [column, row]. Every cell is expected to hold a peg, since the checks
				// read each cell's occupant.
				this.PegGrid[peg.column, peg.row] = peg;
			}
		}
		this.bWon = false;
		base.postInit();
	}
	
	public bool CheckPegLocation(int row, int column)
	{
		// Each diagonal is keyed by column - row or by column + row. Example with grid size 4 and
		// a piece at row 1, column 2: the row pass checks cells [0..3, 1] except column 2, and for
		// i = 0 the diagonals check [1, 0] and [3, 0].
		int posDiag = column - row;
		int negDiag = column + row;
		bool failed = false;
		
		//Check the row and column
		for (int i = 0; i < this.gridSize; i++)
		{
			if (this.PegGrid[i, row].occupant != null && i != column)
			{
				this.PegGrid[i, row].EjectPeg();
				failed = true;
			}
			if (i != row)
			{
				//Check the positive diagonal.
				if ((posDiag + i) >= 0 && (posDiag + i) < this.gridSize && this.PegGrid[posDiag + i, i].occupant != null)
				{
					this.PegGrid[posDiag + i, i].EjectPeg();
					failed = true;
				}
				//Check the negative diagonal.
				if ((negDiag - i) >= 0 && (negDiag - i) < this.gridSize && this.PegGrid[negDiag - i, i].occupant != null)
				{
					this.PegGrid[negDiag - i, i].EjectPeg();
					failed = true;
				}
				//Check the column
				if (this.PegGrid[column, i].occupant != null)
				{
					this.PegGrid[column, i].EjectPeg();
					failed = true;
				}
			}
		}
		
		if (failed)
		{
			Service_Sound.play(this.FailSound, SoundType.EFFECT);
			this.resetCount++;
			// Because this tests equality, the failure script runs once, on the reset that reaches
			// the threshold (the third by default).
			if (this.resetCount == this.failscriptThreshold)
			{
				Service.get<Service_Scripting>().runScript(this.failscript);
			}

			return false;
		}			
		return true;
	}
	
	public void CheckSolution()
	{
		int pegCount = 0;
		foreach (FusePeg peg in this.PegGrid)
		{
			if (peg.occupant != null)
			{
				pegCount++;
			}
		}
		// Only the count is checked here, since conflicts were already removed as pieces were
		// placed.
		if (pegCount >= this.gridSize)
		{
			if (!String.IsNullOrEmpty(this.victoryScript))
			{
				Service.get<Service_Scripting>().runScript(this.victoryScript);
			}
			this.bWon = true;
			foreach (FusePeg peg in this.PegGrid)
			{
				if (peg.occupant != null)
				{
					peg.occupant.bTexChanged = true;
				}
			}
		}
	}
}
