/*
 * A slot that one PeggableItem can occupy. postInit resolves the comma-separated next_pegs names
 * into nextPegs, which gears use to pass rotation along. requestOccupant decides occupancy by
 * whether the item's location falls inside the peg's box, and moves out an item that was already
 * there.
 */
using UnityEngine;
using System.Collections.Generic;

public class Peg : GhostGameWidget
{
	public PeggableItem occupant;
	public List<Peg> nextPegs;

	string nextPegString = string.Empty;

	public override void initFromXmlNode(GCXmlNode node)
	{
		base.initFromXmlNode (node);

		nextPegString = node.getAttribute("next_pegs");
	}

	public override void postInit ()
	{
		base.postInit ();

		nextPegs = new List<Peg>();

		// Names that resolve to no widget are skipped.
		foreach( string pegName in GCTools.csvToStringList( nextPegString ) )
		{
			Widget w = scene.getWidgetByPathSafe( pegName );
			
			if( w != null )
				nextPegs.Add( (Peg)w );
		}
	}
	
	/// <summary>
	/// The box is centred on location for CENTER alignment, so location (100,100) with size (40,20)
	/// spans x 80 to 120 and y 90 to 110; otherwise location is its corner. Inside the box, a peg
	/// that is taken sends its old occupant to the newcomer's previous peg, or resets it. Outside
	/// the box, the peg is cleared if it held this item.
	/// </summary>
	public virtual bool requestOccupant(PeggableItem newOccupant)
	{
		Rect myBoundingBox;
		if (alignment == Alignment.CENTER)
		{
			myBoundingBox = new Rect(location.x - size.x / 2, location.y - size.y / 2, size.x, size.y);
		}
		else
		{
			myBoundingBox = new Rect(location.x, location.y, size.x, size.y);
		}

		if (newOccupant.location.isWithinRect(myBoundingBox))
		{
			if (occupant == null || newOccupant == occupant)
			{
				occupant = newOccupant;
				PegAttached();
				return true;
			}


			if (newOccupant.previousPeg != null)
			{
				if (occupant == null)
				{
					Debug.Log(id + " Occupant == null");
				}
				occupant.AttachToPeg(newOccupant.previousPeg);
			}
			else
			{
				occupant.ResetPosition();
			}
			
			occupant = newOccupant;
			PegAttached();
			return true;
		}
		else
		{
			if (newOccupant == occupant)
			{
				ClearPeg();
			}

			return false;
		}
	}
	/// <summary>
	/// Empty hook called each time an occupant is accepted, for subclasses to override.
	/// </summary>
	public virtual void PegAttached()
	{

	}

	public void ClearPeg()
	{
		occupant = null;
	}
	/// <summary>
	/// The same box test as requestOccupant, but without changing who occupies the peg.
	/// </summary>
	public bool checkDistance(PeggableItem newOccupant)
	{
		Rect myBoundingBox;
		if (alignment == Alignment.CENTER)
		{
			myBoundingBox = new Rect(location.x - size.x / 2, location.y - size.y / 2, size.x, size.y);
		}
		else
		{
			myBoundingBox = new Rect(location.x, location.y, size.x, size.y);
		}
		
		if (newOccupant.location.isWithinRect(myBoundingBox))
		{
			return true;
		}
		else
		{
			return false;
		}
	}
}
