/*
 * Sets the current profile's default portrait to the portrait attribute on each activation, using
 * whichever profile is current at that time.
 */
using UnityEngine;

public class Action_SetDefaultPortrait : GCAction 
{
	string portraitName;
	
	public override void  initialize(Scene scene, GCXmlNode node) 
	{
		base.initialize(scene, node);
		this.portraitName = node.getAttribute("portrait"); 
	}
	
	public override void  activate() 
	{
		base.activate();		
		myProfileManager.currentProfile.Default_portrait = portraitName;
	}
}
