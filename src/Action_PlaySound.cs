/*
 * Resolves the clip from the file attribute once at initialization and plays it through
 * Service_Sound as an effect on each activation, looping only when loop is true.
 */
using UnityEngine;

public class Action_PlaySound : GCAction 
{
	private AudioClip soundEffect;
	private bool loop;
	
	public override void initialize(Scene scene, GCXmlNode node) 
	{
		base.initialize(scene, node);
		this.soundEffect = SoundsManager.requestAudioClip(node.getAttribute("file"));
		loop = GCTools.stringToBool(node.getAttribute("loop", "false"));
	}
	
	public override void activate() 
	{
		base.activate();
		Service_Sound.play(soundEffect, SoundType.EFFECT, loop);
	}
}
