// Stand-in for the Unity engine (UnityEngine): Application (levels built by the host's builders, paths, quit), AssetBundle, Caching.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		internal static readonly List<(string name, Action build)> levels = new List<(string, Action)>();
		static readonly List<(int index, bool additive, AsyncOperation op)> pending = new List<(int, bool, AsyncOperation)>();
		internal static readonly HashSet<int> loaded = new HashSet<int>();
		static string persistent;
		static bool quitting;

		public static string dataPath { get; internal set; } = Path.GetFullPath("Assets");
		public static string persistentDataPath
		{
			get => persistent ?? (persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-persistent"));
			internal set { persistent = value; Directory.CreateDirectory(value); }
		}
		public static bool isEditor { get; internal set; }
		public static bool isPlaying => true;
		public static string absoluteURL => "";
		/// <summary>
		/// Always NotReachable in this stub, whatever the network, unlike Unity, which reports the
		/// device's connection.
		/// </summary>
		public static NetworkReachability internetReachability => NetworkReachability.NotReachable;
		public static int loadedLevel { get; private set; } = -1;
		public static string loadedLevelName { get; private set; } = "";

		/// <summary>
		/// Only logs the address in this stub, unlike Unity, which opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
		public static void Quit() => quitting = true;

		static int Index(string name)
		{
			int i = levels.FindIndex(l => l.name == name);
			if (i < 0) Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			return i;
		}
		static AsyncOperation Queue(int index, bool additive)
		{
			var op = new AsyncOperation();
			if (index < 0 || index >= levels.Count) { if (index >= levels.Count) Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings."); op.isDone = true; }
			else pending.Add((index, additive, op));
			return op;
		}
		public static void LoadLevel(string name) => Queue(Index(name), false);
		public static void LoadLevel(int index) => Queue(index, false);
		public static void LoadLevelAdditive(string name) => Queue(Index(name), true);
		public static AsyncOperation LoadLevelAsync(string name) => Queue(Index(name), false);
		public static bool UnloadLevel(string name)
		{
			int i = levels.FindIndex(l => l.name == name);
			if (!loaded.Remove(i)) return false;
			foreach (var r in Engine.Roots()) if (r.level == i && !r.keep) Object.Destroy(r);
			return true;
		}

		internal static void Load(int index, bool additive)
		{
			if (!additive)
			{
				foreach (var r in Engine.Roots()) if (!r.keep) Engine.DestroyNow(r);
				Engine.FlushDestroys();
				loaded.Clear();
				loadedLevel = index;
				loadedLevelName = levels[index].name;
			}
			loaded.Add(index);
			int prev = Engine.buildLevel;
			Engine.buildLevel = index;
			Engine.defer++;
			try { levels[index].build(); }
			catch (Exception ex) { Engine.Fail(ex); }
			finally
			{
				Engine.buildLevel = prev;
				Engine.EndDefer(null);
			}
		}
		internal static void EndOfFrame()
		{
			while (pending.Count > 0)
			{
				var p = pending[0];
				pending.RemoveAt(0);
				Load(p.index, p.additive);
				p.op.isDone = true;
			}
			if (quitting && !EngineHost.QuitRequested)
			{
				EngineHost.QuitRequested = true;
				foreach (var b in Engine.behaviours.ToArray()) if (b.isOn) Engine.Message(b, "OnApplicationQuit");
			}
		}
		internal static void Reset()
		{
			levels.Clear();
			pending.Clear();
			loaded.Clear();
			loadedLevel = -1;
			loadedLevelName = "";
			quitting = false;
			isEditor = false;
		}
	}

	public class AssetBundle : Object
	{
		AssetBundle() { }
		public bool Contains(string name) => false;
		public Object LoadAsset(string name, Type type) => null;
		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public static class Caching
	{
		/// <summary>
		/// Always false in this stub, unlike Unity, which looks the bundle up in its cache.
		/// </summary>
		public static bool IsVersionCached(string url, int version) => false;
	}
}
