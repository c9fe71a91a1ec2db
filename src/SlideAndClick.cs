/*
 * Moves a widget along a straight line from its XML location and size to dest and dest_size, with
 * positionOnLine running from 0 at the start to 1 at the end. A press records a grab-relative copy
 * of the line, and each move projects the mouse onto that copy to set a target. localUpdate then
 * steps positionOnLine toward the target at a rate scaled by maxSpeed. SlideClickItem snaps to the
 * end once dragged past 0.8 and, on arrival, runs its script once.
 */
using UnityEngine;
using System.Collections.Generic;

public class SlidableItem : GhostGameWidget
{
	public SlidableItem() {}

	protected Point2D slideLock;
	protected Point2D origin;
	protected Point2D originSize;
	protected Point2D destination;
	protected Point2D destinationSize;
	
	/// <summary>
	/// W and Q are where the grab point would sit at positions 0 and 1, so dragging keeps the
	/// item's offset under the cursor.
	/// </summary>
	protected Point2D Q = new Point2D(), W = new Point2D();
	
	protected bool mouseDownFlag = false;
	protected Point2D LastMouseLoc = new Point2D();
	protected float lineLock = 0;
	
	protected float maxSpeed = 5;

	public float positionOnLine = 0;
	protected float targetPosition = 0;
	protected float startPosition = 0;
	
	protected string normalCursor = string.Empty;
	protected string slidingCursor = string.Empty;
	
	public bool slidingEnabled = true;
	
	private AudioClip grabSound;
	private AudioClip draggingSound;
	private AudioClip letgoSound;
	
	private AudioSource grabSoundSource;
	private AudioSource draggingSoundSource;
	private AudioSource letgoSoundSource;
	
	public override void initFromXmlNode( GCXmlNode node )
	{
		isClickable = true;
		base.initFromXmlNode( node );
		origin = location.copy();
		originSize = size.copy();
		destination = GCTools.csvToPoint( node.getAttribute("dest") );
		destinationSize = GCTools.csvToPoint( node.getAttribute("dest_size") );
		
		slidingCursor = node.getAttribute( "cursor_when_sliding" );
		normalCursor = cursorID;
		
		maxSpeed = GCTools.stringToFloat( node.getAttribute( "max_speed" ), 5f );
		
		slidingEnabled = GCTools.stringToBool( node.getAttribute( "sliding_enabled" ), true );

		// start_position sets both values, so the item begins at rest there.
		positionOnLine = targetPosition = GCTools.stringToFloat( node.getAttribute( "start_position" ) );
		
		if(!string.IsNullOrEmpty(node.getAttribute("grab_sound")))
		{
			grabSound = SoundsManager.requestAudioClip(node.getAttribute("grab_sound"));
		}
		
		if(!string.IsNullOrEmpty(node.getAttribute("dragging_sound")))
		{
			draggingSound = SoundsManager.requestAudioClip(node.getAttribute("dragging_sound"));
		}
		
		if(!string.IsNullOrEmpty(node.getAttribute("letgo_sound")))
		{
			letgoSound = SoundsManager.requestAudioClip(node.getAttribute("letgo_sound"));
		}
	}
	
	
	public override void postInit()
	{
		base.postInit();
		// Places the widget at its start position without moving it.
		localUpdate(0);
		
		// A missing dest_size keeps the size constant along the slide.
		if( destinationSize.isZero() )
		{
			destinationSize = originSize;
		}
	}
	
	public float getSlidePosition()
	{
		return positionOnLine;
	}
	
	public override string getMouseCursor( Point2D location )
	{
		if( slidingEnabled && ActiveEnabled )
		{
			return base.getMouseCursor( location );
		}		
		return string.Empty;
	}
	
	public override bool mouseDown(Point2D mouseLoc)
	{
		if( !ActiveEnabled || !slidingEnabled ) return false;
		mouseDownFlag = true;
		// DragLocked stays set until mouseUp, or for SlideClickItem until it reaches its end.
		Main.instance.DragLocked = true;
		// Example: origin (0,0), dest (100,0), position 0.25 and a press at (40,10) give W (15,10)
		// and Q (115,10). Moving the mouse to (65,10) then projects to position 0.5.
		W.x = mouseLoc.x - ((destination.x - origin.x) * positionOnLine);
		W.y = mouseLoc.y - ((destination.y - origin.y) * positionOnLine);
		Q.x = W.x + (destination.x - origin.x);
		Q.y = W.y + (destination.y - origin.y);
		
		if(grabSound != null)
			Service_Sound.play(grabSound, SoundType.EFFECT);
		
		cursorID = slidingCursor;
		return true;
	}
	
	public override void mouseUp(Point2D mouseLoc)
	{
		base.mouseUp( mouseLoc );
		
		if( !ActiveEnabled ) return;
		if (mouseDownFlag)
		{
			Main.instance.DragLocked = false;
			mouseDownFlag = false;
			cursorID = normalCursor;
			
			if(letgoSound != null)
				Service_Sound.play(letgoSound, SoundType.EFFECT);
		}
	}

	public override void mouseMove(Point2D mouseLoc)
	{
		base.mouseMove(mouseLoc);
		
		if( !ActiveEnabled ) return;
		if (mouseDownFlag)
		{
			setTargetPosition( closestPointGetT(W, Q, mouseLoc) );
		}
	}
	
	public virtual void setTargetPosition( float value )
	{
		targetPosition = value;
	}
	
	public override void localUpdate( float deltaTime )
	{	
		debugClickbox = ActiveEnabled && slidingEnabled;

		base.localUpdate( deltaTime ); 
		
		// Location and size come from the position before this frame's approach step, so the drawn
		// result trails by one frame.
		location = ((destination - origin) * positionOnLine) + origin;
		size = ((destinationSize - originSize) * positionOnLine) + originSize;
		if (targetPosition != positionOnLine)
		{
			//Will need to find away to stop the sound once the slider stops moving
			//Right now it playes when it's clicked even if it hasn't been moved yet.
			if(draggingSound != null && draggingSoundSource == null)
				draggingSoundSource = Service_Sound.play(draggingSound, SoundType.EFFECT);
			
			// The step size is deltaTime times maxSpeed. At the default of 5 and 60 frames a
			// second, that is about 0.083 of the line per frame.
			GCTools.approachValue(ref positionOnLine, targetPosition, deltaTime * maxSpeed);		
		}
		else if(draggingSoundSource != null)
		{
			Service_Sound.stop(draggingSoundSource);
		}
	}
	
	//Mathalicious!
	public static float closestPointGetT(Point2D lineA, Point2D lineB, Point2D point)
	{
		// Projects the point onto the segment with a dot product and clamps t to [0,1]. On a
		// zero-length segment the float division by zero gives NaN or infinity rather than
		// throwing.
		Point2D AP = point - lineA;
		Point2D AB = lineB - lineA;

		float ab2 = AB.x*AB.x + AB.y*AB.y;
		float ap_ab = AP.x*AB.x + AP.y*AB.y;
		float t = ap_ab / ab2;
		
		if (t < 0.0f) t = 0.0f;
		else if (t > 1.0f) t = 1.0f;

		return t;
	}
	
	//Mathalicious!
	public static Point2D getClosestPoint(Point2D lineA, Point2D lineB, Point2D point)
	{
		// Uses the same projection but returns the clamped point instead of t.
		Point2D AP = point - lineA;
		Point2D AB = lineB - lineA;

		float ab2 = AB.x*AB.x + AB.y*AB.y;
		float ap_ab = AP.x*AB.x + AP.y*AB.y;
		float t = ap_ab / ab2;
		
		if (t < 0.0f) t = 0.0f;
		else if (t > 1.0f) t = 1.0f;

		return lineA + AB * t;
	}

	//  We need this to prevent the visible sliders from receding
	//  back to their last positionOnLine value.  This was happening
	//  because our load ordering is flawed in the engine.
	public override void postApplyState()
	{
		targetPosition = positionOnLine;
		
		base.postApplyState();
	}
	
	protected override List<string> getSaveDataProperties()
	{
		List < string > properties = base.getSaveDataProperties();
		// targetPosition is not saved; postApplyState copies the restored positionOnLine into it.
		properties.Add( "positionOnLine" );
		properties.Add( "slidingEnabled" );
		return properties;
	}
}

public class SlideClickItem : SlidableItem
{
	private Service_Scripting scripting = Service.get<Service_Scripting>();
	string scriptID;
	
	public override void initFromXmlNode( GCXmlNode node )
	{
		base.initFromXmlNode( node );
		scriptID = node.getAttribute( "script" );
	}
	
	public override void setTargetPosition( float value )
	{
		base.setTargetPosition( value );
		// Above 0.8 the target jumps to the end, so a drag past four fifths finishes the slide by
		// itself.
		if( value > 0.8f )
		{
			targetPosition = 1f;
		}
		else
		{
			targetPosition = value;
		}
	}
	
	public override void localUpdate( float deltaTime )
	{		
		base.localUpdate( deltaTime );
		// mouseUp returns early once ActiveEnabled is false, so the drag lock, the flag and the
		// cursor are reset here instead.
		if( destination.getDistanceTo( location ) <= 0.1 && ActiveEnabled )
		{
			location.copyFrom( destination );
			this.location = this.location;
			this.ActiveEnabled = false;
			scripting.runScript( scriptID );
			Main.instance.DragLocked = false;
			mouseDownFlag = false;
			cursorID = normalCursor;
		}
	}
}
