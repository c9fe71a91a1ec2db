using UnityEngine;

/// <summary>
/// One help box waiting in Service_HelpBox: its text and box, what it points at (a scene widget, a
/// Gui object or an inventory item), its arrow, the script run when it is dismissed, and whether it
/// holds the input.
/// </summary>
public class QueuedBox
{
	public string text;
	public bool modal;
	public Point2D location;
	public Point2D size;
	public Widget widget;
	public GameObject gui;
	public string item;
	public string script;
	public Point2D arrowOffset;
	public float arrowAngle;
	public float arrowRange;
	public bool arrowVisible;
	public bool exclusive;
	public bool positionToScreen;

	public QueuedBox(string text, bool modal, Point2D location, Point2D size, Widget widget, GameObject gui, string item, string script, Point2D arrowOffset, float arrowAngle, float arrowRange, bool arrowVisible, bool exclusive, bool positionToScreen)
	{
		this.text = text;
		this.modal = modal;
		this.location = location;
		this.size = size;
		this.widget = widget;
		this.gui = gui;
		this.item = item;
		this.script = script;
		this.arrowOffset = arrowOffset;
		this.arrowAngle = arrowAngle;
		this.arrowRange = arrowRange;
		this.arrowVisible = arrowVisible;
		this.exclusive = exclusive;
		this.positionToScreen = positionToScreen;
	}
}
