// Stand-in for UnityEngine's Quaternion (Unity is not available here): plain C# rotation math with Unity's semantics (left-handed, Euler order Z, X, Y).
using System;
using System.Globalization;

namespace UnityEngine {

/// <summary>
/// Rotation quaternion whose Euler order applies z first, then x, then y. eulerAngles reads the
/// angles back from entries of that rotation matrix and wraps each one into [0, 360). == tests the
/// dot product against 1 - kEpsilon, so a quaternion and its negation compare unequal even though
/// they are the same rotation. Equals compares the four fields exactly.
/// </summary>
public struct Quaternion {
	public const float kEpsilon = 1e-6f;
	public float x, y, z, w;

	public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

	public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

	public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

	public static Quaternion AngleAxis(float angle, Vector3 axis) {
		Vector3 n = axis.normalized;
		if (n.sqrMagnitude == 0f) return identity;
		double h = angle * Mathf.Deg2Rad * 0.5;
		float s = (float)Math.Sin(h);
		return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(h));
	}

	// Rotates z degrees around z, then x around x, then y around y.
	public static Quaternion Euler(float x, float y, float z) {
		return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
	}
	public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

	public Vector3 eulerAngles {
		get {
			Quaternion n = Normalized(this);
			double x = n.x, y = n.y, z = n.z, w = n.w;
			// Matrix entries of R = Ry * Rx * Rz that the angles are read from.
			double r12 = 2 * (y * z - w * x), r02 = 2 * (x * z + w * y), r22 = 1 - 2 * (x * x + y * y);
			double r10 = 2 * (x * y + w * z), r11 = 1 - 2 * (x * x + z * z);
			double cx = Math.Sqrt(r10 * r10 + r11 * r11);
			double ex = Math.Atan2(-r12, cx), ey, ez;
			if (cx < 1e-4) {
				// Gimbal lock: x is +-90, fold all of the remaining turn into y.
				ey = Math.Atan2(-2 * (x * z - w * y), 1 - 2 * (y * y + z * z));
				ez = 0;
			} else {
				ey = Math.Atan2(r02, r22);
				ez = Math.Atan2(r10, r11);
			}
			const double k = 180 / Math.PI;
			return new Vector3(Wrap360((float)(ex * k)), Wrap360((float)(ey * k)), Wrap360((float)(ez * k)));
		}
		set { this = Euler(value); }
	}

	static float Wrap360(float a) {
		a = Mathf.Repeat(a, 360f);
		return a >= 360f ? 0f : a;
	}

	public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection) {
		Vector3 a = fromDirection.normalized, b = toDirection.normalized;
		if (a.sqrMagnitude == 0f || b.sqrMagnitude == 0f) return identity;
		float d = Vector3.Dot(a, b);
		if (d < -0.999999f) {
			// Opposite: half turn around any axis perpendicular to a.
			Vector3 axis = Vector3.Cross(Vector3.right, a);
			if (axis.sqrMagnitude < 1e-6f) axis = Vector3.Cross(Vector3.up, a);
			return AngleAxis(180f, axis);
		}
		Vector3 c = Vector3.Cross(a, b);
		return Normalized(new Quaternion(c.x, c.y, c.z, 1f + d));
	}

	/// <summary>
	/// A zero forward gives identity here with no message, whereas Unity also logs that the look
	/// rotation viewing vector is zero.
	/// </summary>
	public static Quaternion LookRotation(Vector3 forward, Vector3 upwards) {
		Vector3 f = forward.normalized;
		if (f.sqrMagnitude == 0f) return identity;
		Vector3 r = Vector3.Cross(upwards, f);
		if (r.sqrMagnitude < 1e-10f) return FromToRotation(Vector3.forward, f);
		r.Normalize();
		Vector3 u = Vector3.Cross(f, r);
		return FromBasis(r, u, f);
	}

	// Rotation whose matrix has columns right, up, forward (orthonormal).
	internal static Quaternion FromBasis(Vector3 r, Vector3 u, Vector3 f) {
		float m00 = r.x, m01 = u.x, m02 = f.x;
		float m10 = r.y, m11 = u.y, m12 = f.y;
		float m20 = r.z, m21 = u.z, m22 = f.z;
		float tr = m00 + m11 + m22;
		Quaternion q;
		if (tr > 0f) {
			float s = (float)Math.Sqrt(tr + 1f) * 2f;
			q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
		} else if (m00 > m11 && m00 > m22) {
			float s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f;
			q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
		} else if (m11 > m22) {
			float s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f;
			q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
		} else {
			float s = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f;
			q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
		}
		return Normalized(q);
	}

	public static Quaternion Inverse(Quaternion q) {
		float n = Dot(q, q);
		if (n == 0f) return identity;
		return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
	}

	internal static Quaternion Normalized(Quaternion q) {
		float m = (float)Math.Sqrt(Dot(q, q));
		if (m < Mathf.Epsilon) return identity;
		return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
	}

	public static Quaternion operator *(Quaternion a, Quaternion b) {
		return new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
	}

	public static Vector3 operator *(Quaternion q, Vector3 v) {
		// v + 2w(qv x v) + 2 qv x (qv x v)
		float tx = 2f * (q.y * v.z - q.z * v.y);
		float ty = 2f * (q.z * v.x - q.x * v.z);
		float tz = 2f * (q.x * v.y - q.y * v.x);
		return new Vector3(
			v.x + q.w * tx + (q.y * tz - q.z * ty),
			v.y + q.w * ty + (q.z * tx - q.x * tz),
			v.z + q.w * tz + (q.x * ty - q.y * tx));
	}

	public static bool operator ==(Quaternion a, Quaternion b) { return Dot(a, b) > 1f - kEpsilon; }
	public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }

	public override bool Equals(object other) { return other is Quaternion q && x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w); }
	public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }
	public override string ToString() { return ToString("F1"); }
	public string ToString(string format) {
		CultureInfo c = CultureInfo.InvariantCulture;
		return "(" + x.ToString(format, c) + ", " + y.ToString(format, c) + ", " + z.ToString(format, c) + ", " + w.ToString(format, c) + ")";
	}
}

}
