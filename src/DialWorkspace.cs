/*
 * Holds a group of Dials and decides when the group is solved. Each Dial's snap calls CheckWin,
 * and once all dials sit on their winning angles it marks every dial and the workspace as won and
 * runs the winning script. disable and enable turn that check off and on.
 */
using System.Collections.Generic;
using UnityEngine;

public class DialWorkspace : GhostGameWidget
{
	public string winScript;
	public bool hasWon;
	private List<Dial> Dials = new List<Dial>();
	public bool checkWin = true;

	public DialWorkspace()
	{
	}
	
	public override void initFromXmlNode(GCXmlNode node)
	{
		base.initFromXmlNode(node);
		this.isClickable = true;
		this.winScript = node.getAttribute("winning_script", string.Empty);
	}
	
	public override void postInit()
	{
		base.postInit();
		foreach (Widget child in this.getChildren())
		{
			if (child is Dial)
			{
				this.Dials.Add((Dial)child);
			}
		}		
	}
	
	public void CheckWin()
	{
		if (this.checkWin)
		{
			//Do a sub game win check
			if (this.Dials.Count > 0)
			{
				foreach (Dial dial in this.Dials)
				{
					if (!dial.CheckWin())
					{
						return;
					}
				}
			}
			//Change state of any scene win checks
			foreach (Dial dial in this.Dials)
			{
				dial.hasWon = true;
			}
			this.hasWon = true;	
			
			if (!string.IsNullOrEmpty(this.winScript))
			{
				Service.get<Service_Scripting>().runScript(winScript);
			}
		}
	}
	
	public void skipPuzzle()
	{
		if (!this.hasWon)
		{
			foreach (Dial child in this.Dials)
			{
				// Each snap runs CheckWin, which returns early until the last dial is in place.
				child.SnapToAngle(child.winningAngle, true);
			}
		}
	}
	
	public void disable()
	{
		this.checkWin = false;
	}
	
	public void enable()
	{
		this.checkWin = true;
	}
}
