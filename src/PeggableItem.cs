/*
 * Runs a drag-and-drop item that snaps onto sibling Peg widgets and runs a script when it lands on
 * its target peg. While dragging, mouseMove calls snapToPeg, which clears the held peg and records
 * the candidate peg in tempPeg. release then hands tempPeg to AttachToPeg, which claims the peg,
 * records its index and picks the correct or incorrect script. Sprite changes are only flagged by
 * setting bTexChanged and are applied on the next localUpdate. The peg index and the start
 * position are saved, and postInit turns a restored index back into an attached peg.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PeggableItem : DraggableItem
{
	/// <summary>
	/// Peg the item is attached to now; null while unplaced or while being dragged.
	/// </summary>
	public Peg occupiedPeg;
	public List<Peg> pegs;
	/// <summary>
	/// One peg ID, or several IDs separated by commas, any of which counts as correct (see
	/// isOnRightPeg).
	/// </summary>
	protected string targetPegID;
	public Peg previousPeg;
	/// <summary>
	/// Candidate peg found during the current drag; it becomes occupiedPeg only when release or
	/// AttachToPeg commits it.
	/// </summary>
	protected Peg tempPeg;
	/// <summary>
	/// Position the item returns to in ResetPosition; saved as "originalLocationCSV".
	/// </summary>
	protected Point2D originalLocation;
	protected string script;
	protected string nonCorrectScript;
	protected float baseDepth;
	public bool scriptFired = false;
	protected bool triggerOnceOnly = false;
	public bool isBeingDragged;

	protected string baseTexture;
	protected string grabbedTexture;
	protected string placedTexture;
	protected string solvedTexture;
	/// <summary>
	/// Dirty flag: localUpdate re-picks the sprite only when this is set, then clears it.
	/// </summary>
	public bool bTexChanged;
	public bool bIsCorrect;

	protected string resetEffect;

	/// <summary>
	/// Index into pegs, or -1 for none; postInit uses it to re-attach the item after a load.
	/// </summary>
	protected int occupiedPegID = -1;

	public PeggableItem()
	{

	}

	public override void initFromXmlNode(GCXmlNode node)
	{
		// Get sprite names from the texture names
		baseTexture = node.getAttribute("texture");
		// Texture names are converted to sprite names before base initialization runs.
		baseTexture = GCTools.getSpriteNameFromTextureName(baseTexture);
		grabbedTexture = node.getAttribute("grabbed_texture");
		grabbedTexture = GCTools.getSpriteNameFromTextureName(grabbedTexture);
		placedTexture = node.getAttribute("placed_texture");
		placedTexture = GCTools.getSpriteNameFromTextureName(placedTexture);
		solvedTexture = node.getAttribute("solved_texture");
		solvedTexture = GCTools.getSpriteNameFromTextureName(solvedTexture);

		base.initFromXmlNode(node);

		targetPegID = node.getAttribute("peg");
		script = node.getAttribute("script");
		nonCorrectScript = node.getAttribute("script_incorrect");
		resetEffect = node.getAttribute("reset_effect");
		// Defaults to false, so the correct script runs on every correct placement unless
		// trigger_once is set.
		triggerOnceOnly = GCTools.stringToBool(node.getAttribute("trigger_once", "false"));

		// Captured after base init so the copy holds the location the base set up; later moves
		// don't alter it.
		this.originalLocation = this.location.copy();
	}

	public override void postInit()
	{
		// Pegs are the parent's Peg children in child order, and the saved occupiedPegIndex refers
		// to this order.
		this.pegs = new List<Peg>();
		foreach (Widget peg in this.parent.getChildren())
		{
			if (peg is Peg)
				this.pegs.Add(peg as Peg);
		}

		// An index past the end leaves the item unplaced. For example, with 3 pegs a saved index
		// of 3 fails the Count check.
		if (this.occupiedPegID == -1)
			this.occupiedPeg = null;
		else if (this.pegs.Count > this.occupiedPegID && this.pegs[this.occupiedPegID] != null)
		{
			this.occupiedPeg = this.pegs[this.occupiedPegID];
			this.AttachToPeg(this.occupiedPeg);
		}
		else
			this.occupiedPeg = null;

		// Remembered so startDrag and release can restore the depth after raising the item while
		// it is dragged.
		this.baseDepth = this.depth;
		this.setSprite(baseTexture);
		base.postInit();

	}

	public override void localUpdate(float deltaTime)
	{
		if (bTexChanged)
		{
			// Priority is grabbed sprite while dragging, then solved or placed sprite on a peg,
			// then base sprite. An empty grabbed texture falls through to the peg branch.
			if (isDragging && !string.IsNullOrEmpty(grabbedTexture))
			{
				setSprite(grabbedTexture);
			}
			else if (occupiedPeg != null)
			{
				// The solved sprite needs both bIsCorrect and a correct peg. The sprite stays
				// unchanged on a peg when the chosen texture is empty.
				if (bIsCorrect && CheckIsWon() && !string.IsNullOrEmpty(solvedTexture))
				{
					setSprite(solvedTexture);
				}
				else if (!string.IsNullOrEmpty(placedTexture))
				{
					setSprite(placedTexture);
				}
			}
			else
			{
				setSprite(baseTexture);
			}

			// Resizes the graphic to the new sprite's pixel size.
			NGUITools.MakePixelPerfect(graphic.transform);
			bTexChanged = false;
		}

		base.localUpdate(deltaTime);
	}

	// Component Logic ----------------------------------------------

	public override void startDrag(Point2D mouseLoc)
	{
		base.startDrag(mouseLoc);
		// An item already on its correct peg keeps its depth and sprite state when a drag starts.
		if (!CheckIsWon())
		{
			bTexChanged = true;
			bIsCorrect = false;
			this.baseDepth = this.depth;
			// Lowers depth by 100 for the duration of the drag; release restores baseDepth.
			this.depth = this.baseDepth - 100;
		}
	}

	public override void mouseMove(Point2D mouseLoc)
	{
		base.mouseMove(mouseLoc);

		if (this.isDragging)
		{
			// Cleared on every move so that only a peg in range at the latest mouse position is
			// committed on release.
			this.tempPeg = null;
			isBeingDragged = true;
			this.snapToPeg();
		}
		else
		{
			isBeingDragged = false;
		}
	}


	public override void release()
	{
		base.release();

		// Snap
		if (this.tempPeg != null)
			this.AttachToPeg(this.tempPeg);

		bTexChanged = true;
		// Depth goes back to its pre-drag value whether or not the item snapped.
		this.depth = this.baseDepth;

		if (!CheckIsWon())
		{
			bTexChanged = true;
			bIsCorrect = false;
		}
	}

	// Puzzle Logic --------------------------------------------------

	public virtual void snapToPeg()
	{
		// Leaving the current peg frees it, so the item counts as unplaced while dragged;
		// previousPeg remembers where it came from.
		if (this.occupiedPeg != null)
		{
			previousPeg = occupiedPeg;
			this.occupiedPeg.ClearPeg();
		}
		this.occupiedPeg = null;

		// Every peg in range is tried, and each call overwrites location and tempPeg. So the last
		// qualifying peg in list order wins. A peg held by a non-draggable occupant is skipped.
		foreach (Peg peg in this.pegs)
		{
			if ( peg.ActiveEnabled && peg.checkDistance(this))
			{
				if (peg.occupant != null)	// make sure that the occupant is currently draggable
				{
					if (peg.occupant.dragEnable)
					{
						snapToPeg(peg);
					}

				}
				else
				{
					snapToPeg(peg);
				}
			}
		}
	}

	public virtual void snapToPeg(Peg peg)
	{
		if (peg != null && peg.ActiveEnabled)
		{
			// Moves the item onto the peg but doesn't claim it; only AttachToPeg calls
			// requestOccupant.
			this.location.copyFrom(peg.location);
			this.location = this.location;
			this.tempPeg = peg;
		}
	}

	public virtual void AttachToPeg(Peg peg)
	{
		if (peg != null)
		{
			if (peg.ActiveEnabled)
			{
				// The old peg is freed first, so an item never holds two pegs.
				if (this.occupiedPeg != null)
					this.occupiedPeg.ClearPeg();
				snapToPeg(peg);
				peg.requestOccupant(this);
				this.occupiedPeg = peg;
				this.tempPeg = null;

				// Keeps occupiedPegID in step with the live peg so a save made now restores the
				// same peg.
				if (this.occupiedPeg != null)
					this.occupiedPegID = this.pegs.IndexOf(occupiedPeg);
				else
					this.occupiedPegID = -1;

				if (isOnRightPeg())
				{
					if (this.script != string.Empty)
					{
						// With trigger_once the correct script runs once; scriptFired is saved, so
						// this still holds after a load.
						if ((triggerOnceOnly && !scriptFired) || !triggerOnceOnly )
						{
							Service.get<Service_Scripting>().runScript(this.script);
							scriptFired = true;
						}
					}					
				}
				else
				{
					// The incorrect-placement script has no once-only guard and runs on every
					// wrong attach.
					if (this.nonCorrectScript != string.Empty)
						Service.get<Service_Scripting>().runScript(this.nonCorrectScript);
				}

			}
		}
		else
			Debug.Log(this.id + ".AttachToPeg() peg == null");
	}

	public virtual void ResetPosition()
	{
		// Spit Out Effect
		// Return to Drawer
		bTexChanged = true;

		// The puff plays only when the item is leaving a peg; an unplaced item resets silently.
		if (!string.IsNullOrEmpty(resetEffect) && occupiedPeg != null)
		{
			GameObject resetPuff = myBundleManager.loadPrefabFromAssetBundle(this.resetEffect);
			UnityEngine.Object effectObj;
			if (resetPuff != null)
			{
				effectObj = UnityEngine.Object.Instantiate(resetPuff, this.transform.position, this.transform.rotation);
				(effectObj as GameObject).GetComponent<ParticleEmitter>().Emit();
				(effectObj as GameObject).GetComponent<ParticleAnimator>().autodestruct = true;
				// The spawned particles are moved to the "Particles" layer, and autodestruct lets
				// the animator remove them when emission ends.
				GCTools.MoveToLayer((effectObj as GameObject).transform, LayerMask.NameToLayer("Particles"));
			}
		}

		this.isDragging = false;
		// Position comes from originalLocation, which is set at init or from the
		// "originalLocationCSV" save value.
		this.location.copyFrom(this.originalLocation);
		this.location = this.location;
		this.occupiedPeg = null;
		this.previousPeg = null;
		this.tempPeg = null;

	}

	/// <summary>
	/// Virtual so subclasses can widen the win condition; here it is just being on a correct peg.
	/// </summary>
	public virtual bool CheckIsWon()
	{
		return isOnRightPeg();
	}

	public virtual bool isOnRightPeg()
	{
		if (this.occupiedPeg != null)
		{
			// With a list target, any listed ID matches. For example, target "a,b" is correct on
			// peg "b" but not on peg "c".
			if (this.targetPegID.Contains(","))
			{
				List<string> ids = GCTools.csvToStringList(this.targetPegID);
				foreach (string pegID in ids)
				{
					if (pegID == this.occupiedPeg.id)
						return true;
				}

				return false;					
			}
			else
				return this.occupiedPeg.id == this.targetPegID;
		}
		else
		{
			return false;
		}
	}

	public bool isOnAnyPeg()
	{
		if (this.occupiedPeg != null)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	// Save & Load -------------------------------------------------
	public override object getProperty(string propertyID)
	{
		if (propertyID == "occupiedPegIndex")
			return this.occupiedPeg != null ? this.pegs.IndexOf(this.occupiedPeg) : -1;
		if (propertyID == "originalLocationCSV")
			return originalLocation != null ? originalLocation.x + "," + originalLocation.y : location.x + "," + location.y;

		return base.getProperty(propertyID);
	}

	public override void setProperty(string propertyID, object propertyValue)
	{
		if (propertyID == "occupiedPegIndex")
			this.occupiedPegID = GCTools.stringToInt(propertyValue.ToString());
		if (propertyID == "originalLocationCSV")
		{
			this.originalLocation = new Point2D((string)propertyValue);
			// Loading a start position also moves the item there at once.
			this.location.copyFrom(this.originalLocation);
			this.location = this.location;
		}
		
		base.setProperty(propertyID, propertyValue);
	}

	protected override List<string> getSaveDataProperties()
	{
		List<string> propList = base.getSaveDataProperties();
		propList.Add("occupiedPegIndex");
		propList.Add("originalLocationCSV");
		// Persists the trigger-once state.
		propList.Add("scriptFired");

		return propList;
	}

	public void SnapToCorrectPeg()
	{
		Peg correctPeg = null;

		// To handle multiple correct pegs:
		if (this.targetPegID.Contains(","))
		{
			// Picks the first listed peg that is empty or whose occupant is not on its own right
			// peg. If none qualifies, correctPeg is left as the last ID's lookup.
			IEnumerable ids = GCTools.csvToStringList(this.targetPegID);
			foreach (string id in ids)
			{
				correctPeg = this.parent.getWidgetByPath(id) as Peg;
				if ( correctPeg != null)
				{
					// Try to move to a free space
					if (correctPeg.occupant == null)
					{
						break;
					}
					else if  (!correctPeg.occupant.isOnRightPeg()) // else go over top of a slot occupied with an item in pos2
					{
						break;
					}
				}
			}
		}
		else
			correctPeg = this.parent.getWidgetByPath( this.targetPegID) as Peg;

		// Attaching runs the usual correct-placement script logic.
		if (correctPeg !=  null)
			this.AttachToPeg(correctPeg);
	}
}
