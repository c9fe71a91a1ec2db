// Stand-in for NGUI (Tasharen): NGUITools, NGUIMath, ByteReader and Localization.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class NGUITools
{
	public static float soundVolume = 1f;

	// Plays the clip once through an AudioSource on the scene's listener (NGUI's own UI sounds).
	public static AudioSource PlaySound(AudioClip clip) { return PlaySound(clip, 1f); }

	public static AudioSource PlaySound(AudioClip clip, float volume)
	{
		volume *= soundVolume;
		if (clip == null || volume <= 0.01f) return null;
		AudioListener listener = Object.FindObjectOfType(typeof(AudioListener)) as AudioListener;
		if (listener == null)
		{
			Camera cam = Camera.main;
			if (cam == null) return null;
			listener = cam.gameObject.AddComponent<AudioListener>();
		}
		AudioSource source = listener.GetComponent<AudioSource>();
		if (source == null) source = listener.gameObject.AddComponent<AudioSource>();
		source.PlayOneShot(clip, volume);
		return source;
	}

	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		if (parent != null) Attach(go, parent);
		return go;
	}

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		if (go != null && parent != null) Attach(go, parent);
		return go;
	}

	public static T AddChild<T>(GameObject parent) where T : Component
	{
		GameObject go = AddChild(parent);
		go.name = typeof(T).Name;
		return go.AddComponent<T>();
	}

	static void Attach(GameObject go, GameObject parent)
	{
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	// A new child widget drawn above the widgets already under the object.
	public static T AddWidget<T>(GameObject go) where T : UIWidget
	{
		int depth = -1;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>()) depth = Mathf.Max(depth, w.depth);
		T widget = AddChild<T>(go);
		widget.depth = depth + 1;
		return widget;
	}

	public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName)
	{
		UISprite sprite = AddWidget<UISprite>(go);
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
		sprite.MakePixelPerfect();
		return sprite;
	}

	// A trigger box around the widgets of the object, so that UICamera can hit it.
	public static BoxCollider AddWidgetCollider(GameObject go)
	{
		BoxCollider box = go.GetComponent<BoxCollider>();
		if (box == null) box = go.AddComponent<BoxCollider>();
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(go.transform);
		box.isTrigger = true;
		box.center = b.center;
		box.size = new Vector3(b.size.x, b.size.y, 0f);
		return box;
	}

	// Taken out of its parent at once, so that grids repositioned in the same frame no longer count it.
	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		foreach (Camera cam in Camera.allCameras)
			if ((cam.cullingMask & mask) != 0) return cam;
		return null;
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }

	public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }

	public static void SetActiveChildren(GameObject go, bool state)
	{
		foreach (Transform child in go.transform) child.gameObject.SetActive(state);
	}

	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		foreach (Transform child in go.transform) SetLayer(child.gameObject, layer);
	}

	public static void MakePixelPerfect(Transform t)
	{
		UIWidget w = t.GetComponent<UIWidget>();
		if (w != null) w.MakePixelPerfect();
		foreach (Transform child in t) MakePixelPerfect(child);
	}

	// The children in order, the inactive ones left out and sorted by name when asked (grids and tables).
	internal static List<Transform> Children(Transform t, bool sorted)
	{
		List<Transform> list = new List<Transform>();
		foreach (Transform c in t) if (c.gameObject.activeSelf) list.Add(c);
		if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		return list;
	}

	// Widgets look up their panel again when moved; nothing is drawn here, so there is nothing to do.
	public static void MarkParentAsChanged(GameObject go) { }
}

public static class NGUIMath
{
	// Bounds of all active widgets under the transform (itself included), in its local space.
	public static Bounds CalculateRelativeWidgetBounds(Transform root)
	{
		UIWidget[] widgets = root.GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
		Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
		foreach (UIWidget w in widgets)
		{
			foreach (Vector3 c in w.localCorners)
			{
				Vector3 p = root.InverseTransformPoint(w.transform.TransformPoint(c));
				min = Vector3.Min(min, p);
				max = Vector3.Max(max, p);
			}
		}
		return new Bounds((min + max) * 0.5f, max - min);
	}

	// The offset that brings the rect inside the area, or, when larger, over the whole area.
	public static Vector2 ConstrainRect(Vector2 minRect, Vector2 maxRect, Vector2 minArea, Vector2 maxArea)
	{
		return new Vector2(Constrain(minRect.x, maxRect.x, minArea.x, maxArea.x), Constrain(minRect.y, maxRect.y, minArea.y, maxArea.y));
	}

	static float Constrain(float min, float max, float areaMin, float areaMax)
	{
		if (max - min > areaMax - areaMin)
		{
			if (min > areaMin) return areaMin - min;
			if (max < areaMax) return areaMax - max;
			return 0f;
		}
		if (min < areaMin) return areaMin - min;
		if (max > areaMax) return areaMax - max;
		return 0f;
	}

	// One frame of a spring towards the target; true once it has arrived (and snapped onto it).
	public static bool SpringStep(ref Vector3 pos, Vector3 target, float strength)
	{
		pos = Vector3.Lerp(pos, target, 1f - (float)System.Math.Exp(-strength * Time.deltaTime));
		if ((pos - target).sqrMagnitude > 0.01f) return false;
		pos = target;
		return true;
	}
}

// Reads UTF-8 text: "key = value" lines into a dictionary.
public class ByteReader
{
	string[] mLines;

	public ByteReader(byte[] bytes)
	{
		string text = bytes == null ? "" : Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
		mLines = text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
	}

	// Blank lines and lines starting with "//" are skipped; "\n" in a value stands for a line break.
	public Dictionary<string, string> ReadDictionary()
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		foreach (string line in mLines)
		{
			if (line.TrimStart().StartsWith("//")) continue;
			int eq = line.IndexOf('=');
			if (eq < 0) continue;
			string key = line.Substring(0, eq).Trim();
			if (key.Length > 0) dict[key] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
		}
		return dict;
	}
}

// The strings of the current language (English until one is set), read from the Resources text asset named after it.
public class Localization : MonoBehaviour
{
	static Localization mInstance;

	string mLanguage;
	Dictionary<string, string> mDictionary = new Dictionary<string, string>();

	public static Localization instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = Object.FindObjectOfType(typeof(Localization)) as Localization;
				if (mInstance == null)
				{
					GameObject go = new GameObject("_Localization");
					Object.DontDestroyOnLoad(go);
					mInstance = go.AddComponent<Localization>();
				}
			}
			return mInstance;
		}
	}

	void Awake()
	{
		if (mInstance == null) mInstance = this;
	}

	void OnDestroy()
	{
		if (mInstance == this) mInstance = null;
	}

	// Setting it loads the language and tells every UI root's objects by OnLocalize.
	public string currentLanguage
	{
		get
		{
			if (mLanguage == null) Load("English");
			return mLanguage;
		}
		set
		{
			if (mLanguage == value) return;
			Load(value);
			foreach (UIRoot root in UIRoot.list.ToArray())
				root.BroadcastMessage("OnLocalize", this, SendMessageOptions.DontRequireReceiver);
		}
	}

	void Load(string language)
	{
		mLanguage = language;
		TextAsset asset = Resources.Load(language, typeof(TextAsset)) as TextAsset;
		if (asset != null) mDictionary = new ByteReader(asset.bytes).ReadDictionary();
		else Debug.LogWarning("Localization: no language file '" + language + "'");
	}

	// The value of the key, or the key itself when the language has none.
	public string Get(string key)
	{
		if (mLanguage == null) Load("English");
		string val;
		return key != null && mDictionary.TryGetValue(key, out val) ? val : key;
	}

	public static string Localize(string key) { return instance.Get(key); }
}
