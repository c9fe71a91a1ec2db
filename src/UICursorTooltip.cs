/*
 * A singleton tooltip that fades and scales its child widgets in when given text, and out when
 * given null or empty text. Each frame it follows the Positioner object. With a UI camera, the
 * background pivot and anchor side flip so the box opens away from the right and bottom screen
 * edges.
 */
using UnityEngine;

public class UICursorTooltip : MonoBehaviour
{
	static UICursorTooltip mInstance;
	
	public float appearSpeed = 10f;
	public bool scalingTransitions = true;

	public Camera uiCamera;

	public UILabel text;
	public UISprite background;
    public GameObject Positioner;

	public float MinimumWidth = 128;
    public Vector4 Padding;
	
	Transform mTrans;
	float mTarget = 0f;
	float mCurrent = 0f;
	Vector3 mPos;
	Vector3 mSize;
	UIWidget[] mWidgets;
	UIAnchor mAnchor;
	
	/// <summary>
	/// Each Awake replaces the static instance, so the last one awakened receives ShowText calls.
	/// After OnDestroy clears it, ShowText does nothing.
	/// </summary>
	void Awake ()
	{
		mInstance = this;
	}
	
	void OnDestroy()
	{
		mInstance = null;	
	}

    void Start ()
    {
		mTrans = transform;
        mWidgets = GetComponentsInChildren<UIWidget>();
		mAnchor = GetComponent<UIAnchor>();

      	mPos = mTrans.localPosition;
        mSize = mTrans.localScale;

        if (uiCamera == null)
            uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
	 	SetAlpha(0f);
    }

    void Update()
    {
        mPos = Positioner.transform.localPosition;

        if (mCurrent != mTarget)
		{
			// Eases toward the target (1 for shown, 0 for hidden) and snaps to it once within
			// 0.001. Alpha is the square of the current value, so at 0.5 the widgets are 0.25
			// opaque.
			mCurrent = Mathf.Lerp(mCurrent, mTarget, Time.deltaTime * appearSpeed);
			if (Mathf.Abs(mCurrent - mTarget) < 0.001f) mCurrent = mTarget;
			SetAlpha(mCurrent * mCurrent);
			
			// Force the text to update
			string txt = text.text;
			text.text = "update";
			text.text = txt;
		
			if (scalingTransitions)
			{
				Vector3 offset = mSize * 0.25f;
				offset.y = -offset.y;
				// Scale runs from 1.5 when hidden down to 1 when fully shown, so the tooltip
				// shrinks into place as it appears.
				Vector3 size = Vector3.one * (1.5f - mCurrent * 0.5f);
				mTrans.localScale = size;
			}
		}
		
		if (mCurrent > 0f && background != null)
		{
			if (uiCamera != null)
			{
				Vector3 screenPos = uiCamera.WorldToScreenPoint(mTrans.parent.TransformPoint(mPos));
				screenPos.x = Mathf.Clamp01(screenPos.x / Screen.width);
				screenPos.y = Mathf.Clamp01(screenPos.y / Screen.height);
				
				// scaledWindowSize expresses the starting local scale as a fraction of screen
				// width and height, so it can be compared with the normalized position.
				float val = uiCamera.orthographicSize / mTrans.parent.lossyScale.y;
				float activeHeight = Screen.height * 0.5f / val;
				Vector2 scaledWindowSize = new Vector2(activeHeight * mSize.x / Screen.width, activeHeight * mSize.y / Screen.height);

				// Near the right edge the box hangs left of the point. Near the bottom it opens
				// upward, and otherwise it opens downward from its top.
				if (screenPos.x > 1f - scaledWindowSize.x)
				{
					background.pivot = UIWidget.Pivot.Right;
					if (mAnchor != null) {
						mAnchor.side = UIAnchor.Side.TopLeft;
					}
				}
				else
				{
					background.pivot = UIWidget.Pivot.Left;
					if (mAnchor != null) {
						mAnchor.side = UIAnchor.Side.TopRight;
					}
				}
				
				if (screenPos.y < scaledWindowSize.y)
				{
					if (background.pivot == UIWidget.Pivot.Right) background.pivot = UIWidget.Pivot.BottomRight;
					else background.pivot = UIWidget.Pivot.BottomLeft;
				}
				else
				{
					if (background.pivot == UIWidget.Pivot.Right) background.pivot = UIWidget.Pivot.TopRight;
					else background.pivot = UIWidget.Pivot.TopLeft;
				}

				background.transform.localPosition = Vector3.zero;
			}
			else
			{
                // Without a camera, the position is clamped to the screen in pixels and then made
                // relative to the screen center.
                if (mPos.x + mSize.x > Screen.width) mPos.x = Screen.width - mSize.x;
                if (mPos.y - mSize.y < 0f) mPos.y = mSize.y;

                mPos.x -= Screen.width * 0.5f;
                mPos.y -= Screen.height * 0.5f;
			}
		}
	}

    void SetAlpha(float val)
	{
		for (int i = 0, imax = mWidgets.Length; i < imax; ++i)
		{
			UIWidget w = mWidgets[i];
			Color c = w.color;
			c.a = val;
			w.color = c;
		}
	}
	
	void SetText (string tooltipText)
	{
		if (!string.IsNullOrEmpty(tooltipText)) text.text = tooltipText;
		// Empty text keeps the previous label text but sets the target to 0, so the tooltip fades
		// out.
		mTarget = string.IsNullOrEmpty(tooltipText) ? 0f : 1f;
	}
	
    static public void ShowText (string tooltipText)
	{
		if (mInstance != null)
			mInstance.SetText(tooltipText);
	}
}
