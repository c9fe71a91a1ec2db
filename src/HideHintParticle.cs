using UnityEngine;

/// <summary>
/// Hide hint particle.
/// Use this as a particle prefab.  Time how long you want it to stay around in the editor, add one in your activator and give it a start and stop location.
/// </summary>
public class HideHintParticle : MonoBehaviour {
	private ParticleEmitter emitter;
	private float timerLength = 2.0f;
	
	public Mode mode;
	
	private bool started = false;
	private BezierCurve curveToItem = new BezierCurve();
	
	public Vector3 finalLocation;
	public Vector3 oldLocation;
	
	public float movementTimer;
	public float tailTimer;
	
	public enum Mode
	{
		NONE,
		MOVE_TO_LOCATION,
		CIRCLING,
		TO_BE_DELETED
	}
	
	// Update is called once per frame
	//------------------------------------------------------------------------------
	void Update () 
	//------------------------------------------------------------------------------
	{	
		// Stays hidden until setupHintParticle has been called.
		if (!started)
		{
			gameObject.SetActive(false); return; 
		}
		
		gameObject.SetActive(true);
		
		switch(mode)
		{
			case Mode.MOVE_TO_LOCATION:				
				emitter.minEmission = 20;
				emitter.maxEmission = 20;
				// Progress goes 0 to 1 over timerLength seconds, 2 by default.
				movementTimer = GCTools.approachValue(movementTimer, 1, Time.deltaTime * (1 / timerLength));				
				Point2D loc = curveToItem.getCoordinatesAt(movementTimer);	
				transform.position = new Vector3(loc.x, loc.y, transform.position.z);
				// Advances to circling once the curve end is reached.
				if (movementTimer == 1)
					mode++;
				break;
			case Mode.CIRCLING:
				transform.position = finalLocation;
				bool circlingDone = GCTools.approachValue(ref tailTimer, 1, Time.deltaTime * (1 / timerLength));
				if (circlingDone)
					mode++;
				break;
			case Mode.TO_BE_DELETED:
				emitter.emit = false;
				// Destroyed once no particles remain, or at once during a scene transition.
				if (Game.current.sceneTransition != null || (emitter.particles != null && emitter.particles.Length == 0))
					Destroy(gameObject);
				break;
		}
		// Any scene transition forces the particle into cleanup mode.
		if (Game.current.sceneTransition != null)
		{
			mode = Mode.TO_BE_DELETED;
		}
	}
	
	//------------------------------------------------------------------------------
	/// <summary>
	/// Setups the hint particle.
	/// Sets up the initial and target locations, 
	/// </summary>
	/// <param name='initialLocation'>
	/// Initial location.
	/// </param>
	/// <param name='targetLocation'>
	/// Target location.
	/// </param>
	public void setupHintParticle(Vector3 initialLocation, Vector3 targetLocation)
	//------------------------------------------------------------------------------
    {
		emitter = GetComponent<ParticleEmitter>();
        mode = Mode.MOVE_TO_LOCATION;

		// convert from the screen coordinates to the world coordinates if we are
		//	using the camera in perspective mode. Otherwise they'll just get used the same.
		Camera guiParticleCam = NGUITools.FindCameraForLayer( LayerMask.NameToLayer("GUI Particles"));
		// Without a GUI particle camera the positions are used as given.
		if (guiParticleCam != null)
		{
			initialLocation = guiParticleCam.ScreenToWorldPoint(initialLocation);
			targetLocation = guiParticleCam.ScreenToWorldPoint(targetLocation);
		}
		
        transform.position = initialLocation;
        oldLocation = initialLocation;
        finalLocation = targetLocation;
        
		started = true;

		Point2D startingPoint = new Point2D(initialLocation.x, initialLocation.y);
		Point2D endingPoint = new Point2D(targetLocation.x, targetLocation.y);

		// Control points are pushed sideways by 20 percent of the horizontal gap, for example a
		// gap of 100 bends each by 20.
		float curveBend = (initialLocation.x - targetLocation.x) * 0.2f;

		Point2D firstControlPoint = startingPoint;
		Point2D secondControlPoint = endingPoint;
		firstControlPoint.x += curveBend;
		secondControlPoint.x -= curveBend;

		curveToItem = new BezierCurve(new Point2D(initialLocation.x, initialLocation.y), new Point2D(targetLocation.x, targetLocation.y),
			firstControlPoint, secondControlPoint);
	}
}
