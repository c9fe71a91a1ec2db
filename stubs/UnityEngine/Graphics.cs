// Stand-in for the Unity engine (UnityEngine): materials, shaders, textures, movies, meshes, renderers, lights, GUIText (state only, nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
		Shader() { }
		/// <summary>
		/// Any name yields a shader here, created and cached on first request, whereas Unity
		/// returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			if (!found.TryGetValue(name, out Shader s)) found[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		public Shader shader;
		Dictionary<string, object> props = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; props = new Dictionary<string, object>(source.props); name = source.name; }
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		/// <summary>
		/// This is true for any property ever set and always for _MainTex and _Color, whereas in
		/// Unity the answer depends on the material's shader.
		/// </summary>
		public bool HasProperty(string name) => props.ContainsKey(name) || name == "_MainTex" || name == "_Color";
		T Get<T>(string name, T dflt) => props.TryGetValue(name, out object v) && v is T t ? t : dflt;
		void Set(string name, object value) => props[name] = value;
		public Color GetColor(string name) => Get(name, name == "_Color" ? Color.white : new Color(0, 0, 0, 0));
		public void SetColor(string name, Color value) => Set(name, value);
		public void SetFloat(string name, float value) => Set(name, value);
		public Texture GetTexture(string name) => Get<Texture>(name, null);
		public void SetTexture(string name, Texture value) => Set(name, value);
	}

	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public class Texture2D : Texture
	{
		public TextureFormat format { get; private set; } = TextureFormat.ARGB32;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { this.format = format; }
		internal Texture2D(string name, byte[] pngBytes) { this.name = name; LoadImage(pngBytes); }

		// Takes the size from a PNG or JPEG header; the pixels stay blank.
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24) return false;
			if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				width = BE(data, 16) << 16 | BE(data, 18); height = BE(data, 20) << 16 | BE(data, 22);
				return true;
			}
			if (data[0] != 0xFF || data[1] != 0xD8) return false;
			for (int i = 2; i + 9 < data.Length && data[i] == 0xFF;)
			{
				int m = data[i + 1];
				if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC) { height = BE(data, i + 5); width = BE(data, i + 7); return true; }
				i += 2 + BE(data, i + 2);
			}
			return false;
		}
		static int BE(byte[] b, int i) => b[i] << 8 | b[i + 1];

		/// <summary>
		/// This always gives white, whereas Unity samples the texture's pixels.
		/// </summary>
		public Color GetPixelBilinear(float u, float v) => Color.white;
	}

	public class RenderTexture : Texture
	{
	}

	public class MovieTexture : Texture
	{
		public float duration { get; private set; }
		public AudioClip audioClip { get; private set; }
		public bool loop;
		bool playing, paused;
		float startedAt, pausedAt;
		static float Now => Time.realtimeSinceStartup;
		internal MovieTexture(string name, float duration) { this.name = name; this.duration = duration; audioClip = new AudioClip(name, duration); }
		public bool isPlaying => playing && (loop || Now - startedAt < duration);
		public void Play() { startedAt = paused ? Now - pausedAt : Now; paused = false; playing = true; }
		public void Pause() { if (playing) { pausedAt = Now - startedAt; paused = true; playing = false; } }
		public void Stop() { playing = paused = false; }
	}

	public class Mesh : Object
	{
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		Material shared;
		bool own;
		public Material sharedMaterial { get => shared; set { shared = value; own = false; } }
		// The first read gives this renderer its own copy of the shared material, as in Unity.
		public Material material
		{
			get
			{
				if (!own && shared != null) shared = new Material(shared) { name = shared.name + " (Instance)" };
				own = true;
				return shared;
			}
			set { shared = value; own = true; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
	}

	public static class Graphics
	{
		/// <summary>
		/// This does nothing here, whereas Unity copies the source into the destination through the
		/// material.
		/// </summary>
		public static void Blit(RenderTexture source, RenderTexture dest, Material mat) { }
	}

	public class GUIElement : Behaviour
	{
	}

	public class GUIText : GUIElement
	{
		public string text;
	}
}
