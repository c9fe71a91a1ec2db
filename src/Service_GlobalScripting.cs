using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the scripts of data/xml/global_scripts, which belong to no scene. A script is built for the
/// scene current when it first runs and is rebuilt after a scene change.
/// </summary>
public class Service_GlobalScripting : Service
{
	private Dictionary<string, GCXmlNode> scriptNodes = new Dictionary<string, GCXmlNode>();
	private Dictionary<string, Script> scripts = new Dictionary<string, Script>();

	public Service_GlobalScripting()
	{
		XmlFile file = new XmlFile("data/xml/global_scripts");
		if (file.status)
		{
			foreach (GCXmlNode node in file.root.getChildren("script"))
			{
				scriptNodes[node.getAttribute("id")] = node;
			}
		}
	}

	public void runScript(string id)
	{
		if (!scriptNodes.ContainsKey(id))
		{
			Debug.LogWarning("Global script '" + id + "' not found");
			return;
		}

		if (!scripts.ContainsKey(id))
		{
			scripts[id] = new Script(scriptNodes[id], Game.current.currentScene);
		}
		scripts[id].play();
	}

	public override void update(float deltaTime)
	{
		// A copy, as an action may run another global script.
		foreach (Script script in new List<Script>(scripts.Values))
		{
			script.update(deltaTime);
		}
	}

	public override void sceneChange()
	{
		foreach (Script script in scripts.Values)
		{
			script.cleanUp();
		}
		scripts.Clear();
	}
}
