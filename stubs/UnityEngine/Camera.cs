// Stand-in for the Unity engine (UnityEngine): Camera (orthographic and perspective screen/world math) and Ray.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		float? fixedAspect;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		/// <summary>
		/// Here cullingMask, clearFlags and depth are only stored, since nothing is rendered. In
		/// Unity they choose the layers drawn, how the view is cleared and the order in which
		/// cameras draw.
		/// </summary>
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public Rect pixelRect
		{
			get => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
			set => rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height);
		}
		public float aspect
		{
			get { var p = pixelRect; return fixedAspect ?? (p.height > 0 ? p.width / p.height : 1f); }
			set => fixedAspect = value;
		}

		public static Camera main => allCameras.FirstOrDefault(c => c.CompareTag("MainCamera"));
		public static Camera[] allCameras => Engine.others.OfType<Camera>().Where(c => !c.destroyed && c.isActiveAndEnabled).ToArray();

		// Camera space: x right, y up, z forward (view depth); scale of the camera object is ignored.
		Matrix4x4 ToWorld => Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one);
		Vector2 Half(float z)
		{
			float h = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * Math.PI / 360.0);
			return new Vector2(h * aspect, h);
		}
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			var c = ToWorld.inverse.MultiplyPoint3x4(position);
			var h = Half(c.z);
			return new Vector3(c.x / h.x * 0.5f + 0.5f, c.y / h.y * 0.5f + 0.5f, c.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			var h = Half(position.z);
			return ToWorld.MultiplyPoint3x4(new Vector3((position.x - 0.5f) * 2f * h.x, (position.y - 0.5f) * 2f * h.y, position.z));
		}
		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			var p = pixelRect;
			return new Vector3((position.x - p.x) / p.width, (position.y - p.y) / p.height, position.z);
		}
		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			var p = pixelRect;
			return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));
		public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));
		public Ray ScreenPointToRay(Vector3 position)
		{
			var v = ScreenToViewportPoint(position);
			v.z = nearClipPlane;
			var o = ViewportToWorldPoint(v);
			return new Ray(o, orthographic ? transform.rotation * Vector3.forward : o - transform.position);
		}
	}

	public struct Ray
	{
		Vector3 dir;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
		public Vector3 origin { get; set; }
		public Vector3 direction { get => dir; set => dir = value.normalized; }
		public Vector3 GetPoint(float distance) => origin + dir * distance;
	}
}
