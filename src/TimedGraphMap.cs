using UnityEngine;

// Uses a GraphMap as a base to simplify getting values based on time rather than a bespoke x value
public class TimedGraphMap : GraphMap
{
	private float time = 0;
	
	public float value = 0;
	public bool enabled = true;
	
	// progress this graph by a bit
	public void update(float deltaTime)
	{
		if(enabled)
		{
			time +=  deltaTime;
			value = getY(time);
		}
		else
		{
			value = getY(0);
		}
	}
	
	public void reset()
	{
		time = 0;
	}
}
