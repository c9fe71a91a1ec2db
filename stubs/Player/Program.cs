// Stand-in for the Unity player: the program's start. Sets the data and save folders, registers the
// level builders (the scenes and prefabs of the Unity build), loads the first level and runs frames
// while it reads commands from a script file or standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Player
{
	static readonly CultureInfo C = CultureInfo.InvariantCulture;

	public static int Main(string[] args)
	{
		bool editor = false;
		// The first level is named here and can be switched with --level, unlike the Unity player,
		// which always starts at the first scene of its build.
		string save = null, script = null, level = "SplashScreensStandalone";
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--editor") editor = true;
			else if (args[i] == "--save" && i + 1 < args.Length) save = args[++i];
			else if (args[i] == "--level" && i + 1 < args.Length) level = args[++i];
			else script = args[i];
		}
		Start(FindAssets(), save ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "HiddenObjectGame"), editor, level);
		TextReader input = script != null ? new StreamReader(script) : Console.In;
		string line;
		// Frames advance only when a command runs them (Start also runs one after loading), unlike
		// the Unity player, which runs frames on its own loop; reading ends at the end of input or
		// once EngineHost reports a quit request.
		while (!EngineHost.QuitRequested && (line = input.ReadLine()) != null)
		{
			try { Run(line, Console.Out); }
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) { Console.WriteLine("? " + line + ": " + e.Message); }
		}
		return 0;
	}

	/// <summary>Starts a new run: the engine reset, the folders set, the levels registered and the first loaded.</summary>
	public static void Start(string dataPath, string savePath, bool editor, string level = "SplashScreensStandalone")
	{
		EngineHost.Reset();
		EngineHost.DataPath = dataPath;
		EngineHost.PersistentDataPath = savePath;
		EngineHost.IsEditor = editor;
		Levels.Register();
		EngineHost.LoadLevel(level);
		EngineHost.Frame();
	}

	static string FindAssets()
	{
		foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
				if (Directory.Exists(Path.Combine(d.FullName, "Assets", "Resources"))) return Path.Combine(d.FullName, "Assets");
		return Path.Combine(Directory.GetCurrentDirectory(), "Assets");
	}

	/// <summary>Runs one command line; what it prints goes to output.</summary>
	public static void Run(string line, TextWriter output)
	{
		string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return;
		string rest = line.Trim().Substring(w[0].Length).Trim();
		switch (w[0])
		{
			case "frames": EngineHost.RunFrames(int.Parse(w[1], C)); break;
			case "wait": EngineHost.RunSeconds(F(w[1])); break;
			case "move": Move(F(w[1]), F(w[2])); EngineHost.Frame(); break;
			case "press": Move(F(w[1]), F(w[2])); Button(true); break;
			case "release": Move(F(w[1]), F(w[2])); Button(false); break;
			case "clickat": Click(new Vector3(F(w[1]), F(w[2]))); break;
			case "click":
				GameObject go = Find(rest);
				if (go == null) output.WriteLine("? no active object '" + rest + "'");
				else Click(ScreenPoint(go));
				break;
			case "drag":
				// "drag NAME X Y" starts where the named object shows.
				if (w.Length == 4) { Vector3 from = ScreenPoint(Find(w[1]) ?? throw new ArgumentException("no active object")); w = new[] { w[0], from.x.ToString(C), from.y.ToString(C), w[2], w[3] }; }
				Move(F(w[1]), F(w[2])); Button(true);
				for (int i = 1; i <= 10; i++) { Move(F(w[1]) + (F(w[3]) - F(w[1])) * i / 10, F(w[2]) + (F(w[4]) - F(w[2])) * i / 10); EngineHost.Frame(); }
				Button(false);
				break;
			case "scroll": EngineHost.Scroll(F(w[1])); EngineHost.Frame(); break;
			case "key":
			case "type": EngineHost.TypeText(rest); EngineHost.Frame(); break;
			case "submit": Key(KeyCode.Return); break;
			case "hold":
				KeyCode k = (KeyCode)Enum.Parse(typeof(KeyCode), w[1], true);
				EngineHost.SetKey(k, true); EngineHost.RunSeconds(F(w[2])); EngineHost.SetKey(k, false); EngineHost.Frame();
				break;
			case "sendmessage":
				if (rest.StartsWith("\"")) w = new[] { w[0], rest.Substring(1, rest.IndexOf('"', 1) - 1) }.Concat(rest.Substring(rest.IndexOf('"', 1) + 1).Split(' ', StringSplitOptions.RemoveEmptyEntries)).ToArray();
				GameObject target = GameObject.Find(w[1]);
				string arg = string.Join(" ", w.Skip(3));
				if (target == null) output.WriteLine("? no active object '" + w[1] + "'");
				else if (w.Length > 3) target.SendMessage(w[2], bool.TryParse(arg, out bool on) ? on : arg);
				else target.SendMessage(w[2]);
				EngineHost.Frame();
				break;
			case "dump":
				foreach (GameObject root in EngineHost.SceneRoots())
					if (root.activeInHierarchy) Dump(root.transform, rest, rest.Length == 0, 0, output);
				break;
			case "quit": Application.Quit(); EngineHost.Frame(); break;
			default: output.WriteLine("? unknown command '" + w[0] + "'"); break;
		}
	}

	static float F(string s) => float.Parse(s, C);
	static void Move(float x, float y) => EngineHost.SetMousePosition(x, y);
	static void Button(bool down) { EngineHost.SetMouseButton(0, down); EngineHost.Frame(); }
	static void Key(KeyCode k) { EngineHost.SetKey(k, true); EngineHost.Frame(); EngineHost.SetKey(k, false); EngineHost.Frame(); }
	static void Click(Vector3 p) { Move(p.x, p.y); EngineHost.Frame(); Button(true); Button(false); }

	/// <summary>The active object with this name ("*end": a name ending so), or this path from a root ("A/B/C") or from the object A found so.</summary>
	public static GameObject Find(string name)
	{
		GameObject byPath = GameObject.Find(name);
		if (byPath != null) return byPath;
		int slash = name.IndexOf('/');
		if (slash > 0)
		{
			Transform t = Find(name.Substring(0, slash))?.transform.Find(name.Substring(slash + 1));
			return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
		}
		GameObject found = null;
		foreach (GameObject root in EngineHost.SceneRoots())
			if (root.activeInHierarchy) Search(root.transform, name, ref found);
		return found;
	}

	static void Search(Transform t, string name, ref GameObject found)
	{
		if (!t.gameObject.activeInHierarchy) return;
		if ((t.name == name || name.StartsWith("*") && t.name.EndsWith(name.Substring(1))) && (found == null || (found.GetComponent<Collider>() == null && t.GetComponent<Collider>() != null))) found = t.gameObject;
		foreach (Transform c in t) Search(c, name, ref found);
	}

	/// <summary>Where the object shows on the screen: its collider's centre, else its widgets', seen by the camera that draws its layer.</summary>
	public static Vector3 ScreenPoint(GameObject go)
	{
		Vector3 world = go.transform.position;
		Collider col = go.GetComponent<Collider>();
		if (col != null) world = col.bounds.center;
		else if (go.GetComponentInChildren<UIWidget>() != null) world = go.transform.TransformPoint(NGUIMath.CalculateRelativeWidgetBounds(go.transform).center);
		Camera cam = Camera.allCameras.Where(c => (c.cullingMask & (1 << go.layer)) != 0).OrderByDescending(c => c.depth).FirstOrDefault();
		return cam != null ? cam.WorldToScreenPoint(world) : Vector3.zero;
	}

	static void Dump(Transform t, string name, bool show, int depth, TextWriter output)
	{
		if (!t.gameObject.activeInHierarchy) return;
		show |= t.name == name;
		if (show)
		{
			var s = new StringBuilder(new string(' ', depth * 2)).Append(t.name);
			foreach (Component c in t.GetComponents<Component>())
			{
				if (c is UILabel l) s.Append(" label=\"").Append(l.text.Replace("\n", "\\n")).Append('"');
				else if (c is UISprite sp)
				{
					s.Append(" sprite=").Append(sp.spriteName);
					if (sp.fillAmount < 1f) s.Append(" fill=").Append(sp.fillAmount.ToString("0.##", C));
				}
				else if (c is UITexture tx && tx.mainTexture != null) s.Append(" texture=").Append(tx.mainTexture.name);
				else if (c is UIInput input) s.Append(" input=\"").Append(input.text).Append('"');
				else if (c is UICheckbox cb) s.Append(" checked=").Append(cb.isChecked);
				else if (c is UISlider sl) s.Append(" value=").Append(sl.sliderValue.ToString("0.##", C));
				else if (c is UIButton b && !b.isEnabled) s.Append(" disabled");
				else if (c is Light li) s.Append(" intensity=").Append(li.intensity.ToString("0.##", C));
				else if (c is AudioSource a && a.isPlaying) s.Append(" playing=").Append(a.clip.name).Append(" volume=").Append(a.volume.ToString("0.##", C));
				if (c is UIWidget w && w.alpha < 1f) s.Append(" alpha=").Append(w.alpha.ToString("0.##", C));
				if (c is UIWidget h && !h.enabled) s.Append(" hidden");
			}
			if (t.GetComponent<Collider>() != null || t.GetComponent<UIWidget>() != null)
			{
				Vector3 p = ScreenPoint(t.gameObject);
				s.Append(" @").Append(p.x.ToString("0", C)).Append(',').Append(p.y.ToString("0", C));
			}
			output.WriteLine(s.ToString());
			depth++;
		}
		foreach (Transform c in t) Dump(c, name, show, depth, output);
	}
}
