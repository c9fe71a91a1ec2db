/*
 * Stops ambient sound by the file name given in the XML, passed as a plain string.
 */
using UnityEngine;

public class Action_StopAmbientSound : GCAction 
{
	string soundEffect;
	public override void initialize(Scene scene, GCXmlNode node) 
	{
		base.initialize(scene, node);
		this.soundEffect = node.getAttribute("file");
	}
	public override void activate()
	{
		base.activate();
		AmbientSound.stop(soundEffect);
	}
}
