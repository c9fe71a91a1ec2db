// Stand-in for the Unity engine (UnityEngine): Physics raycasts against box and sphere colliders, Collider, BoxCollider, SphereCollider, Rigidbody, RaycastHit.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Physics
	{
		const int DefaultRaycastLayers = ~4;

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = new List<RaycastHit>();
			foreach (var c in Engine.others.OfType<Collider>().ToArray())
				if (!c.destroyed && c.enabled && c.go.activeInHierarchy && (layerMask & (1 << c.go.layer)) != 0 && c.Hit(ray, out var h) && h.distance <= maxDistance)
					hits.Add(h);
			// Hits come back sorted nearest first here, while Unity's RaycastAll gives them in no
			// guaranteed order.
			return hits.OrderBy(h => h.distance).ToArray();
		}
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
			RaycastAll(new Ray(origin, direction), maxDistance, layerMask);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			var all = RaycastAll(ray, maxDistance, layerMask);
			hitInfo = all.FirstOrDefault();
			return all.Length > 0;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
			Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		/// <summary>
		/// This is always the collider's own transform. In Unity, a hit on a collider attached to a
		/// Rigidbody reports the Rigidbody's transform instead.
		/// </summary>
		public Transform transform => collider?.transform;
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
		internal virtual bool Hit(Ray ray, out RaycastHit hit) { hit = default; return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(transform.lossyScale, size));

		internal override bool Hit(Ray ray, out RaycastHit hit)
		{
			hit = default;
			var m = transform.worldToLocalMatrix;
			Vector3 o = m.MultiplyPoint3x4(ray.origin), d = m.MultiplyVector(ray.direction);
			Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
			float t0 = 0f, t1 = float.PositiveInfinity;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < min[i] || o[i] > max[i]) return false;
					continue;
				}
				float a = (min[i] - o[i]) / d[i], b = (max[i] - o[i]) / d[i];
				if (a > b) (a, b) = (b, a);
				if (a > t0) { t0 = a; axis = i; }
				t1 = Math.Min(t1, b);
				if (t0 > t1) return false;
			}
			if (axis < 0) return false;
			var n = Vector3.zero;
			n[axis] = d[axis] > 0 ? -1f : 1f;
			hit = new RaycastHit { collider = this, distance = t0, point = ray.GetPoint(t0), normal = transform.rotation * n };
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		/// <summary>
		/// The bounds have zero size here, unlike Unity, where they span the scaled radius around
		/// the center.
		/// </summary>
		public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.zero);

		internal override bool Hit(Ray ray, out RaycastHit hit)
		{
			hit = default;
			var s = transform.lossyScale;
			Vector3 c = transform.TransformPoint(center), oc = ray.origin - c;
			float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			float b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r, disc = b * b - q;
			if (disc < 0 || q <= 0) return false;
			float t = -b - (float)Math.Sqrt(disc);
			if (t < 0) return false;
			var p = ray.GetPoint(t);
			hit = new RaycastHit { collider = this, distance = t, point = p, normal = (p - c).normalized };
			return true;
		}
	}

	public class Rigidbody : Component
	{
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
	}
}
