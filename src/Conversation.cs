using System.Collections.Generic;

/// <summary>
/// A conversation of data/xml/conversations: its lines are thoughts, shown one after another in
/// the thought bubble. A line has the attributes of a Thought action.
/// </summary>
public class Conversation
{
	public string id;

	private List<Action_Thought> lines = new List<Action_Thought>();
	private int index = -1;

	public Conversation(GCXmlNode node)
	{
		id = node.getAttribute("id");
		foreach (GCXmlNode lineNode in node.getChildren("line"))
		{
			Action_Thought line = new Action_Thought();
			line.initialize(Game.current.currentScene, lineNode);
			lines.Add(line);
		}
	}

	/// <summary>
	/// Shows the next line; false when none is left.
	/// </summary>
	public bool next()
	{
		index++;
		if (index >= lines.Count) return false;

		lines[index].activate();
		return true;
	}
}
