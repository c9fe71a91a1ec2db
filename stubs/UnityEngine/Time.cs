// Stand-in for the Unity engine (UnityEngine): Time, simulated with a fixed step per frame.
namespace UnityEngine
{
	public static class Time
	{
		internal static double now, real;
		internal static float step = 1f / 30f;
		public static float time => (float)now;
		public static float deltaTime { get; private set; }
		public static float realtimeSinceStartup => (float)real;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }

		internal static void Advance()
		{
			frameCount++;
			real += step;
			deltaTime = step * timeScale;
			now += deltaTime;
		}
		internal static void Reset()
		{
			now = real = 0;
			deltaTime = 0;
			timeScale = 1f;
			frameCount = 0;
		}
	}
}
