/*
 * Tells the assigned shop window to open the named tab when the chosen NGUI event reaches this
 * object: click, hover in, hover out, press, release or double click.
 */
using UnityEngine;

/// <summary>
/// Opens a tab of the shop window when the chosen trigger fires.
/// </summary>
public class Gui_OpenTab : MonoBehaviour
{
	public Gui_ShopWindow target;
	public string tabName;

	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren = false;
	
	bool mStarted = false;
	bool mHighlighted = false;
	
	void Start ()
	{
		mStarted = true;
		// An empty tabName falls back to the object's name, so a tab can be chosen just by naming
		// the object.
		if (string.IsNullOrEmpty(tabName)) tabName = gameObject.name;
	}
	
	void OnEnable ()
	{
		// Replays the current highlight state only if the object was highlighted before, so a
		// mouse-out trigger can still fire after re-enabling.
		if (mStarted && mHighlighted)
			OnHover(UICamera.IsHighlighted(gameObject));
	}

	void OnHover (bool isOver)
	{
		if (enabled)
		{
			if ((isOver && trigger == Trigger.OnMouseOver) ||
				(!isOver && trigger == Trigger.OnMouseOut))
				Send();
			
			mHighlighted = isOver;
		}
	}
	
	void OnPress (bool isPressed)
	{
		if (enabled)
		{
			if ((isPressed && trigger == Trigger.OnPress) ||
				(!isPressed && trigger == Trigger.OnRelease))
				Send();
		}
	}
	
	void OnClick ()
	{
		if (enabled && trigger == Trigger.OnClick)
			Send();
	}
	
	void OnDoubleClick ()
	{
		if (enabled && trigger == Trigger.OnDoubleClick)
			Send();
	}
	
	void Send ()
	{
		if (string.IsNullOrEmpty(tabName)) return;
		if (target == null) return;
		target.openTab (tabName);
	}

	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		OnDoubleClick,
	}
}
