/*
 * Holds off a particle emitter for delay seconds: Start turns continuous emission off and
 * schedules startEmit, which makes a single Emit call on the same emitter.
 */
using UnityEngine;

//------------------------------------------------------------------------------
public class DelayEmitter : MonoBehaviour 
//------------------------------------------------------------------------------
{
	public	float	delay;
	
	//------------------------------------------------------------------------------
	void Start()
	//------------------------------------------------------------------------------
	{
		gameObject.GetComponent<ParticleEmitter>().emit	= false;		
		// Invoke looks the method up by its string name, so renaming startEmit silently stops the
		// delayed emission.
		Invoke("startEmit", delay);
	}

	//------------------------------------------------------------------------------
	void Update()
	//------------------------------------------------------------------------------
	{				
	}
	
	//------------------------------------------------------------------------------
	void startEmit()
	//------------------------------------------------------------------------------
	{
		gameObject.GetComponent<ParticleEmitter>().Emit();
	}
}
