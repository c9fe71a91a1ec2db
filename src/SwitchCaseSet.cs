using System.Collections.Generic;

/// <summary>
/// The &lt;case conditional="..." script="..." global_script="..."/&gt; children of an activator.
/// check runs the scripts of the first case whose conditional holds; a case without one always
/// holds, so it serves as the default when it comes last.
/// </summary>
public class SwitchCaseSet
{
	private List<GCXmlNode> cases = new List<GCXmlNode>();

	public void init(GCXmlNode node)
	{
		Clear();
		cases.AddRange(node.getChildren("case"));
	}

	public void Clear()
	{
		cases.Clear();
	}

	public void check()
	{
		foreach (GCXmlNode switchCase in cases)
		{
			if (GCTools.checkConditional(switchCase.getAttribute("conditional")))
			{
				if (switchCase.getAttribute("script") != string.Empty)
					Service.get<Service_Scripting>().runScript(switchCase.getAttribute("script"));
				if (switchCase.getAttribute("global_script") != string.Empty)
					Service.get<Service_GlobalScripting>().runScript(switchCase.getAttribute("global_script"));
				return;
			}
		}
	}
}
