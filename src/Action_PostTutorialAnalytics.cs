/*
 * Sends one analytics funnel step with the variable name and integer value from the XML, using
 * category FTUE when no category attribute is given.
 */
using UnityEngine;

public class Action_PostTutorialAnalytics : GCAction 
{
	private int value;
	private string variable = string.Empty;
	private string category = string.Empty;

	public override void initialize(Scene scene, GCXmlNode node) 
	{
		base.initialize(scene, node);
		variable = node.getAttribute("variable");
		// A missing value attribute counts as 0.
		value = GCTools.stringToInt(node.getAttribute("value", "0"));
		category = node.getAttribute("category");
	}
	
	public override void activate() 
	{
		base.activate();
		if (string.IsNullOrEmpty(category))
		{
			Analytics.funnelStepEvent(variable, value, "FTUE");	
		}
		else
		{
			Analytics.funnelStepEvent(variable, value, category);
		}
	}
}
