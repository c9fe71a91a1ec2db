//------------------------------------------------------------------------------
using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// Animates one widget parameter along a time-to-value keyframe graph for each widget path listed
/// in the widget attribute.
/// </summary>
public class ScriptContext
//------------------------------------------------------------------------------
{
	PT parameterType;
	Scene scene;
	
	List<string> widgets = new List<string>();
	
	GraphMap progressionMap;
	
	/// <summary>
	/// Scratch reference, reassigned for each path inside applyTimeIndex.
	/// </summary>
	Widget widget;
	/// <summary>
	/// When true, keyframe values are offsets from the values captured at timeIndex 0 rather than
	/// absolute values.
	/// </summary>
	bool bRelative;

	//------------------------------------------------------------------------------
	public ScriptContext(GCXmlNode node, Scene scene)
	//------------------------------------------------------------------------------
	{
		widgets = GCTools.csvToStringList(node.getAttribute("widget"));

		this.scene = scene;

		bRelative = GCTools.stringToBool(node.getAttribute("relative"), false);

		parameterType =  stringToParameterType(node.getAttribute("parameter"));
		
		progressionMap = new GraphMap();
		
        // Each keyframe child adds a (time, value) point; getMaxTimeIndex reports the largest
        // time, which Script uses for its duration.
        foreach (GCXmlNode child in node.getChildren("keyframe"))
		{
			float time = GCTools.stringToFloat(child.getAttribute("time"));
			float value = GCTools.stringToFloat(child.getAttribute("value"));
			progressionMap.addPoint(new Point2D(time,value));
		}
	}
	
	//------------------------------------------------------------------------------
	public void applyTimeIndex(float timeIndex)
	//------------------------------------------------------------------------------
	{
		// if no widgets specified, do nothing
		if (widgets.Count > 0)
		{
			foreach (string widgetID in widgets)
			{	
				// Paths are resolved on every call, so a widget missing from the scene is skipped
				// for that call only.
				widget = scene.getWidgetByPath(widgetID);
		
				if (widget != null)
				{
					// Initial values are captured only when timeIndex is exactly 0, as on the
					// first update after Script.play; relative mode depends on that capture.
					if (timeIndex == 0)
					{
						widget.InitialAlpha = widget.alpha;
						widget.InitialLocation.copyFrom(widget.location);
						widget.InitialSize.copyFrom(widget.size);
						widget.InitialRotation = widget.getRotation();
					}
					
					float value = progressionMap.getY(timeIndex);
					
					if (parameterType == PT.ALPHA)
					{
						if (bRelative)
						{		
							value += widget.InitialAlpha;
						}
						widget.setAlpha(value);
					}		
					
					else if (parameterType == PT.X)
					{
						// Example: relative X with an initial x of 100 and a keyframe value of 20
						// places the widget at x 120.
						if (bRelative)
							value += widget.InitialLocation.x;

						// Only x changes; y keeps the widget's current value.
						widget.location = new Point2D(value,widget.location.y);
					}		
					
					else if (parameterType == PT.Y)
					{
						if (bRelative)
							value += widget.InitialLocation.y;

						widget.location = new Point2D(widget.location.x,value);
					}		
					
					else if (parameterType == PT.WIDTH)
					{
						if (bRelative)
							value += widget.InitialSize.x;

						widget.size = new Point2D(value,widget.size.y);
					}
					
					else if (parameterType == PT.HEIGHT)
					{	
						if (bRelative)
							value += widget.InitialSize.y;

						widget.size = new Point2D(widget.size.x,value);
					}			
					
					else if (parameterType == PT.ROTATION)
					{	
						if (bRelative)
							value += widget.InitialRotation;

						widget.setRotation(value);
					}	

					else if (parameterType == PT.AMBIENTLIGHT)
					{
						// Ambient light ignores bRelative and applies to the scene, once for each
						// widget found.
						scene.setLighting(value);
					}
				}
			}
		}
	}
	
	//------------------------------------------------------------------------------
	protected static PT stringToParameterType(string input)
	//------------------------------------------------------------------------------
	{
		// Upper-casing makes the parameter attribute case-insensitive, so "alpha" and "Alpha" both
		// map to ALPHA.
		input = input.ToUpper();

		switch (input)
		{
			case "ALPHA":			return PT.ALPHA;
			case "AMBIENTLIGHT":	return PT.AMBIENTLIGHT;
			case "HEIGHT":			return PT.HEIGHT;
			case "ROTATION":		return PT.ROTATION;
			case "WIDTH":			return PT.WIDTH;
			case "X":				return PT.X;
			case "Y":				return PT.Y;	

			default:
				// An unknown name yields INVALID, which matches no branch in applyTimeIndex, so
				// those widgets only get their initial values captured.
				Debug.Log ("Couldn't find an enum value for '" + input + "'");
				return PT.INVALID;
		}
	}

	//------------------------------------------------------------------------------
	public float getMaxTimeIndex()
	//------------------------------------------------------------------------------
	{
		return progressionMap.getMaxX();
	}
}
