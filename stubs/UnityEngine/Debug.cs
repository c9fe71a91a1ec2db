// Stand-in for the Unity engine (UnityEngine): Debug, logging to the host's output (standard output).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// This follows only the host's editor flag, whereas Unity also reports true in development
		/// player builds.
		/// </summary>
		public static bool isDebugBuild => Application.isEditor;
		public static void Log(object message) => EngineHost.Output.WriteLine(message);
		public static void Log(object message, Object context) => Log(message);
		public static void LogWarning(object message) => EngineHost.Output.WriteLine("Warning: " + message);
		public static void LogWarning(object message, Object context) => LogWarning(message);
		public static void LogError(object message) => EngineHost.Output.WriteLine("Error: " + message);
		public static void LogError(object message, Object context) => LogError(message);
		public static void LogException(Exception exception) => EngineHost.Output.WriteLine("Exception: " + exception);
	}
}
