// Stand-in for NGUI (Tasharen): tweens, springs, UIButtonTween and UISpriteAnimation. They move their values each frame by Time.deltaTime.
using System.Collections.Generic;
using UnityEngine;
using AnimationOrTween;

namespace AnimationOrTween
{
	public enum EnableCondition { DoNothing, EnableThenPlay }
	public enum DisableCondition { DisableAfterReverse = -1, DoNotDisable = 0 }
}

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
	public enum Style { Once, Loop, PingPong }
	public delegate void OnFinished(UITweener tween);

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float delay = 0f;
	public float duration = 1f;
	public int tweenGroup = 0;
	public GameObject eventReceiver;
	public string callWhenFinished;
	public OnFinished onFinished;

	float mFactor = 0f;
	float mDir = 1f;
	float mStartTime;
	bool mStarted;

	public float tweenFactor { get { return mFactor; } }

	/// <summary>
	/// Always advances by Time.deltaTime, so tweens stop while Time.timeScale is 0; NGUI's
	/// UITweener has ignoreTimeScale, on by default, and then runs on real time.
	/// </summary>
	void Update()
	{
		if (!mStarted) { mStarted = true; mStartTime = Time.time + delay; }
		if (Time.time < mStartTime) return;

		mFactor += (duration > 0f ? Time.deltaTime / duration : 1f) * mDir;
		if (style == Style.Loop)
		{
			if (mFactor > 1f || mFactor < 0f) mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f) { mFactor = 2f - mFactor; mDir = -mDir; }
			else if (mFactor < 0f) { mFactor = -mFactor; mDir = -mDir; }
			mFactor = Mathf.Clamp01(mFactor);
		}

		if (style == Style.Once && (mDir > 0f ? mFactor >= 1f : mFactor <= 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			// Disabled before the callbacks, so that a callback can start the tween again.
			enabled = false;
			if (onFinished != null) onFinished(this);
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
		}
		else Sample(mFactor, false);
	}

	public void Sample(float factor, bool isFinished)
	{
		float v = Mathf.Clamp01(factor);
		if (method == Method.EaseIn) v = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - v));
		else if (method == Method.EaseOut) v = Mathf.Sin(0.5f * Mathf.PI * v);
		else if (method == Method.EaseInOut) v = v - Mathf.Sin(2f * Mathf.PI * v) / (2f * Mathf.PI);
		OnUpdate(v, isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	// Plays from where the tween stands towards its end (forward) or its start.
	public void Play(bool forward)
	{
		mDir = forward ? 1f : -1f;
		mStarted = false;
		enabled = true;
	}

	public void Toggle() { Play(mDir < 0f); }

	// Back to the start of the current direction, sampled at once.
	public void Reset()
	{
		mStarted = false;
		mFactor = mDir < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	// The component is reused if present, callbacks and receiver stay as set.
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.mDir = 1f;
		comp.duration = duration;
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}

	protected static T End<T>(T comp, float duration) where T : UITweener
	{
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	UIWidget[] mWidgets;
	UIPanel mPanel;

	// Acts on the widget here, else the panel here, else the widgets below.
	void Find()
	{
		if (mWidgets != null) return;
		UIWidget w = GetComponent<UIWidget>();
		mPanel = w == null ? GetComponent<UIPanel>() : null;
		mWidgets = w != null ? new UIWidget[] { w } : mPanel != null ? new UIWidget[0] : GetComponentsInChildren<UIWidget>();
	}

	public float alpha
	{
		get { Find(); return mPanel != null ? mPanel.alpha : mWidgets.Length > 0 ? mWidgets[0].alpha : 1f; }
		set
		{
			Find();
			if (mPanel != null) mPanel.alpha = value;
			foreach (UIWidget w in mWidgets) if (w != null) w.alpha = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) { alpha = Mathf.Lerp(from, to, factor); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.alpha;
		comp.to = alpha;
		return End(comp, duration);
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished) { transform.localPosition = from * (1f - factor) + to * factor; }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = go.transform.localPosition;
		comp.to = pos;
		return End(comp, duration);
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor, bool isFinished) { transform.localScale = from * (1f - factor) + to * factor; }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = go.transform.localScale;
		comp.to = scale;
		return End(comp, duration);
	}
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localRotation = Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), factor);
	}

	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
	{
		TweenRotation comp = Begin<TweenRotation>(go, duration);
		comp.from = go.transform.localRotation.eulerAngles;
		comp.to = rot.eulerAngles;
		return End(comp, duration);
	}
}

// Moves the object's position towards the target, ever slower, and reports when it gets there.
public class SpringPosition : MonoBehaviour
{
	public delegate void OnFinished(SpringPosition spring);

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public bool worldSpace = false;
	public GameObject eventReceiver;
	public string callWhenFinished;
	public OnFinished onFinished;

	void Update()
	{
		Vector3 p = worldSpace ? transform.position : transform.localPosition;
		bool done = NGUIMath.SpringStep(ref p, target, strength);
		if (worldSpace) transform.position = p; else transform.localPosition = p;
		if (!done) return;
		enabled = false;
		if (onFinished != null) onFinished(this);
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
	}

	public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = go.GetComponent<SpringPosition>();
		if (sp == null) sp = go.AddComponent<SpringPosition>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}
}

// Springs a panel to a local position; the clipped area moves the other way so that it stays in place.
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	void Update()
	{
		Vector3 before = transform.localPosition, p = before;
		bool done = NGUIMath.SpringStep(ref p, target, strength);
		transform.localPosition = p;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector4 c = panel.clipRange;
			c.x -= p.x - before.x;
			c.y -= p.y - before.y;
			panel.clipRange = c;
		}
		if (!done) return;
		enabled = false;
		if (onFinished != null) onFinished();
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}
}

// Plays the group-0 tweens on the target forward when clicked, or either way when told to, and reports once all have ended.
public class UIButtonTween : MonoBehaviour
{
	public GameObject tweenTarget;
	public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
	public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;
	public GameObject eventReceiver;
	public string callWhenFinished;

	List<UITweener> mTweens = new List<UITweener>();
	GameObject mTarget;
	bool mForward;
	bool mPlaying;

	void OnClick()
	{
		// Plays on every click and always forward; NGUI's UIButtonTween picks the trigger and
		// direction through its trigger and playDirection fields.
		if (enabled) Play(true);
	}

	public void Play(bool forward)
	{
		mTarget = tweenTarget == null ? gameObject : tweenTarget;
		if (!NGUITools.GetActive(mTarget))
		{
			if (ifDisabledOnPlay != EnableCondition.EnableThenPlay) return;
			NGUITools.SetActive(mTarget, true);
		}
		mTweens.Clear();
		foreach (UITweener tw in mTarget.GetComponents<UITweener>())
		{
			// Only group 0 tweens on the target itself are played; NGUI's version matches its own
			// tweenGroup field and can include children.
			if (tw.tweenGroup != 0) continue;
			tw.Play(forward);
			mTweens.Add(tw);
		}
		mForward = forward;
		mPlaying = mTweens.Count > 0;
	}

	void Update()
	{
		if (!mPlaying) return;
		foreach (UITweener tw in mTweens) if (tw != null && tw.enabled) return;
		mPlaying = false;
		if (disableWhenFinished == DisableCondition.DisableAfterReverse && !mForward)
			NGUITools.SetActive(mTarget, false);
		UITweener last = mTweens[mTweens.Count - 1];
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, last, SendMessageOptions.DontRequireReceiver);
	}
}

// Shows the atlas sprites whose names start with namePrefix one after another, mFPS a second.
public class UISpriteAnimation : MonoBehaviour
{
	/// <summary>
	/// No setter here, so the rate stays 30 unless a subclass changes it; NGUI's UISpriteAnimation
	/// sets it through framesPerSecond.
	/// </summary>
	protected int mFPS = 30;
	protected string mPrefix = "";
	public bool loop = true;

	protected UISprite mSprite;
	protected float mDelta = 0f;
	protected int mIndex = 0;
	protected bool mActive = true;
	protected List<string> mSpriteNames = new List<string>();

	public string namePrefix { get { return mPrefix; } set { if (mPrefix != value) { mPrefix = value; RebuildSpriteList(); } } }

	void Start() { RebuildSpriteList(); }

	void Update()
	{
		if (mActive && mSpriteNames.Count > 1 && mFPS > 0)
		{
			mDelta += Time.deltaTime;
			float rate = 1f / mFPS;
			if (rate < mDelta)
			{
				mDelta = rate > 0f ? mDelta - rate : 0f;
				if (++mIndex >= mSpriteNames.Count)
				{
					mIndex = 0;
					mActive = loop;
				}
				if (mActive)
				{
					mSprite.spriteName = mSpriteNames[mIndex];
					mSprite.MakePixelPerfect();
				}
			}
		}
	}

	public void RebuildSpriteList()
	{
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		mSpriteNames.Clear();
		if (mSprite != null && mSprite.atlas != null)
		{
			foreach (UIAtlas.Sprite s in mSprite.atlas.spriteList)
				if (string.IsNullOrEmpty(mPrefix) || s.name.StartsWith(mPrefix)) mSpriteNames.Add(s.name);
			mSpriteNames.Sort(string.CompareOrdinal);
		}
	}

	public void Reset()
	{
		mActive = true;
		mIndex = 0;
		mDelta = 0f;
		if (mSprite != null && mSpriteNames.Count > 0)
		{
			mSprite.spriteName = mSpriteNames[0];
			mSprite.MakePixelPerfect();
		}
	}
}
