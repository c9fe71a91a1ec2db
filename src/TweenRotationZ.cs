/*
 * Tweens only the local rotation about Z, moving linearly from one angle in degrees to another as
 * the NGUI tween factor runs from 0 to 1.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Tween/RotationZ")]

public class TweenRotationZ : UITweener {
	public float from;
	public float to;
	
	Transform mTrans;

	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }
	public Quaternion rotation { get { return cachedTransform.localRotation; } set { cachedTransform.localRotation = value; } }

	protected override void OnUpdate (float factor, bool isFinished)
	{
		cachedTransform.localRotation = Quaternion.Euler(0.0f, 0.0f, from + (to - from) * factor);
	}

	static public TweenRotationZ Begin (GameObject go, float duration, float to, float from)
	{
		TweenRotationZ comp = UITweener.Begin<TweenRotationZ>(go, duration);
		comp.from = from;
		comp.to = to;

		// A zero or negative duration applies the end angle at once and disables the tweener, so
		// no animation runs.
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
