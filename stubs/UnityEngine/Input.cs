// Stand-in for UnityEngine's Input, Touch, TouchPhase, KeyCode and Screen (Unity is not available here): touches, mouse, keys and typed text fed by the host through HostInput.
using System;
using System.Collections.Generic;

namespace UnityEngine {

public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

public struct Touch {
	internal int m_FingerId, m_TapCount;
	internal Vector2 m_Position, m_DeltaPosition;
	internal float m_DeltaTime;
	internal TouchPhase m_Phase;
	public int fingerId { get { return m_FingerId; } }
	public Vector2 position { get { return m_Position; } }
	public Vector2 deltaPosition { get { return m_DeltaPosition; } }
	public TouchPhase phase { get { return m_Phase; } }
}

public enum KeyCode {
	None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
	Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
	A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
	Delete = 127,
	UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
	F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
	RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
	Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Menu = 319
}

public static class Screen {
	internal static int s_Width = 960, s_Height = 640;
	public static int width { get { return s_Width; } }
	public static int height { get { return s_Height; } }
}

public static class Input {
	// One finger as the host drives it; "reported" is what the game sees this frame.
	internal class Finger {
		public int id, tapCount;
		public Vector2 pos, lastPos, startPos;
		public bool began, upRequested, ended;
		public float lastChange;
	}
	internal static readonly List<Finger> fingers = new List<Finger>();
	static Touch[] current = new Touch[0];
	static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), prevHeld = new HashSet<KeyCode>(), hostHeld = new HashSet<KeyCode>();
	static readonly List<KeyCode> pressQueue = new List<KeyCode>(), releaseNext = new List<KeyCode>();
	static float lastTapTime = -10f; static Vector2 lastTapPos; static int lastTapCount;
	static Vector2 mousePos; static bool mouseHeld, mouseDown, mouseUp;
	internal static Vector2 mouseDownPos;
	static string typed = "", typedNow = "";

	public static Touch[] touches { get { return (Touch[])current.Clone(); } }
	public static int touchCount { get { return current.Length; } }
	public static Vector3 mousePosition { get { return new Vector3(mousePos.x, mousePos.y, 0f); } }
	public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
	public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
	public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
	public static bool GetKey(KeyCode key) { return held.Contains(key); }
	public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !prevHeld.Contains(key); }
	// The characters typed since the last frame; Backspace shows as '\b', Return as '\n'.
	public static string inputString { get { return typedNow; } }

	internal static void ResetInternal() {
		fingers.Clear(); current = new Touch[0];
		held.Clear(); prevHeld.Clear(); hostHeld.Clear(); pressQueue.Clear(); releaseNext.Clear();
		lastTapTime = -10f; lastTapCount = 0; mouseHeld = mouseDown = mouseUp = false;
		typed = typedNow = "";
		GUI.ResetInternal();
	}

	// Called by Engine.Step at the start of every frame: turns what the host did since the last
	// frame into this frame's touch phases, mouse state and key edges.
	internal static void BeginFrameInternal() {
		float now = Time.realtimeSinceStartup;
		fingers.RemoveAll(f => f.ended);
		var list = new List<Touch>();
		foreach (Finger f in fingers) {
			var t = new Touch { m_FingerId = f.id, m_Position = f.pos };
			if (!f.began) {
				f.began = true; f.lastPos = f.pos; f.startPos = f.pos; f.lastChange = now;
				f.tapCount = (now - lastTapTime <= 0.3f && (f.pos - lastTapPos).magnitude < 40f) ? lastTapCount + 1 : 1;
				t.m_Phase = TouchPhase.Began;
			} else {
				t.m_DeltaPosition = f.pos - f.lastPos;
				t.m_DeltaTime = now - f.lastChange;
				if (f.upRequested) { t.m_Phase = TouchPhase.Ended; f.ended = true; }
				else if (f.pos.x != f.lastPos.x || f.pos.y != f.lastPos.y) t.m_Phase = TouchPhase.Moved;
				else t.m_Phase = TouchPhase.Stationary;
				if (t.m_Phase != TouchPhase.Stationary) f.lastChange = now;
				f.lastPos = f.pos;
				if (f.ended) { lastTapTime = now; lastTapPos = f.pos; lastTapCount = f.tapCount; }
			}
			t.m_TapCount = f.tapCount;
			list.Add(t);
		}
		current = list.ToArray();
		// The mouse mirrors the first finger.
		bool wasHeld = mouseHeld;
		mouseDown = mouseUp = false;
		if (current.Length > 0) {
			Touch t = current[0];
			mousePos = t.position;
			mouseHeld = t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled;
			if (t.phase == TouchPhase.Began) { mouseDown = true; mouseDownPos = t.position; }
			if (!mouseHeld && wasHeld) mouseUp = true;
		} else {
			mouseHeld = false;
			if (wasHeld) mouseUp = true;
		}
		// Keys: a press shows as held for one frame, then released.
		prevHeld.Clear(); prevHeld.UnionWith(held);
		foreach (KeyCode k in releaseNext) held.Remove(k);
		releaseNext.Clear();
		held.UnionWith(hostHeld);
		foreach (KeyCode k in new List<KeyCode>(held)) if (!hostHeld.Contains(k)) held.Remove(k);
		var pending = new List<KeyCode>(pressQueue);
		pressQueue.Clear();
		foreach (KeyCode k in pending) {
			if (prevHeld.Contains(k) || held.Contains(k)) { pressQueue.Add(k); continue; }	// still down: press again after a frame up
			held.Add(k);
			if (!hostHeld.Contains(k)) releaseNext.Add(k);
			if (k == KeyCode.Backspace) typed += "\b";
			else if (k == KeyCode.Return) typed += "\n";
		}
		typedNow = typed;
		typed = "";
		GUI.BeginFrameInternal();
	}

	internal static Finger FindFinger(int id) {
		foreach (Finger f in fingers) if (f.id == id && !f.upRequested) return f;
		return null;
	}
	internal static void FingerDown(int id, Vector2 pos) {
		if (FindFinger(id) != null) FingerUp(id);
		fingers.Add(new Finger { id = id, pos = pos });
	}
	internal static void FingerMove(int id, Vector2 pos) { Finger f = FindFinger(id); if (f != null) f.pos = pos; }
	internal static void FingerUp(int id) { Finger f = FindFinger(id); if (f != null) f.upRequested = true; }
	internal static void KeyPress(KeyCode k) { pressQueue.Add(k); }
	internal static void Type(string text) { typed += text; }
}

// How the host and tests feed input and screen size; takes effect at the start of the next frame.
public static class HostInput {
	public static void SetScreen(int width, int height) { Screen.s_Width = width; Screen.s_Height = height; }
	// Puts finger `fingerId` down at a screen point (pixels, y up from the bottom).
	public static void Down(int fingerId, float x, float y) { Input.FingerDown(fingerId, new Vector2(x, y)); }
	public static void Move(int fingerId, float x, float y) { Input.FingerMove(fingerId, new Vector2(x, y)); }
	public static void Up(int fingerId) { Input.FingerUp(fingerId); }
	// Key down for exactly one frame, then up.
	public static void PressKey(KeyCode key) { Input.KeyPress(key); }
	// Characters typed, all in Input.inputString of the next frame.
	public static void Type(string text) { Input.Type(text); }
}
}
