// Stand-in for the Unity player: what the Unity editor's scenes and prefabs did for the game — made
// objects, added components and set their inspector links. Each Gui gets a child widget for every
// public widget field, and a button for every handler its prefab wired (methods named *_onMouseClick,
// *Clicked, *Pressed, ...), each at its own place on the screen so the pointer can reach it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Kit
{
	public const int UILayer = 5;
	public static UIAtlas Atlas;
	public static bool Hud, NoPlace;
	static int hudSlot, winSlot;
	static readonly List<Type> building = new List<Type>();
	static readonly Regex Handler = new Regex("^(.*?)_?(onMouseClick|onClick|Clicked|Pressed|pressed)$");
	const BindingFlags Fields = BindingFlags.Public | BindingFlags.Instance;
	const BindingFlags Methods = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;

	public static void Reset() { hudSlot = winSlot = 0; Atlas = null; Hud = false; }

	/// <summary>The next free place on the screen (UI pixels from its centre): the top and bottom strips for what is always shown, the middle for windows.</summary>
	public static Vector3 Slot()
	{
		if (Hud)
		{
			int i = hudSlot++ % 64;
			float[] rows = { 380, 340, 300, -290 };
			return new Vector3(-600 + 80 * (i % 16), rows[i / 16], 0);
		}
		int j = winSlot++ % 224;
		return new Vector3(-600 + 80 * (j % 16), 260 - 40 * (j / 16), 0);
	}

	public static GameObject Obj(GameObject parent, string name, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.layer = parent != null ? parent.layer : UILayer;
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		if (!active) go.SetActive(false);
		return go;
	}

	static void Place(GameObject go) { if (!NoPlace) go.transform.position = Slot(); }

	public static T Widget<T>(GameObject parent, string name, float w = 60, float h = 24, int depth = 11) where T : UIWidget
	{
		GameObject go = Obj(parent, name);
		Place(go);
		return AddWidget<T>(go, w, h, depth);
	}

	public static T AddWidget<T>(GameObject go, float w, float h, int depth) where T : UIWidget
	{
		T widget = go.AddComponent<T>();
		widget.depth = depth;
		if (widget is UILabel) h = w = 20;
		if (widget is UISprite sprite) sprite.atlas = Atlas;
		if (widget is UITexture texture) texture.shader = Shader.Find("Unlit/Transparent Colored");
		go.transform.localScale = new Vector3(w, h, 1);
		return widget;
	}

	/// <summary>A button: a collider sized to its background sprite, and the message its prefab sends when clicked.</summary>
	public static GameObject Button(GameObject parent, string name, GameObject target = null, string method = null)
	{
		GameObject go = Obj(parent, name);
		Place(go);
		MakeButton(go, 70, 30);
		if (method != null) Message(go, target, method);
		return go;
	}

	public static void MakeButton(GameObject go, float w, float h)
	{
		AddWidget<UISprite>(Obj(go, "Background"), w, h, 10).spriteName = "button";
		go.AddComponent<BoxCollider>().size = new Vector3(w, h, 1);
		go.AddComponent<UIButton>();
	}

	public static void Message(GameObject go, GameObject target, string method, UIButtonMessage.Trigger trigger = UIButtonMessage.Trigger.OnClick)
	{
		UIButtonMessage m = go.AddComponent<UIButtonMessage>();
		m.target = target;
		m.functionName = method;
		m.trigger = trigger;
	}

	/// <summary>A window's backdrop: it takes the clicks that miss the window's buttons.</summary>
	public static void Backdrop(GameObject go)
	{
		GameObject bg = Obj(go, "Backdrop");
		AddWidget<UISprite>(bg, 1100, 700, 1).spriteName = "window";
		bg.transform.localScale = Vector3.one;
		bg.GetComponent<UISprite>().transform.localScale = new Vector3(1100, 700, 1);
		bg.AddComponent<BoxCollider>().size = new Vector3(1, 1, 1);
	}

	/// <summary>The group-0 tween a window opens and closes with.</summary>
	public static void Fade(GameObject go, float from = 0f)
	{
		if (go.GetComponent<UIPanel>() == null) go.AddComponent<UIPanel>();
		TweenAlpha t = go.AddComponent<TweenAlpha>();
		t.from = from;
		t.to = 1f;
		t.duration = 0.25f;
		t.enabled = false;
	}

	public static T Make<T>(GameObject parent, string name, bool active = true) where T : Component => (T)Make(typeof(T), parent, name, active);

	public static Component Make(Type type, GameObject parent, string name, bool active = true)
	{
		GameObject go = Obj(parent, name, active);
		Component c = go.AddComponent(type);
		building.Add(type);
		Fill(c);
		building.Remove(type);
		return c;
	}

	/// <summary>Sets every unset public link of the component as its prefab held it, and wires the buttons its handlers name.</summary>
	public static void Fill(Component c)
	{
		GameObject go = c.gameObject;
		foreach (FieldInfo f in c.GetType().GetFields(Fields))
		{
			if (f.DeclaringType.Assembly == typeof(GameObject).Assembly || f.GetValue(c) != null) continue;
			object v = Link(f.FieldType, go, f.Name);
			if (v != null) f.SetValue(c, v);
		}
		for (Type t = c.GetType(); !NoPlace && t != null && t != typeof(MonoBehaviour) && t != typeof(Gui); t = t.BaseType)
			foreach (MethodInfo m in t.GetMethods(Methods))
			{
				Match match = Handler.Match(m.Name);
				if (!match.Success || m.GetParameters().Length > 0) continue;
				string p = match.Groups[1].Value;
				Transform existing = go.transform.Cast<Transform>().FirstOrDefault(x => string.Equals(x.name, p, StringComparison.OrdinalIgnoreCase)
					|| string.Equals(x.name, p + "Button", StringComparison.OrdinalIgnoreCase) || string.Equals(x.name, p + "Toggle", StringComparison.OrdinalIgnoreCase));
				if (existing == null) Button(go, p.Length > 0 ? p : m.Name, go, m.Name);
				else if (existing.GetComponent<UIButtonMessage>() == null)
				{
					if (existing.GetComponent<Collider>() == null) { Place(existing.gameObject); MakeButton(existing.gameObject, 70, 30); }
					Message(existing.gameObject, go, m.Name);
				}
			}
	}

	static object Link(Type ft, GameObject go, string name)
	{
		if (ft.Assembly == typeof(Gui).Assembly)
			for (Transform up = go.transform; up != null; up = up.parent)
				if (up.GetComponent(ft) != null) return up.GetComponent(ft);
		if (ft.IsArray && ft.GetArrayRank() == 1)
		{
			// Each one-dimensional array link always gets exactly three elements, named after the
			// field with the index added (for a field "icons": icons0, icons1, icons2); an array
			// set in the Unity inspector keeps whatever length the prefab gave it instead.
			Array a = Array.CreateInstance(ft.GetElementType(), 3);
			for (int i = 0; i < 3; i++) a.SetValue(Link(ft.GetElementType(), go, name + i), i);
			return a;
		}
		if (ft == typeof(GameObject)) return Obj(go, name);
		if (ft == typeof(UIButton)) return Button(go, name).GetComponent<UIButton>();
		if (ft == typeof(UIAtlas)) return Atlas;
		if (ft == typeof(UILabel)) return Widget<UILabel>(go, name);
		if (ft == typeof(UISprite) || ft == typeof(UIWidget)) return Widget<UISprite>(go, name);
		if (ft == typeof(UITexture)) return Widget<UITexture>(go, name, 200, 120);
		if (ft == typeof(UICheckbox))
		{
			GameObject box = Button(go, name);
			UICheckbox check = box.AddComponent<UICheckbox>();
			check.checkSprite = AddWidget<UISprite>(Obj(box, "Checkmark"), 20, 20, 12);
			check.eventReceiver = go;
			return check;
		}
		if (ft == typeof(UISlider) || ft == typeof(UIScrollBar))
		{
			GameObject bar = Obj(go, name);
			Place(bar);
			bar.AddComponent<BoxCollider>().size = new Vector3(70, 20, 1);
			UISlider slider = (UISlider)bar.AddComponent(ft);
			slider.foreground = AddWidget<UISprite>(Obj(bar, "Foreground"), 70, 20, 11).transform;
			slider.eventReceiver = go;
			return slider;
		}
		if (ft == typeof(UIInput))
		{
			GameObject box = Obj(go, name);
			Place(box);
			box.AddComponent<BoxCollider>().size = new Vector3(300, 30, 1);
			AddWidget<UILabel>(Obj(box, "Label"), 20, 20, 11);
			UIInput input = box.AddComponent<UIInput>();
			input.eventReceiver = go;
			return input;
		}
		if (ft == typeof(UITweener)) { UITweener t = go.AddComponent<TweenScale>(); t.enabled = false; return t; }
		if (ft == typeof(Camera) || ft == typeof(Texture) || ft == typeof(AudioClip) || ft.IsAbstract) return null;
		if (typeof(Component).IsAssignableFrom(ft) && !typeof(Gui).IsAssignableFrom(ft) && !building.Contains(ft)) return Make(ft, go, name);
		return null;
	}
}
