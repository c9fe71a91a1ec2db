/*
 * Implements a rotatable dial puzzle piece that turns either by dragging around its centre or by
 * stepping one snap angle per click. postInit gathers sibling Dials as friends, and the subset
 * named in the links attribute as links. Links turn along with this dial, while friends only share
 * the grabbed cursor and record their rotation at grab time. mouseDown, mouseMove and mouseUp form
 * a drag cycle whose fields hold the grab state. SnapToAngle ends each move by rounding to the
 * snap step and, under a DialWorkspace, asking the workspace to check for a win.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Dial : GhostGameWidget 
{
	internal string grabbedCursor = string.Empty;	
	protected float snapAngle;
	internal bool drag = false;
	/// <summary>
	/// Offset of the grab point from the dial's location, fixed at mouseDown; mouseMove measures
	/// rotation against it.
	/// </summary>
	internal Point2D clickAngle;
	/// <summary>
	/// Rotation at the start of a drag; drag rotation is this plus the pointer's angular change.
	/// mouseDown also sets it on every friend, and links rely on that.
	/// </summary>
	internal float oldRotation;
	/// <summary>
	/// Pointer angle seen on the previous move, used to spot crossings of the plus or minus 180
	/// degree seam.
	/// </summary>
	internal float oldRot;
	/// <summary>
	/// Net count of seam crossings during one drag, read by DialWatch to carry full turns over to
	/// its other hand.
	/// </summary>
	internal int rotCount;
	internal float winningAngle;
	internal bool randomize;
	internal bool mouseFlag = false;
	/// <summary>
	/// True while a sibling Dial is being dragged, so this dial shows the grabbed cursor too.
	/// </summary>
	internal bool someoneElseMouseFlag = false;	
	internal bool canHighlight = false;
	public bool hasWon;
	internal bool playedMouseoverSound = false;
	
	internal string originalSprite;
	internal string highlightSprite;
	internal List<Dial> friends;
	internal List<Dial> links;
	internal List<string> linkIDs;
	internal AudioClip movingSound;
	internal AudioClip letGoSound;
	internal AudioClip selectSound;

	public Dial()
	{
	}
	
	public override void initFromXmlNode(GCXmlNode node)
	{
		this.isClickable = true;
		// Attributes are read before base initialisation; snap_angle defaults to 45, which gives
		// eight positions.
		this.snapAngle = GCTools.stringToFloat(node.getAttribute("snap_angle", "45"));
		this.drag = GCTools.stringToBool(node.getAttribute("drag", "false"));
		this.winningAngle = GCTools.stringToFloat(node.getAttribute("winning_angle", "0"));
		this.randomize = GCTools.stringToBool(node.getAttribute("randomize", "true"));
		this.grabbedCursor = node.getAttribute("cursor_grab");
		this.linkIDs = GCTools.csvToStringList(node.getAttribute("links"));
		this.selectSound = SoundsManager.requestAudioClip(node.getAttribute("sound_select", "ui_button_highlight"));
		this.letGoSound = SoundsManager.requestAudioClip(node.getAttribute("sound_drop", "ui_drop_item"));
		this.movingSound = SoundsManager.requestAudioClip(node.getAttribute("sound_move", "ui_button_click"));
		base.initFromXmlNode(node);
		
		if (!string.IsNullOrEmpty(node.getAttribute("texture_highlight")))
		{
			this.highlightSprite = GCTools.getSpriteNameFromTextureName(node.getAttribute("texture_highlight"));
		}
		// Captured after base initialisation so that mouseUp can restore it after the drag
		// highlight.
		this.originalSprite = this.spriteID;
	}

	public override void postInit()
	{
		base.postInit();
		this.friends = new List<Dial>();
		this.links = new List<Dial>();
		foreach (Widget child in this.parent.getChildren())
		{
			if (child is Dial && child != this)
			{
				this.friends.Add((Dial)child);
				// Links are always a subset of friends, so they also get oldRotation captured at
				// mouseDown.
				if (this.linkIDs.Contains(child.id))
				{
					this.links.Add((Dial)child);
				}
			}
		}
		
		if (this.randomize)
		{
			// Snaps to a random start angle without a win check, so setup alone never fires the
			// win script.
			this.SnapToAngle(UnityEngine.Random.Range(0, 359f), false);
		}
	}
	
	public override bool mouseDown(Point2D mouseLoc)
	{
		if (!base.mouseDown(mouseLoc))
		{
			return false;
		}
		
		// Solved dials ignore input; the workspace sets hasWon on all of them at once.
		if (this.hasWon)
		{
			return false;
		}
		
		Point2D local = this.getLocalMouseLocation(mouseLoc);
		if (this.isPointWithinMap(local))
		{
			if (this.drag)
			{
				// Global drag lock, held until mouseUp clears it.
				Main.instance.DragLocked = true;
				this.mouseFlag = true;
				if (!string.IsNullOrEmpty(this.highlightSprite))
				{
					this.setSprite(this.highlightSprite);
				}
				this.clickAngle = mouseLoc - this.location;
				this.oldRotation = this.Rotation;
				// Resetting to 0 means the first move cannot count as a seam crossing.
				this.oldRot = 0f;
				this.rotCount = 0;
				if (this.movingSound != null)
				{
					Service_Sound.play(this.movingSound, SoundType.EFFECT);
				}
				foreach (Dial dial in this.friends)
				{
					dial.someoneElseMouseFlag = this.mouseFlag;
					dial.oldRotation = dial.Rotation;
				}
			}
			else
			{
				// Click mode steps this dial forward one snap and steps each link by this dial's
				// snapAngle, not the link's own; every step runs the win check.
				this.SnapToAngle(this.Rotation + this.snapAngle, true);
				foreach (Dial link in this.links)
				{
					link.SnapToAngle(link.Rotation + this.snapAngle, true);
				}
			}
			return true;
		}
		return false;
	}

	public override void mouseUp(Point2D mouseLoc)
	{
		base.mouseUp(mouseLoc);
		if (!(this.ActiveEnabled && this.visible) || this.hasWon)
		{
			return;
		}
		if (this.mouseFlag)
		{
			this.setSprite(this.originalSprite);
			Main.instance.DragLocked = false;
			this.mouseFlag = false;
			// Settles the free drag angle onto the nearest snap step, which is where the win check
			// happens.
			this.SnapToAngle(this.Rotation, true);
			foreach (Dial link in this.links)
			{
				link.SnapToAngle(link.Rotation, true);
			}
			foreach (Dial dial in this.friends)
			{
				// mouseFlag is already false here, so this clears the shared-cursor flag on every
				// friend.
				dial.someoneElseMouseFlag = this.mouseFlag;
			}
			if (this.letGoSound != null)
			{
				Service_Sound.play(this.letGoSound, SoundType.EFFECT);
			}
		}
	}

	public override void mouseMove(Point2D mouseLocation)
	{
		base.mouseMove(mouseLocation);
		if (!(this.ActiveEnabled && this.visible) || this.hasWon)
		{
			return;
		}
		
		if (this.mouseFlag)
		{
			Point2D local = mouseLocation - this.location;
			// Atan2(x, y) gives degrees measured from the y axis. Both angles use the same
			// convention, so only their difference matters.
			float grabAngle = Mathf.Atan2(this.clickAngle.x, this.clickAngle.y) * 57.29578f;
			float pointerAngle = Mathf.Atan2(local.x, local.y) * 57.29578f;
			// The pointer jumped from above 90 to below -90, for example from 170 to -170, which
			// counts as one seam crossing in this direction; the next check counts crossings the
			// other way.
			if (this.oldRot > 90f && pointerAngle < -90f)
			{
				this.rotCount--;
			}
			if (this.oldRot < -90f && pointerAngle > 90f)
			{
				this.rotCount++;
			}
			this.oldRot = pointerAngle;
			// Example: a grab at 30 with the pointer now at 10 gives a delta of 20, so a dial that
			// started at 90 is set to 110.
			float deltaAngle = grabAngle - pointerAngle;
			float angle = this.oldRotation + deltaAngle;
			if (this.movingSound != null && this.Rotation != angle && !Service_Sound.isPlaying(this.movingSound))
			{
				Service_Sound.play(this.movingSound, SoundType.EFFECT);
			}

			this.SetDialRotation(angle, deltaAngle);
           

			foreach(Dial d in this.links) {
				// Links follow freely during the drag with the same delta and are only snapped at
				// mouseUp.
				d.setRotation(d.oldRotation + deltaAngle);
			}
		}
	}

    /// <summary>
    /// Hook for subclasses to react to drag rotation; DialWatch drives its other hand from here.
    /// </summary>
    public virtual void SetDialRotation(float angle, float deltaAngle)
    {
        this.setRotation(angle);
    }
	
	public override string getMouseCursor(Point2D location)
	{
		if (!(this.ActiveEnabled && this.visible) || this.hasWon)
		{
			return base.getMouseCursor(location);		
		}
		if (this.mouseFlag)
		{
			return this.grabbedCursor;
		}
		// Every dial in the group shows the grab cursor while any one of them is being dragged.
		if (this.someoneElseMouseFlag)
		{
			return this.grabbedCursor;			
		}
		return base.getMouseCursor(location);		
	}
	
	public virtual void SnapToAngle(float angle, bool checkWin)
	{
		// Brings the angle into the 0 to 360 range first: -30 becomes 330 and 370 becomes 10.
		if (angle < 0f)
		{
			angle = 360f - Mathf.Abs(angle)%360f;
		}
		else
		{
			angle = Mathf.Abs(angle) % 360;
		}
		// Rounds to the nearest multiple of snapAngle. With 45, 100 becomes 90, and 350 becomes
		// 360, which the next check turns into 0.
		this.setRotation(Mathf.Round(angle/this.snapAngle) * this.snapAngle);
		if(this.Rotation == 360f)
		{
			this.setRotation(0);
		}
		if (this.parent is DialWorkspace && checkWin)
		{
			((DialWorkspace)this.parent).CheckWin();
		}
	}
	
	public bool CheckWin()
	{
		// The tolerance is one degree, measured directly without wrapping, so a winningAngle of 0
		// matches only rotations near 0, not rotations near 360.
		return Mathf.Abs(this.winningAngle - this.Rotation) < 1.0f;
	}
	
	public override void localUpdate(float deltaTime)
	{
		this.debugClickbox = true;
	
		base.localUpdate(deltaTime);
	}

	
	protected override List<string> getSaveDataProperties()
	{
		List<string> list = base.getSaveDataProperties();
		// Persists the solved state so the dials stay locked after a reload.
		list.Add("hasWon");
		return list;
	}	
}
