// Stand-in for the Unity engine (UnityEngine): WWW (file:// URLs are read at once; any other address fails, as with no network).
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		readonly byte[] data;

		public WWW(string url)
		{
			this.url = url;
			if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				var path = Uri.UnescapeDataString(url.Substring(7));
				if (path.StartsWith("/") && path.Length > 2 && path[2] == ':') path = path.Substring(1);
				try { data = File.ReadAllBytes(path); }
				catch (Exception) { error = "Couldn't open file " + path; }
			}
			else error = "Cannot connect to destination host";
		}

		// Nothing is cached here, so this downloads as the constructor does.
		public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);

		public string url { get; }
		public string error { get; }
		public bool isDone => true;
		public float progress => 1f;
		public ThreadPriority threadPriority { get; set; } = ThreadPriority.Normal;
		public byte[] bytes => data ?? new byte[0];
		public string text => data == null ? "" : new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF');
		public Texture2D texture => new Texture2D(Path.GetFileNameWithoutExtension(url ?? ""), bytes);
		public AssetBundle assetBundle => null;
		public void Dispose() { }
	}
}
