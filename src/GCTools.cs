using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Globalization;
using System.Collections.Generic;

/// <summary>
/// Shared helpers: parsing scene data, csv lists, files, tweens, layers and the variable conditions.
/// Text that does not parse gives the default.
/// </summary>
public static class GCTools
{
	#region Parsing
	public static int stringToInt(this string input)
	{
		int result;
		int.TryParse(input, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
		return result;
	}

	public static bool TryParseInt64(string input, out long result)
	{
		return long.TryParse(input, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
	}

	public static float stringToFloat(this string input, float defaultValue = 0f)
	{
		float result;
		return float.TryParse(input, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
	}

	public static bool stringToBool(this string input, bool defaultValue = false)
	{
		bool result;
		return bool.TryParse(input, out result) ? result : defaultValue;
	}

	// Enum names are matched without regard to case, so "inventory" gives ItemType.INVENTORY.
	public static T stringTo<T>(this string input, T defaultValue) where T : struct
	{
		T result;
		return Enum.TryParse<T>(input, true, out result) ? result : defaultValue;
	}

	public static Alignment stringToAlignment(string input, Alignment defaultValue)
	{
		return input.stringTo(defaultValue);
	}

	public static ItemUsage stringToItemUsage(this string input, ItemUsage defaultValue)
	{
		return input.stringTo(defaultValue);
	}

	// "data/images/bg/hall" gives "hall".
	public static string getSpriteNameFromTextureName(this string textureName)
	{
		return textureName.Substring(textureName.LastIndexOf("/") + 1);
	}
	#endregion

	#region Lists
	// Items are trimmed; an empty input gives an empty list.
	public static List<string> csvToStringList(string input, string separator = ",")
	{
		List<string> list = new List<string>();
		if (string.IsNullOrEmpty(input))
			return list;
		foreach (string item in input.Split(new string[] { separator }, StringSplitOptions.None))
		{
			list.Add(item.Trim());
		}
		return list;
	}

	public static Point2D csvToPoint(string input)
	{
		return new Point2D(input);
	}

	public static Vector3 csvToVector3(string input)
	{
		List<string> list = csvToStringList(input);
		return new Vector3(stringToFloat(list[0]), stringToFloat(list[1]), stringToFloat(list[2]));
	}

	// Components on the 0-1 scale: "1,0,0,1" is opaque red.
	public static Color csvRGBAToColor(string input)
	{
		List<string> list = csvToStringList(input);
		return new Color(stringToFloat(list[0]), stringToFloat(list[1]), stringToFloat(list[2]), stringToFloat(list[3]));
	}
	#endregion

	#region Values
	// Moves value towards target by at most step, landing exactly on it.
	public static float approachValue(float value, float target, float step)
	{
		if (value < target)
			return Mathf.Min(value + step, target);
		return Mathf.Max(value - step, target);
	}

	// True once value has reached target.
	public static bool approachValue(ref float value, float target, float step)
	{
		value = approachValue(value, target, step);
		return value == target;
	}

	// max is excluded, so (0, list.Count) gives an index.
	public static int getRandomInt(int min, int max)
	{
		return UnityEngine.Random.Range(min, max);
	}

	public static float getRandomFloat(float min, float max)
	{
		return UnityEngine.Random.Range(min, max);
	}
	#endregion

	#region Conditionals
	private static readonly string[] comparisons = { "==", "!=", ">=", "<=", ">", "<", "=" };

	/// <summary>
	/// Tests game variables: a comma separated list of terms that must all hold. A term is
	/// "var OP number" with OP one of == != &gt;= &lt;= &gt; &lt; =, "var" (not 0) or "!var" (0).
	/// For example "drawer_open==1,!key_used".
	/// </summary>
	public static bool checkConditional(string conditional)
	{
		foreach (string term in csvToStringList(conditional))
		{
			if (!checkTerm(term))
				return false;
		}
		return true;
	}

	private static bool checkTerm(string term)
	{
		foreach (string op in comparisons)
		{
			int at = term.IndexOf(op);
			if (at > 0)
			{
				int value = myProfileManager.currentProfile.getVar(term.Substring(0, at).Trim());
				int number = stringToInt(term.Substring(at + op.Length));
				switch (op)
				{
					case "!=": return value != number;
					case ">=": return value >= number;
					case "<=": return value <= number;
					case ">": return value > number;
					case "<": return value < number;
					default: return value == number;
				}
			}
		}
		if (term.StartsWith("!"))
			return myProfileManager.currentProfile.getVar(term.Substring(1).Trim()) == 0;
		return myProfileManager.currentProfile.getVar(term) != 0;
	}
	#endregion

	#region Objects
	public static T FindInParents<T>(this GameObject go) where T : Component
	{
		return NGUITools.FindInParents<T>(go);
	}

	// Depth first search of the descendants for the first one with that name.
	public static Transform FindTransform(Transform parent, string name)
	{
		foreach (Transform child in parent)
		{
			if (child.name == name)
				return child;
			Transform found = FindTransform(child, name);
			if (found != null)
				return found;
		}
		return null;
	}

	public static void MoveToLayer(Transform root, int layer)
	{
		NGUITools.SetLayer(root.gameObject, layer);
	}

	public static void DestroyChildGameObjects(Transform parent)
	{
		List<GameObject> children = new List<GameObject>();
		foreach (Transform child in parent)
		{
			children.Add(child.gameObject);
		}
		foreach (GameObject child in children)
		{
			NGUITools.Destroy(child);
		}
	}
	#endregion

	#region Gui
	// Plays the tweens of one tween group on go and its children; reset starts them from the
	// beginning of that direction. Their finish callbacks are left as they are.
	public static void playTweens(GameObject go, int group, bool forward, bool reset = false)
	{
		playGroup(go, group, forward, reset, false);
	}

	// As above, and receiver gets callback once, when the group has finished (at once when it has
	// no tweens). Finish callbacks set before are dropped, also when receiver is null.
	public static void playTweens(GameObject go, int group, bool forward, bool reset, GameObject receiver, string callback, bool includeInactive = false)
	{
		UITweener last = null;
		foreach (UITweener tween in playGroup(go, group, forward, reset, includeInactive))
		{
			tween.eventReceiver = null;
			tween.callWhenFinished = string.Empty;
			if (last == null || timeLeft(tween, forward) > timeLeft(last, forward))
				last = tween;
		}
		if (receiver == null || string.IsNullOrEmpty(callback))
			return;
		if (last == null)
		{
			receiver.SendMessage(callback, SendMessageOptions.DontRequireReceiver);
			return;
		}
		UITweener.OnFinished done = null;
		done = delegate(UITweener t)
		{
			t.onFinished -= done;
			receiver.SendMessage(callback, t, SendMessageOptions.DontRequireReceiver);
		};
		last.onFinished += done;
	}

	private static List<UITweener> playGroup(GameObject go, int group, bool forward, bool reset, bool includeInactive)
	{
		// Playing forward shows an object that is off (VaultQuadButton fans out its hidden choices so).
		if (forward)
			go.SetActive(true);
		List<UITweener> tweens = new List<UITweener>();
		foreach (UITweener tween in go.GetComponentsInChildren<UITweener>(includeInactive))
		{
			if (tween.tweenGroup != group)
				continue;
			tween.Play(forward);
			if (reset)
				tween.Reset();
			tweens.Add(tween);
		}
		return tweens;
	}

	private static float timeLeft(UITweener tween, bool forward)
	{
		return tween.delay + tween.duration * (forward ? 1f - tween.tweenFactor : tween.tweenFactor);
	}

	// Fits the sprite's atlas frame into size, keeping its aspect ratio when keepAspect is set.
	public static void ScaleSprite(UISprite sprite, Vector3 size, bool keepAspect)
	{
		UIAtlas.Sprite frame = sprite.sprite;
		if (!keepAspect || frame == null || frame.outer.width <= 0f || frame.outer.height <= 0f)
		{
			sprite.transform.localScale = size;
			return;
		}
		float scale = Mathf.Min(size.x / frame.outer.width, size.y / frame.outer.height);
		sprite.transform.localScale = new Vector3(frame.outer.width * scale, frame.outer.height * scale, size.z);
	}

	// Shortens text with "..." until the label shows it within its lineWidth (0: no limit).
	public static string getTruncatedText(UILabel label, string text)
	{
		string shown = text;
		label.text = shown;
		for (int length = text.Length - 1; length > 0 && label.lineWidth > 0 && label.relativeSize.x * label.transform.localScale.x > label.lineWidth; length--)
		{
			shown = text.Substring(0, length) + "...";
			label.text = shown;
		}
		return shown;
	}

	// Widget.DrawDebugRectangle outlines a debug clickbox and labels it with these; the game draws no
	// debug lines or text, so a debug clickbox shows nothing.
	public static void renderLine(Material material, Vector3 start, Vector3 end, float width, Color color)
	{
	}

	public static void renderDebugText(string text, Point2D location)
	{
	}
	#endregion

	#region Files
	public static string getAssetFolder()
	{
		return Application.dataPath;
	}

	// The folder that holds the asset folder: the project folder in the editor.
	public static string getAppFolder()
	{
		return Path.GetDirectoryName(Application.dataPath);
	}

	public static bool FileExists(string path)
	{
		return File.Exists(path);
	}

	public static void saveFile(string path, string contents)
	{
		File.WriteAllText(path, contents);
	}

	// A missing file gives an empty string.
	public static string loadFile(string path)
	{
		return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
	}

	public static byte[] loadFileBytes(string path)
	{
		return File.ReadAllBytes(path);
	}

	// The names of the files in folder that match pattern, e.g. "Anna.sav" for "*.sav".
	public static List<string> GetDirectoryContents(string folder, string pattern)
	{
		List<string> names = new List<string>();
		foreach (string file in Directory.GetFiles(folder, pattern))
		{
			names.Add(Path.GetFileName(file));
		}
		return names;
	}
	#endregion

	#region Session
	public static string EncodeTo64(string text)
	{
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
	}

	// Nothing more is saved in this session, and the player is shown the error screen.
	public static void InvalidateSessionWithMessage(string message)
	{
		Debug.LogWarning("Session invalidated: " + message);
		Main.SavingEnabled = false;
		Main.ShowError();
	}
	#endregion
}
