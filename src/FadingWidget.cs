/*
 * Fades a widget in or out over fade_duration seconds by moving its alpha one step each update,
 * toward 1 or 0 according to fadeFlag. It saves fadeFlag so that a reload restores the end state
 * at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class FadingWidget : GhostGameWidget
{
	public bool fadeFlag = true;
	public float alphaVal = 1f;
	private float fadeDuration;
	
	public FadingWidget()
	{
	}
	
	public override void initFromXmlNode(GCXmlNode node)
	{
		base.initFromXmlNode(node);
		this.fadeDuration = GCTools.stringToFloat(node.getAttribute("fade_duration", "1"));
		if (this.visible)
		{
			this.fadeFlag = true;
			this.alphaVal = 1f;
			this.setAlpha(this.alphaVal);
		}
		else
		{
			this.fadeFlag = false;
			this.alphaVal = 0f;
			this.setAlpha(this.alphaVal);
		}
	}

	public override void localUpdate(float deltaTime)
	{
		base.localUpdate(deltaTime);
		if (this.visible)
		{
			if (this.fadeFlag)
			{
				// The step per frame is deltaTime / fadeDuration; with 1 second at 60 frames a
				// second that is about 0.017.
				GCTools.approachValue(ref this.alphaVal, 1f, deltaTime / this.fadeDuration);
			}
			else
			{
				GCTools.approachValue(ref this.alphaVal, 0f, deltaTime / this.fadeDuration);
			}
			this.setAlpha(this.alphaVal);
		}
		else
		{
			this.setAlpha(0);
		}
	}
	
	internal void fadeOut()
	{
		this.fadeFlag = false;
		// The widget stays visible so the update keeps running and the fade can finish; it ends at
		// alpha 0 but still visible.
		this.visible = true;
	}
	
	internal void fadeIn()
	{
		this.fadeFlag = true;				
		this.visible = true;
	}
	
	protected override List<string> getSaveDataProperties()
	{
		List<string> list = base.getSaveDataProperties();
		list.Add("fadeFlag");
		return list;
	}
	
	public override void postApplyState()
	{
		base.postApplyState();
		// After loading, the widget jumps straight to the faded state instead of animating.
		if (!this.fadeFlag)
		{
			this.visible = false;
			this.alphaVal = 0f;
		}
		else
		{
			this.visible = true;
			this.alphaVal = 1f;
		}
		this.setAlpha(this.alphaVal);
	}
}
