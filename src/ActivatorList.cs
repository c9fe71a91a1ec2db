/**
 * For containing all of the activators owned by a single script
 **/

using System;
using System.Collections.Generic;
using UnityEngine;

public class ActivatorList : List<Activator>
{
	public ActivatorList(GCXmlNode node)
	{
		foreach (GCXmlNode child in node.getChildren("activator"))
		{
			GameObject go = new GameObject(child.getAttribute("id"));

			// The type attribute names the class after an Activator_ prefix, so type Click gives
			// Activator_Click.
			string type = "Activator_" + child.getAttribute("type");
			
			Activator a = Activator.getActivatorByType(type);
			// Types that resolve to null are skipped, so the list can hold fewer entries than
			// there are activator children.
			if (a == null)
				continue;

			// init runs with null before initFromXmlNode reads the child's settings.
			a.init(null);
				
			a.initFromXmlNode(child);
				
			Add(a);
		}
	}

	public void localUpdate(float deltaTime)
	{
		foreach (Activator a in this)
		{
			a.localUpdate(deltaTime);
		}
	}

	public void postInit()
	{
		foreach (Activator a in this)
		{
			a.postInit();
		}
	}
	
	public void cleanup()
	{
		foreach (Activator a in this)
		{
			a.cleanup();
		}
	}
}
