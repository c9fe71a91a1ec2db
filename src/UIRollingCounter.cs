using UnityEngine;

/// <summary>
/// Counts the number on its label up or down to a new value over a given time, then reports.
/// </summary>
public class UIRollingCounter : MonoBehaviour
{
	public delegate void OnFinished(UIRollingCounter counter);
	public OnFinished onFinished;

	private UILabel label;
	private float startValue, currentValue, targetValue;
	private float startTime, duration;
	private string format, prefix, suffix;
	private bool ignoreTimeScale, rolling = false;

	public int TargetValue
	{
		get { return Mathf.RoundToInt(targetValue); }
	}

	/// <summary>
	/// Shows the value at once.
	/// </summary>
	public void Init(float value, string format, string prefix = "", string suffix = "", bool ignoreTimeScale = false)
	{
		rolling = false;
		currentValue = targetValue = value;
		this.format = format;
		this.prefix = prefix;
		this.suffix = suffix;
		this.ignoreTimeScale = ignoreTimeScale;
		show();
	}

	/// <summary>
	/// Rolls from the value shown now to the new one in duration seconds.
	/// </summary>
	public void SetLabel(float value, string format, string prefix = "", string suffix = "", float duration = 1f, bool ignoreTimeScale = false)
	{
		startValue = currentValue;
		targetValue = value;
		this.format = format;
		this.prefix = prefix;
		this.suffix = suffix;
		this.duration = duration;
		this.ignoreTimeScale = ignoreTimeScale;
		startTime = now();
		rolling = true;
	}

	void Update()
	{
		if (!rolling) return;

		float progress = duration > 0f ? Mathf.Clamp01((now() - startTime) / duration) : 1f;
		currentValue = Mathf.Lerp(startValue, targetValue, progress);
		show();
		if (progress >= 1f)
		{
			rolling = false;
			if (onFinished != null) onFinished(this);
		}
	}

	private float now()
	{
		return ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
	}

	private void show()
	{
		if (label == null) label = GetComponent<UILabel>();
		label.text = prefix + Mathf.Round(currentValue).ToString(format) + suffix;
	}
}
