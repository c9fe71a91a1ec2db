/*
 * A countdown timer that the caller drives by passing elapsed time to update. When the countdown
 * finishes, it either rearms from interval or disables itself, and then invokes onTimer if one is
 * set.
 */
using UnityEngine;

public class AutoTimer
{
	public delegate void AutoTimerDlg();
	public float interval;
	public float value;
	public bool enabled = false;
	public bool retriggerable = false;
	
	// if this is set, it'll be invoked when the timer is triggered
	public AutoTimerDlg onTimer;
	
	public AutoTimer()
	{		
	}
	
	public AutoTimer(float interval, bool retriggerable)
	{
		this.interval = interval;
		this.retriggerable = retriggerable;
		this.enabled = true;
		this.value = interval;
	}
	
	public void update(float deltaTime)
	{
		if(!enabled)
		{
			return;
		}
		
		bool finished = GCTools.approachValue(ref value, 0, deltaTime);
		if(finished)
		{
			// The reset happens before the callback, so onTimer sees the timer already rearmed or
			// stopped. That lets it call stop or reset without having its change overwritten.
			autoResetIfNeeded();
			
			// trigger the event!
			this.trigger();
		}
	}

	public void trigger()
	{
		if(onTimer != null)
		{
			onTimer();
		}
	}
	
	public void autoResetIfNeeded()
	{
		if(retriggerable)
		{
			reset();
		}
		else
		{
			enabled = false;
		}
	}
	
	public virtual void reset()
	{
		this.enabled = true;
		this.value = interval;
	}

	internal void stop()
	{
		enabled = false;
	}

}
