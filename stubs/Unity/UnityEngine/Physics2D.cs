// Stand-in of Unity's engine for this project: 2D colliders and queries (circles and rotated boxes, scaled by the
// transform), and trigger detection: OnTriggerEnter2D(Collider2D) to both objects when two colliders start to overlap.
// Every layer meets every other unless IgnoreLayerCollision says otherwise (the project settings' matrix);
// queries see enabled colliders on active objects, whatever the matrix.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		static int nextContactId = 1;
		/// Names the collider in the contact list; renewed when it leaves the simulation, so that its contacts start anew.
		internal int contactId = nextContactId++;
		internal void RestartContacts() { contactId = nextContactId++; }
		internal override void ResetCopiedState() { base.ResetCopiedState(); RestartContacts(); }

		internal override void OnAttach() { Physics2D.all.Add(this); }
		internal override void OnDetach() { Physics2D.all.Remove(this); }

		internal bool Live { get { return !destroyed && enabled && go != null && go.activeInHierarchy; } }
		internal virtual Physics2D.Shape Shape() { return new Physics2D.Shape { c = transform.position }; }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal override Physics2D.Shape Shape()
		{
			Vector3 sc = transform.lossyScale;
			return new Physics2D.Shape { c = transform.position, r = radius * Math.Max(Math.Abs(sc.x), Math.Abs(sc.y)) };
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		internal override Physics2D.Shape Shape()
		{
			Vector3 sc = transform.lossyScale, right = transform.right;
			var ax = ((Vector2)right).normalized;
			if (ax.sqrMagnitude == 0) ax = Vector2.right;
			return new Physics2D.Shape
			{
				box = true, c = transform.position, ax = ax, ay = new Vector2(-ax.y, ax.x),
				hx = size.x * 0.5f * Math.Abs(sc.x), hy = size.y * 0.5f * Math.Abs(sc.y),
			};
		}
	}

	/// Unity's 3D collider, here only what NGUI buttons use: on/off.
	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider { }

	public struct RaycastHit2D
	{
		public Vector2 point, normal, centroid;
		public float distance, fraction;
		public Collider2D collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics2D
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		internal static readonly List<Collider2D> all = new List<Collider2D>();

		/// A collider in world space: a circle (c, r) or a box (c, unit axes ax/ay, half sizes hx/hy).
		internal struct Shape
		{
			public bool box;
			public Vector2 c, ax, ay;
			public float r, hx, hy;
			public float ExtentX { get { return box ? hx * Math.Abs(ax.x) + hy * Math.Abs(ay.x) : r; } }
			public float ExtentY { get { return box ? hx * Math.Abs(ax.y) + hy * Math.Abs(ay.y) : r; } }

			public Vector2 Closest(Vector2 p)
			{
				Vector2 d = p - c;
				if (!box) { float m = d.magnitude; return m <= r ? p : c + d * (r / m); }
				float lx = Mathf.Clamp(Vector2.Dot(d, ax), -hx, hx), ly = Mathf.Clamp(Vector2.Dot(d, ay), -hy, hy);
				return c + ax * lx + ay * ly;
			}
			public bool Touches(Vector2 p, float radius) { return (Closest(p) - p).sqrMagnitude <= radius * radius; }
			public bool Overlaps(Shape o)
			{
				if (!box) return o.Touches(c, r);
				if (!o.box) return Touches(o.c, o.r);
				Vector2 d = o.c - c;
				foreach (Vector2 l in new[] { ax, ay, o.ax, o.ay })
				{
					float ra = hx * Math.Abs(Vector2.Dot(ax, l)) + hy * Math.Abs(Vector2.Dot(ay, l));
					float rb = o.hx * Math.Abs(Vector2.Dot(o.ax, l)) + o.hy * Math.Abs(Vector2.Dot(o.ay, l));
					if (Math.Abs(Vector2.Dot(d, l)) > ra + rb) return false;
				}
				return true;
			}
		}

		static bool InMask(Collider2D c, int mask) { return (mask & (1 << c.gameObject.layer)) != 0; }

		// ---- overlap queries ----
		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
		{
			foreach (Collider2D c in all)
				if (c.Live && InMask(c, layerMask) && c.Shape().Touches(point, radius)) return c;
			return null;
		}
		public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = DefaultRaycastLayers)
		{
			int n = 0;
			foreach (Collider2D c in all)
			{
				if (n >= results.Length) break;
				if (c.Live && InMask(c, layerMask) && c.Shape().Touches(point, radius)) results[n++] = c;
			}
			return n;
		}

		// ---- casts ----
		public static int CircleCastNonAlloc(Vector2 origin, float radius, Vector2 direction, RaycastHit2D[] results,
			float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit2D> hits = Cast(origin, radius, direction, distance, layerMask);
			int n = Math.Min(hits.Count, results.Length);
			for (int i = 0; i < n; i++) results[i] = hits[i];
			return n;
		}

		/// Every collider a circle meets moving from origin along direction for distance, nearest first.
		static List<RaycastHit2D> Cast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
		{
			var hits = new List<RaycastHit2D>();
			Vector2 u = direction.normalized;
			foreach (Collider2D c in all)
			{
				if (!c.Live || !InMask(c, layerMask)) continue;
				Shape s = c.Shape();
				float t = s.Touches(origin, radius) ? 0f : s.box ? CastBox(origin, u, radius, s) : CastCircle(origin - s.c, u, s.r + radius);
				if (float.IsNaN(t) || t > distance) continue;
				Vector2 centroid = origin + u * t, point = s.Closest(centroid), normal = (centroid - point).normalized;
				if (normal.sqrMagnitude == 0) normal = -u;
				hits.Add(new RaycastHit2D
				{
					collider = c, centroid = centroid, point = point, normal = normal, distance = t,
					fraction = float.IsInfinity(distance) || distance <= 0 ? 0 : t / distance,
				});
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}

		/// First t >= 0 where |m + u t| = R (m: start relative to the circle's centre), NaN if never.
		static float CastCircle(Vector2 m, Vector2 u, float R)
		{
			float b = Vector2.Dot(m, u), cc = Vector2.Dot(m, m) - R * R;
			if (cc <= 0) return 0f;
			float disc = b * b - cc;
			if (disc < 0 || b > 0) return float.NaN;
			return -b - (float)Math.Sqrt(disc);
		}

		/// The box grown by the radius (two slabs and four corner circles), in the box's own frame.
		static float CastBox(Vector2 origin, Vector2 u, float R, Shape s)
		{
			Vector2 d = origin - s.c;
			var o = new Vector2(Vector2.Dot(d, s.ax), Vector2.Dot(d, s.ay));
			var v = new Vector2(Vector2.Dot(u, s.ax), Vector2.Dot(u, s.ay));
			float best = Min(CastAabb(o, v, s.hx + R, s.hy), CastAabb(o, v, s.hx, s.hy + R));
			for (int sx = -1; sx <= 1; sx += 2)
				for (int sy = -1; sy <= 1; sy += 2)
					best = Min(best, CastCircle(o - new Vector2(sx * s.hx, sy * s.hy), v, R));
			return best;
		}
		static float Min(float a, float b) { return float.IsNaN(a) ? b : float.IsNaN(b) ? a : Math.Min(a, b); }

		static float CastAabb(Vector2 o, Vector2 v, float hx, float hy)
		{
			float tmin = 0f, tmax = float.PositiveInfinity;
			if (!Slab(o.x, v.x, hx, ref tmin, ref tmax) || !Slab(o.y, v.y, hy, ref tmin, ref tmax)) return float.NaN;
			return tmin;
		}
		static bool Slab(float o, float v, float h, ref float tmin, ref float tmax)
		{
			if (Math.Abs(v) < 1e-8f) return o >= -h && o <= h;
			float t1 = (-h - o) / v, t2 = (h - o) / v;
			if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
			tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
			return tmin <= tmax;
		}

		// ---- triggers (run by the player loop after OnGUI) ----
		static HashSet<long> contacts = new HashSet<long>();

		internal static void ResetState() { all.Clear(); contacts.Clear(); }

		internal static void DetectTriggers()
		{
			var live = new List<(Collider2D col, Shape s, float minX)>();
			foreach (Collider2D c in all)
				if (c.Live) { Shape s = c.Shape(); live.Add((c, s, s.c.x - s.ExtentX)); }
			live.Sort((a, b) => a.minX.CompareTo(b.minX));

			var now = new HashSet<long>();
			var entered = new List<(Collider2D, Collider2D)>();
			for (int i = 0; i < live.Count; i++)
			{
				Shape a = live[i].s;
				float maxX = a.c.x + a.ExtentX;
				for (int j = i + 1; j < live.Count && live[j].minX <= maxX; j++)
				{
					Shape b = live[j].s;
					if (Math.Abs(a.c.y - b.c.y) > a.ExtentY + b.ExtentY || !a.Overlaps(b)) continue;
					Collider2D ca = live[i].col, cb = live[j].col;
					if (ca.contactId > cb.contactId) { Collider2D x = ca; ca = cb; cb = x; }
					long key = (long)ca.contactId << 32 | (uint)cb.contactId;
					now.Add(key);
					if (!contacts.Contains(key)) entered.Add((ca, cb));
				}
			}
			contacts = now;
			foreach (var (a, b) in entered)
			{
				if (!a.destroyed && !b.destroyed) SendTrigger(a, b);
				if (!a.destroyed && !b.destroyed) SendTrigger(b, a);
			}
		}

		/// OnTriggerEnter2D(other) to every behaviour on the collider's object (disabled ones too, as Unity does).
		static void SendTrigger(Collider2D self, Collider2D other)
		{
			foreach (Component c in self.gameObject.components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
				var m = PlayerLoop.Methods(mb.GetType()).OnTriggerEnter2D;
				if (m != null) PlayerLoop.Call(mb, m, new object[] { other });
			}
		}
	}
}
