/*
 * Moves a particle effect through timed phases. It flies from a start point toward a random point
 * on a circle, waits there, then follows a Bezier curve to a target and destroys itself.
 * beginCollection sets up the points, and Update switches phases from movementTimer and tailTimer.
 * The effect is also destroyed while a scene transition is in progress.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(ParticleRenderer)), RequireComponent(typeof(ParticleEmitter)), RequireComponent(typeof(ParticleAnimator))]
public class RHogCollectParicle : MonoBehaviour
{
    public Mode mode = Mode.NONE;

    private bool started = false;
    private Vector3 originalLocation = new Vector3();
    private Vector3 radialLocation = new Vector3();
    private BezierCurve curveToPendulum = new BezierCurve();

    private float angle;
    private float myZDepth = 1;
    private float movementTimer = 0;
    private float timerLength = 2;
    private float tailTimer = 0;

    private ParticleEmitter emitter;

	void Start () 
    {
	
	}
	
	void Update () {
		// Until beginCollection has run, the object deactivates itself.
		if (started == false)
        {
            gameObject.SetActive(false);
            return;
        }
        else
        {
            gameObject.SetActive(true);
        }
        switch (mode)
        {
            case Mode.EXPLODE_FROM_LOCATION:
                transform.position = Vector3.Lerp(transform.position, radialLocation, Time.deltaTime * 6);
                break;
            case Mode.CIRCLING:
                break;
            case Mode.MOVING_TO_LOCATION:
            {
                tailTimer = GCTools.approachValue(tailTimer, 1, Time.deltaTime / 2);
                Point2D currentCoordinates = curveToPendulum.getCoordinatesAt(tailTimer);
                transform.position = new Vector3(currentCoordinates.x, currentCoordinates.y, myZDepth);
                break;
            }
        }

        // movementTimer is moved toward timerLength in Time.deltaTime steps. With a timerLength of
        // 2, circling begins once it passes 0.5 and the curve once it passes 1. The else-if chain
        // allows only one change per frame.
        movementTimer = GCTools.approachValue(movementTimer, timerLength, Time.deltaTime);

        if (movementTimer > timerLength / 4 && mode == Mode.EXPLODE_FROM_LOCATION)
        {
            mode++;
        }
        else if (movementTimer > timerLength / 2 && mode == Mode.CIRCLING)
        {
            mode++;
        }
        else if ((tailTimer == 1 && mode == Mode.MOVING_TO_LOCATION) || Game.current.sceneTransition != null)
        {
            mode = Mode.NONE;
            GameObject.Destroy(gameObject);
        }
	}

    public void beginCollection(Point2D initialLocation, float circleRadius, Point2D targetLocation)
    {
        emitter = GetComponent<ParticleEmitter>();
        // Starting from the default of 2, this picks a length between 1 and 3.
        timerLength = UnityEngine.Random.Range(timerLength - 1, timerLength + 1);

        targetLocation = targetLocation.flipY();
        mode = Mode.EXPLODE_FROM_LOCATION;
        angle = UnityEngine.Random.Range(0, 360);

        originalLocation = transform.position = new Vector3(initialLocation.x, initialLocation.y, myZDepth);

        // The outward point lies circleRadius away from the start, in the direction given by
        // angle.
        radialLocation = new Vector3(circleRadius * Mathf.Cos(angle), circleRadius * Mathf.Sin(angle), 0) + originalLocation;

        started = true;

        // The cap of 20 is applied after radialLocation is computed, so it limits only particle
        // sizes; for example, a radius of 30 gives sizes 10 to 20.
        if (circleRadius > 20)
        {
            circleRadius = 20;
        }
        emitter.minSize = circleRadius / 2;
        emitter.maxSize = circleRadius;

        Point2D start  = new Point2D(radialLocation.x, radialLocation.y);
        Point2D end = targetLocation.copy();

        // The control points are pushed sideways by a fifth of the horizontal gap. For example,
        // radial x 500 and target x 100 give pinchOff 80, so start.x is 580 and end.x is 20.
        float sideLength = (radialLocation.x - targetLocation.x);

        //taper to the side
        float pinchOff = sideLength * .2f;
        start.x += pinchOff;
        end.x -= pinchOff;

        curveToPendulum = new BezierCurve(new Point2D(radialLocation.x, radialLocation.y), targetLocation, start, end);        
    }

    public enum Mode
    {
        NONE = 0,
        EXPLODE_FROM_LOCATION,
        CIRCLING,
        MOVING_TO_LOCATION
    }
}
