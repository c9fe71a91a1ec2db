/*
 * Implements a set of sibling buttons that each latch to 1 when clicked, plus a reset button that
 * sets them all back to 0. Each button's value is saved with its state. The reset button finds its
 * buddies among its parent's children during postInit, so only buttons under the same parent are
 * cleared.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuadSelectButton : GhostGameWidget
{
	private enum QSB_State { IN, MOVING_OUT, SELECTED, MOVING_IN }

	/// <summary>
	/// 0 when clear, 1 after a click; saved and restored through the "value" property.
	/// </summary>
	public int value;

	public override void initFromXmlNode(GCXmlNode node)
	{
		this.isClickable = true;
		base.initFromXmlNode(node);
	}

	// A click selects the button; only the reset button clears it.
	public override bool mouseDown(Point2D mouseLoc)
	{
		value = 1;
		return base.mouseDown(mouseLoc);
	}

	internal void resetMe()
	{
		value = 0;
	}

	protected override List<string> getSaveDataProperties()
	{
		List<string> propList = base.getSaveDataProperties();

		propList.Add("value");

		return propList;
	}

}

public class QuadSelectResetButton : GhostGameWidget
{
	/// <summary>
	/// Sibling buttons gathered once in postInit; buttons added to the parent later are not reset.
	/// </summary>
	List<QuadSelectButton> buddyList = new List<QuadSelectButton>();

	public override void initFromXmlNode(GCXmlNode node)
	{
		this.isClickable = true;
		base.initFromXmlNode(node);
	}

	public override void postInit()
	{
		base.postInit();

		foreach (Widget widget in this.parent.getChildren())
		{
			if (widget is QuadSelectButton)
			{
				this.buddyList.Add(widget as QuadSelectButton);

			}
		}

	}
	public override bool mouseDown(Point2D mouseLoc)
	{
		// All buddies are cleared before the base click handling runs.
		foreach (QuadSelectButton button in this.buddyList)
			button.resetMe();

		return base.mouseDown(mouseLoc);
	}
}
