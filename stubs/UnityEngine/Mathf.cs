// Stand-in for UnityEngine's Mathf (Unity is not available here): plain C# float math with Unity's semantics.
using System;

namespace UnityEngine {

public struct Mathf {
	public const float PI = (float)Math.PI;
	public const float Infinity = float.PositiveInfinity;
	public const float Deg2Rad = PI * 2f / 360f;
	public const float Rad2Deg = 1f / Deg2Rad;
	public static readonly float Epsilon = float.Epsilon;

	public static float Sin(float f) { return (float)Math.Sin(f); }
	public static float Cos(float f) { return (float)Math.Cos(f); }
	public static float Tan(float f) { return (float)Math.Tan(f); }
	public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
	public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
	public static float Abs(float f) { return Math.Abs(f); }
	public static int Abs(int value) { return Math.Abs(value); }
	public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
	public static float Exp(float power) { return (float)Math.Exp(power); }
	public static float Log(float f, float p) { return (float)Math.Log(f, p); }
	public static float Ceil(float f) { return (float)Math.Ceiling(f); }
	public static float Floor(float f) { return (float)Math.Floor(f); }
	public static float Round(float f) { return (float)Math.Round(f); }
	public static int FloorToInt(float f) { return (int)Math.Floor(f); }
	public static float Sign(float f) { return f >= 0f ? 1f : -1f; }

	public static float Min(float a, float b) { return a < b ? a : b; }
	public static int Min(int a, int b) { return a < b ? a : b; }
	public static float Max(float a, float b) { return a > b ? a : b; }
	public static int Max(int a, int b) { return a > b ? a : b; }

	public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
	public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
	public static float Clamp01(float value) { return value < 0f ? 0f : value > 1f ? 1f : value; }

	public static float Lerp(float from, float to, float t) { return from + (to - from) * Clamp01(t); }
	public static float InverseLerp(float from, float to, float value) { return from != to ? Clamp01((value - from) / (to - from)) : 0f; }

	// t wrapped into [0, length).
	public static float Repeat(float t, float length) { return t - Floor(t / length) * length; }
}
}
