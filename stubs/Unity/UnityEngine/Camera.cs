// Stand-in of Unity's engine for this project: Camera (orthographic; by default 64 world units across the
// screen width, so orthographicSize = 32 * height / width; screen <-> world through its transform).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		internal static readonly List<Camera> all = new List<Camera>();
		internal override void OnAttach() { all.Add(this); }
		internal override void OnDetach() { all.Remove(this); }

		float size = -1f;
		public Rect rect = new Rect(0, 0, 1, 1);

		/// The enabled camera tagged MainCamera on an active object, else the first such camera.
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera c in all)
				{
					if (c.destroyed || !c.isActiveAndEnabled) continue;
					if (c.CompareTag("MainCamera")) return c;
					if (first == null) first = c;
				}
				return first;
			}
		}

		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
		public int pixelWidth { get { return (int)pixelRect.width; } }
		public float aspect { get { Rect r = pixelRect; return r.height > 0 ? r.width / r.height : 1f; } }
		/// Half the view's height in world units; unless set, the one that puts 64 units across the width.
		public float orthographicSize { get { return size >= 0 ? size : 32f / aspect; } set { size = value; } }

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = 2f * orthographicSize, w = h * aspect;
			return transform.position + transform.rotation * new Vector3((v.x - 0.5f) * w, (v.y - 0.5f) * h, v.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			float h = 2f * orthographicSize, w = h * aspect;
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3(l.x / w + 0.5f, l.y / h + 0.5f, l.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 s)
		{
			Rect r = pixelRect;
			return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z);
		}
		public Vector3 ViewportToScreenPoint(Vector3 v)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
	}
}
