// Stand-in for the Unity engine (UnityEngine): EngineHost, through which the Player (stubs/Player) sets the engine up,
// registers its levels and prefabs, feeds it the script's input and runs its frames (the tests only run the Player).
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static TextWriter Output { get; set; } = Console.Out;
		public static bool QuitRequested { get; internal set; }

		public static void Reset()
		{
			Engine.Clear();
			Application.Reset();
			Resources.Reset();
			PlayerPrefs.Reset();
			Time.Reset();
			Time.step = 1f / 30f;
			Input.Reset();
			Screen.SetResolution(1280, 800, false);
			Cursor.visible = true;
			QuitRequested = false;
		}

		public static string DataPath { get => Application.dataPath; set => Application.dataPath = Path.GetFullPath(value); }
		public static string PersistentDataPath { get => Application.persistentDataPath; set => Application.persistentDataPath = Path.GetFullPath(value); }
		public static bool IsEditor { get => Application.isEditor; set => Application.isEditor = value; }

		public static void RegisterLevel(string name, Action build) => Application.levels.Add((name, build));
		public static void RegisterPrefab(string resourcePath, Func<GameObject> build) => Resources.prefabBuilders[resourcePath.Replace('\\', '/').Trim('/')] = build;
		public static void LoadLevel(string name)
		{
			int i = Application.levels.FindIndex(l => l.name == name);
			if (i < 0) throw new ArgumentException("No level registered as '" + name + "'.");
			Application.Load(i, false);
		}

		public static void Frame() => Engine.Frame();
		public static void RunFrames(int n)
		{
			for (int i = 0; i < n && !QuitRequested; i++) Engine.Frame();
		}
		public static void RunSeconds(float seconds) => RunFrames((int)Math.Ceiling(seconds / Time.step - 1e-4));

		public static void SetMousePosition(float x, float y) => Input.mouse = new Vector3(x, y, 0);
		public static void SetMouseButton(int button, bool down) => Input.held[button] = down;
		public static void Scroll(float delta) => Input.nextScroll += delta;
		public static void TypeText(string text) => Input.nextTyped += text;
		public static void SetKey(KeyCode key, bool held)
		{
			if (held) Input.keys.Add(key);
			else Input.keys.Remove(key);
		}

		public static GameObject[] SceneRoots() => Engine.Roots().ToArray();
	}
}
