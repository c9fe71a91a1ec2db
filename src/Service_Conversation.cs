using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Thoughts and conversations in the thought bubble. A click on the bubble closes it, or moves the
/// conversation to its next line (after the last line the conversation ends), then runs the script
/// of the thought clicked.
/// </summary>
public class Service_Conversation : Service
{
	public StringEvent onConversationEnded;

	private Dictionary<string, GCXmlNode> conversations;
	private Conversation current;
	private string thoughtScript = string.Empty;

	public bool IsConversationActive
	{
		get { return current != null; }
	}

	public void startConversation(string id)
	{
		if (conversations == null)
		{
			conversations = new Dictionary<string, GCXmlNode>();
			XmlFile file = new XmlFile("data/xml/conversations");
			if (file.status)
			{
				foreach (GCXmlNode node in file.root.getChildren("conversation"))
				{
					conversations[node.getAttribute("id")] = node;
				}
			}
		}

		if (!conversations.ContainsKey(id))
		{
			Debug.LogWarning("Conversation '" + id + "' not found");
			return;
		}

		current = new Conversation(conversations[id]);
		nextLine();
	}

	public void startThought(string text, string portrait, Alignment portraitSide, string script, Point2D locationOffset, string speaker)
	{
		thoughtScript = script;
		bubble().show(text, portrait, portraitSide, locationOffset, speaker);
	}

	public void bubbleClicked()
	{
		string script = thoughtScript;
		thoughtScript = string.Empty;
		nextLine();
		if (!string.IsNullOrEmpty(script)) Service.get<Service_Scripting>().runScript(script);
	}

	private void nextLine()
	{
		if (current != null && current.next()) return;

		bubble().hide();
		if (current != null)
		{
			Conversation ended = current;
			current = null;
			Game.current.currentScene.notifyConversationEnded(ended);
			if (onConversationEnded != null) onConversationEnded(ended.id);
		}
	}

	private Gui_Thought bubble()
	{
		return GuiManager.current.getGui("thought") as Gui_Thought;
	}
}
