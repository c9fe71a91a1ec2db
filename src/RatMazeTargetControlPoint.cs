/*
 * Serializable link from a direction to the control point reached.
 */
using System;
using UnityEngine;

[Serializable()]
public class RatMazeTargetControlPoint
{
	public RatMazeDirection Direction;
	public RatMazeControlPoint ControlPoint;
}
