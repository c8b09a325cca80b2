// Stand-in for UnityEngine's physics (Collider, Box/Sphere/CapsuleCollider, Rigidbody, Physics, RaycastHit, ForceMode, LayerMask): world shapes, ray casts, sweeps and trigger messages; no collision response.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine {

public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

public struct LayerMask {
	int m_Mask;
	public int value { get { return m_Mask; } set { m_Mask = value; } }
	public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
	public static implicit operator LayerMask(int mask) { return new LayerMask { m_Mask = mask }; }
}

public struct RaycastHit {
	/// <summary>
	/// Unity's RaycastHit exposes normal and distance publicly, but this stub stores them without
	/// public getters, so callers can read only point and collider.
	/// </summary>
	internal Vector3 m_Point, m_Normal;
	internal float m_Distance;
	internal Collider m_Collider;
	public Vector3 point { get { return m_Point; } set { m_Point = value; } }
	public Collider collider { get { return m_Collider; } }
}

// A collider's shape in world space: a solid box (centre + three orthogonal half-axes) or a
// segment swept by a radius (sphere: both ends equal; capsule).
internal struct Shape {
	public bool box;
	public Vector3 c, ax, ay, az, p0, p1, min, max;
	public float r;
	public Vector3 Closest(Vector3 p) {
		if (box) {
			Vector3 d = p - c, q = c;
			q += Clamp(d, ax); q += Clamp(d, ay); q += Clamp(d, az);
			return q;
		}
		return Physics.ClosestOnSegment(p0, p1, p);
	}
	static Vector3 Clamp(Vector3 d, Vector3 axis) {
		float l2 = axis.sqrMagnitude;
		if (l2 < 1e-12f) return Vector3.zero;
		return axis * Mathf.Clamp(Vector3.Dot(d, axis) / l2, -1f, 1f);
	}
}

public class Collider : Component {
	bool m_Enabled = true;
	public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	public bool isTrigger;

	public Rigidbody attachedRigidbody {
		get {
			for (Transform t = transform; t != null; t = t.parent) {
				Rigidbody rb = t.GetComponent<Rigidbody>();
				if (rb != null) return rb;
			}
			return null;
		}
	}
	public Bounds bounds {
		get { Shape s = GetShape(); Bounds b = new Bounds(); b.SetMinMax(s.min, s.max); return b; }
	}
	public Vector3 ClosestPointOnBounds(Vector3 position) { Shape s = GetShape(); return Vector3.Max(s.min, Vector3.Min(s.max, position)); }

	internal virtual Shape GetShape() { Vector3 p = transform.position; return Physics.Round(p, p, 0f); }
	// Length of a local direction once the transform has scaled it.
	internal Vector3 Axis(Vector3 localCenter, Vector3 localOffset) { Transform t = transform; return t.TransformPoint(localCenter + localOffset) - t.TransformPoint(localCenter); }
	internal bool Live { get { return m_Enabled && !ReferenceEquals(gameObject, null) && this != null && gameObject.activeInHierarchy; } }
}

public class BoxCollider : Collider {
	public Vector3 center = Vector3.zero;
	public Vector3 size = Vector3.one;
	internal override Shape GetShape() {
		var s = new Shape { box = true, c = transform.TransformPoint(center) };
		s.ax = Axis(center, new Vector3(size.x * 0.5f, 0f, 0f)); s.ay = Axis(center, new Vector3(0f, size.y * 0.5f, 0f)); s.az = Axis(center, new Vector3(0f, 0f, size.z * 0.5f));
		Vector3 e = new Vector3(Math.Abs(s.ax.x) + Math.Abs(s.ay.x) + Math.Abs(s.az.x), Math.Abs(s.ax.y) + Math.Abs(s.ay.y) + Math.Abs(s.az.y), Math.Abs(s.ax.z) + Math.Abs(s.ay.z) + Math.Abs(s.az.z));
		s.min = s.c - e; s.max = s.c + e;
		return s;
	}
}

public class SphereCollider : Collider {
	public Vector3 center = Vector3.zero;
	public float radius = 0.5f;
	internal override Shape GetShape() {
		Vector3 c = transform.TransformPoint(center);
		float k = Math.Max(Axis(center, Vector3.right).magnitude, Math.Max(Axis(center, Vector3.up).magnitude, Axis(center, Vector3.forward).magnitude));
		return Physics.Round(c, c, radius * k);
	}
}

public class CapsuleCollider : Collider {
	public Vector3 center = Vector3.zero;
	public float radius = 0.5f;
	public float height = 2f;
	public int direction = 1;	// 0 x, 1 y, 2 z
	internal override Shape GetShape() {
		Vector3 c = transform.TransformPoint(center);
		Vector3 a0 = Axis(center, Vector3.right), a1 = Axis(center, Vector3.up), a2 = Axis(center, Vector3.forward);
		Vector3 along = direction == 0 ? a0 : direction == 2 ? a2 : a1;
		float k = direction == 0 ? Math.Max(a1.magnitude, a2.magnitude) : direction == 2 ? Math.Max(a0.magnitude, a1.magnitude) : Math.Max(a0.magnitude, a2.magnitude);
		float r = radius * k, half = Math.Max(0f, height * along.magnitude * 0.5f - r);
		Vector3 u = along.normalized * half;
		return Physics.Round(c - u, c + u, r);
	}
}

public class Rigidbody : Component {
	public Vector3 velocity, angularVelocity;
	public float mass = 1f, drag = 0f, angularDrag = 0.05f;
	public bool useGravity = true, isKinematic;

	/// <summary>
	/// Unity applies forces during the next physics step and turns torque into spin through the
	/// body's inertia tensor. Here velocity changes at once, and the angular change is divided by
	/// mass the same way as the linear one, so spin rates differ from Unity's.
	/// </summary>
	public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) {
		velocity += Change(force, mode);
		angularVelocity += Change(Vector3.Cross(position - transform.position, force), mode);
	}
	Vector3 Change(Vector3 f, ForceMode mode) {
		float m = mass > 0f ? mass : 1f;
		switch (mode) {
			case ForceMode.Impulse: return f / m;
			case ForceMode.VelocityChange: return f;
			case ForceMode.Acceleration: return f * Physics.Step;
			default: return f * (Physics.Step / m);
		}
	}

	// Moves the bounds of this body's colliders along direction and reports the first other
	// collider they would touch (layer collision matrix respected; ones already touching are skipped).
	public bool SweepTest(Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity) {
		hitInfo = new RaycastHit();
		Vector3 dir = direction.normalized;
		var all = Physics.LiveColliders();
		var own = all.FindAll(c => ReferenceEquals(c.attachedRigidbody, this));
		float best = distance; bool found = false;
		foreach (Collider mine in own) {
			Shape a = mine.GetShape();
			// Unity sweeps the colliders' real shapes, but this stub sweeps axis-aligned bounds. A
			// rotated box, sphere or capsule can therefore report a hit earlier, with a point
			// clamped to bounds rather than taken on the surface.
			Vector3 half = (a.max - a.min) * 0.5f, from = (a.max + a.min) * 0.5f;
			foreach (Collider other in all) {
				if (own.Contains(other) || Physics.GetIgnoreLayerCollision(gameObject.layer, other.gameObject.layer)) continue;
				Shape b = other.GetShape();
				Shape grown = new Shape { box = true, c = (b.min + b.max) * 0.5f };
				Vector3 e = (b.max - b.min) * 0.5f + half;
				grown.ax = new Vector3(e.x, 0f, 0f); grown.ay = new Vector3(0f, e.y, 0f); grown.az = new Vector3(0f, 0f, e.z);
				float t; Vector3 n;
				if (Physics.RayShape(grown, from, dir, out t, out n) && t <= best) {
					best = t; found = true;
					Vector3 moved = from + dir * t;
					hitInfo = new RaycastHit { m_Point = Vector3.Max(b.min, Vector3.Min(b.max, moved)), m_Normal = n, m_Distance = t, m_Collider = other };
				}
			}
		}
		return found;
	}
}

public static class Physics {
	public const int IgnoreRaycastLayer = 1 << 2;
	public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
	static readonly int[] ignoreMatrix = new int[32];
	internal static float Step { get { return Time.fixedDeltaTime; } }

	public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) {
		if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31) throw new ArgumentException("layer numbers must be between 0 and 31");
		if (ignore) { ignoreMatrix[layer1] |= 1 << layer2; ignoreMatrix[layer2] |= 1 << layer1; }
		else { ignoreMatrix[layer1] &= ~(1 << layer2); ignoreMatrix[layer2] &= ~(1 << layer1); }
	}
	public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return (ignoreMatrix[layer1 & 31] & (1 << (layer2 & 31))) != 0; }

	public static bool Raycast(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
		RaycastHit h; return Raycast(ray.origin, ray.direction, out h, distance, layerMask);
	}
	public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
		return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
	}
	public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
		RaycastHit[] hits = RaycastAll(origin, direction, distance, layerMask);
		hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
		return hits.Length > 0;
	}
	// Every hit, nearest first (Unity leaves the order open; nearest first is one of its orders).
	public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
		var hits = new List<RaycastHit>();
		Vector3 dir = direction.normalized;
		if (dir.sqrMagnitude < 0.5f) return hits.ToArray();
		foreach (Collider c in LiveColliders()) {
			if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
			float t; Vector3 n;
			if (RayShape(c.GetShape(), origin, dir, out t, out n) && t <= distance)
				hits.Add(new RaycastHit { m_Point = origin + dir * t, m_Normal = n, m_Distance = t, m_Collider = c });
		}
		hits.Sort((a, b) => a.m_Distance.CompareTo(b.m_Distance));
		return hits.ToArray();
	}

	// ---- machinery ----
	internal static List<Collider> LiveColliders() {
		var list = new List<Collider>();
		foreach (Component comp in Engine.AllComponents(false)) {
			Collider c = comp as Collider;
			if (!ReferenceEquals(c, null) && c.Live) list.Add(c);
		}
		return list;
	}

	internal static Shape Round(Vector3 p0, Vector3 p1, float r) {
		Vector3 e = new Vector3(r, r, r);
		return new Shape { c = (p0 + p1) * 0.5f, p0 = p0, p1 = p1, r = r, min = Vector3.Min(p0, p1) - e, max = Vector3.Max(p0, p1) + e };
	}
	internal static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p) {
		Vector3 ab = b - a; float l2 = ab.sqrMagnitude;
		if (l2 < 1e-12f) return a;
		return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l2);
	}

	// Ray (unit direction) against a shape: entry distance >= 0 and surface normal. A ray that starts
	// inside the shape does not hit it, as in Unity.
	internal static bool RayShape(Shape s, Vector3 o, Vector3 d, out float t, out Vector3 normal) {
		t = 0f; normal = Vector3.zero;
		if (s.box) {
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			Vector3[] axes = { s.ax, s.ay, s.az };
			foreach (Vector3 a in axes) {
				float len = a.magnitude;
				if (len < 1e-9f) return false;
				Vector3 u = a / len;
				float e = Vector3.Dot(u, s.c - o), f = Vector3.Dot(u, d);
				if (Math.Abs(f) > 1e-9f) {
					float t1 = (e - len) / f, t2 = (e + len) / f;
					Vector3 n1 = -u;
					if (t1 > t2) { float x = t1; t1 = t2; t2 = x; n1 = u; }
					if (t1 > tmin) { tmin = t1; normal = n1; }
					if (t2 < tmax) tmax = t2;
					if (tmin > tmax) return false;
				} else if (e - len > 0f || e + len < 0f) return false;
			}
			if (tmin < 0f) return false;
			t = tmin; return true;
		}
		if ((ClosestOnSegment(s.p0, s.p1, o) - o).sqrMagnitude <= s.r * s.r) return false;
		bool hit = false; float best = float.PositiveInfinity;
		foreach (Vector3 end in new[] { s.p0, s.p1 }) {
			float ts;
			if (RaySphere(o, d, end, s.r, out ts) && ts < best) { best = ts; hit = true; normal = (o + d * ts - end).normalized; }
		}
		Vector3 ab = s.p1 - s.p0; float len2 = ab.magnitude;
		if (len2 > 1e-6f) {
			Vector3 n = ab / len2, m = o - s.p0;
			Vector3 dp = d - n * Vector3.Dot(d, n), mp = m - n * Vector3.Dot(m, n);
			float qa = dp.sqrMagnitude, qb = 2f * Vector3.Dot(mp, dp), qc = mp.sqrMagnitude - s.r * s.r, disc = qb * qb - 4f * qa * qc;
			if (qa > 1e-12f && disc >= 0f) {
				float tc = (-qb - (float)Math.Sqrt(disc)) / (2f * qa);
				float along = Vector3.Dot(m + d * tc, n);
				if (tc >= 0f && along >= 0f && along <= len2 && tc < best) {
					best = tc; hit = true;
					Vector3 p = o + d * tc; normal = (p - (s.p0 + n * along)).normalized;
				}
			}
		}
		t = best; return hit;
	}
	static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t) {
		Vector3 m = o - c;
		float b = Vector3.Dot(m, d), cc = m.sqrMagnitude - r * r, disc = b * b - cc;
		t = 0f;
		if (disc < 0f) return false;
		t = -b - (float)Math.Sqrt(disc);
		return t >= 0f;
	}

	static bool Overlap(Shape a, Shape b) {
		if (a.max.x < b.min.x || b.max.x < a.min.x || a.max.y < b.min.y || b.max.y < a.min.y || a.max.z < b.min.z || b.max.z < a.min.z) return false;
		if (a.box && b.box) return true;	// bounds test only between two boxes
		// Alternating closest points between the two convex cores converge to their distance.
		Vector3 q = b.c, p = a.c;
		for (int i = 0; i < 16; i++) { p = a.Closest(q); q = b.Closest(p); }
		return (p - q).magnitude <= a.r + b.r + 1e-4f;
	}

	sealed class PairComparer : IEqualityComparer<(Collider, Collider)> {
		public bool Equals((Collider, Collider) x, (Collider, Collider) y) {
			return ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2) || ReferenceEquals(x.Item1, y.Item2) && ReferenceEquals(x.Item2, y.Item1);
		}
		public int GetHashCode((Collider, Collider) p) { return RuntimeHelpers.GetHashCode(p.Item1) ^ RuntimeHelpers.GetHashCode(p.Item2); }
	}
	static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>(new PairComparer());

	// Forgets who touches whom (Engine.Reset); the layer matrix is a project setting and stays.
	internal static void ResetInternal() { touching.Clear(); }

	// Called by Engine after FixedUpdate each fixed step: moves non-kinematic bodies by their
	// velocity, then sends OnTriggerEnter/Stay/Exit for trigger pairs.
	internal static void SimulateInternal() {
		foreach (Component comp in Engine.AllComponents(false)) {
			Rigidbody rb = comp as Rigidbody;
			if (ReferenceEquals(rb, null) || rb == null || rb.isKinematic || !rb.gameObject.activeInHierarchy) continue;
			if (rb.drag > 0f) rb.velocity *= Mathf.Clamp01(1f - rb.drag * Step);
			if (rb.angularDrag > 0f) rb.angularVelocity *= Mathf.Clamp01(1f - rb.angularDrag * Step);
			// useGravity is never read here, so bodies keep their velocity with no gravity added.
			// Unity instead accelerates each non-kinematic body with useGravity by Physics.gravity
			// every step.
			if (rb.velocity.sqrMagnitude > 0f) rb.transform.position += rb.velocity * Step;
			float w = rb.angularVelocity.magnitude;
			if (w > 0f) rb.transform.rotation = Quaternion.AngleAxis(w * Step * Mathf.Rad2Deg, rb.angularVelocity / w) * rb.transform.rotation;
		}
		List<Collider> cols = LiveColliders();
		int n = cols.Count;
		var shapes = new Shape[n]; var bodies = new Rigidbody[n];
		for (int i = 0; i < n; i++) { shapes[i] = cols[i].GetShape(); bodies[i] = cols[i].attachedRigidbody; }
		var now = new HashSet<(Collider, Collider)>(new PairComparer());
		var entered = new List<(Collider, Collider)>();
		for (int i = 0; i < n; i++) {
			for (int j = i + 1; j < n; j++) {
				Collider a = cols[i], b = cols[j];
				if (!a.isTrigger && !b.isTrigger) continue;
				if (ReferenceEquals(bodies[i], null) && ReferenceEquals(bodies[j], null)) continue;
				if (!ReferenceEquals(bodies[i], null) && ReferenceEquals(bodies[i], bodies[j])) continue;
				if (ReferenceEquals(a.gameObject, b.gameObject)) continue;
				if (GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) continue;
				if (!Overlap(shapes[i], shapes[j])) continue;
				now.Add((a, b));
				if (!touching.Contains((a, b))) entered.Add((a, b));
			}
		}
		var exited = new List<(Collider, Collider)>();
		foreach (var p in touching) if (!now.Contains(p)) exited.Add(p);
		touching = now;
		foreach (var p in exited) Send("OnTriggerExit", p.Item1, p.Item2);
		foreach (var p in entered) Send("OnTriggerEnter", p.Item1, p.Item2);
		foreach (var p in now) Send("OnTriggerStay", p.Item1, p.Item2);
	}

	static void Send(string message, Collider a, Collider b) {
		Deliver(message, a, b);
		Deliver(message, b, a);
	}
	// Tells a's GameObject (and its rigidbody's, if another) that it touches other.
	static void Deliver(string message, Collider a, Collider other) {
		if (a == null || a.gameObject == null) return;
		GameObject go = a.gameObject;
		go.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
		Rigidbody rb = a.attachedRigidbody;
		if (rb != null && !ReferenceEquals(rb.gameObject, go) && rb.gameObject != null) rb.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
	}
}
}
