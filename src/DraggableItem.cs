/*
 * Makes a widget that the player can pick up and move with the mouse. mouseDown starts a drag
 * through startDrag, which records the grab offset, takes the global drag lock, swaps the cursor
 * and plays the pickup sound. mouseMove then keeps the item under the pointer at that offset.
 * mouseUp calls release, which undoes that state and pulls the item back inside the screen, and
 * subclasses can override both startDrag and release.
 */
using System.Collections.Generic;
using UnityEngine;

public class DraggableItem : GhostGameWidget
{
	public bool dragEnable = true;
	protected Point2D anchorPoint;
	protected bool isDragging = false;
	protected string draggingCursor;
	protected string normalCursor;
	protected AudioClip pickupSound;
	protected AudioClip draggingSound;
	protected AudioClip dropSound;
	
	public DraggableItem()
	{
	}
	
	public override void initFromXmlNode(GCXmlNode node)
	{
		this.isClickable = true;
		base.initFromXmlNode(node);
		this.draggingCursor = node.getAttribute("dragging_cursor", string.Empty);
		// Captured after base initialisation so that release can restore it.
		this.normalCursor = this.cursorID;
		dragEnable = GCTools.stringToBool(node.getAttribute("draggable"), true);
		// The value none silences the sound, while an absent attribute falls back to the default
		// clip.
		if (node.getAttribute("pickup_sound") != "none")
		{
			this.pickupSound = SoundsManager.requestAudioClip(node.getAttribute("pickup_sound", "ui_grab_item"));					
		}
		if (!string.IsNullOrEmpty(node.getAttribute("dragging_sound")))
		{
			this.draggingSound = SoundsManager.requestAudioClip(node.getAttribute("dragging_sound"));					
		}
		if (node.getAttribute("drop_sound") != "none")
		{
			this.dropSound = SoundsManager.requestAudioClip(node.getAttribute("drop_sound", "ui_drop_item"));					
		}
	}

	public override bool mouseDown(Point2D mouseLoc)
	{
		if (base.mouseDown(mouseLoc))
		{
			// With a click map, only hits inside its shape start a drag; without one, the base hit
			// test decides.
			if (Clickmap != null)
			{
				Point2D local = this.getLocalMouseLocation(mouseLoc);
				if (!this.isPointWithinMap(local))
				{
					return false;
				}
			}
			if (this.dragEnable && !this.isDragging)
			{
				this.startDrag(mouseLoc);
				return true;
			}
		}
		return false;
	}
	
	public override void mouseUp(Point2D mouseLoc)
	{
		base.mouseUp(mouseLoc);
		if (this.isDragging)
		{
			this.release();
		}
	}
	
	public override void mouseMove(Point2D mouseLoc)
	{
		if (this.isDragging)
		{
			base.mouseMove(mouseLoc);
			// Example: location (100, 50) and a click at (120, 70) give an anchor of (20, 20);
			// with the pointer at (200, 100) the item moves to (180, 80).
			this.location = mouseLoc - this.anchorPoint;
			if (this.draggingSound != null && !Service_Sound.isPlaying(this.draggingSound))
			{
				Service_Sound.play(this.draggingSound, SoundType.EFFECT);					
			}
		}
	}	

	public virtual void startDrag(Point2D mouseLoc)
	{
		Main.instance.DragLocked = true;
		this.anchorPoint = mouseLoc - this.location;
		this.isDragging = true;
		this.cursorID = this.draggingCursor;
		if (this.pickupSound != null)
		{
			Service_Sound.play(this.pickupSound, SoundType.EFFECT);					
		}
	}
	
	public virtual void release()
	{
		Main.instance.DragLocked = false;
		this.isDragging = false;
		this.cursorID = this.normalCursor;
		if (this.dropSound != null)
		{
			Service_Sound.play(this.dropSound, SoundType.EFFECT);					
		}
		ClampToScreen();
	}
	
	protected override List<string> getSaveDataProperties()
	{
		List<string> list = base.getSaveDataProperties();
		list.Add("dragEnable");
		return list;
	}
	
	public void ClampToScreen()
	{         
		// Takes the widget bounds relative to its own transform and shifts them by localPosition
		// into the parent's space.
		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(this.transform);
        bounds.center = bounds.center + this.transform.localPosition;
        Camera cam = Game.current.gameCamera.cachedCamera;
        // Maps the game camera's viewport corners (0,0) and (1,1) into the parent's space, which
        // gives the visible area.
        Vector3 min = this.transform.parent.InverseTransformPoint(cam.ViewportToWorldPoint(Vector3.zero));
        Vector3 max = this.transform.parent.InverseTransformPoint(cam.ViewportToWorldPoint(new Vector3(1f, 1f, 0f)));
        // Offset needed to move the bounds inside the visible area; it is zero when the bounds are
        // already inside.
        Vector2 vector = NGUIMath.ConstrainRect(new Vector2(bounds.min.x, bounds.min.y), new Vector2(bounds.max.x, bounds.max.y), new Vector2(min.x, min.y), new Vector2(max.x, max.y));
		if (vector.magnitude > 0f)
        {
			this.location.x += vector.x;
			// location's y runs opposite to the transform's y, so the vertical offset is
			// subtracted.
			this.location.y -= vector.y;
        }
	}
}
