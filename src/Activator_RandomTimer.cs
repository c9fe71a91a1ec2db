/*
 * Activates repeatedly after random waits. initFromXmlNode parses interval_range and draws the
 * first wait, and localUpdate counts it down while enabled, drawing a fresh wait each time it
 * expires.
 */
using System;
using System.Collections.Generic;

//------------------------------------------------------------------------------
public class Activator_RandomTimer : Activator
// activate aciton list at random timer intervals
//------------------------------------------------------------------------------
{
	private float 	intervalMax;
	private float   intervalMin;
	private float 	interval;

    //------------------------------------------------------------------------------
    public override void initFromXmlNode(GCXmlNode node)
	//------------------------------------------------------------------------------
	{
		base.initFromXmlNode(node);

		// The range is split on "-", so "2-5" gives a minimum of 2 and a maximum of 5; the first
		// entry is the minimum.
		List<string> intervalRange = GCTools.csvToStringList(node.getAttribute("interval_range"), "-");

		intervalMax = GCTools.stringToFloat(intervalRange[1]);
		intervalMin = GCTools.stringToFloat(intervalRange[0]);

		resetTimer();
	}

	//------------------------------------------------------------------------------
	public override void localUpdate(float deltaTime)
	//------------------------------------------------------------------------------
	{	
		if (!ActiveEnabled)
			return;		
		
		if (GCTools.approachValue( ref interval, 0, deltaTime))
		{
			// The next wait is drawn before activate, so a rejected activation still costs a full
			// random interval.
			resetTimer();
			activate();
		}
	}
	
	//------------------------------------------------------------------------------
	private void resetTimer()
	//------------------------------------------------------------------------------
	{
		interval = GCTools.getRandomFloat(intervalMin, intervalMax);
	}
}
