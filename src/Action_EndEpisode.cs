using UnityEngine;

public class Action_EndEpisode : GCAction
{
	public Action_EndEpisode()
	{
	}
	
	/// <summary>
	/// Firing this action does nothing.
	/// </summary>
	public override void activate()
	{
	}
}
