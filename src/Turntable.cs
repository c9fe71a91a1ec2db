/*
 * Models a rotating disc in the turntable puzzle. Its fixed Slots are eight positions read from
 * Slot child elements, each naming the slot elsewhere that it connects to. LinkPoints are path
 * ends carried on the disc, and SnapToAngle turns the disc in snap steps and moves every LinkPoint
 * to the slot it now faces. TurntableWorkspace follows these connections to check whether each
 * start reaches its finish.
 */
using System.Collections.Generic;
using UnityEngine;

public class Turntable : Dial
{
	public Turntable.Slot[] Slots = new Turntable.Slot[8];
	public List<Turntable.LinkPoint> Linkpoints = new List<Turntable.LinkPoint>();

	public Turntable()
	{
	}
	
	public override void initFromXmlNode(GCXmlNode node)
	{
		foreach (GCXmlNode element in node.getChildren())
		{
			if (element.name == "LinkPoint")
			{
				this.Linkpoints.Add(new Turntable.LinkPoint(element.getAttribute("id"), GCTools.stringToInt(element.getAttribute("slot")), element.getAttribute("other_linkid"), this));
			}
			if (element.name == "Slot")
			{
				// slot_num indexes the eight-entry array, so it must be 0 to 7; positions with no
				// Slot element stay null.
				int slot_num = GCTools.stringToInt(element.getAttribute("slot_num"));
				this.Slots[slot_num] =  new Turntable.Slot(element.getAttribute("id"), slot_num, element.getAttribute("other_slotid"), this);
				this.Slots[slot_num].connectedScript = element.getAttribute("connected_script", string.Empty);
				this.Slots[slot_num].disconnectedScript = element.getAttribute("disconnected_script", string.Empty);
			}
		}
		base.initFromXmlNode(node);
	}

	public override void SnapToAngle(float angle, bool checkWin)
	{
		// The number of snap steps (0 to 7) that the angle lies back from 0; the turntable is drawn
		// that many steps back, which is the same angle.
		int sectorCount = ((int)Mathf.Round(-(angle % 360)/this.snapAngle) + 8) % 8;
	
		// Example with snapAngle 45: an angle of 100 gives round(-2.22) = -2, so sectorCount is 6
		// and rotation is -270. An angle of -90 gives sectorCount 2 and rotation -90.
		this.setRotation(-sectorCount * this.snapAngle);
		
		foreach (Turntable.LinkPoint linkPoint in this.Linkpoints)
		{
			// Each link point's slot is recomputed from its initial slot, so repeated snaps do not
			// accumulate.
			linkPoint.incrementSlot(sectorCount);
		}
		if (this.parent is TurntableWorkspace && checkWin)
		{
			((TurntableWorkspace)this.parent).CheckWin();
		}
	}
	
	public class Slot
	{
		public string id;
		public string otherSlotID;
		public int slotNum;
		public bool start;
		public bool finish;
		public Widget Parent;
		public string connectedScript;
		public string disconnectedScript;
		public string finalSlotid;

		public Slot (string id, int num, string otherID, Widget parent)
		{
			this.id = id;
			this.slotNum = num;
			this.otherSlotID = otherID;
			this.Parent = parent;
		}

		/// <summary>
		/// Resolves otherSlotID by id. A turntable slot searches the turntables first and then the
		/// workspace's own slots, and a workspace slot searches in the reverse order.
		/// </summary>
		public Turntable.Slot GetNextSlot()
		{
			if (string.IsNullOrEmpty(this.otherSlotID))
			{
				return null;
			}
			if (this.Parent is Turntable)
			{
				// The foreach casts each workspace child to Turntable, so the workspace is
				// expected to hold only Turntables.
				foreach (Turntable turntable in ((TurntableWorkspace)this.Parent.getParent()).getChildren())
				{
					foreach (Turntable.Slot slot in turntable.Slots)
					{
						if (slot.id == this.otherSlotID)
						{
							return slot;
						}
					}
				}
				foreach (Turntable.Slot slot in ((TurntableWorkspace)this.Parent.getParent()).Slots)
				{
					if (slot.id == this.otherSlotID)
					{
						return slot;
					}
				}
				return null;
			}
			else if (this.Parent is TurntableWorkspace)
			{
				foreach (Turntable.Slot slot in ((TurntableWorkspace)this.Parent).Slots)
				{
					if (slot.id == this.otherSlotID)
					{
						return slot;
					}
				}
				foreach (Turntable turntable in this.Parent.getChildren())
				{
					foreach (Turntable.Slot slot in turntable.Slots)
					{
						if (slot.id == this.otherSlotID)
						{
							return slot;
						}
					}
				}
				return null;
			}
			else
			{
				return null;
			}
		}
		
		public void Connected()
		{
			if (!string.IsNullOrEmpty(this.connectedScript))
			{
				Service.get<Service_Scripting>().runScript(this.connectedScript);
			}
		}
			
		public void Disconnected()
		{
			if (!string.IsNullOrEmpty(this.disconnectedScript))
			{
				Service.get<Service_Scripting>().runScript(this.disconnectedScript);
			}
		}
	}

	public class LinkPoint
	{
		public string id;
		public string otherLinkid;
		public int slotNum;
		private int initialSlot;
		public Turntable parent;

		public LinkPoint(string id, int slot, string other, Turntable parent)
		{
			this.id = id;
			this.slotNum = slot;
			this.initialSlot = slot;
			this.otherLinkid = other;
			this.parent = parent;
		}

		public void incrementSlot(int amount)
		{
			// Example: initial slot 1 and amount 6 give (1 + 2) % 8 = 3.
			this.slotNum = (this.initialSlot + (8 -amount)) % 8;
		}
		
		/// <summary>
		/// The pair is looked up on the same turntable only, which joins two of its slots across
		/// the disc.
		/// </summary>
		public Turntable.LinkPoint GetNextLink()
		{
			foreach (Turntable.LinkPoint lp in this.parent.Linkpoints)
			{
				if (lp.id == this.otherLinkid)
				{
					return lp;
				}
			}
			return null;
		}
	}
}
