/*
 * Stops all music on activation, cutting it off when cutout is true and otherwise calling stopAll,
 * with cutout defaulting to false.
 */
using UnityEngine;

public class Action_StopMusic : GCAction 
{
	bool cutOut;
	public override void initialize(Scene scene, GCXmlNode node) 
	{
		base.initialize(scene, node);
		cutOut = GCTools.stringToBool(node.getAttribute("cutout"), false);
	}
	public override void activate()
	{
		base.activate();
		if( cutOut )
		{
			MusicSound.cutAll();
		}
		else
		{
			MusicSound.stopAll();
		}
	}
}
