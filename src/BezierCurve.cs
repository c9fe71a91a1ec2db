/*
 * Evaluates a cubic Bezier curve that runs from pointA to pointB and is shaped by two control
 * points. Each call returns the point for a progress value from 0 to 1.
 */
using UnityEngine;

internal class BezierCurve
{
    public Point2D pointA = new Point2D(0,0);
    public Point2D pointB = new Point2D(0,0);
    public Point2D controlPointA = new Point2D(0,0);
    public Point2D controlPointB = new Point2D(0,0);
    
    public BezierCurve()
    {    
    }
    public BezierCurve(Point2D a, Point2D b, Point2D controlA, Point2D controlB)
    {
        pointA = a;
        controlPointA = controlA;
        pointB = b;
        controlPointB = controlB;
    }
    
    public Point2D getCoordinatesAt(float progress)
    {
        // Progress outside 0..1 is clamped to the endpoints. These cases return the stored Point2D
        // object itself rather than a new one.
        if(progress <= 0)
        {
            return pointA;
        }
        if(progress >= 1)
        {
            return pointB;
        }

        float t = progress;
        float u = 1-t;
        float bx = pointB.x;
        float by = pointB.y;
        float cbx = controlPointB.x;
        float cby = controlPointB.y;
        float cax = controlPointA.x;
        float cay = controlPointA.y;
        float ax = pointA.x;
        float ay = pointA.y;
    
        // This is the Bernstein form with u = 1 - t. For example, t = 0.5 weights pointA,
        // controlPointA, controlPointB and pointB by 0.125, 0.375, 0.375 and 0.125.
        float x = bx*t*t*t + cbx*3*t*t*u + cax*3*t*u*u + ax*u*u*u;
        float y = by*t*t*t + cby*3*t*t*u + cay*3*t*u*u + ay*u*u*u;
        
        return new Point2D(x, y);
    }
}
