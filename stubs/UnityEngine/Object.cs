// Stand-in for the Unity engine (UnityEngine): Object (identity, Unity's null semantics, Destroy, Instantiate, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		static int nextId;
		internal int id = ++nextId;
		internal bool destroyed, dying;
		string objName = "";

		public virtual string name { get => objName; set => objName = value; }
		public override string ToString() => name + " (" + GetType().FullName + ")";
		public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;
		public override int GetHashCode() => id;

		static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Dead(o);

		internal Object CloneShell()
		{
			var o = (Object)MemberwiseClone();
			o.id = ++nextId;
			o.destroyed = o.dying = false;
			o.ResetClone();
			return o;
		}
		internal virtual void ResetClone() { }

		public static void Destroy(Object obj)
		{
			if (Dead(obj) || obj.dying) return;
			obj.dying = true;
			Engine.toDestroy.Add(obj);
		}
		public static void DestroyObject(Object obj) => Destroy(obj);

		public static void DontDestroyOnLoad(Object target)
		{
			// Any GameObject gets the keep flag here, whether it is a child or a root, and so does
			// a component's GameObject. Unity applies DontDestroyOnLoad only to root GameObjects.
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.keep = true;
		}

		public static Object Instantiate(Object original) => Engine.Clone(original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, position, rotation);
		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, position, rotation);

		public static Object[] FindObjectsOfType(Type type)
		{
			var l = new List<Object>();
			foreach (var go in Engine.objects)
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) l.Add(go);
				foreach (var c in go.comps) if (type.IsInstanceOfType(c)) l.Add(c);
			}
			var a = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), l.Count);
			for (int i = 0; i < l.Count; i++) a.SetValue(l[i], i);
			return (Object[])a;
		}
		public static Object FindObjectOfType(Type type)
		{
			var a = FindObjectsOfType(type);
			return a.Length > 0 ? a[0] : null;
		}
	}
}
