// Stand-in for NGUI (Tasharen): widgets, atlas, panel, root and anchor. A widget's size is its localScale (NGUI 2.x).
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	Color mColor = Color.white;
	public int depth;
	public Pivot pivot = Pivot.Center;

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public virtual Texture mainTexture { get { return null; } set { } }

	// Size of the drawn area in local units, before localScale.
	public virtual Vector2 relativeSize { get { return Vector2.one; } }

	// Where the pivot sits inside the drawn area: x 0 left .. 1 right, y 0 bottom .. 1 top.
	public Vector2 pivotOffset
	{
		get
		{
			int p = (int)pivot;
			return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
		}
	}

	// The four corners of the drawn area in this widget's local space.
	public Vector3[] localCorners
	{
		get
		{
			Vector2 s = relativeSize, o = pivotOffset;
			float x0 = -o.x * s.x, x1 = (1f - o.x) * s.x, y0 = -o.y * s.y, y1 = (1f - o.y) * s.y;
			return new Vector3[] { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };
		}
	}

	// Nothing is drawn, so there is no geometry to rebuild.
	public void Update() { }

	public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	public string text = "";
	// Widest a line may be, in pixels; 0 means no limit.
	public int lineWidth = 0;

	// Characters are taken as half as wide as the font size (the localScale) and lines as high.
	public override Vector2 relativeSize
	{
		get
		{
			if (string.IsNullOrEmpty(text)) return new Vector2(0f, 1f);
			string[] lines = text.Split('\n');
			int w = 0;
			foreach (string l in lines) w = Mathf.Max(w, l.Length);
			return new Vector2(w * 0.5f, lines.Length);
		}
	}
}

public class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled }
	public Type type = Type.Simple;
	float mFill = 1f;
	public float fillAmount { get { return mFill; } set { mFill = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite
{
	public UIAtlas atlas;
	public string spriteName;

	public UIAtlas.Sprite sprite { get { return atlas != null ? atlas.GetSprite(spriteName) : null; } }
	public override Texture mainTexture { get { return atlas != null ? atlas.texture : null; } set { } }

	public override void MakePixelPerfect()
	{
		UIAtlas.Sprite sp = sprite;
		if (sp != null && type != Type.Sliced && type != Type.Tiled)
			transform.localScale = new Vector3(Mathf.Round(sp.outer.width), Mathf.Round(sp.outer.height), 1f);
	}
}

public class UITexture : UIBasicSprite
{
	Texture mTex;
	Material mMat;
	public Shader shader;

	public override Texture mainTexture
	{
		get { return mTex != null ? mTex : (mMat != null ? mMat.mainTexture : null); }
		set { mTex = value; if (mMat != null) mMat.mainTexture = value; }
	}

	public Material material
	{
		get
		{
			if (mMat == null && (mTex != null || shader != null))
			{
				mMat = new Material(shader);
				mMat.mainTexture = mTex;
			}
			return mMat;
		}
		set { mMat = value; }
	}

	public override void MakePixelPerfect()
	{
		Texture t = mainTexture;
		if (t != null) transform.localScale = new Vector3(t.width, t.height, 1f);
	}
}

public class UIAtlas : MonoBehaviour
{
	[System.Serializable]
	public class Sprite
	{
		public string name;
		public Rect outer = new Rect(0f, 0f, 1f, 1f);
	}

	public Material spriteMaterial;
	public List<Sprite> spriteList = new List<Sprite>();

	public Texture texture { get { return spriteMaterial != null ? spriteMaterial.mainTexture : null; } }

	public Sprite GetSprite(string name)
	{
		if (!string.IsNullOrEmpty(name))
			foreach (Sprite s in spriteList)
				if (s.name == name) return s;
		return null;
	}
}

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public bool sortByDepth;
	// Centre x, y and size z, w of the clipped area in local units; a zero size means no clipping.
	public Vector4 clipRange;

	public bool isClipped { get { return clipRange.z > 0f && clipRange.w > 0f; } }
}

public class UIRoot : MonoBehaviour
{
	static List<UIRoot> mList = new List<UIRoot>();
	public static List<UIRoot> list { get { mList.RemoveAll(r => r == null); return mList; } }

	public int manualHeight = 800;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	public int activeHeight
	{
		get { return Mathf.Clamp(Screen.height, minimumHeight, maximumHeight); }
	}

	void OnEnable() { mList.Add(this); }
	void OnDisable() { mList.Remove(this); }

	// activeHeight units fill the height of an orthographic camera of size 1.
	void Update()
	{
		float s = 2f / activeHeight;
		transform.localScale = new Vector3(s, s, s);
	}
}

public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	public Camera uiCamera;
	public UIPanel panelContainer;
	public Side side = Side.Center;
	public Vector2 relativeOffset = Vector2.zero;

	void Start()
	{
		if (uiCamera == null) uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
	}

	// Puts the object on the chosen side of its container: a clipped panel, or the camera's view.
	// A panel without clipping has no area, so the object stays where it is.
	void Update()
	{
		Vector3 a, b;
		if (panelContainer != null)
		{
			if (!panelContainer.isClipped) return;
			Vector4 r = panelContainer.clipRange;
			a = panelContainer.transform.TransformPoint(new Vector3(r.x - r.z * 0.5f, r.y - r.w * 0.5f, 0f));
			b = panelContainer.transform.TransformPoint(new Vector3(r.x + r.z * 0.5f, r.y + r.w * 0.5f, 0f));
		}
		else if (uiCamera != null)
		{
			a = uiCamera.ViewportToWorldPoint(Vector3.zero);
			b = uiCamera.ViewportToWorldPoint(Vector3.one);
		}
		else return;

		int s = (int)side;
		float fx = (s == 0 || s == 1 || s == 2) ? 0f : (s == 4 || s == 5 || s == 6) ? 1f : 0.5f;
		float fy = (s == 0 || s == 6 || s == 7) ? 0f : (s == 2 || s == 3 || s == 4) ? 1f : 0.5f;
		Vector3 p = transform.position;
		p.x = a.x + (b.x - a.x) * (fx + relativeOffset.x);
		p.y = a.y + (b.y - a.y) * (fy + relativeOffset.y);
		transform.position = p;
	}
}
