// Stand-in for the Unity engine (UnityEngine): legacy Animation, AnimationState, AnimationClip, AnimationEvent, AnimationCurve, Keyframe.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) : this(time, value, 0, 0) { }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	public class AnimationCurve
	{
		Keyframe[] k = new Keyframe[0];
		public AnimationCurve(params Keyframe[] keys) { foreach (Keyframe key in keys) AddKey(key); }
		public Keyframe[] keys { get => (Keyframe[])k.Clone(); set { k = new Keyframe[0]; foreach (Keyframe key in value) AddKey(key); } }
		public int length => k.Length;
		public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
		public int AddKey(Keyframe key)
		{
			int i = 0;
			while (i < k.Length && k[i].time < key.time) i++;
			if (i < k.Length && k[i].time == key.time) return -1;
			List<Keyframe> l = new List<Keyframe>(k);
			l.Insert(i, key); k = l.ToArray();
			return i;
		}
		// Cubic Hermite between the keys around t, held flat outside them.
		public float Evaluate(float t)
		{
			if (k.Length == 0) return 0;
			if (t <= k[0].time) return k[0].value;
			if (t >= k[k.Length - 1].time) return k[k.Length - 1].value;
			int i = 1;
			while (k[i].time < t) i++;
			Keyframe a = k[i - 1], b = k[i];
			float dt = b.time - a.time, s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * a.outTangent * dt + (3 * s2 - 2 * s3) * b.value + (s3 - s2) * b.inTangent * dt;
		}
	}

	public class AnimationEvent
	{
		public string functionName;
		public float time;
	}

	public class AnimationClip : Object
	{
		public bool legacy;
		readonly List<(string path, Type type, string property, AnimationCurve curve)> curves = new List<(string, Type, string, AnimationCurve)>();
		readonly List<AnimationEvent> events = new List<AnimationEvent>();

		// The last key of any curve, or a later event, as the events fire while the clip plays.
		public float length
		{
			get
			{
				float l = 0;
				foreach (var c in curves) if (c.curve.length > 0) l = Math.Max(l, c.curve.keys[c.curve.length - 1].time);
				foreach (AnimationEvent e in events) l = Math.Max(l, e.time);
				return l;
			}
		}

		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			curves.RemoveAll(c => c.path == relativePath && c.type == type && c.property == propertyName);
			if (curve != null) curves.Add((relativePath, type, propertyName, curve));
		}

		public void AddEvent(AnimationEvent evt) => events.Add(evt);
		internal List<AnimationEvent> Events => events;

		// Applies the Transform curves (localPosition, localScale, localRotation components) at time.
		public void SampleAnimation(GameObject go, float time)
		{
			// Curves on components other than Transform, and on any other property, are skipped in
			// this stub, unlike Unity, which samples every property the clip animates.
			var rotations = new Dictionary<Transform, Quaternion>();
			foreach (var c in curves)
			{
				Transform t = string.IsNullOrEmpty(c.path) ? go.transform : go.transform.Find(c.path);
				int dot = c.property.IndexOf('.');
				if (t == null || c.type != typeof(Transform) || dot < 0) continue;
				string prop = c.property.Substring(0, dot);
				int axis = "xyzw".IndexOf(c.property[dot + 1]);
				float v = c.curve.Evaluate(time);
				if (prop == "localPosition" && axis < 3) { Vector3 p = t.localPosition; p[axis] = v; t.localPosition = p; }
				else if (prop == "localScale" && axis < 3) { Vector3 s = t.localScale; s[axis] = v; t.localScale = s; }
				else if (prop == "localRotation" && axis >= 0)
				{
					if (!rotations.TryGetValue(t, out Quaternion q)) q = t.localRotation;
					if (axis == 0) q.x = v; else if (axis == 1) q.y = v; else if (axis == 2) q.z = v; else q.w = v;
					rotations[t] = q;
				}
			}
			foreach (var r in rotations) r.Key.localRotation = Quaternion.Normalize(r.Value);
		}
	}

	public class TrackedReference
	{
	}

	public class AnimationState : TrackedReference
	{
		public string name;
		public AnimationClip clip;
		public float time, speed = 1;
		public bool enabled;
		public float length => clip != null ? clip.length : 0;
		internal int queued;
		internal AnimationState Copy() => (AnimationState)MemberwiseClone();
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		AnimationState[] states = new AnimationState[0];
		int queueCount;

		// Instantiate's copy shares the original's states until it takes copies of its own.
		internal override void ResetClone() => states = Array.ConvertAll(states, s => s.Copy());

		AnimationState State(string name, bool create)
		{
			foreach (AnimationState s in states) if (s.name == name) return s;
			if (!create && (clip == null || clip.name != name)) return null;
			AnimationState n = new AnimationState { name = name, clip = clip };
			states = new List<AnimationState>(states) { n }.ToArray();
			return n;
		}

		public AnimationState this[string name] => State(name, false);

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = State(newName, true);
			s.clip = clip; s.time = 0;
		}

		public bool isPlaying { get { foreach (AnimationState s in states) if (s.enabled) return true; return false; } }

		public bool Play() => clip != null && Play(clip.name);
		public bool Play(string animation)
		{
			AnimationState st = this[animation];
			if (st == null) return false;
			foreach (AnimationState s in states) if (s != st) { s.enabled = false; s.queued = 0; }
			st.enabled = true; st.queued = 0;
			return true;
		}

		public AnimationState PlayQueued(string animation)
		{
			AnimationState st = this[animation];
			if (st == null) return null;
			// This stub marks and returns the state itself, unlike Unity, which queues and returns
			// a copy of the state so the same clip can also keep playing.
			if (!isPlaying) Play(animation);
			else st.queued = ++queueCount;
			return st;
		}

		public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.queued = 0; s.time = 0; } }

		// Advances the playing states, applies their curves and sends the events they pass to the
		// GameObject; a state that runs out stops and rewinds, then the next queued one starts.
		internal override void OnEngineFrame()
		{
			foreach (AnimationState s in states)
			{
				if (!s.enabled) continue;
				float prev = s.time, len = s.length;
				s.time += Time.deltaTime * s.speed;
				bool done = s.speed >= 0 ? s.time >= len : s.time <= 0;
				float t = Mathf.Clamp(s.time, 0, len);
				if (s.clip == null) { s.enabled = false; continue; }
				s.clip.SampleAnimation(gameObject, t);
				foreach (AnimationEvent e in s.clip.Events.ToArray())
					if (s.speed >= 0 ? e.time > prev && e.time <= t : e.time < prev && e.time >= t)
						gameObject.SendMessage(e.functionName);
				// This stub has no wrap mode, so every state stops and rewinds when it reaches its
				// end, unlike Unity, which loops, ping-pongs or clamps as the state's wrapMode
				// says.
				if (done) { s.enabled = false; s.time = 0; }
			}
			if (isPlaying) return;
			AnimationState next = null;
			foreach (AnimationState s in states) if (s.queued > 0 && (next == null || s.queued < next.queued)) next = s;
			if (next != null) Play(next.name);
		}
	}
}
