/// <summary>
/// Sets one or more variables in the variables service to the same integer on activation. A var
/// attribute containing commas is split into a list, so var "a,b" with value 3 sets both a and b to
/// 3.
/// </summary>
public class Action_SetVar : GCAction 
{
	private System.Collections.Generic.List<string> vars = new System.Collections.Generic.List<string>();
	private int value;
	private Service_Variables variables = Service.get<Service_Variables>();
	
	public override void activate() 
	{
		foreach (string gcVarID in vars)
		{
			variables.set(gcVarID, value);
		}
	}
	
	public override void initialize(Scene scene, GCXmlNode node) 
	{
		base.initialize(scene, node);
		
		if (node.getAttribute("var").Contains(","))
		{
			vars = GCTools.csvToStringList(node.getAttribute("var"));
		}
		else
		{
			vars.Add(node.getAttribute("var"));
		}
		
		value = GCTools.stringToInt(node.getAttribute("value"));
	}
}
