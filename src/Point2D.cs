/*
 * Holds a mutable 2D float point, builds one from a comma-separated pair of arithmetic
 * expressions, and provides distance, interpolation, rectangle and componentwise arithmetic
 * helpers. The text constructor lowercases its input, splits it with GCTools.csvToStringList and
 * evaluates the first two entries with evaluateExpression. The operators and copy return new
 * instances, while copyFrom overwrites this one in place.
 */
using UnityEngine;
using System.Collections.Generic;

public class Point2D
{
	public float x=0.0f;
	public float y=0.0f;

	public Point2D(){
		this.x=0.0f;
		this.y=0.0f;
	}
	
	public Point2D(float x, float y){
		this.x=x;
		this.y=y;
	}

    public Point2D(Vector2 v2)
    {
        this.x = v2.x;
        this.y = v2.y;
    }
	
	/// <summary>
	/// An exactly empty string gives (0,0); otherwise the split list needs at least two entries,
	/// and any further entries are ignored.
	/// </summary>
	public Point2D(string csvInitializer){
		if (csvInitializer==string.Empty){
			this.x=0.0f;
			this.y=0.0f;
		}
		else
		{
			csvInitializer = csvInitializer.ToLower();
			List<string> list = GCTools.csvToStringList(csvInitializer);
			this.x = evaluateExpression(list[0]);
			this.y = evaluateExpression(list[1]);
		}		
	}     

	public Point2D(Point2D initializer){
		this.x = initializer.x;
		this.y = initializer.y;
	}

	/// <summary>
	/// Scans from the right, splits at the rightmost operator and recurses on the left part, so
	/// evaluation runs left to right with no precedence: "2+3*4" becomes evaluate("2+3")*4 = 20. A
	/// leading minus works through the empty left part: "-5" gives 0 - 5.
	/// </summary>
	private static float evaluateExpression(string expression)
	{
		expression = expression.Trim();
		if (expression == string.Empty){
			return 0.0f;
		}
		
		string lastStuff = string.Empty;
		for(int position = expression.Length - 1; position >= 0; position--){
			string piece = expression.Substring(position,1);
			if (isOperator(piece)){
				if (piece=="+")
				{
					return evaluateExpression(expression.Substring(0, position)) + float.Parse(lastStuff);
				}
				else if (piece=="-")
				{
					return evaluateExpression(expression.Substring(0, position)) - float.Parse(lastStuff);
				}
				else if (piece=="*")
				{
					return evaluateExpression(expression.Substring(0, position)) * float.Parse(lastStuff);
				}
				else if (piece=="/")
				{
					return evaluateExpression(expression.Substring(0, position)) / float.Parse(lastStuff);
				}
			}
			else{
				lastStuff = piece+lastStuff;
			}
		}
		
		// No operator was found, so the whole trimmed text is read as a number, and text that does
		// not parse yields 0.
		try{
			return float.Parse(lastStuff);
		}
		catch{
			return 0.0f;
		}
	}
	
	private static bool isOperator(string input)
	{
		if (input=="+")
		{
			return true;
		}
		else if (input=="-")
		{
			return true;
		}
		else if (input=="*")
		{
			return true;
		}
		else if (input=="/")
		{
			return true;
		}
		return false;
	}
	
	public Point2D flipY()
	{
		return new Point2D(x,-y);
	}
	
	public bool isWithinRect(Rect rect)
        {
			// If the rect has zero width AND height, fail because it's likely unset
			if (rect.width == 0 && rect.height == 0){
				return false;
			}
			// Bounds are inclusive on all four edges, so a point exactly on xMax or yMax counts as
			// inside.
			return (rect.xMin <= x) && (x <= rect.xMax) && (rect.yMin <= y) && (y <= rect.yMax);
        }
	
	public virtual string ToString(){
		return ""+x+", "+y;
	}
	
	public bool isZero(){
		return x==0.0 && y==0.0;
	}
	
	/// <summary>
	/// A null reference and an exact (0,0) are both reported as zero.
	/// </summary>
	public static bool isNullOrZero(Point2D input)
	{
		if (input==null){
			return true;
		}
		else if (input.isZero()){
			return true;
		}
		return false;
	}
	
	internal Point2D copy()
	{
		return new Point2D(this.x,this.y);
	}
	
	internal void copyFrom(Point2D point2D)
	{
		this.x = point2D.x;
		this.y = point2D.y;
	}
	
	/// <summary>
	/// Linear interpolation: progress 0 gives this point and 1 gives other. Values outside 0..1 are
	/// not clamped, so they extrapolate. From (0,0) to (10,4) at 0.25 the result is (2.5,1).
	/// </summary>
	public Point2D getPointFromLine (Point2D other, float progress)
	{
		return new Point2D(((other.x - this.x) * progress) + this.x,((other.y - this.y) * progress) + this.y);
	}
	
	public float getDistanceTo(Point2D point2D)
	{
		return (float)System.Math.Sqrt(getSquaredDistanceTo(point2D));
	}
	
	/// <summary>
	/// From (0,0) to (3,4) this gives 9 + 16 = 25, and getDistanceTo returns 5.
	/// </summary>
	public float getSquaredDistanceTo(Point2D point2D)
	{
		double diffX = System.Math.Pow(point2D.x - this.x,2);
		double diffY = System.Math.Pow(point2D.y - this.y,2);
		return (float)(diffX + diffY);
	}
	
	
	
	public static Point2D operator +(Point2D p1, Point2D p2){
		return new Point2D(p1.x + p2.x, p1.y + p2.y);
	}
	
	public static Point2D operator -(Point2D p1, Point2D p2){
		return new Point2D(p1.x - p2.x, p1.y - p2.y);
	}

	public static Point2D operator /(Point2D p1, float divisor){
		return new Point2D(p1.x / divisor, p1.y / divisor);
	}
	
	public static Point2D operator /(Point2D p1, Point2D p2){
		return new Point2D(p1.x / p2.x, p1.y / p2.y);
	}
	
	public static Point2D operator *(Point2D p1, float multiplier){
		return new Point2D(p1.x * multiplier, p1.y * multiplier);
	}	
	
	/// <summary>
	/// Componentwise product, not a dot product: (2,3)*(4,5) gives (8,15). Dividing by a Point2D
	/// likewise divides x by x and y by y.
	/// </summary>
	public static Point2D operator *(Point2D p1, Point2D p2){
		return new Point2D(p1.x * p2.x, p1.y * p2.y);
	}	
}
