using UnityEngine;
using System.Collections.Generic;

// used for points on a normalized graph, where we want to know the Y-value for a given X coordinate.
// x: 0-1
// y: 0-1
public class GraphMap
{
	private List<Point2D> points = new List<Point2D >();
	
	/// <summary>
	/// Points must be added in ascending x order. An x at or below the first point gives the first y, and
	/// an x past the last point gives the last y.
	/// </summary>
	public float getY(float x)
	{
		if(points.Count == 0)
		{
			Debug.LogError("GraphMap contains no points!");
			return 0;
		}
		
		if(points.Count == 1)
		{
			return points[0].y;
		}
		
		if(x <= points[0].x)
		{
			// x is at or before our first point's x, so the first point's y applies
			return points[0].y;
		}
		
		if(x == 0)
		{
			return points[0].y;
		}
		
		// find the two points x resides between!
		for(int i = 0; i < points.Count-1; i++)
		{
			Point2D pointA = points[i];
			Point2D pointB = points[i+1];
			// Each interval is open at its left end, so an x equal to a point's x uses the segment
			// ending there. For example, between (0,0) and (1,2), x=0.25 gives 0.5.
			if(x > pointA.x && x <= pointB.x)
			// In here these points x bigger than pointA x and smaller than pointB x      
			{   
				// If it’s here, the x is somewhere between these point
				float a = (x - pointA.x) / (pointB.x - pointA.x); 
				return ((pointB.y - pointA.y) * a + pointA.y);
			}
		}   	
		// otherwise, return the last point's y
		return points[points.Count-1].y;
	}
	
	internal void nudgeX(float amount)
	{
		foreach (Point2D point in points)
		{
			point.x += amount;
		}
	}
	
	internal void addPoint(Point2D point)
	{
		points.Add(point);
	}
	
	public float getMaxX()
	{
		// With no points, this returns -999999.
		float best = -999999;
		foreach(Point2D point in points)
		{
			if(point.x > best)
			{
				best = point.x;
			}
		}
		return best;
	}
}
