// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in a small file under persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> prefs;
		static string file;

		static string Path => System.IO.Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
		static Dictionary<string, string> Prefs
		{
			get
			{
				if (prefs == null || file != Path)
				{
					file = Path;
					prefs = new Dictionary<string, string>();
					if (File.Exists(file))
						foreach (var l in File.ReadAllLines(file).Select(l => l.Split('\t')).Where(l => l.Length == 2))
							prefs[Uri.UnescapeDataString(l[0])] = Uri.UnescapeDataString(l[1]);
				}
				return prefs;
			}
		}
		internal static void Reset() => prefs = null;

		public static void Save() => File.WriteAllLines(Path, Prefs.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
		public static void SetInt(string key, int value)
		{
			Prefs[key] = value.ToString(CultureInfo.InvariantCulture);
			// Each SetInt rewrites the whole file at once. Unity keeps changes in memory until
			// Save is called or the application quits.
			Save();
		}
		public static bool HasKey(string key) => Prefs.ContainsKey(key);
		public static void DeleteAll() { Prefs.Clear(); Save(); }
	}
}
