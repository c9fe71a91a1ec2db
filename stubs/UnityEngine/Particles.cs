// Stand-in for the Unity engine (UnityEngine): legacy particles and ParticleSystem (settings and play state only; no particles are simulated).
namespace UnityEngine
{
	public struct Particle
	{
		public Vector3 position, velocity;
		public float energy, size, rotation;
		public Color color;
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public float minSize, maxSize, minEmission, maxEmission;
		Particle[] list = new Particle[0];
		internal bool emitted;
		public Particle[] particles { get => (Particle[])list.Clone(); set => list = value == null ? new Particle[0] : (Particle[])value.Clone(); }
		public int particleCount => list.Length;
		/// <summary>
		/// Emit only records that it was called and adds no particles, so particleCount stays as
		/// last set, unlike Unity, which spawns particles from the emission settings.
		/// </summary>
		public void Emit() { emitted = true; }
		/// <summary>
		/// This stub ignores deltaTime and does nothing, unlike Unity, which runs the emitter
		/// forward.
		/// </summary>
		public void Simulate(float deltaTime) { }
		internal override void OnEngineFrame() { if (emit) emitted = true; }
	}

	public class EllipsoidParticleEmitter : ParticleEmitter
	{
	}

	public class ParticleAnimator : Component
	{
		public bool autodestruct;
		public float sizeGrow;

		// Unity destroys the object once what it emitted has died out; here nothing lives on.
		internal override void OnEngineFrame()
		{
			ParticleEmitter e = GetComponent<ParticleEmitter>();
			if (autodestruct && e != null && e.emitted && !e.emit && e.particleCount == 0) Destroy(gameObject);
		}
	}

	public class ParticleRenderer : Renderer
	{
		public float maxParticleSize = 0.25f;
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public bool isPlaying { get; private set; }
		public void Play() => Play(true);
		public void Play(bool withChildren) => Set(withChildren, true);
		public void Stop() => Stop(true);
		public void Stop(bool withChildren) => Set(withChildren, false);
		void Set(bool withChildren, bool play)
		{
			isPlaying = play;
			if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.isPlaying = play;
		}
	}
}
