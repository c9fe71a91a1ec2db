/*
 * Counts value down on each enabled frame and activates when it reaches zero; single-use timers
 * then disable, and the others reload delay.
 */
using UnityEngine;

//------------------------------------------------------------------------------
public class Activator_SimpleTimer : Activator
//------------------------------------------------------------------------------
{
	private float delay;
	private float value;
	
    //------------------------------------------------------------------------------
    public override void initFromXmlNode(GCXmlNode node)
    //------------------------------------------------------------------------------
	{
		base.initFromXmlNode(node);
		
		value = delay = GCTools.stringToFloat(node.getAttribute("delay"));
		if (node.getAttribute("first_delay") != string.Empty)
		{
			// first_delay, when present, replaces only the first wait. Example: delay 5 with
			// first_delay 1 fires at 1 s, then every 5 s.
			value = GCTools.stringToFloat(node.getAttribute("first_delay"));
		}
	}
	
	//------------------------------------------------------------------------------
	public override void localUpdate(float deltaTime)
	//------------------------------------------------------------------------------
	{
		
		if (ActiveEnabled && GCTools.approachValue(ref value, 0, deltaTime))
		{
			activate();

			// This branch runs whether or not activate passed validation.
			if (singleUse)
				ActiveEnabled = false;
			else
				value = delay;
			
		}
	}
}
