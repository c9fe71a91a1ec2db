/*
 * Owns the turntable puzzle's fixed outer slots and checks for a win. CheckWin traces a path from
 * every start slot. From a slot, the trace follows otherSlotID to the facing slot, takes the
 * turntable LinkPoint now at that position, jumps to its paired LinkPoint and continues from the
 * slot that one faces, until it reaches a finish slot. Each start runs its connected or
 * disconnected script, and the win script runs when every start reaches the finish that its
 * finalSlotid names.
 */
using System.Collections.Generic;
using UnityEngine;

public class TurntableWorkspace : GhostGameWidget
{
	string winScript;
	public List<Turntable.Slot> Slots = new List<Turntable.Slot>();
	Turntable.Slot firstSlot;
	bool hasWon = false;

	public TurntableWorkspace()
	{
	}

	public override void initFromXmlNode(GCXmlNode node)
	{
		this.isClickable = true;
		base.initFromXmlNode(node);

		foreach (GCXmlNode element in node.getChildren())
		{
			if (element.name == "Slot")
			{
				int slot_num = GCTools.stringToInt(element.getAttribute("slot_num"));
				Turntable.Slot slot = new Turntable.Slot(element.getAttribute("id"), slot_num, element.getAttribute("other_slotid"), this);
				slot.connectedScript = element.getAttribute("connected_script", string.Empty);
				slot.disconnectedScript = element.getAttribute("disconnected_script", string.Empty);
				slot.finish = GCTools.stringToBool(element.getAttribute("finish","false"));
				slot.start = GCTools.stringToBool(element.getAttribute("start", "false"));
				slot.finalSlotid = element.getAttribute("final_slotid",string.Empty);
				this.Slots.Add(slot);
			}
		}
		this.winScript = node.getAttribute("win_script",string.Empty);
	}
	
	public void CheckWin()
	{
		bool won = true;
		foreach (Turntable.Slot slot in this.Slots)
		{
			if (slot.start == true)
			{
				// DoTrace compares finishes against this field, so it must be set before each
				// trace.
				this.firstSlot = slot;
				if (this.DoTrace(slot))
				{
					slot.Connected();
				}
				else
				{
					slot.Disconnected();
					won = false;
				}
			}
		}
		// With no start slots, won stays true.
		if (won)
		{
			this.hasWon = true;
			if (!string.IsNullOrEmpty(this.winScript))
			{
				Service.get<Service_Scripting>().runScript(this.winScript);
			}
		}
	}
	
	bool DoTrace(Turntable.Slot start)
	{
		Turntable.Slot nextSlot;
		Turntable.LinkPoint linkpoint = null;

		if (start.finish)
		{
			return (this.firstSlot.finalSlotid == start.id);
		}

		nextSlot = start.GetNextSlot();
		
		if (nextSlot == null)
		{
			return false;
		}
		// Reaching another start ends the path as a failure.
		if (nextSlot.start)
		{
			return false;
		}
		if (nextSlot.finish)
		{
			return (this.firstSlot.finalSlotid == nextSlot.id);
		}
		foreach (Turntable.LinkPoint lp in ((Turntable)nextSlot.Parent).Linkpoints)
		{
			if (lp.slotNum == nextSlot.slotNum)
			{
				linkpoint = lp.GetNextLink();
				break;
			}
		}
		if (linkpoint != null)
		{
			// Continues from the turntable slot that the partner link point currently faces.
			return DoTrace(linkpoint.parent.Slots[linkpoint.slotNum]);
		}
		return false;
	}

	public void skipPuzzle()
	{
		if (!this.hasWon)
		{
			foreach (Widget child in this.getChildren())
			{
				if (child is Turntable)
				{
					((Turntable)child).SnapToAngle(((Turntable)child).winningAngle, true);
				}
			}
		}
	}
}
