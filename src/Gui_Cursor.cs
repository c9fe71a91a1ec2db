using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's own mouse cursor, moved to the pointer each frame. An empty id hides it and gives the
/// system cursor back. Also holds the hidden-object misclick penalty.
/// </summary>
public class Gui_Cursor : Gui
{
	public static Gui_Cursor instance;

	public UICursorAnimation cursor;
	public UILabel toolTip;
	public GameObject penaltyHelp;

	public ClickMonitor clickMonitor = new ClickMonitor();

	private string cursorID = null;
	private Camera uiCamera;

	public string ToolTipText
	{
		get { return toolTip.text; }
		set { toolTip.text = value; }
	}

	protected override void localAwake()
	{
		instance = this;
	}

	public static void set(string id)
	{
		if (instance != null)
		{
			instance.setCursor(id);
		}
	}

	private void setCursor(string id)
	{
		// With the custom cursor turned off the system one is always used.
		if (!Constants.SYSTEM_CUSTOM_CURSOR) id = string.Empty;
		if (id == cursorID) return;

		cursorID = id;
		Cursor.visible = string.IsNullOrEmpty(id);
		NGUITools.SetActive(cursor.gameObject, !string.IsNullOrEmpty(id));
		if (!string.IsNullOrEmpty(id))
		{
			cursor.namePrefix = id;
			cursor.Reset();
		}
	}

	protected override void localUpdate()
	{
		clickMonitor.update(Time.deltaTime);
		if (penaltyHelp.activeSelf != clickMonitor.showingPenaltyHelp)
		{
			NGUITools.SetActive(penaltyHelp, clickMonitor.showingPenaltyHelp);
		}

		if (uiCamera == null)
		{
			uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		}
		Vector3 pos = uiCamera.ScreenToWorldPoint(Input.mousePosition);
		pos.z = transform.position.z;
		transform.position = pos;
	}

	/// <summary>
	/// CLICKS_IN_A_ROW misses within MULTI_CLICK_TIMER seconds block clicks on hidden items for
	/// TOTAL_PENALTY_TIME seconds and show the penalty help; a found item ends both.
	/// </summary>
	public class ClickMonitor
	{
		public float coolDownTimer = 0f;
		public bool showingPenaltyHelp = false;
		public bool closeByRHItem = false;

		private List<float> clicks = new List<float>();

		public void resetCounters()
		{
			clicks.Clear();
		}

		public void addClick()
		{
			if (coolDownTimer > 0f) return;

			clicks.Add(Time.time);
			clicks.RemoveAll(delegate(float t) { return Time.time - t > Constants.MULTI_CLICK_TIMER; });
			if (clicks.Count >= Constants.CLICKS_IN_A_ROW)
			{
				clicks.Clear();
				coolDownTimer = Constants.TOTAL_PENALTY_TIME;
				showingPenaltyHelp = true;
			}
		}

		public void update(float deltaTime)
		{
			coolDownTimer = Mathf.Max(0f, coolDownTimer - deltaTime);
			if (closeByRHItem)
			{
				closeByRHItem = false;
				coolDownTimer = 0f;
			}
			if (coolDownTimer == 0f)
			{
				showingPenaltyHelp = false;
			}
		}
	}
}
