using UnityEngine;

/// <summary>
/// A maze node whose exits depend on the gate: openTargets apply while the gate is open and
/// closedTargets while it is closed.
/// </summary>
public class RatMazeControlPoint : MonoBehaviour
{
	public bool IsGate;
	public bool IsGateOpen;
	public GameObject GateObject;
	//There are required to contain at least two direction control points 
	//and must not only contain two with the same direction
	public RatMazeTargetControlPoint[] openTargets;
	public RatMazeTargetControlPoint[] closedTargets;

	public void ToggleGate()
	{
		if(IsGate)
		{
			// IsGateOpen only flips on nodes that are gates, so closedTargets is the only set used
			// on non-gate nodes unless IsGateOpen is set in the inspector.
			IsGateOpen = !IsGateOpen;
			if(GateObject != null)
			{
				var twee = GateObject.GetComponent<TweenRotation>();
				// GateObject needs a TweenRotation component whenever it is set.
				twee.Toggle();
			}
		}
	}

	public RatMazeControlPoint GetControlPointForDirection(RatMazeDirection direction)
	{
		if(IsGateOpen)
		{
			foreach(var targetPoint in openTargets)
			{
				// The first entry matching the direction is used; later duplicates are never
				// reached.
				if(targetPoint.Direction == direction)
				{
					//If the gate is open then we can return the value
					return targetPoint.ControlPoint;
				}
			}
		}
		else
		{
			foreach(var targetPoint in closedTargets)
			{
				if(targetPoint.Direction == direction)
				{
					//If the gate is closed then we can return the value
					return targetPoint.ControlPoint;
				}
			}
		}
		return null;
	}

}
