// Stand-in for UnityEngine's Rect, Bounds and Ray (Unity is not available here): plain C# geometry with Unity's semantics.
using System;
using System.Globalization;

namespace UnityEngine {

/// <summary>
/// Rect keeps its left, top, width and height, and Bounds keeps its centre and half-size; each
/// rebuilds these from any min or max it is given. A Ray normalises its direction both in the
/// constructor and on set.
/// </summary>
public struct Rect {
	float m_x, m_y, m_w, m_h;

	public Rect(float left, float top, float width, float height) { m_x = left; m_y = top; m_w = width; m_h = height; }

	public float x { get { return m_x; } set { m_x = value; } }
	public float y { get { return m_y; } set { m_y = value; } }
	public float width { get { return m_w; } set { m_w = value; } }
	public float height { get { return m_h; } set { m_h = value; } }
	// Setting a min or max edge moves that edge only; the opposite edge stays.
	public float xMin { get { return m_x; } set { float xmax = xMax; m_x = value; m_w = xmax - m_x; } }
	public float yMin { get { return m_y; } set { float ymax = yMax; m_y = value; m_h = ymax - m_y; } }
	public float xMax { get { return m_x + m_w; } set { m_w = value - m_x; } }
	public float yMax { get { return m_y + m_h; } set { m_h = value - m_y; } }

	// Inclusive of the min edges, exclusive of the max edges.
	public bool Contains(Vector2 point) { return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax; }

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

	public override string ToString() { return "Origin: " + m_Origin + ", Dir: " + m_Direction; }
}

}
