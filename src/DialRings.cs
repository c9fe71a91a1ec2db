/*
 * A Dial that adds nothing, keeping all of Dial's drag, snap and win behaviour.
 */
using UnityEngine;

public class DialRings : Dial 
{
	public DialRings()
	{
	}
}
