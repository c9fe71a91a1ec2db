using System.Collections.Generic;

/// <summary>
/// The conditions on game variables that an activator, target or workzone context must all meet
/// (see GCTools.checkConditional). Scene data gives them in the "conditional" attribute.
/// </summary>
public class ConditionalSet
{
	private List<string> conditionals = new List<string>();

	public void init(GCXmlNode node)
	{
		Clear();
		Add(node.getAttribute("conditional"));
	}

	// An empty conditional always holds, so it is not kept.
	public void Add(string conditional)
	{
		if (!string.IsNullOrEmpty(conditional))
			conditionals.Add(conditional);
	}

	public void Clear()
	{
		conditionals.Clear();
	}

	public bool check()
	{
		foreach (string conditional in conditionals)
		{
			if (!GCTools.checkConditional(conditional))
				return false;
		}
		return true;
	}
}
