/*
 * Steps a variable by "delta" and wraps it within min..max like a dial, reading and writing it
 * through the variables service.
 */
using UnityEngine;

public class Action_DialVariable : GCAction
{
	private string varName;
	private int max = 0;
	private int min = 0;
	private int delta = 0;
	
    private Service_Variables variables = Service.get<Service_Variables>();
	
	public Action_DialVariable ()
	{
	}
	
    public override void initialize(Scene scene, GCXmlNode node)
    {
        base.initialize(scene, node);
        this.varName = node.getAttribute("var");
		this.max = GCTools.stringToInt(node.getAttribute("max"));
		this.min = GCTools.stringToInt(node.getAttribute("min"));
		this.delta = GCTools.stringToInt(node.getAttribute("delta"));
    }
	
	public override void activate()
	{
		base.activate ();
		int val = this.variables.get(this.varName);
		val += this.delta;
		
		// Wraps a step that goes one past either end: with min 1, max 5 and delta 1, 5 becomes 6,
		// then 6-6+1 = 1; with delta -1, 1 becomes 0, then 0+6-1 = 5. A zero delta skips wrapping.
		if(this.delta > 0)
		{
			if(val > this.max)
			{
				val -= (this.max + 1);
				val += this.min;
			}
		}
		else if(this.delta < 0)
		{
			if(val < this.min)
			{
				val += (this.max + 1);
				val -= this.min;
			}
		}
		
		this.variables.set(this.varName, val);
	}
}
