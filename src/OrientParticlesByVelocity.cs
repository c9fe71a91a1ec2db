/*
 * Roughly every 0.1 seconds, turns each particle of the attached emitter to face along its
 * velocity in the XY plane.
 */
using UnityEngine;

//------------------------------------------------------------------------------
public class OrientParticlesByVelocity : MonoBehaviour 
//------------------------------------------------------------------------------
{	
	ParticleEmitter emitter;
	
	/// <summary>
	/// Starts at 0, so the first Update orients particles immediately.
	/// </summary>
	private float last_update;
	
	// Use this for initialization
	//------------------------------------------------------------------------------
	void Start () 
	//------------------------------------------------------------------------------
	{
		emitter = GetComponent<ParticleEmitter>();
	}
	
	// Update is called once per frame
	//------------------------------------------------------------------------------
	void Update () 
	//------------------------------------------------------------------------------
	{
		if (emitter != null)
		{
			if (last_update <= 0.0f)
			{
				Particle[] particles = emitter.particles;
				for (int i = 0; i < particles.Length; ++i)
				{
					// Angle from up to the flattened velocity, signed by its x part: (1,0) gives
					// 90, (-1,0) gives -90, and (0,-1) gives 180 because Mathf.Sign(0) is 1.
					particles[i].rotation = Vector3.Angle(Vector3.up, new Vector3(particles[i].velocity.x, particles[i].velocity.y, 0)) * Mathf.Sign(particles[i].velocity.x);
				}
				// Particle is a struct, so the edited array must be assigned back.
				emitter.particles = particles;
				last_update = 0.1f;
			}
			last_update -= Time.deltaTime;
		}
	}
}
