/*
 * A navigation arrow target that attaches color and scale button components to its graphic in
 * postInit and passes its own press, release and hover events on to them, so the arrow highlights
 * and scales like a GUI button. It takes its sprite atlas from the gameplay GUI rather than from
 * its node.
 */
using UnityEngine;
public class Target_NavArrow : Target
{
	private UIButtonColor		mColorComponent;			// Color component for the buttons to be highlighted		
	private UIButtonScale		mScaleComponent;		

	public Target_NavArrow()
		:base()
	{
	}
	public override void postInit()
	{
		base.postInit();
		if (graphic != null)
		{
			mColorComponent = gameObject.AddComponent<UIButtonColor>();
			mColorComponent.tweenTarget = graphic.gameObject;
			mColorComponent.hover = Color.white;
			
			mScaleComponent 	= gameObject.AddComponent<UIButtonScale>();
			mScaleComponent.tweenTarget 	= graphic.transform;
		}
	}

	public override void initAtlas (GCXmlNode node)
	{
		spriteAtlas = GuiManager.current.gameplayGui.Atlas;
	}
	
	public override bool onPress( Point2D mouseLoc )	
	{
		base.onPress( mouseLoc );
		
		if (graphic != null)
		{
			mColorComponent.OnPress(true);
			// The scale component gets its event through SendMessage, the color component through
			// a direct call.
			mScaleComponent.SendMessage("OnPress", true);
		}	

		return true;
	}
	
	public override void onRelease( Point2D mouseLoc )
	{
		if (isPressed && graphic != null)
		{
			mColorComponent.OnPress(false);
			mScaleComponent.SendMessage("OnPress", false);
			
			parent.setFocusWidget(null);
		}
		
		
		base.onRelease(mouseLoc);
	}
	
	public override bool mouseHover( bool isOver )	
	{
		if (!isPressed)
		{
			if (isOver)
			{
				if (graphic != null)
				{
					mColorComponent.OnHover(true);
					mScaleComponent.SendMessage("OnHover", true);
				}
				return true;
			}
			else
			{
				if (graphic != null)
				{
					mColorComponent.OnHover(false);
					mScaleComponent.SendMessage("OnHover", false);
				}
				return false;
			}
		}	
		
		// While pressed, hover changes leave the visuals alone and still report true.
		return true;
	}
}
