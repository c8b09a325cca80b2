using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Keeps the real (unscaled) frame time and runs timed lerps on it: the slow motion of combos and
/// hyper mode (SetTimescale) and plain value fades (LerpOverTime). It lives on its own object made
/// on first use and kept across scenes.
/// </summary>
public class ArTimeManager : MonoBehaviour {
	private static ArTimeManager _instance;
	private static float _deltaRealTime;
	private float _lastRealTime = -1f;
	private Coroutine _timescaleLerp;

	/// <summary>
	/// Seconds of real time since the last frame; it keeps running while timeScale is 0.
	/// </summary>
	public static float deltaRealTime {
		get { GetInstance(); return _deltaRealTime; }
	}

	public static ArTimeManager GetInstance() {
		if (_instance == null) {
			GameObject obj = new GameObject("ArTimeManager");
			DontDestroyOnLoad(obj);
			_instance = obj.AddComponent<ArTimeManager>();
		}
		return _instance;
	}

	private void Awake() {
		_lastRealTime = Time.realtimeSinceStartup;
	}

	private void Update() {
		_deltaRealTime = Time.realtimeSinceStartup - _lastRealTime;
		_lastRealTime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Eases timeScale to scale over fadeIn, holds it for duration, then eases it back to 1 over
	/// fadeOut, all in real time. A new call replaces the running one.
	/// </summary>
	public void SetTimescale(float scale, float duration, float fadeIn, float fadeOut) {
		if (_timescaleLerp != null) StopCoroutine(_timescaleLerp);
		_timescaleLerp = StartCoroutine(Lerp(SetGameTimescale, 1f, scale, duration, fadeIn, fadeOut, 0f, true));
	}

	/// <summary>
	/// Stops the slow motion and puts timeScale back to 1.
	/// </summary>
	public void ResetTimescale() {
		if (_timescaleLerp != null) StopCoroutine(_timescaleLerp);
		_timescaleLerp = null;
		SetGameTimescale(1f);
	}

	/// <summary>
	/// After delay, moves a value from start to target over fadeIn and holds it until duration has
	/// passed since the fade began, calling setter each frame (real time); with a fadeOut it then
	/// moves back to start over fadeOut, else it ends at target.
	/// </summary>
	public void LerpOverTime(Action<float> setter, float start, float target, float fadeIn, float duration, float fadeOut, float delay) {
		StartCoroutine(Lerp(setter, start, target, duration - fadeIn, fadeIn, fadeOut, delay, fadeOut > 0f));
	}

	private IEnumerator Lerp(Action<float> setter, float start, float target, float duration, float fadeIn, float fadeOut, float delay, bool back) {
		for (float t = 0; t < delay; t += PlayingDelta()) yield return null;
		for (float t = 0; t < fadeIn; t += PlayingDelta()) {
			setter(Mathf.Lerp(start, target, t / fadeIn));
			yield return null;
		}
		setter(target);
		for (float t = 0; t < duration; t += PlayingDelta()) yield return null;
		if (!back) yield break;
		for (float t = 0; t < fadeOut; t += PlayingDelta()) {
			setter(Mathf.Lerp(target, start, t / fadeOut));
			yield return null;
		}
		setter(start);
	}

	private static float PlayingDelta() {
		// Lerps wait while the game is paused.
		return ArManagerReferences.pauseManager != null && ArManagerReferences.pauseManager.paused ? 0f : deltaRealTime;
	}

	private static void SetGameTimescale(float scale) {
		// A pause owns timeScale until it ends.
		if (ArManagerReferences.pauseManager == null || !ArManagerReferences.pauseManager.paused) {
			Time.timeScale = scale;
		}
	}
}
