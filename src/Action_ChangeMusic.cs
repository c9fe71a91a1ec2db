/*
 * Stays loadable as an action type, but activation only runs the base step and logs a warning, so
 * no music changes.
 */
using UnityEngine;

public class Action_ChangeMusic : GCAction 
{
	public Action_ChangeMusic ()
	{
	}
	
	public override void initialize(Scene scene, GCXmlNode node)
	{
		base.initialize (scene, node);
	}
	
	public override void activate()
	{
		base.activate ();
		Debug.LogWarning("Anction_ChangeMusic was activated! This shouldn't be used anymore! Ignoring Activation.");
	}
}
