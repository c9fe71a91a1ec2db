/*
 * Closes the current subscene of Game.current.currentScene rather than of the scene stored at
 * initialize.
 */
using UnityEngine;

public class Action_CloseCurrentSubscene : GCAction 
{
	public Action_CloseCurrentSubscene ()
	{
	}
	
	public override void activate()
	{
		base.activate ();
		Game.current.currentScene.closeCurrentSubscene();
	}
}
