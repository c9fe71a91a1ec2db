/*
 * Activates when it is sent an ActivatorMessage equal to SCENE_PANNED; every other message only
 * reaches the base method, which does nothing.
 */
using UnityEngine;

//------------------------------------------------------------------------------
public class Activator_Pan : Activator
//------------------------------------------------------------------------------
{
	//------------------------------------------------------------------------------
	public override void sendMessage(ActivatorMessage message)
	//------------------------------------------------------------------------------
	{
		base.sendMessage(message);
		if (message == ActivatorMessage.SCENE_PANNED)
		{
			activate();
		}
	}
}
