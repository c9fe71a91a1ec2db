// Stand-in for NGUI (Tasharen): UICamera (pointer and keys to the object under the pointer), UIEventListener, UIForwardEvents, UIButtonMessage.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	static List<UICamera> mList = new List<UICamera>();
	// Cameras destroyed without being disabled (a reset engine) are dropped.
	public static List<UICamera> list { get { mList.RemoveAll(c => c == null); return mList; } }
	public static GameObject fallThrough;
	public static GameObject genericEventHandler;
	public static RaycastHit lastHit;
	public static Vector2 lastTouchPosition;
	public static Camera currentCamera;
	public static GameObject hoveredObject;

	static GameObject mSel, mPressed, mTooltip, mLastClick;
	static bool mIsPressed, mDragged;
	static Vector2 mPressPos, mDragPos;
	static float mLastClickTime, mTooltipTime;

	public LayerMask eventReceiverMask = -1;
	public float tooltipDelay = 1f;
	// A press drags once the pointer has moved this far, and clicks if it let go within the other.
	const float mouseDragThreshold = 4f;
	const float mouseClickThreshold = 10f;

	Camera mCam;
	public Camera cachedCamera { get { if (mCam == null) mCam = GetComponent<Camera>(); return mCam; } }

	public static GameObject selectedObject
	{
		get { return mSel; }
		set
		{
			if (mSel == value) return;
			GameObject old = mSel;
			mSel = value;
			if (old != null) Notify(old, "OnSelect", false);
			if (value != null) Notify(value, "OnSelect", true);
		}
	}

	public static bool IsHighlighted(GameObject go) { return go != null && hoveredObject == go; }

	// Sends the message to the object and to the generic event handler.
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		if (genericEventHandler != null && genericEventHandler != go)
			genericEventHandler.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	void OnEnable() { mList.Add(this); }
	void OnDisable() { mList.Remove(this); }

	// The cameras are asked nearest the viewer (highest depth) first; the first to hit wins.
	void Update()
	{
		list.Sort((a, b) => b.cachedCamera.depth.CompareTo(a.cachedCamera.depth));
		if (list[0] == this) ProcessInput();
	}

	// Of all colliders under the point on the camera's layers, the one whose widget has the highest depth.
	static GameObject Raycast(Vector3 pos)
	{
		lastHit = new RaycastHit();
		foreach (UICamera uc in list)
		{
			Camera cam = uc.cachedCamera;
			int mask = cam.cullingMask & uc.eventReceiverMask.value;
			bool found = false;
			int best = 0;
			foreach (RaycastHit hit in Physics.RaycastAll(cam.ScreenPointToRay(pos)))
			{
				GameObject go = hit.collider.gameObject;
				if ((mask & (1 << go.layer)) == 0) continue;
				int d = Depth(go);
				if (!found || d > best) { found = true; best = d; lastHit = hit; }
			}
			if (found) { currentCamera = cam; return lastHit.collider.gameObject; }
		}
		return null;
	}

	static int Depth(GameObject go)
	{
		UIWidget w = go.GetComponent<UIWidget>();
		if (w != null) return w.depth;
		int d = int.MinValue;
		foreach (UIWidget c in go.GetComponentsInChildren<UIWidget>()) d = Mathf.Max(d, c.depth);
		return d;
	}

	static void Hover(GameObject go)
	{
		if (hoveredObject == go) return;
		ShowTooltip(false);
		if (hoveredObject != null) Notify(hoveredObject, "OnHover", false);
		hoveredObject = go;
		mTooltipTime = Time.realtimeSinceStartup;
		if (go != null) Notify(go, "OnHover", true);
	}

	static void ShowTooltip(bool show)
	{
		if (!show && mTooltip != null) { Notify(mTooltip, "OnTooltip", false); mTooltip = null; }
		else if (show && hoveredObject != null) { mTooltip = hoveredObject; Notify(mTooltip, "OnTooltip", true); }
	}

	void ProcessInput()
	{
		Vector2 pos = Input.mousePosition;
		lastTouchPosition = pos;
		GameObject hit = Raycast(pos);
		GameObject cur = hit != null ? hit : fallThrough;

		if (!mIsPressed) Hover(cur);

		// Only the left mouse button is read here. NGUI also handles the right and middle buttons
		// and touches, and none of those raise events in this stub.
		if (Input.GetMouseButtonDown(0))
		{
			ShowTooltip(false);
			mTooltipTime = Time.realtimeSinceStartup;
			mIsPressed = true;
			mDragged = false;
			mPressed = cur;
			mPressPos = mDragPos = pos;
			Notify(mPressed, "OnPress", true);
			selectedObject = mPressed;
		}
		else if (mIsPressed && Input.GetMouseButton(0))
		{
			if (!mDragged && (pos - mPressPos).magnitude > mouseDragThreshold) mDragged = true;
			if (mDragged && pos != mDragPos)
			{
				Vector2 delta = pos - mDragPos;
				mDragPos = pos;
				Notify(mPressed, "OnDrag", delta);
			}
		}

		if (mIsPressed && Input.GetMouseButtonUp(0))
		{
			mIsPressed = false;
			GameObject pressed = mPressed;
			mPressed = null;
			Notify(pressed, "OnPress", false);
			if (mDragged && cur != pressed) Notify(cur, "OnDrop", pressed);
			if (cur == pressed && pressed != null && (pos - mPressPos).magnitude < mouseClickThreshold)
			{
				Notify(pressed, "OnClick", null);
				if (mLastClick == pressed && Time.realtimeSinceStartup - mLastClickTime < 0.25f) Notify(pressed, "OnDoubleClick", null);
				mLastClick = pressed;
				mLastClickTime = Time.realtimeSinceStartup;
			}
			// The object under the pointer is hovered again once the press ends.
			hoveredObject = null;
			Hover(cur);
		}

		float scroll = Input.GetAxis("Mouse ScrollWheel");
		if (scroll != 0f) Notify(hoveredObject, "OnScroll", scroll);

		// Typed text goes to the selected object (else the fall-through); Return comes as "\n".
		string text = Input.inputString;
		if ((Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)) && text.IndexOf('\n') < 0 && text.IndexOf('\r') < 0) text += "\n";
		if (!string.IsNullOrEmpty(text)) Notify(mSel != null ? mSel : fallThrough, "OnInput", text);

		if (!mIsPressed && mTooltip == null && hoveredObject != null && Time.realtimeSinceStartup >= mTooltipTime + tooltipDelay)
			ShowTooltip(true);
	}
}

// Turns the messages its object receives into delegate calls.
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void FloatDelegate(GameObject go, float delta);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);
	public delegate void StringDelegate(GameObject go, string text);
	public delegate void ObjectDelegate(GameObject go, GameObject draggedObject);

	public object parameter;
	public VoidDelegate onSubmit, onClick, onDoubleClick;
	public BoolDelegate onHover, onPress, onSelect;
	public FloatDelegate onScroll;
	public VectorDelegate onDrag;
	public ObjectDelegate onDrop;
	public StringDelegate onInput;

	void OnSubmit() { if (onSubmit != null) onSubmit(gameObject); }
	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnDoubleClick() { if (onDoubleClick != null) onDoubleClick(gameObject); }
	void OnHover(bool isOver) { if (onHover != null) onHover(gameObject, isOver); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
	void OnSelect(bool selected) { if (onSelect != null) onSelect(gameObject, selected); }
	void OnScroll(float delta) { if (onScroll != null) onScroll(gameObject, delta); }
	void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }
	void OnDrop(GameObject go) { if (onDrop != null) onDrop(gameObject, go); }
	void OnInput(string text) { if (onInput != null) onInput(gameObject, text); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

// Passes the chosen messages on to the target.
public class UIForwardEvents : MonoBehaviour
{
	public GameObject target;
	public bool onHover, onPress, onClick, onDoubleClick, onSelect, onDrag, onDrop, onSubmit, onScroll, onInput;

	void Send(bool on, string funcName, object arg)
	{
		if (on && target != null) target.SendMessage(funcName, arg, SendMessageOptions.DontRequireReceiver);
	}

	void OnHover(bool isOver) { Send(onHover, "OnHover", isOver); }
	void OnPress(bool isPressed) { Send(onPress, "OnPress", isPressed); }
	void OnClick() { Send(onClick, "OnClick", null); }
	void OnDoubleClick() { Send(onDoubleClick, "OnDoubleClick", null); }
	void OnSelect(bool selected) { Send(onSelect, "OnSelect", selected); }
	void OnDrag(Vector2 delta) { Send(onDrag, "OnDrag", delta); }
	void OnDrop(GameObject go) { Send(onDrop, "OnDrop", go); }
	void OnSubmit() { Send(onSubmit, "OnSubmit", null); }
	void OnScroll(float delta) { Send(onScroll, "OnScroll", delta); }
	void OnInput(string text) { Send(onInput, "OnInput", text); }
}

// Sends functionName to the target (itself when none) when its trigger happens, e.g. a button clicked.
public class UIButtonMessage : MonoBehaviour
{
	/// <summary>
	/// Only three triggers exist here. NGUI's UIButtonMessage also offers OnMouseOver, OnMouseOut
	/// and OnDoubleClick triggers, and an includeChildren option that sends to the target's
	/// children as well.
	/// </summary>
	public enum Trigger { OnClick, OnPress, OnRelease }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnPress(bool isPressed)
	{
		if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Send();
	}

	void OnClick() { if (enabled && trigger == Trigger.OnClick) Send(); }

	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject go = target != null ? target : gameObject;
		go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
