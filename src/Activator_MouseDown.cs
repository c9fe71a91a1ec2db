/*
 * Click-driven activator: the widget is marked clickable, localUpdate is overridden to do nothing,
 * and mouseDown returns activate's result to the input handling.
 */
using System;

//------------------------------------------------------------------------------
public class Activator_MouseDown : Activator
//------------------------------------------------------------------------------
{
    //------------------------------------------------------------------------------
	public override void initFromXmlNode(GCXmlNode node)
    //------------------------------------------------------------------------------
	{
		// Set before the base call, so base initialization runs with the widget already marked
		// clickable.
		isClickable = true;
		base.initFromXmlNode(node);
	}

	//------------------------------------------------------------------------------
	public override void localUpdate(float deltaTime)
	//------------------------------------------------------------------------------
	{
	}
	
	//------------------------------------------------------------------------------
	public override bool mouseDown(Point2D mouseLoc)
	//------------------------------------------------------------------------------
	{
		// A rejected activation leaves the click to the widgets under it.
		return activate();
	}
}
