/*
 * Runs one gear of a peg-board puzzle, where XML settings control how far it turns, which widget
 * it passes turns to and whether it spins by itself. A self-spinning gear steps a counter each
 * frame. Each time the counter fills, it turns by rotationDegree, and that turn travels through
 * occupiedPeg.nextPegs to correctly placed gears, which turn the opposite way and are marked
 * rotating. While it has not won, it also checks whether every occupied peg holds a correctly
 * placed, rotating gear, and if so runs the win script. The rotating flags are cleared on a
 * separate timer, so a gear counts as rotating only while turns keep reaching it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Gear : PeggableItem
{
	string nextGearID;
	Widget nextGear;
	float scriptTriggerRotation;
	string scriptID;

	/// <summary>
	/// Multiplies every rotation this gear applies to itself, so gears of different sizes can turn
	/// at different rates from the same input.
	/// </summary>
	float rotationFactor = 1;

	bool constantSpin;
	bool rotationEnabled = true;
	float rotationDegree = 1;

	/// <summary>
	/// Read from constant_speed and multiplied by deltaTime to form each frame's step of
	/// constantSpinCounter toward 1, so a larger value makes the spin steps come more often.
	/// </summary>
	float constantSpinTimer = 360;
	float constantSpinCounter;
	/// <summary>
	/// Seconds of isRotating before resetRotationFlags runs and clears the flags on neighbouring
	/// gears.
	/// </summary>
	float resetTimer = 0.5f;
	float resetCounter;

	public bool isWon;
	bool isRotating;

	/// <summary>
	/// True only for a gear set to spin by itself while rotation is enabled, that is, the gear that
	/// drives the chain.
	/// </summary>
	public bool IsPlaced 
	{
		get { return rotationEnabled && constantSpin; }	
	}

	public override void initFromXmlNode( GCXmlNode node )
	{			
		base.initFromXmlNode( node );

		// Gear / Pulley Specific
		rotationFactor = GCTools.stringToFloat( node.getAttribute("rotation_factor"), 1 );
		nextGearID = node.getAttribute("transfer_to");
		constantSpin = GCTools.stringToBool( node.getAttribute("constant_rotate") );
		constantSpinTimer = GCTools.stringToFloat( node.getAttribute("constant_speed"), 360 );
		rotationDegree = GCTools.stringToFloat( node.getAttribute("rotation_degree"), 1 );
				
		scriptTriggerRotation = GCTools.stringToFloat( node.getAttribute( "script_trigger_rotation" ) );
		scriptID = node.getAttribute( "win_script" );
	}

	public override void postInit()
	{				
		occupiedPegID = -1;		
	
		base.postInit();

		// A gear the player cannot drag is put straight onto its correct peg.
		if(!dragEnable)
			SnapToCorrectPeg();

		// Snap to a random peg if we're not initialized with one
		if(!isOnAnyPeg())
		{
			snapToPeg();

			// tempPeg is the peg that snapToPeg found; if none was found, the gear stays
			// unattached.
			if(tempPeg != null)
			{
				AttachToPeg( tempPeg );
			}
		}

		// Start up our test
		if(isOnRightPeg())
		{
			rotationEnabled = true;
		}
	}

	public override void localUpdate(float deltaTime)
	{
		base.localUpdate (deltaTime);

		if(constantSpin && rotationEnabled)
		{
			isRotating = true;

			// Each time the counter reaches 1 the gear takes one step, and the counter is reset to
			// 0 below.
			if(GCTools.approachValue( ref constantSpinCounter, 1, deltaTime * constantSpinTimer ))
			{
				if(!isWon)
				{
					bool won = true;
					// Records occupants already checked. A peg that is empty, or whose occupant
					// was already counted, fails the check unless it is the one exempt peg.
					List<PeggableItem> uniqueItems = new List<PeggableItem>();

					foreach(Peg peg in pegs)
					{
						// If this peg is occupied, and we haven't finished it
						if( peg.occupant != null && !uniqueItems.Contains( peg.occupant ) )
						{
							uniqueItems.Add( peg.occupant );

							// Only win if it's a gear, and it's supposed to be rotating
							if( !peg.occupant.isOnRightPeg() || !((Gear)peg.occupant).isRotating )
							{
								won = false;
								break;
							}
						}
						else
						{
							// Skip the end goal peg as our win trigger
							if(peg.id != "peg_5")
							{
								won = false;
								break;
							}
						}
					}

					if(won)
					{
						// Every occupant is marked won and its peg deactivated, so the win check
						// does not run again for these gears.
						foreach(Peg peg in pegs)
						{
							if(peg.occupant != null)
							{
								((Gear)peg.occupant).isWon = true;
								peg.ActiveEnabled = false;
							}
						}

						if(scriptID != string.Empty)
							scene.playScript( scriptID );
					}
				}

				// The step happens on every fill of the counter, whether or not the puzzle was
				// just won.
				setNewRotation( rotationDegree );
				constantSpinCounter = 0;
			}
		}

		// Reset rotation flags
		if(isRotating && GCTools.approachValue( ref resetCounter, resetTimer, deltaTime ))
		{
			resetRotationFlags();			
		}
	}

	/// <summary>
	/// Clears isRotating on correctly placed gears on the next pegs, but not on this gear, which
	/// sets its own flag again each spinning frame. resetCounter goes back to 0 only when at least
	/// one such neighbour exists.
	/// </summary>
	public void resetRotationFlags()
	{
		if(occupiedPeg != null)
		{
			foreach(Peg peg in occupiedPeg.nextPegs)
			{
				if(peg.occupant != null &&	peg.occupant.isOnRightPeg())
				{
					((Gear)peg.occupant).isRotating = false;
					resetCounter = 0;
				}
			}
		}
	}

	/// <summary>
	/// Absolute rotation, scaled by rotationFactor for this gear, while the unscaled value is
	/// negated for the linked widget. For example, setRotation(90) with factor 2 sets this gear to
	/// 180 and passes -90, which the next gear scales by its own factor. The script fires only when
	/// the requested value exactly equals a nonzero trigger.
	/// </summary>
	public override void setRotation( float rotation )
	{
		if(rotationEnabled)
		{
			base.setRotation( rotation * rotationFactor );

			// Inform our next one, if we have one
			if(nextGearID != string.Empty)
			{
				// cache result locally for faster access next time
				if(nextGear == null)
					nextGear = scene.getWidgetByPathSafe( nextGearID );

				if(nextGear != null && nextGear.visible && nextGear.ActiveEnabled)
					nextGear.setRotation( -rotation );
			}

			if(scriptTriggerRotation != 0 && rotation == scriptTriggerRotation)
			{
				// Trigger our win script
				if(scriptID != string.Empty)
					scene.playScript( scriptID );
			}
		}
	}

	/// <summary>
	/// Relative turn that recurses through the next pegs with the delta negated. For example, delta
	/// 1 with factor 0.5 adds 0.5 here, and each correctly placed neighbour receives -1 and is
	/// flagged as rotating.
	/// </summary>
	public void setNewRotation( float newRotation )
	{
		// Inform our next one, if we have one
		base.setRotation( Rotation + newRotation * rotationFactor );

		if(occupiedPeg != null)
		{
			foreach(Peg peg in occupiedPeg.nextPegs)
			{
				if(peg.occupant != null && peg.occupant.isOnRightPeg())
				{
					((Gear)peg.occupant).setNewRotation( -newRotation );
					((Gear)peg.occupant).isRotating = true;
				}
			}
		}
	}

	protected override List<string> getSaveDataProperties() 
	{
		List<string> properties = base.getSaveDataProperties();
		// Adds isWon to the saved data, so a solved board stays solved after a reload.
		properties.Add("isWon");

		return properties;
	}

	/// <summary>
	/// Snaps every PeggableItem among this gear's siblings onto its correct peg.
	/// </summary>
	public void skipPuzzle()
	{
		foreach(Widget w in this.parent.getChildren())
		{
			if (w is PeggableItem)
				((PeggableItem)w).SnapToCorrectPeg();
		}
	}
}
