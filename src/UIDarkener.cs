/*
 * A singleton panel that fades to the set alpha behind one window at a time, and back to 0 when
 * that same window is hidden.
 */
using UnityEngine;

public class UIDarkener : MonoBehaviour {
	public static UIDarkener Instance;

	GameObject mWindow;

	UIPanel mPanel;

	public float tweenDuration = 0.25f;
	
	public float alpha = 0.5f;

	void Awake ()
	{
		Instance = this;

		mPanel = GetComponent<UIPanel>();
	}
	
	// Use this for initialization
	void Start() 
	{
		mPanel.alpha = 0f;
	}

	// Show
	public void Show(GameObject window, float delay)
	{
		// While a window is held, further Show calls are ignored until Hide is called with that
		// same window.
		if (mWindow != null) {
			return;
		}

		mWindow = window;

		Vector3 newPos = transform.localPosition;
		// The panel's local z is set 5 units greater than the window's local z.
		newPos.z = window.transform.localPosition.z + 5;
		transform.localPosition = newPos;

		// reset alpha
		mPanel.alpha = 0;

		if (delay > 0)
		{
			// A delayed fade starts later through Invoke by method name, beginning from alpha 0.
			Invoke ("playTween", delay);
		}
		else
		{
			playTween();
		}
	}

	private void playTween()
	{
		TweenAlpha.Begin(gameObject, tweenDuration, alpha);
	}

	// Hide
	public void Hide(GameObject window)
	{
		if (window == mWindow) {
			TweenAlpha.Begin(gameObject, tweenDuration, 0);
			mWindow = null;
		}
	}
}
