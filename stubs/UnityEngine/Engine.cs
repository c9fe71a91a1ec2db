// Stand-in for the Unity engine (UnityEngine): the runtime core (scene registry, messages by reflection, frame loop, trigger contacts, cloning).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal sealed class Invocation
		{
			public MonoBehaviour b;
			public string method;
			public double due;
			public float rate;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Component> others = new List<Component>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Object> toDestroy = new List<Object>();
		internal static bool buildingAsset;
		internal static int buildLevel = -1, defer;
		static GameObject hover, pressed;

		internal static void Clear()
		{
			foreach (var g in objects) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
			objects.Clear(); behaviours.Clear(); others.Clear(); coroutines.Clear(); invokes.Clear(); toDestroy.Clear();
			buildingAsset = false;
			buildLevel = -1;
			defer = 0;
			hover = pressed = null;
			touching.Clear();
		}

		internal static IEnumerable<GameObject> Roots() => objects.Where(g => !g.destroyed && g.transform.parentT == null).ToArray();

		// Messages, looked up by name on the class chain, any access level, static ones too (pages send to Main's static entries).
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		static readonly Dictionary<(Type, string), MethodInfo> methods0 = new Dictionary<(Type, string), MethodInfo>();
		static readonly Dictionary<Type, bool> mouseTypes = new Dictionary<Type, bool>();
		static readonly string[] mouseMessages = { "OnMouseDown", "OnMouseDrag", "OnMouseUp", "OnMouseUpAsButton", "OnMouseEnter", "OnMouseOver", "OnMouseExit" };

		static MethodInfo[] Methods(Type t, string name)
		{
			if (methods.TryGetValue((t, name), out var m)) return m;
			var l = new List<MethodInfo>();
			for (var x = t; x != null && x != typeof(MonoBehaviour) && x != typeof(object); x = x.BaseType)
				l.AddRange(x.GetMethods(Declared | BindingFlags.Static).Where(i => i.Name == name && !i.IsGenericMethodDefinition));
			return methods[(t, name)] = l.ToArray();
		}
		internal static MethodInfo Method0(Type t, string name)
		{
			if (!methods0.TryGetValue((t, name), out var m))
				methods0[(t, name)] = m = Methods(t, name).FirstOrDefault(i => i.GetParameters().Length == 0);
			return m;
		}
		internal static void Message(MonoBehaviour b, string name)
		{
			var m = Method0(b.GetType(), name);
			if (m != null) Call(b, m, null);
		}
		internal static void Call(object target, MethodInfo m, object[] args)
		{
			try
			{
				if (m.Invoke(target, args) is IEnumerator e && target is MonoBehaviour b) b.StartCoroutine(e);
			}
			catch (TargetInvocationException ex) { Fail(ex.InnerException ?? ex); }
			catch (Exception ex) when (ex is ArgumentException || ex is TargetParameterCountException) { Fail(ex); }
		}
		internal static void Fail(Exception ex)
		{
			Debug.LogException(ex);
		}
		internal static bool Send(GameObject go, string name, object arg)
		{
			if (go == null || !go.activeInHierarchy) return false;
			bool any = false;
			foreach (var c in go.comps.ToArray())
			{
				if (!(c is MonoBehaviour b) || b.destroyed) continue;
				MethodInfo m = null;
				foreach (var i in Methods(c.GetType(), name))
				{
					var p = i.GetParameters();
					if (p.Length == 1 && (arg == null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsInstanceOfType(arg))) { m = i; break; }
					if (p.Length == 0 && m == null) m = i;
				}
				if (m == null) continue;
				any = true;
				Call(b, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
			}
			return any;
		}

		// Lifecycle: Awake when the object is first active, OnEnable/OnDisable as active-and-enabled changes.
		internal static void Refresh(GameObject go)
		{
			if (defer > 0 || go == null || go.asset || go.destroyed) return;
			foreach (var c in go.comps.ToArray()) if (c is MonoBehaviour b) RefreshOne(b);
			foreach (var t in go.transform.children.ToArray()) Refresh(t.gameObject);
		}
		internal static void RefreshOne(MonoBehaviour b)
		{
			if (defer > 0 || b.destroyed || b.go.asset) return;
			bool act = b.go.activeInHierarchy;
			if (act && !b.awoken)
			{
				b.awoken = true;
				Message(b, "Awake");
				act = !b.destroyed && b.go.activeInHierarchy;
			}
			bool on = act && b.on && b.awoken;
			if (on != b.isOn)
			{
				b.isOn = on;
				Message(b, on ? "OnEnable" : "OnDisable");
			}
			if (!act) b.StopAllCoroutines();
		}
		internal static void EndDefer(GameObject root)
		{
			if (--defer > 0) return;
			if (root != null) Refresh(root);
			else foreach (var r in Roots()) Refresh(r);
		}

		internal static void DestroyNow(Object o)
		{
			if (ReferenceEquals(o, null) || o.destroyed) return;
			if (o is GameObject go)
			{
				Teardown(go);
				go.transform.parentT?.children.Remove(go.transform);
			}
			else if (o is Transform) Debug.LogError("Can't destroy Transform component of '" + o.name + "'.");
			else if (o is Component c)
			{
				if (c is MonoBehaviour b) Kill(b);
				c.go?.comps.Remove(c);
				c.destroyed = true;
			}
			else o.destroyed = true;
		}
		static void Teardown(GameObject go)
		{
			foreach (var c in go.comps.ToArray()) if (c is MonoBehaviour b) Kill(b);
			foreach (var t in go.transform.children.ToArray()) Teardown(t.gameObject);
			go.destroyed = true;
			foreach (var c in go.comps) c.destroyed = true;
		}
		static void Kill(MonoBehaviour b)
		{
			if (b.destroyed) return;
			if (b.isOn) { b.isOn = false; Message(b, "OnDisable"); }
			if (b.awoken) Message(b, "OnDestroy");
			b.StopAllCoroutines();
			b.destroyed = true;
			invokes.RemoveAll(i => ReferenceEquals(i.b, b));
		}
		internal static void FlushDestroys()
		{
			while (toDestroy.Count > 0)
			{
				var l = toDestroy.ToArray();
				toDestroy.Clear();
				foreach (var o in l) DestroyNow(o);
			}
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(c => c.destroyed);
			others.RemoveAll(c => c.destroyed);
		}

		// Instantiate: a deep copy of the tree, references into it pointed at the copies.
		internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if (!(original is GameObject) && !(original is Component))
			{
				var o = original.CloneShell();
				o.name = original.name + "(Clone)";
				Remap(o, map);
				return o;
			}
			var src = original as GameObject ?? ((Component)original).go;
			GameObject copy = null;
			defer++;
			try
			{
				copy = CopyTree(src, null, map);
				copy.name = src.name + "(Clone)";
				copy.transform.localPosition = pos ?? src.transform.position;
				copy.transform.localRotation = rot ?? src.transform.rotation;
				foreach (var k in map.Values.ToArray()) if (k is Component c && !(c is Transform)) Remap(c, map);
			}
			finally { EndDefer(copy); }
			return (Object)map[original];
		}
		static GameObject CopyTree(GameObject s, Transform parent, Dictionary<object, object> map)
		{
			var g = new GameObject(s.name) { layer = s.layer, tag = s.tag };
			g.self = s.self;
			map[s] = g;
			map[s.transform] = g.transform;
			g.transform.CopyLocal(s.transform);
			if (parent != null) g.transform.SetParent(parent, false);
			foreach (var c in s.comps)
			{
				if (c is Transform) continue;
				var k = (Component)c.CloneShell();
				g.Attach(k);
				map[c] = k;
			}
			foreach (var t in s.transform.children) CopyTree(t.gameObject, g.transform, map);
			return g;
		}
		static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
		static void Remap(object k, Dictionary<object, object> map)
		{
			var t = k.GetType();
			if (!fields.TryGetValue(t, out var fs))
			{
				var l = new List<FieldInfo>();
				for (var x = t; x != typeof(object) && x != typeof(Object) && x != typeof(Component) && x != typeof(Behaviour) && x != typeof(MonoBehaviour); x = x.BaseType)
					l.AddRange(x.GetFields(Declared));
				fields[t] = fs = l.ToArray();
			}
			foreach (var f in fs)
			{
				var v = f.GetValue(k);
				if (v is Delegate) f.SetValue(k, null);
				else if (v is Object || v is IList || v is IDictionary || Serial(v)) f.SetValue(k, Copy(v, map));
			}
		}
		// The game's own [Serializable] classes are copied by value, as Unity serialises them.
		static bool Serial(object v) => v != null && v.GetType().IsSerializable && v.GetType().Assembly != typeof(object).Assembly && !(v is Object) && !(v is Delegate);
		static object Copy(object v, Dictionary<object, object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out var n) ? n : o;
			if (v is Array a)
			{
				var r = (Array)a.Clone();
				if (r.Rank == 1) for (int i = 0; i < r.Length; i++) if (r.GetValue(i) is Object || Serial(r.GetValue(i))) r.SetValue(Copy(r.GetValue(i), map), i);
				return r;
			}
			if (Serial(v) && !v.GetType().IsValueType)
			{
				var c = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
				Remap(c, map);
				return c;
			}
			try
			{
				if (v is IList l)
				{
					var r = (IList)Activator.CreateInstance(v.GetType());
					foreach (var e in l) r.Add(Copy(e, map));
					return r;
				}
				if (v is IDictionary d)
				{
					var r = (IDictionary)Activator.CreateInstance(v.GetType());
					foreach (DictionaryEntry e in d) r[Copy(e.Key, map)] = Copy(e.Value, map);
					return r;
				}
			}
			catch (MissingMethodException) { }
			return v;
		}

		// The frame.
		internal static void Frame()
		{
			Time.Advance();
			Input.BeginFrame();
			StartPhase();
			// FixedUpdate runs exactly once per frame here, whereas Unity runs it zero or more
			// times per frame on its own fixed timestep.
			Phase("FixedUpdate");
			Triggers();
			MouseEvents();
			Phase("Update");
			foreach (var i in invokes.ToArray())
			{
				if (i.b.destroyed) { invokes.Remove(i); continue; }
				if (Time.now < i.due - 1e-6 || !i.b.go.activeInHierarchy) continue;
				if (i.rate > 0) i.due += i.rate;
				else invokes.Remove(i);
				var m = Method0(i.b.GetType(), i.method);
				if (m != null) Call(i.b, m, null);
				else Debug.LogError("Trying to Invoke method: " + i.b.GetType().Name + "." + i.method + " couldn't be called.");
			}
			foreach (var c in coroutines.ToArray())
			{
				if (!c.done && c.owner.destroyed) c.done = true;
				if (!c.done && Ready(c)) Step(c);
			}
			coroutines.RemoveAll(c => c.done);
			Phase("LateUpdate");
			foreach (var c in others.ToArray())
				if (!c.destroyed && c.go.activeInHierarchy && (!(c is Behaviour b) || b.on))
					try { c.OnEngineFrame(); } catch (Exception ex) { Fail(ex); }
			FlushDestroys();
			Application.EndOfFrame();
			Input.EndFrame();
		}
		static void StartPhase()
		{
			for (bool any = true; any;)
			{
				any = false;
				foreach (var b in behaviours.ToArray())
					if (b.isOn && !b.started && !b.destroyed)
					{
						b.started = any = true;
						Message(b, "Start");
					}
			}
		}
		static void Phase(string name)
		{
			foreach (var b in behaviours.ToArray())
				if (b.isOn && b.started && !b.destroyed) Message(b, name);
		}

		// Trigger contacts: a collider with a rigidbody (on it or above) whose bounds meet another, one of them a trigger, sends both OnTriggerEnter once.
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		/// <summary>
		/// Only OnTriggerEnter is ever sent, never OnTriggerStay or OnTriggerExit as in Unity, and
		/// overlap is judged by the colliders' bounds boxes rather than their actual shapes; no
		/// collision messages are sent at all.
		/// </summary>
		static void Triggers()
		{
			var all = others.OfType<Collider>().Where(c => !c.destroyed && c.enabled && c.go.activeInHierarchy).ToArray();
			var now = new HashSet<(Collider, Collider)>();
			foreach (var a in all.Where(c => c.GetComponentInParent<Rigidbody>() != null))
				foreach (var b in all)
				{
					if (b == a || !a.isTrigger && !b.isTrigger || !a.bounds.Intersects(b.bounds)) continue;
					var k = a.GetHashCode() < b.GetHashCode() ? (a, b) : (b, a);
					if (now.Add(k) && !touching.Contains(k)) { Send(a.go, "OnTriggerEnter", b); Send(b.go, "OnTriggerEnter", a); }
				}
			touching = now;
		}

		static void MouseEvents()
		{
			bool wanted = false;
			foreach (var b in behaviours)
			{
				if (!b.isOn) continue;
				var t = b.GetType();
				if (!mouseTypes.TryGetValue(t, out var w)) mouseTypes[t] = w = mouseMessages.Any(n => Method0(t, n) != null);
				if (wanted = w) break;
			}
			if (!wanted) { hover = pressed = null; return; }
			GameObject hit = null;
			foreach (var cam in Camera.allCameras.OrderByDescending(c => c.depth))
			{
				if (!cam.pixelRect.Contains(Input.mousePosition)) continue;
				var h = Physics.RaycastAll(cam.ScreenPointToRay(Input.mousePosition), cam.farClipPlane, cam.cullingMask & ~4);
				if (h.Length > 0) { hit = h[0].collider.go; break; }
			}
			if (!ReferenceEquals(hover, hit))
			{
				if (hover) Send(hover, "OnMouseExit", null);
				if (hit) Send(hit, "OnMouseEnter", null);
				hover = hit;
			}
			if (hit) Send(hit, "OnMouseOver", null);
			if (hit && Input.GetMouseButtonDown(0)) { pressed = hit; Send(hit, "OnMouseDown", null); }
			if (pressed && Input.GetMouseButton(0)) Send(pressed, "OnMouseDrag", null);
			if (pressed && Input.GetMouseButtonUp(0))
			{
				Send(pressed, "OnMouseUp", null);
				if (ReferenceEquals(pressed, hit)) Send(hit, "OnMouseUpAsButton", null);
				pressed = null;
			}
		}

		// Coroutines: run each enumerator (and the enumerators it yields) up to its next wait.
		internal static void Step(Coroutine c)
		{
			while (!c.done)
			{
				if (c.stack.Count == 0) { c.done = true; break; }
				var e = c.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Fail(ex); c.done = true; break; }
				if (!more) { c.stack.Pop(); continue; }
				var y = e.Current;
				if (y is IEnumerator sub) { c.stack.Push(sub); continue; }
				c.wait = y;
				c.frame = Time.frameCount;
				if (y is WaitForSeconds w) c.until = Time.now + w.seconds;
				return;
			}
			c.owner.routines.Remove(c);
		}
		static bool Ready(Coroutine c)
		{
			if (c.wait is Coroutine k) return k.done;
			if (Time.frameCount <= c.frame) return false;
			switch (c.wait)
			{
				case WaitForSeconds _: return Time.now >= c.until - 1e-6;
				case WWW w: return w.isDone;
				case AsyncOperation a: return a.isDone;
				default: return true;
			}
		}
	}
}
