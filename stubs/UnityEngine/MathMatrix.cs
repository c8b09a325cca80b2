// Stand-in for UnityEngine's Matrix4x4 (Unity is not available here): plain C# 4x4 matrix math with Unity's conventions (mRC = row R, column C; column vectors).
using System;
using System.Globalization;

namespace UnityEngine {

/// <summary>
/// Four-by-four float matrix stored as sixteen named fields and indexed column-major, so [row,
/// column] maps to row + column * 4. Products, TRS building and inversion all go through that
/// indexer. The inverse copies the matrix row-major into doubles and expands it by 2x2 minors of
/// the top and bottom row pairs. It gives the zero matrix only when the determinant is exactly
/// zero, so a nearly singular matrix is still divided through by its tiny determinant.
/// </summary>
public struct Matrix4x4 {
	public float m00, m10, m20, m30;
	public float m01, m11, m21, m31;
	public float m02, m12, m22, m32;
	public float m03, m13, m23, m33;

	// Column-major index: row + column * 4.
	public float this[int index] {
		get {
			switch (index) {
			case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
			case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
			case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
			case 12: return m03; case 13: return m13; case 14: return m23; case 15: return m33;
			default: throw new IndexOutOfRangeException("Invalid matrix index!");
			}
		}
		set {
			switch (index) {
			case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
			case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
			case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
			case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
			default: throw new IndexOutOfRangeException("Invalid matrix index!");
			}
		}
	}

	public float this[int row, int column] {
		get { return this[row + column * 4]; }
		set { this[row + column * 4] = value; }
	}

	public static Matrix4x4 zero { get { return new Matrix4x4(); } }
	public static Matrix4x4 identity { get { return new Matrix4x4 { m00 = 1f, m11 = 1f, m22 = 1f, m33 = 1f }; } }

	public Vector4 GetColumn(int i) { return new Vector4(this[0, i], this[1, i], this[2, i], this[3, i]); }

	public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) {
		Matrix4x4 r = new Matrix4x4();
		for (int i = 0; i < 4; i++)
			for (int j = 0; j < 4; j++)
				r[i, j] = a[i, 0] * b[0, j] + a[i, 1] * b[1, j] + a[i, 2] * b[2, j] + a[i, 3] * b[3, j];
		return r;
	}

	public static bool operator ==(Matrix4x4 a, Matrix4x4 b) {
		for (int i = 0; i < 4; i++) if (a.GetColumn(i) != b.GetColumn(i)) return false;
		return true;
	}
	public static bool operator !=(Matrix4x4 a, Matrix4x4 b) { return !(a == b); }

	// Zero matrix when singular.
	public Matrix4x4 inverse { get { float det; return Invert(this, out det); } }

	static Matrix4x4 Invert(Matrix4x4 m, out float determinant) {
		double[] a = new double[16];
		for (int i = 0; i < 16; i++) a[i] = m[i / 4, i % 4]; // row-major copy
		// 2x2 minors of the top two rows (s) and bottom two rows (c).
		double s0 = a[0] * a[5] - a[4] * a[1], s1 = a[0] * a[6] - a[4] * a[2], s2 = a[0] * a[7] - a[4] * a[3];
		double s3 = a[1] * a[6] - a[5] * a[2], s4 = a[1] * a[7] - a[5] * a[3], s5 = a[2] * a[7] - a[6] * a[3];
		double c5 = a[10] * a[15] - a[14] * a[11], c4 = a[9] * a[15] - a[13] * a[11], c3 = a[9] * a[14] - a[13] * a[10];
		double c2 = a[8] * a[15] - a[12] * a[11], c1 = a[8] * a[14] - a[12] * a[10], c0 = a[8] * a[13] - a[12] * a[9];
		double det = s0 * c5 - s1 * c4 + s2 * c3 + s3 * c2 - s4 * c1 + s5 * c0;
		determinant = (float)det;
		if (det == 0) return zero;
		double d = 1 / det;
		double[] r = {
			( a[5] * c5 - a[6] * c4 + a[7] * c3) * d,
			(-a[1] * c5 + a[2] * c4 - a[3] * c3) * d,
			( a[13] * s5 - a[14] * s4 + a[15] * s3) * d,
			(-a[9] * s5 + a[10] * s4 - a[11] * s3) * d,
			(-a[4] * c5 + a[6] * c2 - a[7] * c1) * d,
			( a[0] * c5 - a[2] * c2 + a[3] * c1) * d,
			(-a[12] * s5 + a[14] * s2 - a[15] * s1) * d,
			( a[8] * s5 - a[10] * s2 + a[11] * s1) * d,
			( a[4] * c4 - a[5] * c2 + a[7] * c0) * d,
			(-a[0] * c4 + a[1] * c2 - a[3] * c0) * d,
			( a[12] * s4 - a[13] * s2 + a[15] * s0) * d,
			(-a[8] * s4 + a[9] * s2 - a[11] * s0) * d,
			(-a[4] * c3 + a[5] * c1 - a[6] * c0) * d,
			( a[0] * c3 - a[1] * c1 + a[2] * c0) * d,
			(-a[12] * s3 + a[13] * s1 - a[14] * s0) * d,
			( a[8] * s3 - a[9] * s1 + a[10] * s0) * d };
		Matrix4x4 res = new Matrix4x4();
		for (int i = 0; i < 16; i++) res[i / 4, i % 4] = (float)r[i];
		return res;
	}

	internal static Matrix4x4 Rotate(Quaternion q) {
		float x = q.x, y = q.y, z = q.z, w = q.w;
		Matrix4x4 m = new Matrix4x4();
		m.m00 = 1f - 2f * (y * y + z * z); m.m01 = 2f * (x * y - w * z); m.m02 = 2f * (x * z + w * y);
		m.m10 = 2f * (x * y + w * z); m.m11 = 1f - 2f * (x * x + z * z); m.m12 = 2f * (y * z - w * x);
		m.m20 = 2f * (x * z - w * y); m.m21 = 2f * (y * z + w * x); m.m22 = 1f - 2f * (x * x + y * y);
		m.m33 = 1f;
		return m;
	}

	// Translation * Rotation * Scale.
	public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) {
		Matrix4x4 m = Rotate(q);
		m.m00 *= s.x; m.m10 *= s.x; m.m20 *= s.x;
		m.m01 *= s.y; m.m11 *= s.y; m.m21 *= s.y;
		m.m02 *= s.z; m.m12 *= s.z; m.m22 *= s.z;
		m.m03 = pos.x; m.m13 = pos.y; m.m23 = pos.z;
		return m;
	}

	public override bool Equals(object other) {
		if (!(other is Matrix4x4)) return false;
		Matrix4x4 o = (Matrix4x4)other;
		for (int i = 0; i < 16; i++) if (!this[i].Equals(o[i])) return false;
		return true;
	}
	public override int GetHashCode() {
		int h = 0;
		for (int i = 0; i < 16; i++) h = h * 31 + this[i].GetHashCode();
		return h;
	}
	public override string ToString() { return ToString("F5"); }
	public string ToString(string format) {
		CultureInfo c = CultureInfo.InvariantCulture;
		string s = "";
		for (int i = 0; i < 4; i++)
			s += this[i, 0].ToString(format, c) + "\t" + this[i, 1].ToString(format, c) + "\t" + this[i, 2].ToString(format, c) + "\t" + this[i, 3].ToString(format, c) + "\n";
		return s;
	}
}

}
