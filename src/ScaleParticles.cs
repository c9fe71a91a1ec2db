/*
 * Keeps a particle system's sizes in proportion to the object's world x scale, measured against
 * the sizes read in Start.
 */
using UnityEngine;

public class ScaleParticles : UnityEngine.MonoBehaviour
{
    ParticleEmitter PE;
    ParticleAnimator PA;
    ParticleRenderer PR;
    float startMinSize;
    float startMaxSize;
    float maxParticleSize;
    float lastScale = 1;
    public bool EmitterOnly = false;
	
    void Start()
    {
        PE = GetComponent<ParticleEmitter>();
        PR = GetComponent<ParticleRenderer>();
        PA = GetComponent<ParticleAnimator>();
        startMaxSize = PE.maxSize;
        startMinSize = PE.minSize;
        maxParticleSize = PR.maxParticleSize;
    }
   
    void Update()
    {		
        PE.maxSize = startMaxSize * transform.lossyScale.x;
        PE.minSize = startMinSize * transform.lossyScale.x;
        PR.maxParticleSize = maxParticleSize * transform.lossyScale.x;
        // Live particles are resized by the change in scale since the last frame, so going from 1
        // to 2 doubles each one. A previous scale of 0 would divide by zero, so that frame is
        // skipped; EmitterOnly always skips this step.
        if (!EmitterOnly && lastScale != 0)
        {
            var particles = PE.particles;
            for (int i = 0; i < particles.Length; i++)
            {
                // Each particle keeps its own start size and growth; a change of scale resizes it.
                particles[i].size *= transform.lossyScale.x / lastScale;
            }
            PE.particles = particles;
        }
        lastScale = transform.lossyScale.x;
    }
}
