/*
 * An AutoTimer where each reset removes the next interval from the given list. Once the list is
 * empty, the last interval repeats.
 */
using UnityEngine;
using System.Collections.Generic;

public class ComplexAutoTimer : AutoTimer
{
	private List<float> intervals;
	
	public ComplexAutoTimer(List<float> intervals, bool retriggerable) : base()
	{
		this.intervals = intervals;
		this.retriggerable = retriggerable;
		reset();
	}
	
	public override void reset ()
	{
		if(intervals.Count > 0)
		{
			this.interval = intervals[0];
			intervals.RemoveAt(0);
		}
		base.reset ();
	}
}
