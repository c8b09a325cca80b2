// Stand-in for UnityEngine's Rect, Bounds, Ray and Plane (Unity is not available here): plain C# geometry with Unity's semantics.
using System;
using System.Globalization;

namespace UnityEngine {

public struct Rect {
	float m_x, m_y, m_w, m_h;

	public Rect(float left, float top, float width, float height) { m_x = left; m_y = top; m_w = width; m_h = height; }

	public static Rect MinMaxRect(float left, float top, float right, float bottom) { return new Rect(left, top, right - left, bottom - top); }

	public float x { get { return m_x; } set { m_x = value; } }
	public float y { get { return m_y; } set { m_y = value; } }
	public float width { get { return m_w; } set { m_w = value; } }
	public float height { get { return m_h; } set { m_h = value; } }
	public Vector2 center { get { return new Vector2(m_x + m_w / 2f, m_y + m_h / 2f); } set { m_x = value.x - m_w / 2f; m_y = value.y - m_h / 2f; } }
	// Setting a min or max edge moves that edge only; the opposite edge stays.
	public float xMin { get { return m_x; } set { float xmax = xMax; m_x = value; m_w = xmax - m_x; } }
	public float yMin { get { return m_y; } set { float ymax = yMax; m_y = value; m_h = ymax - m_y; } }
	public float xMax { get { return m_x + m_w; } set { m_w = value - m_x; } }
	public float yMax { get { return m_y + m_h; } set { m_h = value - m_y; } }

	public void Set(float left, float top, float width, float height) { m_x = left; m_y = top; m_w = width; m_h = height; }

	// Inclusive of the min edges, exclusive of the max edges.
	public bool Contains(Vector2 point) { return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax; }
	public bool Contains(Vector3 point) { return Contains(new Vector2(point.x, point.y)); }
	public bool Overlaps(Rect other) { return other.xMax > xMin && other.xMin < xMax && other.yMax > yMin && other.yMin < yMax; }

	public static bool operator ==(Rect a, Rect b) { return a.m_x == b.m_x && a.m_y == b.m_y && a.m_w == b.m_w && a.m_h == b.m_h; }
	public static bool operator !=(Rect a, Rect b) { return !(a == b); }
	public override bool Equals(object other) { return other is Rect r && this == r; }
	public override int GetHashCode() { return m_x.GetHashCode() ^ (m_w.GetHashCode() << 2) ^ (m_y.GetHashCode() >> 2) ^ (m_h.GetHashCode() >> 1); }
	public override string ToString() {
		CultureInfo c = CultureInfo.InvariantCulture;
		return "(x:" + m_x.ToString("F2", c) + ", y:" + m_y.ToString("F2", c) + ", width:" + m_w.ToString("F2", c) + ", height:" + m_h.ToString("F2", c) + ")";
	}
}

public struct Bounds {
	Vector3 m_Center, m_Extents;

	public Bounds(Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }

	public Vector3 center { get { return m_Center; } set { m_Center = value; } }
	public Vector3 extents { get { return m_Extents; } set { m_Extents = value; } }
	public Vector3 size { get { return m_Extents * 2f; } set { m_Extents = value * 0.5f; } }
	public Vector3 min { get { return m_Center - m_Extents; } set { SetMinMax(value, max); } }
	public Vector3 max { get { return m_Center + m_Extents; } set { SetMinMax(min, value); } }

	public void SetMinMax(Vector3 min, Vector3 max) { m_Extents = (max - min) * 0.5f; m_Center = min + m_Extents; }

	public void Encapsulate(Vector3 point) { SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point)); }
	public void Encapsulate(Bounds b) { Encapsulate(b.center - b.extents); Encapsulate(b.center + b.extents); }
	public void Expand(float amount) { amount *= 0.5f; m_Extents += new Vector3(amount, amount, amount); }
	public void Expand(Vector3 amount) { m_Extents += amount * 0.5f; }

	public bool Contains(Vector3 p) {
		Vector3 lo = min, hi = max;
		return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y && p.z >= lo.z && p.z <= hi.z;
	}

	public bool Intersects(Bounds b) {
		Vector3 lo = min, hi = max, blo = b.min, bhi = b.max;
		return lo.x <= bhi.x && hi.x >= blo.x && lo.y <= bhi.y && hi.y >= blo.y && lo.z <= bhi.z && hi.z >= blo.z;
	}

	public Vector3 ClosestPoint(Vector3 p) { return Vector3.Max(min, Vector3.Min(max, p)); }
	public float SqrDistance(Vector3 p) { return (ClosestPoint(p) - p).sqrMagnitude; }

	public bool IntersectRay(Ray ray) { float d; return IntersectRay(ray, out d); }

	// Slab test. distance is where the ray enters the box (negative when the origin is inside: the exit behind it).
	public bool IntersectRay(Ray ray, out float distance) {
		Vector3 o = ray.origin, dir = ray.direction, lo = min, hi = max;
		float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
		for (int i = 0; i < 3; i++) {
			if (Math.Abs(dir[i]) < 1e-12f) {
				if (o[i] < lo[i] || o[i] > hi[i]) { distance = 0f; return false; }
				continue;
			}
			float t1 = (lo[i] - o[i]) / dir[i], t2 = (hi[i] - o[i]) / dir[i];
			if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
			if (t1 > tmin) tmin = t1;
			if (t2 < tmax) tmax = t2;
			if (tmin > tmax) { distance = 0f; return false; }
		}
		if (tmax < 0f) { distance = 0f; return false; }
		distance = tmin;
		return true;
	}

	public static bool operator ==(Bounds a, Bounds b) { return a.center == b.center && a.extents == b.extents; }
	public static bool operator !=(Bounds a, Bounds b) { return !(a == b); }
	public override bool Equals(object other) { return other is Bounds b && m_Center.Equals(b.m_Center) && m_Extents.Equals(b.m_Extents); }
	public override int GetHashCode() { return m_Center.GetHashCode() ^ (m_Extents.GetHashCode() << 2); }
	public override string ToString() { return "Center: " + m_Center + ", Extents: " + m_Extents; }
}

public struct Ray {
	Vector3 m_Origin, m_Direction;

	public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

	public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
	public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }

	public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }

	public override string ToString() { return "Origin: " + m_Origin + ", Dir: " + m_Direction; }
}

public struct Plane {
	Vector3 m_Normal;
	float m_Distance;

	public Plane(Vector3 inNormal, Vector3 inPoint) { m_Normal = inNormal.normalized; m_Distance = -Vector3.Dot(m_Normal, inPoint); }
	public Plane(Vector3 inNormal, float d) { m_Normal = inNormal.normalized; m_Distance = d; }
	public Plane(Vector3 a, Vector3 b, Vector3 c) { m_Normal = Vector3.Normalize(Vector3.Cross(b - a, c - a)); m_Distance = -Vector3.Dot(m_Normal, a); }

	public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
	public float distance { get { return m_Distance; } set { m_Distance = value; } }

	public void SetNormalAndPosition(Vector3 inNormal, Vector3 inPoint) { this = new Plane(inNormal, inPoint); }
	public void Set3Points(Vector3 a, Vector3 b, Vector3 c) { this = new Plane(a, b, c); }

	public float GetDistanceToPoint(Vector3 p) { return Vector3.Dot(m_Normal, p) + m_Distance; }
	public bool GetSide(Vector3 p) { return GetDistanceToPoint(p) > 0f; }
	public bool SameSide(Vector3 a, Vector3 b) { return GetSide(a) == GetSide(b); }

	// enter is the distance along the ray to the plane; false when parallel or the plane is behind.
	public bool Raycast(Ray ray, out float enter) {
		float along = Vector3.Dot(ray.direction, m_Normal);
		float toPlane = -Vector3.Dot(ray.origin, m_Normal) - m_Distance;
		if (Mathf.Approximately(along, 0f)) { enter = 0f; return false; }
		enter = toPlane / along;
		return enter > 0f;
	}

	public override string ToString() {
		return "(normal:" + m_Normal.ToString() + ", distance:" + m_Distance.ToString("F1", CultureInfo.InvariantCulture) + ")";
	}
}

}
