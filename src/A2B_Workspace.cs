/*
 * Judges a peg puzzle built from this widget's direct children. postInit collects child pegs and
 * points into static lists, a point's release clears the static wasChecked flag, and in automatic
 * mode the next update runs checkWinner once. A win needs every point on a peg and each on its
 * right peg; dragging then stops and the victory script runs, while a full but wrong board runs
 * the fail script and resets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

class A2B_Workspace : GhostGameWidget
{
	string victoryScript;
	string failScript;

	bool isWon;
	bool automatic = true;
	/// <summary>
	/// Static, so points can clear it; true means nothing is waiting to be checked.
	/// </summary>
	public static bool wasChecked = true;
	public static List<Peg> allPegs;
	public static List<A2B_Point> allPieces;
	
	public A2B_Workspace () : base () {}
	
    public override void initFromXmlNode(GCXmlNode node)
    {
        isClickable = true;
        base.initFromXmlNode(node);
        victoryScript = node.getAttribute("victory_script");
         failScript = node.getAttribute("fail_script");
        automatic = GCTools.stringToBool(node.getAttribute("automatic", "true"));
    }
    public override void postInit()
    {
        base.postInit();
		allPegs = new List<Peg>();
		allPieces = new List<A2B_Point>();
		foreach(Widget w  in getChildren())
		{
			if(w is Peg)
			{
				allPegs.Add(w as Peg);
			}
			else if (w is A2B_Point)
			{
				allPieces.Add(w as A2B_Point);
			}
		}
		wasChecked = true;
    }
	
    public override void localUpdate(float deltaTime)
    {
        base.localUpdate(deltaTime);
		// The flag is set back before checking, so one release leads to at most one check.
		if(!wasChecked && !isWon && automatic)
		{
			wasChecked = true;
			checkWinner();		
		}
    }

	public void checkWinner()
	{
		int pegCount = 0;
		foreach(A2B_Point p in allPieces)
		{ 
			if ( p.isOnAnyPeg() )
			{
				pegCount++;
			}
		}
		// An empty piece list also passes both counts, since 0 equals 0.
		if(pegCount == allPieces.Count)
		{
			int correctCount = 0;
			foreach(A2B_Point p in allPieces)
			{ 
				if ( p.isOnRightPeg() )
				{
					correctCount++;
				}
			}
			if(correctCount == allPieces.Count)
			{
                foreach (A2B_Point p in allPieces)
                {
                    p.dragEnable = false;
                }
				if(!string.IsNullOrEmpty(victoryScript))			
                    Service.get<Service_Scripting>().runScript(victoryScript);					
				isWon = true;
			}
			else
			{
                if (!string.IsNullOrEmpty(failScript))				
                    Service.get<Service_Scripting>().runScript(failScript);	
				resetBoard();
			}
		}
		else if (!automatic) // if we are in manual mode, and they hit the check button, we fail, either way.
		{
            // Reached only when some point is off every peg; in automatic mode that case does
            // nothing and the board just waits for more drops.
            if (!string.IsNullOrEmpty(failScript))				
				Service.get<Service_Scripting>().runScript(failScript);
			resetBoard();
		}
	}
	
	static private void resetBoard()
	{
		foreach(A2B_Point p in allPieces)
		{
			p.ResetPosition();
		}
		foreach(Peg p in allPegs)
		{			
			p.ClearPeg();
		}
	}
	public void skipPuzzle()
	{
		if(isWon)
			return;
		foreach(A2B_Point p in allPieces)
		{
			p.SnapToCorrectPeg();
		}
	}
}
