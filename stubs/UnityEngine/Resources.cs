// Stand-in for the Unity engine (UnityEngine): Resources (host-registered prefabs, then files under <dataPath>/Resources) and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static Dictionary<string, List<string>> index;
		static string indexRoot;

		internal static void Reset()
		{
			prefabBuilders.Clear();
			prefabs.Clear();
			assets.Clear();
			index = null;
		}

		static string Key(string path) => path.Replace('\\', '/').Trim('/').ToLowerInvariant();
		static List<string> Files(string path)
		{
			var root = Path.Combine(Application.dataPath, "Resources");
			if (index == null || indexRoot != root)
			{
				index = new Dictionary<string, List<string>>();
				indexRoot = root;
				if (Directory.Exists(root))
					foreach (var f in Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
					{
						var rel = Path.GetRelativePath(root, f);
						var k = Key(Path.Combine(Path.GetDirectoryName(rel), Path.GetFileNameWithoutExtension(rel)));
						if (!index.TryGetValue(k, out var l)) index[k] = l = new List<string>();
						l.Add(f);
					}
			}
			return index.TryGetValue(Key(path), out var r) ? r : new List<string>();
		}
		static Object Asset(string file)
		{
			if (assets.TryGetValue(file, out var a) && a) return a;
			string name = Path.GetFileNameWithoutExtension(file), ext = Path.GetExtension(file).ToLowerInvariant();
			switch (ext)
			{
				case ".xml": case ".txt": case ".bytes": case ".json": case ".csv": case ".html": case ".htm": case ".yaml": case ".fnt":
					a = new TextAsset(name, File.ReadAllBytes(file)); break;
				case ".png": case ".jpg": case ".jpeg":
					a = new Texture2D(name, File.ReadAllBytes(file)); break;
				case ".wav": case ".ogg": case ".mp3":
					a = new AudioClip(name, File.ReadAllBytes(file), ext); break;
				case ".ogv": case ".mp4": case ".mov":
					// The video file is never read here; the MovieTexture gets only the name and
					// 0f. Unity imports the movie's data.
					a = new MovieTexture(name, 0f); break;
				default: return null;
			}
			return assets[file] = a;
		}

		public static Object Load(string path) => Load(path, typeof(Object));
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			var type = systemTypeInstance ?? typeof(Object);
			if (prefabBuilders.TryGetValue(Key(path), out var build))
			{
				if (!prefabs.TryGetValue(Key(path), out var p) || !p)
				{
					bool was = Engine.buildingAsset;
					Engine.buildingAsset = true;
					try { prefabs[Key(path)] = p = build(); }
					finally { Engine.buildingAsset = was; }
				}
				if (type.IsInstanceOfType(p)) return p;
				if (typeof(Component).IsAssignableFrom(type)) return p.GetComponent(type);
			}
			foreach (var f in Files(path))
				if (Asset(f) is Object a && type.IsInstanceOfType(a)) return a;
			return null;
		}
		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		/// <summary>
		/// Nothing is freed here, and the operation is already done when it returns. In Unity the
		/// call runs asynchronously and unloads assets that nothing references.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		internal TextAsset(string name, byte[] bytes) { this.name = name; data = bytes; }
		public byte[] bytes => data;
		public string text => new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF');
	}
}
