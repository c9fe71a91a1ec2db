/*
 * Couples two dial hands so that dragging one drives the other, as on a watch. The other hand
 * moves by this hand's change plus any full turns, scaled by a ratio, and it is snapped without a
 * win check of its own when the drag ends.
 */
using UnityEngine;

public class DialWatch : Dial
{
	private DialWatch otherHand;
	private string otherHandName;
	private float moveRatio;
	
	public DialWatch()
	{
	}

	public override void initFromXmlNode(GCXmlNode node)
	{
		base.initFromXmlNode(node);
		this.otherHandName = node.getAttribute("otherHand_Name");
		this.moveRatio = GCTools.stringToFloat(node.getAttribute("otherHand_MoveRatio"));
	}

	public override void postInit()
	{
		base.postInit();
		foreach (Widget child in this.parent.getChildren())
		{
			// If several siblings share the name, the last one found is used.
			if (child is DialWatch && child.name == this.otherHandName)
			{
				this.otherHand = (DialWatch)child;
			}
		}
	}

	public override bool mouseDown(Point2D mouseLoc)
	{
		if (base.mouseDown(mouseLoc))
		{
			this.otherHand.oldRotation = this.otherHand.Rotation;
			return true;
		}
		return false;
	}

	public override void mouseUp(Point2D mouseLoc)
	{
		if (!(this.ActiveEnabled && this.visible) || this.hasWon)
		{
			return;
		}
		if (this.mouseFlag)
		{
			// Runs before base.mouseUp, because base.mouseUp clears mouseFlag.
			this.otherHand.SnapToAngle(this.otherHand.Rotation, false);
		}
		base.mouseUp(mouseLoc);
	}

    public override void SetDialRotation(float angle, float deltaAngle)
    {
        base.SetDialRotation(angle, deltaAngle);
        // Example: a delta of 30, rotCount 1 and ratio 0.5 give (30 + 360) * 0.5 = 195 degrees
        // past the other hand's start.
        float otherHandRotation = this.otherHand.oldRotation + ((deltaAngle) + this.rotCount * 360) * this.moveRatio;
        this.otherHand.setRotation(otherHandRotation);
    }
}
