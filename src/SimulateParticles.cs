/*
 * Pre-runs the emitter in one-second Simulate steps at start; a warmupTime of 2.5 gives three
 * steps.
 */
using UnityEngine;

[UnityEngine.RequireComponent(typeof(ParticleEmitter))]
public class SimulateParticles : UnityEngine.MonoBehaviour
{
	public float warmupTime;
	private ParticleEmitter p;
	
	void Start()
    {
		if(p == null)
		{
			p = GetComponent<ParticleEmitter>();
		}
        for (int i = 0; i < this.warmupTime; ++i)
        {
            p.Simulate(1);
        }
	}
}
