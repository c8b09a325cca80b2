// Stand-in for UnityEngine's Mathf (Unity is not available here): plain C# float math with Unity's semantics.
using System;

namespace UnityEngine {

public struct Mathf {
	public const float PI = (float)Math.PI;
	public const float Infinity = float.PositiveInfinity;
	public const float NegativeInfinity = float.NegativeInfinity;
	public const float Deg2Rad = PI * 2f / 360f;
	public const float Rad2Deg = 1f / Deg2Rad;
	public static readonly float Epsilon = float.Epsilon;

	public static float Sin(float f) { return (float)Math.Sin(f); }
	public static float Cos(float f) { return (float)Math.Cos(f); }
	public static float Tan(float f) { return (float)Math.Tan(f); }
	public static float Asin(float f) { return (float)Math.Asin(f); }
	public static float Acos(float f) { return (float)Math.Acos(f); }
	public static float Atan(float f) { return (float)Math.Atan(f); }
	public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
	public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
	public static float Abs(float f) { return Math.Abs(f); }
	public static int Abs(int value) { return Math.Abs(value); }
	public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
	public static float Exp(float power) { return (float)Math.Exp(power); }
	public static float Log(float f) { return (float)Math.Log(f); }
	public static float Log(float f, float p) { return (float)Math.Log(f, p); }
	public static float Log10(float f) { return (float)Math.Log10(f); }
	public static float Ceil(float f) { return (float)Math.Ceiling(f); }
	public static float Floor(float f) { return (float)Math.Floor(f); }
	public static float Round(float f) { return (float)Math.Round(f); }
	public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
	public static int FloorToInt(float f) { return (int)Math.Floor(f); }
	public static int RoundToInt(float f) { return (int)Math.Round(f); }
	public static float Sign(float f) { return f >= 0f ? 1f : -1f; }

	public static float Min(float a, float b) { return a < b ? a : b; }
	public static int Min(int a, int b) { return a < b ? a : b; }
	public static float Min(params float[] values) {
		if (values.Length == 0) return 0f;
		float m = values[0];
		for (int i = 1; i < values.Length; i++) if (values[i] < m) m = values[i];
		return m;
	}
	public static int Min(params int[] values) {
		if (values.Length == 0) return 0;
		int m = values[0];
		for (int i = 1; i < values.Length; i++) if (values[i] < m) m = values[i];
		return m;
	}
	public static float Max(float a, float b) { return a > b ? a : b; }
	public static int Max(int a, int b) { return a > b ? a : b; }
	public static float Max(params float[] values) {
		if (values.Length == 0) return 0f;
		float m = values[0];
		for (int i = 1; i < values.Length; i++) if (values[i] > m) m = values[i];
		return m;
	}
	public static int Max(params int[] values) {
		if (values.Length == 0) return 0;
		int m = values[0];
		for (int i = 1; i < values.Length; i++) if (values[i] > m) m = values[i];
		return m;
	}

	public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
	public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
	public static float Clamp01(float value) { return value < 0f ? 0f : value > 1f ? 1f : value; }

	public static float Lerp(float from, float to, float t) { return from + (to - from) * Clamp01(t); }
	public static float InverseLerp(float from, float to, float value) { return from != to ? Clamp01((value - from) / (to - from)) : 0f; }
	public static float SmoothStep(float from, float to, float t) {
		t = Clamp01(t);
		t = t * t * (3f - 2f * t);
		return to * t + from * (1f - t);
	}

	public static float MoveTowards(float current, float target, float maxDelta) {
		if (Math.Abs(target - current) <= maxDelta) return target;
		return current + Sign(target - current) * maxDelta;
	}

	// t wrapped into [0, length).
	public static float Repeat(float t, float length) { return t - Floor(t / length) * length; }
	public static float PingPong(float t, float length) { return length - Math.Abs(Repeat(t, length * 2f) - length); }

	// Shortest signed difference between two angles in degrees, in (-180, 180].
	public static float DeltaAngle(float current, float target) {
		float d = Repeat(target - current, 360f);
		if (d > 180f) d -= 360f;
		return d;
	}
	public static float LerpAngle(float a, float b, float t) { return a + DeltaAngle(a, b) * Clamp01(t); }
	public static float MoveTowardsAngle(float current, float target, float maxDelta) {
		return MoveTowards(current, current + DeltaAngle(current, target), maxDelta);
	}

	public static bool Approximately(float a, float b) {
		return Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), Epsilon * 8f);
	}

	// Critically damped spring towards target (the usual closed-form approximation of exp(-omega*dt)).
	public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime) {
		smoothTime = Math.Max(0.0001f, smoothTime);
		float omega = 2f / smoothTime;
		float k = omega * deltaTime;
		float decay = 1f / (1f + k + 0.48f * k * k + 0.235f * k * k * k);
		float maxChange = maxSpeed * smoothTime;
		float change = Clamp(current - target, -maxChange, maxChange);
		float goal = target;
		target = current - change;
		float temp = (currentVelocity + omega * change) * deltaTime;
		currentVelocity = (currentVelocity - omega * temp) * decay;
		float result = target + (change + temp) * decay;
		if ((goal - current > 0f) == (result > goal)) {
			result = goal;
			currentVelocity = 0f;
		}
		return result;
	}
	public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed) {
		return SmoothDamp(current, target, ref currentVelocity, smoothTime, maxSpeed, Time.deltaTime);
	}
	public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime) {
		return SmoothDamp(current, target, ref currentVelocity, smoothTime, Infinity, Time.deltaTime);
	}
	public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime) {
		return SmoothDamp(current, current + DeltaAngle(current, target), ref currentVelocity, smoothTime, maxSpeed, deltaTime);
	}
	public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime) {
		return SmoothDampAngle(current, target, ref currentVelocity, smoothTime, Infinity, Time.deltaTime);
	}

	public static bool IsPowerOfTwo(int value) { return value > 0 && (value & (value - 1)) == 0; }
	public static int NextPowerOfTwo(int value) {
		if (value <= 0) return 0;
		value--;
		value |= value >> 1; value |= value >> 2; value |= value >> 4; value |= value >> 8; value |= value >> 16;
		return value + 1;
	}
	public static int ClosestPowerOfTwo(int value) {
		if (value <= 0) return 0;
		int next = NextPowerOfTwo(value), prev = next >> 1;
		return next - value <= value - prev ? next : prev;
	}
}

}
