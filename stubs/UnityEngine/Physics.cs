// Stand-in for the engine's (Unity's) physics: rigidbodies, box/sphere/capsule colliders, raycasts,
// contacts and triggers, simulated plainly once per fixed step (no rotation, default friction).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public enum ForceMode { Acceleration = 5 }

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
	}

	public struct ContactPoint
	{
		public Vector3 normal { get; internal set; }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
	}

	public class Rigidbody : Component
	{
		internal Vector3 accel;
		public Vector3 velocity { get; set; }
		public bool isKinematic { get; set; }
		public Vector3 position { get { return transform.position; } }
		/// <summary>
		/// The mode is ignored and the force is added straight to the acceleration. This matches
		/// Unity only for ForceMode.Acceleration, the one mode defined here, since no mass is
		/// applied.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode) { accel += force; }
	}

	// World-space shape: a box (centre, unit axes, half extents) or a segment a-b with radius r.
	internal class Shape
	{
		public bool box;
		public Vector3 c, e, a, b;
		public Vector3[] ax;
		public float r;
	}

	public abstract class Collider : Component
	{
		public bool isTrigger { get; set; }
		internal abstract Shape World();
		internal Rigidbody Body()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				Rigidbody r = t.GetComponent<Rigidbody>();
				if (r != null) return r;
			}
			return null;
		}
		internal static Vector3 Scale(Transform t)
		{
			Vector3 s = t.lossyScale;
			return new Vector3(MathF.Abs(s.x), MathF.Abs(s.y), MathF.Abs(s.z));
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = new Vector3(1, 1, 1);
		internal override Shape World()
		{
			Transform t = transform;
			Vector3 s = Scale(t);
			Quaternion q = t.rotation;
			return new Shape { box = true, c = t.TransformPoint(center),
				e = new Vector3(MathF.Abs(size.x) * s.x, MathF.Abs(size.y) * s.y, MathF.Abs(size.z) * s.z) * 0.5f,
				ax = new[] { q * new Vector3(1, 0, 0), q * new Vector3(0, 1, 0), q * new Vector3(0, 0, 1) } };
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		internal override Shape World()
		{
			Vector3 s = Scale(transform), p = transform.TransformPoint(center);
			return new Shape { a = p, b = p, r = radius * MathF.Max(s.x, MathF.Max(s.y, s.z)) };
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2;
		public int direction { get; set; } = 1;
		internal override Shape World()
		{
			Vector3 s = Scale(transform), p = transform.TransformPoint(center);
			float along = direction == 0 ? s.x : direction == 1 ? s.y : s.z;
			float across = direction == 0 ? MathF.Max(s.y, s.z) : direction == 1 ? MathF.Max(s.x, s.z) : MathF.Max(s.x, s.y);
			float r = radius * across, half = MathF.Max(height * along * 0.5f - r, 0);
			Vector3 w = transform.rotation * (direction == 0 ? new Vector3(1, 0, 0) : direction == 1 ? new Vector3(0, 1, 0) : new Vector3(0, 0, 1));
			return new Shape { a = p - w * half, b = p + w * half, r = r };
		}
	}

	public static class Physics
	{
		const float Gravity = -9.81f, Skin = 0.01f, Friction = 0.6f;

		// A collider pair, equal in either order, by reference.
		class PairEq : IEqualityComparer<(Collider, Collider)>
		{
			public bool Equals((Collider, Collider) x, (Collider, Collider) y)
			{
				return (ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2)) ||
					(ReferenceEquals(x.Item1, y.Item2) && ReferenceEquals(x.Item2, y.Item1));
			}
			public int GetHashCode((Collider, Collider) p)
			{
				return RuntimeHelpers.GetHashCode(p.Item1) ^ RuntimeHelpers.GetHashCode(p.Item2);
			}
		}

		static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>(new PairEq());
		// Touching pairs of the last step: trigger flag and the normal pointing from Item2 to Item1.
		static Dictionary<(Collider, Collider), (bool trigger, Vector3 n)> touching =
			new Dictionary<(Collider, Collider), (bool, Vector3)>(new PairEq());

		public static void IgnoreCollision(Collider collider1, Collider collider2)
		{
			ignored.Add((collider1, collider2));
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			float len = direction.magnitude, best = distance;
			if (len < 1e-9f) return false;
			Vector3 d = direction / len;
			bool found = false;
			foreach (Collider c in Live())
			{
				if (((layerMask >> c.gameObject.layer) & 1) == 0) continue;
				float t; Vector3 n;
				if (RayShape(c.World(), origin, d, out t, out n) && t <= best)
				{
					best = t; found = true;
					hitInfo = new RaycastHit { point = origin + d * t, normal = n, distance = t };
				}
			}
			return found;
		}

		static List<Collider> Live()
		{
			var list = new List<Collider>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
				list.Add((Collider)o);
			return list;
		}

		internal static void Simulate(float dt)
		{
			foreach (Object o in Object.FindObjectsOfType(typeof(Rigidbody)))
			{
				Rigidbody r = (Rigidbody)o;
				if (!r.isKinematic)
				{
					// Gravity is fixed at Unity's default of -9.81 on Y and applies to every
					// non-kinematic body. There is no per-body useGravity switch, and no settable
					// Physics.gravity.
					r.velocity += (new Vector3(0, Gravity, 0) + r.accel) * dt;
					r.transform.position += r.velocity * dt;
				}
				r.accel = Vector3.zero;
			}

			List<Collider> cols = Live();
			int count = cols.Count;
			var bodies = new Rigidbody[count];
			var shapes = new Shape[count];
			for (int i = 0; i < count; i++) bodies[i] = cols[i].Body();
			var now = new Dictionary<(Collider, Collider), (bool trigger, Vector3 n)>(new PairEq());

			for (int i = 0; i < count; i++)
				for (int j = i + 1; j < count; j++)
				{
					Collider A = cols[i], B = cols[j];
					Rigidbody ra = bodies[i], rb = bodies[j];
					if ((ra == null && rb == null) || ReferenceEquals(ra, rb) || ignored.Contains((A, B))) continue;
					bool trig = A.isTrigger || B.isTrigger;
					bool dynA = ra != null && !ra.isKinematic, dynB = rb != null && !rb.isKinematic;
					if (!trig && !dynA && !dynB) continue;
					Vector3 n; float depth;
					Contact(shapes[i] ?? (shapes[i] = A.World()), shapes[j] ?? (shapes[j] = B.World()), out n, out depth);
					if (trig ? depth <= 0 : depth <= -Skin) continue;
					now[(A, B)] = (trig, n);
					if (trig || depth <= 0) continue;
					float share = dynA && dynB ? 0.5f : 1;
					if (dynA) Push(ra, n, depth * share, bodies, shapes);
					if (dynB) Push(rb, -n, depth * share, bodies, shapes);
				}

			var live = new HashSet<Collider>(cols);
			var old = touching;
			touching = now;
			foreach (var p in now)
			{
				bool entered = !old.ContainsKey(p.Key);
				if (p.Value.trigger)
				{
					Send(p.Key.Item1, p.Key.Item2, entered ? "OnTriggerEnter" : "OnTriggerStay", null, live);
				}
				else if (entered)
				{
					// Non-trigger pairs get only OnCollisionEnter and, later, OnCollisionExit; no
					// OnCollisionStay is ever sent, unlike Unity, which sends it on every physics
					// step while the colliders keep touching.
					Send(p.Key.Item1, p.Key.Item2, "OnCollisionEnter", p.Value.n, live);
				}
			}
			foreach (var p in old)
				if (!now.ContainsKey(p.Key))
					Send(p.Key.Item1, p.Key.Item2, p.Value.trigger ? "OnTriggerExit" : "OnCollisionExit",
						p.Value.trigger ? (Vector3?)null : p.Value.n, live);
		}

		// Moves a body out along n and takes away its velocity into the surface, less friction.
		static void Push(Rigidbody r, Vector3 n, float depth, Rigidbody[] bodies, Shape[] shapes)
		{
			r.transform.position += n * depth;
			for (int k = 0; k < bodies.Length; k++)
				if (ReferenceEquals(bodies[k], r)) shapes[k] = null;
			Vector3 v = r.velocity;
			float vn = Vector3.Dot(v, n);
			if (vn >= 0) return;
			Vector3 vt = v - n * vn;
			float s = vt.magnitude, f = Friction * -vn;
			r.velocity = s > f ? vt * (1 - f / s) : Vector3.zero;
		}

		// Sends a pair's message to both sides (collider's object and its body's object), each
		// with the other side; n points from b to a.
		static void Send(Collider a, Collider b, string name, Vector3? n, HashSet<Collider> live)
		{
			for (int side = 0; side < 2; side++)
			{
				Collider self = side == 0 ? a : b, other = side == 0 ? b : a;
				if (self == null || !live.Contains(self)) continue;
				object arg = other;
				if (n.HasValue)
					arg = new Collision { collider = other,
						contacts = new[] { new ContactPoint { normal = side == 0 ? n.Value : -n.Value } } };
				GameObject go = self.gameObject;
				go.SendMessage(name, arg, SendMessageOptions.DontRequireReceiver);
				Rigidbody r = self.Body();
				if (r != null && r.gameObject != go)
					r.gameObject.SendMessage(name, arg, SendMessageOptions.DontRequireReceiver);
			}
		}

		// Penetration of A into B (negative: gap) and the normal pushing A out of B.
		static void Contact(Shape A, Shape B, out Vector3 n, out float depth)
		{
			if (!A.box && !B.box)
			{
				Vector3 p, q;
				SegSeg(A.a, A.b, B.a, B.b, out p, out q);
				float d = (p - q).magnitude;
				n = d > 1e-6f ? (p - q) / d : new Vector3(0, 1, 0);
				depth = A.r + B.r - d;
			}
			else if (A.box && B.box)
				BoxBox(A, B, out n, out depth);
			else if (B.box)
				SegBox(A, B, out n, out depth);
			else
			{
				SegBox(B, A, out n, out depth);
				n = -n;
			}
		}

		static Vector3 Local(Shape b, Vector3 p)
		{
			Vector3 d = p - b.c;
			return new Vector3(Vector3.Dot(d, b.ax[0]), Vector3.Dot(d, b.ax[1]), Vector3.Dot(d, b.ax[2]));
		}

		// Signed distance of p to box b, with the outward normal at the nearest surface point.
		static float BoxDist(Shape b, Vector3 p, out Vector3 n)
		{
			Vector3 l = Local(b, p);
			float[] lc = { l.x, l.y, l.z }, ec = { b.e.x, b.e.y, b.e.z };
			Vector3 outside = Vector3.zero;
			int deepest = 0;
			float most = float.MinValue;
			for (int i = 0; i < 3; i++)
			{
				float over = MathF.Abs(lc[i]) - ec[i];
				if (over > 0) outside += b.ax[i] * (MathF.Sign(lc[i]) * over);
				if (over > most) { most = over; deepest = i; }
			}
			float d = outside.magnitude;
			if (d > 1e-7f) { n = outside / d; return d; }
			n = b.ax[deepest] * (lc[deepest] < 0 ? -1 : 1);
			return MathF.Min(most, 0);
		}

		// Sphere or capsule s against box b: the segment point deepest in the box (the signed
		// distance is convex along the segment).
		static void SegBox(Shape s, Shape b, out Vector3 n, out float depth)
		{
			float lo = 0, hi = 1;
			for (int k = 0; k < 30 && hi - lo > 1e-5f; k++)
			{
				float m1 = lo + (hi - lo) / 3, m2 = hi - (hi - lo) / 3;
				if (BoxDist(b, Vector3.Lerp(s.a, s.b, m1), out n) < BoxDist(b, Vector3.Lerp(s.a, s.b, m2), out n)) hi = m2;
				else lo = m1;
			}
			depth = s.r - BoxDist(b, Vector3.Lerp(s.a, s.b, (lo + hi) / 2), out n);
		}

		// Separating axes of two oriented boxes; the least overlap gives the push.
		static void BoxBox(Shape A, Shape B, out Vector3 n, out float depth)
		{
			var axes = new List<Vector3>(A.ax);
			axes.AddRange(B.ax);
			foreach (Vector3 u in A.ax)
				foreach (Vector3 w in B.ax)
				{
					Vector3 c = Vector3.Cross(u, w);
					if (c.sqrMagnitude > 1e-8f) axes.Add(c.normalized);
				}
			Vector3 delta = A.c - B.c;
			n = new Vector3(0, 1, 0);
			depth = float.MaxValue;
			foreach (Vector3 L in axes)
			{
				float dist = Vector3.Dot(delta, L);
				float overlap = Extent(A, L) + Extent(B, L) - MathF.Abs(dist);
				if (overlap < depth) { depth = overlap; n = dist < 0 ? -L : L; }
			}
		}

		static float Extent(Shape b, Vector3 L)
		{
			return b.e.x * MathF.Abs(Vector3.Dot(b.ax[0], L)) + b.e.y * MathF.Abs(Vector3.Dot(b.ax[1], L)) +
				b.e.z * MathF.Abs(Vector3.Dot(b.ax[2], L));
		}

		static Vector3 OnSeg(Vector3 a, Vector3 b, Vector3 p)
		{
			Vector3 ab = b - a;
			float l2 = ab.sqrMagnitude;
			return l2 < 1e-12f ? a : a + ab * Math.Clamp(Vector3.Dot(p - a, ab) / l2, 0f, 1f);
		}

		// Closest points of segments p1-q1 and p2-q2.
		static void SegSeg(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2, out Vector3 c1, out Vector3 c2)
		{
			Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
			float a = d1.sqrMagnitude, e = d2.sqrMagnitude, f = Vector3.Dot(d2, r), s, t;
			if (a < 1e-12f && e < 1e-12f) { c1 = p1; c2 = p2; return; }
			if (a < 1e-12f) { s = 0; t = Math.Clamp(f / e, 0f, 1f); }
			else
			{
				float c = Vector3.Dot(d1, r);
				if (e < 1e-12f) { t = 0; s = Math.Clamp(-c / a, 0f, 1f); }
				else
				{
					float b = Vector3.Dot(d1, d2), den = a * e - b * b;
					s = den > 1e-12f ? Math.Clamp((b * f - c * e) / den, 0f, 1f) : 0;
					t = (b * s + f) / e;
					if (t < 0) { t = 0; s = Math.Clamp(-c / a, 0f, 1f); }
					else if (t > 1) { t = 1; s = Math.Clamp((b - c) / a, 0f, 1f); }
				}
			}
			c1 = p1 + d1 * s;
			c2 = p2 + d2 * t;
		}

		// Ray (unit d) against a shape; like the engine, a ray starting inside a shape misses it.
		static bool RayShape(Shape s, Vector3 o, Vector3 d, out float t, out Vector3 n)
		{
			t = float.MaxValue;
			n = Vector3.zero;
			if (s.box)
			{
				Vector3 lo = Local(s, o);
				float[] po = { lo.x, lo.y, lo.z }, ec = { s.e.x, s.e.y, s.e.z };
				float tin = float.MinValue, tout = float.MaxValue;
				for (int i = 0; i < 3; i++)
				{
					float dd = Vector3.Dot(d, s.ax[i]);
					if (MathF.Abs(dd) < 1e-9f)
					{
						if (MathF.Abs(po[i]) > ec[i]) return false;
						continue;
					}
					float t1 = (-ec[i] - po[i]) / dd, t2 = (ec[i] - po[i]) / dd;
					if (MathF.Min(t1, t2) > tin) { tin = MathF.Min(t1, t2); n = s.ax[i] * (dd > 0 ? -1 : 1); }
					tout = MathF.Min(tout, MathF.Max(t1, t2));
				}
				t = tin;
				return tin >= 0 && tin <= tout;
			}
			if ((OnSeg(s.a, s.b, o) - o).sqrMagnitude <= s.r * s.r) return false;
			foreach (Vector3 c in new[] { s.a, s.b })
			{
				Vector3 m = o - c;
				float b = Vector3.Dot(m, d), disc = b * b - (m.sqrMagnitude - s.r * s.r);
				if (disc >= 0 && -b - MathF.Sqrt(disc) >= 0) t = MathF.Min(t, -b - MathF.Sqrt(disc));
			}
			Vector3 ab = s.b - s.a;
			float len = ab.magnitude;
			if (len > 1e-6f)
			{
				Vector3 w = ab / len, mo = o - s.a;
				Vector3 dp = d - w * Vector3.Dot(d, w), mp = mo - w * Vector3.Dot(mo, w);
				float qa = dp.sqrMagnitude, qb = Vector3.Dot(mp, dp), disc = qb * qb - qa * (mp.sqrMagnitude - s.r * s.r);
				if (qa > 1e-12f && disc >= 0)
				{
					float tc = (-qb - MathF.Sqrt(disc)) / qa, h = Vector3.Dot(mo + d * tc, w);
					if (tc >= 0 && h >= 0 && h <= len) t = MathF.Min(t, tc);
				}
			}
			if (t == float.MaxValue) return false;
			Vector3 hp = o + d * t;
			n = (hp - OnSeg(s.a, s.b, hp)).normalized;
			return true;
		}
	}
}
