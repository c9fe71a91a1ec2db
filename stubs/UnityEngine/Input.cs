// Stand-in for the Unity engine (UnityEngine): Input (set by the host each frame), Touch, Screen, Resolution, Cursor.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal static Vector3 mouse;
		internal static readonly bool[] held = new bool[3], was = new bool[3];
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysBefore = new HashSet<KeyCode>();
		internal static float scroll, nextScroll;
		internal static string typed = "", nextTyped = "";
		static readonly bool[] down = new bool[3], up = new bool[3];

		public static Vector3 mousePosition => mouse;
		public static bool GetMouseButton(int button) => button >= 0 && button < 3 && held[button];
		public static bool GetMouseButtonDown(int button) => button >= 0 && button < 3 && down[button];
		public static bool GetMouseButtonUp(int button) => button >= 0 && button < 3 && up[button];
		/// <summary>
		/// Only "Mouse ScrollWheel" has a value here; any other name gives 0, even an axis such as
		/// "Horizontal". Unity returns that axis's value, or throws for an axis that is not set up.
		/// </summary>
		public static float GetAxis(string axisName) => axisName == "Mouse ScrollWheel" ? scroll : 0f;
		public static string inputString => typed;
		public static bool GetKey(KeyCode key) => keys.Contains(key);
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !keysBefore.Contains(key);
		/// <summary>
		/// No touch is ever reported here, so every call to GetTouch below throws, whatever the
		/// index.
		/// </summary>
		public static int touchCount => 0;
		public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");

		internal static void BeginFrame()
		{
			for (int i = 0; i < 3; i++) { down[i] = held[i] && !was[i]; up[i] = !held[i] && was[i]; }
			scroll = nextScroll;
			typed = nextTyped;
			nextScroll = 0;
			nextTyped = "";
		}
		internal static void EndFrame()
		{
			Array.Copy(held, was, 3);
			Array.Clear(down, 0, 3);
			Array.Clear(up, 0, 3);
			keysBefore.Clear();
			keysBefore.UnionWith(keys);
			scroll = 0;
			typed = "";
		}
		internal static void Reset()
		{
			mouse = Vector3.zero;
			Array.Clear(held, 0, 3);
			Array.Clear(was, 0, 3);
			keys.Clear();
			EndFrame();
			nextScroll = 0;
			nextTyped = "";
		}
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 800;
		public static bool fullScreen { get; set; }
		public static Resolution currentResolution => new Resolution { width = width, height = height };
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
	}
}
