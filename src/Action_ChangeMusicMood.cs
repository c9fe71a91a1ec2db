/*
 * Reads a mood number from the "channel" attribute, 0 when absent, and cross-fades the music to it
 * on activation.
 */
using UnityEngine;

public class Action_ChangeMusicMood : GCAction 
{
	private int mood;
	
	public Action_ChangeMusicMood ()
	{
	}
	
	public override void initialize(Scene scene, GCXmlNode node)
	{
		base.initialize (scene, node);
		
		this.mood = GCTools.stringToInt(node.getAttribute("channel", "0"));
	}
	
	public override void activate()
	{
		base.activate ();
		MusicSound.crossFade(this.mood);
	}
}
