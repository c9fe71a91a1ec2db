// Stand-in for the Unity engine (UnityEngine): AudioClip, AudioSource, AudioListener (state only, no sound output).
using System;
using System.Text;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }
		internal AudioClip(string name, float length) { this.name = name; this.length = length; }
		/// <summary>
		/// Clips that are not WAV get length 0 in this stub, unlike Unity, which knows every clip's
		/// length.
		/// </summary>
		internal AudioClip(string name, byte[] fileBytes, string extension) : this(name, extension != null && extension.TrimStart('.').ToLowerInvariant() == "wav" ? WavLength(fileBytes) : 0) { }

		// Walks the RIFF chunks: the data size over the byte rate of the "fmt " chunk.
		static float WavLength(byte[] b)
		{
			if (b == null || b.Length < 12 || Encoding.ASCII.GetString(b, 0, 4) != "RIFF" || Encoding.ASCII.GetString(b, 8, 4) != "WAVE") return 0;
			int byteRate = 0;
			for (int i = 12; i + 8 <= b.Length;)
			{
				string id = Encoding.ASCII.GetString(b, i, 4);
				int size = BitConverter.ToInt32(b, i + 4);
				if (id == "fmt " && i + 20 <= b.Length) byteRate = BitConverter.ToInt32(b, i + 16);
				else if (id == "data") return byteRate > 0 ? (float)((uint)size / (double)byteRate) : 0;
				if (size < 0) break;
				i += 8 + size + (size & 1);
			}
			return 0;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop, mute, playOnAwake = true;
		bool playing, paused, awoken;
		float startedAt, pausedAt, shotEnd;
		static float Now => Time.realtimeSinceStartup;

		/// <summary>
		/// Play time ignores pitch here, unlike Unity, where a higher pitch ends the clip sooner.
		/// </summary>
		public bool isPlaying => (playing && clip != null && (loop || Now - startedAt < clip.length)) || Now < shotEnd;

		public void Play()
		{
			awoken = true;
			startedAt = paused ? Now - pausedAt : Now;
			paused = false; playing = true;
		}
		public void Pause()
		{
			if (!playing) return;
			pausedAt = Now - startedAt; paused = true; playing = false; shotEnd = 0;
		}
		public void Stop() { playing = paused = false; shotEnd = 0; }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1)
		{
			if (clip != null) shotEnd = Math.Max(shotEnd, Now + clip.length);
		}

		internal override void OnEngineFrame()
		{
			if (!awoken) { awoken = true; if (playOnAwake && clip != null) Play(); }
			if (playing && !isPlaying) playing = false;
		}
	}

	public class AudioListener : Behaviour
	{
	}
}
