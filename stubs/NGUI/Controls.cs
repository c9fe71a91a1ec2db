// Stand-in for NGUI (Tasharen): buttons, checkbox, slider, scroll bar, popup list, input, grid, table, draggable panel, drag-and-drop, tooltip.
using System.Collections.Generic;
using UnityEngine;

// Tints the target's widget while hovered or pressed.
public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color hover = new Color(0.88f, 0.78f, 0.59f, 1f);
	public Color pressed = new Color(0.72f, 0.64f, 0.48f, 1f);

	protected Color mColor = Color.white;
	protected bool mInit, mHighlighted;

	public Color defaultColor { get { Init(); return mColor; } set { Init(); mColor = value; } }

	void Init()
	{
		if (mInit) return;
		mInit = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		UIWidget w = tweenTarget.GetComponent<UIWidget>();
		if (w != null) mColor = w.color;
	}

	protected void SetColor(Color c)
	{
		Init();
		UIWidget w = tweenTarget.GetComponent<UIWidget>();
		if (w != null) w.color = c;
	}

	public virtual void OnHover(bool isOver)
	{
		if (!enabled) return;
		SetColor(isOver ? hover : defaultColor);
		mHighlighted = isOver;
	}

	public virtual void OnPress(bool isPressed)
	{
		if (enabled) SetColor(isPressed ? pressed : (mHighlighted ? hover : defaultColor));
	}
}

// A button is enabled while its collider is; disabled, it shows disabledColor and gets no pointer events.
public class UIButton : UIButtonColor
{
	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	public bool isEnabled
	{
		get { Collider c = GetComponent<Collider>(); return c != null && c.enabled; }
		set
		{
			Collider c = GetComponent<Collider>();
			if (c == null) return;
			c.enabled = value;
			SetColor(value ? defaultColor : disabledColor);
		}
	}

	public override void OnHover(bool isOver) { if (isEnabled) base.OnHover(isOver); }
	public override void OnPress(bool isPressed) { if (isEnabled) base.OnPress(isPressed); }
}

public class UIButtonScale : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
	public float duration = 0.2f;

	Vector3 mScale;
	bool mInit, mHighlighted;

	void Init()
	{
		if (mInit) return;
		mInit = true;
		if (tweenTarget == null) tweenTarget = transform;
		mScale = tweenTarget.localScale;
	}

	void OnPress(bool isPressed)
	{
		if (!enabled) return;
		Init();
		TweenScale.Begin(tweenTarget.gameObject, duration, isPressed ? Vector3.Scale(mScale, pressed) : (mHighlighted ? Vector3.Scale(mScale, hover) : mScale));
	}

	void OnHover(bool isOver)
	{
		if (!enabled) return;
		Init();
		TweenScale.Begin(tweenTarget.gameObject, duration, isOver ? Vector3.Scale(mScale, hover) : mScale);
		mHighlighted = isOver;
	}
}

// A click flips it; in a radio group (the checkboxes under radioButtonRoot) checking one unchecks the others.
public class UICheckbox : MonoBehaviour
{
	public static UICheckbox current;

	public UISprite checkSprite;
	public bool startsChecked = false;
	public Transform radioButtonRoot;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";

	bool mChecked, mStarted;

	// Before Start the value is startsChecked.
	public bool isChecked
	{
		get { return mStarted ? mChecked : startsChecked; }
		set { if (radioButtonRoot == null || value || !mStarted) Set(value); }
	}

	void Start()
	{
		mStarted = true;
		mChecked = startsChecked;
		if (checkSprite != null) checkSprite.alpha = mChecked ? 1f : 0f;
	}

	void OnClick() { if (enabled) isChecked = !isChecked; }

	void Set(bool state)
	{
		if (!mStarted) { startsChecked = state; return; }
		if (mChecked == state) return;
		if (state && radioButtonRoot != null)
			foreach (UICheckbox cb in radioButtonRoot.GetComponentsInChildren<UICheckbox>())
				if (cb != this) cb.Set(false);
		mChecked = state;
		if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;
		current = this;
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			eventReceiver.SendMessage(functionName, state, SendMessageOptions.DontRequireReceiver);
		current = null;
	}
}

public class UIProgressBar : MonoBehaviour
{
	public Transform foreground;

	// Shows the value again.
	public virtual void ForceUpdate() { }
}

// A value from 0 to 1, set by code or by pressing and dragging along its collider.
public class UISlider : UIProgressBar
{
	public enum Direction { Horizontal, Vertical }
	public static UISlider current;

	public Direction direction = Direction.Horizontal;
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	float rawValue = 1f;

	Vector3 mFullScale;
	bool mInit;

	public float sliderValue
	{
		get { return rawValue; }
		set
		{
			float before = sliderValue;
			rawValue = Mathf.Clamp01(value);
			ForceUpdate();
			if (before == sliderValue) return;
			current = this;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, sliderValue, SendMessageOptions.DontRequireReceiver);
			current = null;
		}
	}

	// The foreground is scaled along the slider to the value.
	public override void ForceUpdate()
	{
		if (foreground == null) return;
		if (!mInit) { mInit = true; mFullScale = foreground.localScale; }
		Vector3 s = mFullScale;
		if (direction == Direction.Horizontal) s.x *= sliderValue; else s.y *= sliderValue;
		foreground.localScale = s;
	}

	void OnPress(bool isPressed) { if (enabled && isPressed) SetFromPointer(); }
	void OnDrag(Vector2 delta) { if (enabled) SetFromPointer(); }

	// Where the pointer's ray meets the slider's plane, along its box collider.
	void SetFromPointer()
	{
		BoxCollider box = GetComponent<BoxCollider>();
		if (box == null || UICamera.currentCamera == null) return;
		Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.lastTouchPosition);
		Vector3 n = transform.rotation * Vector3.forward;
		float den = Vector3.Dot(ray.direction, n);
		if (Mathf.Abs(den) < 1e-6f) return;
		Vector3 p = transform.InverseTransformPoint(ray.origin + ray.direction * (Vector3.Dot(transform.position - ray.origin, n) / den));
		sliderValue = direction == Direction.Horizontal
			? (p.x - box.center.x) / box.size.x + 0.5f
			: (p.y - box.center.y) / box.size.y + 0.5f;
	}
}

public class UIScrollBar : UISlider { }

// Keeps the chosen item; a click opens or closes the list, losing the selection closes it.
public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public UILabel textLabel;
	public GameObject eventReceiver;
	public string functionName = "OnSelectionChange";

	string mSelection;
	bool mOpen;

	public bool isOpen { get { return mOpen; } }

	public string selection
	{
		get { return mSelection; }
		set
		{
			if (mSelection == value) return;
			mSelection = value;
			mOpen = false;
			if (textLabel != null) textLabel.text = value;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnClick() { if (enabled) mOpen = !mOpen; }
	void OnSelect(bool isSelected) { if (!isSelected) mOpen = false; }
}

// Takes the typed text while selected, showing it in its label followed by the caret; Return submits it
// by sending functionName with the text to the receiver (itself when none). Empty and unselected, the label shows defaultText.
public class UIInput : MonoBehaviour
{
	public static UIInput current;

	public UILabel label;
	public string caratChar = "|";
	public GameObject eventReceiver;
	public string functionName = "OnSubmit";

	string mText = "";
	string mDefaultText = "";
	bool mInit;

	void Init()
	{
		if (mInit) return;
		mInit = true;
		if (label == null) label = GetComponentInChildren<UILabel>();
		if (label != null) mDefaultText = label.text;
	}

	public string text { get { Init(); return mText; } set { Init(); mText = value ?? ""; UpdateLabel(); } }
	public string defaultText { get { Init(); return mDefaultText; } set { Init(); mDefaultText = value; UpdateLabel(); } }

	public bool selected
	{
		get { return UICamera.selectedObject == gameObject; }
		set
		{
			if (value) UICamera.selectedObject = gameObject;
			else if (selected) UICamera.selectedObject = null;
		}
	}

	// On selection the text is taken from the label, unless the label shows defaultText.
	void OnSelect(bool isSelected)
	{
		Init();
		if (isSelected && label != null) mText = label.text == mDefaultText ? "" : label.text;
		UpdateLabel();
	}

	void OnInput(string input)
	{
		if (!enabled || !selected) return;
		// The label may have been set directly: its text (less the caret) is the text typed to.
		if (label != null) mText = label.text.EndsWith(caratChar) ? label.text.Substring(0, label.text.Length - caratChar.Length) : label.text;
		foreach (char c in input)
		{
			if (c == '\b') { if (mText.Length > 0) mText = mText.Substring(0, mText.Length - 1); }
			else if (c == '\n' || c == '\r') { Submit(); return; }
			else if (c >= ' ') mText += c;
		}
		UpdateLabel();
	}

	void Submit()
	{
		UpdateLabel();
		current = this;
		(eventReceiver != null ? eventReceiver : gameObject).SendMessage(functionName, mText, SendMessageOptions.DontRequireReceiver);
		current = null;
	}

	void UpdateLabel()
	{
		if (label == null) return;
		if (selected) label.text = mText + caratChar;
		else label.text = mText.Length == 0 ? mDefaultText : mText;
	}
}

// Lays out its active children in cells, in one row (Horizontal) or one column.
public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool sorted = false;
	public bool repositionNow = false;

	void Start() { Reposition(); }

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	public void Reposition()
	{
		int x = 0;
		foreach (Transform t in NGUITools.Children(transform, sorted))
		{
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x, 0f, z) : new Vector3(0f, -cellHeight * x, z);
			++x;
		}
	}
}

// Lays out its active children side by side in one row, by their widgets' bounds, hanging down from its top.
public class UITable : MonoBehaviour
{
	public bool repositionNow = false;

	void Start() { Reposition(); }

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	public void Reposition()
	{
		float x = 0f;
		foreach (Transform t in NGUITools.Children(transform, false))
		{
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t);
			Vector3 s = t.localScale;
			Vector3 min = Vector3.Scale(b.min, s), max = Vector3.Scale(b.max, s);
			t.localPosition = new Vector3(x - min.x, -max.y, t.localPosition.z);
			x += max.x - min.x;
		}
	}
}

// A panel moved by dragging it, along the axes scale allows; its clipped area stays in place.
public class UIDraggablePanel : MonoBehaviour
{
	public Vector3 scale = new Vector3(1f, 0f, 0f);

	void OnDrag(Vector2 delta)
	{
		if (!enabled) return;
		UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
		float k = root != null ? (float)root.activeHeight / Screen.height : 1f;
		Vector3 d = Vector3.Scale(new Vector3(delta.x, delta.y, 0f), scale) * k;
		transform.localPosition += d;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel == null) return;
		Vector4 c = panel.clipRange;
		c.x -= d.x;
		c.y -= d.y;
		panel.clipRange = c;
	}
}

// An item the pointer carries; its collider is off while it is held, so the drop goes to what lies under it.
public class UIDragDropItem : MonoBehaviour
{
	void OnPress(bool pressed) { GetComponent<Collider>().enabled = !pressed; }

	void OnDrag(Vector2 delta)
	{
		Camera cam = NGUITools.FindCameraForLayer(gameObject.layer);
		Vector3 p = UICamera.lastTouchPosition;
		transform.position += cam.ScreenToWorldPoint(p) - cam.ScreenToWorldPoint(p - (Vector3)delta);
	}
}

// Takes a drag-and-drop item dropped on it as its child.
public class UIDragDropContainer : MonoBehaviour
{
	void OnDrop(GameObject go) { if (go != null && go.GetComponent<UIDragDropItem>() != null) go.transform.parent = transform; }
}

// Shows a line of text in its label; null or empty hides it.
public class UITooltip : MonoBehaviour
{
	static UITooltip mInstance;
	public UILabel text;

	void Awake() { mInstance = this; }
	void OnDestroy() { if (mInstance == this) mInstance = null; }

	public static void ShowText(string tooltipText)
	{
		if (mInstance == null || mInstance.text == null) return;
		mInstance.text.text = tooltipText ?? "";
		mInstance.text.alpha = string.IsNullOrEmpty(tooltipText) ? 0f : 1f;
	}
}
