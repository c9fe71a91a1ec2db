/*
 * Keeps the URL attribute and opens it with Application.OpenURL on activation, skipping a missing
 * or empty URL.
 */
using UnityEngine;

class Action_OpenURL : GCAction 
{
	private string link;
	public override void  initialize(Scene scene, GCXmlNode node) 
	{
		base.initialize(scene, node);
		link = node.getAttribute("URL");
	}
	public override void activate()
	{
		base.activate();
		if(!string.IsNullOrEmpty(link))
		{
			Application.OpenURL(link);
		}
	}
}
