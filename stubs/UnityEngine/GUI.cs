// Stand-in for UnityEngine's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin, TextAnchor): draws nothing, records what OnGUI drew as text and answers GUI.Button from the host's input.
using System.Collections.Generic;

namespace UnityEngine {

public enum TextAnchor { UpperLeft = 0, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

public class GUIStyleState {
	public Color textColor = Color.white;
}

public class GUIStyle {
	public int fontSize;
	public TextAnchor alignment;
	public bool wordWrap;
	public GUIStyleState normal = new GUIStyleState();
}

public class GUISkin : ScriptableObject {
	public GUIStyle label = new GUIStyle { wordWrap = true };
	public GUIStyle button = new GUIStyle { alignment = TextAnchor.MiddleCenter };
}

public static class GUI {
	static GUISkin s_Skin;
	// What OnGUI drew this frame, one line each (cleared at the start of every frame), for the host to print.
	public static readonly List<string> DrawnThisFrame = new List<string>();
	public static GUISkin skin {
		get { if (s_Skin == null) s_Skin = new GUISkin(); return s_Skin; }
		set { s_Skin = value; }
	}
	static string R(Rect r) { return "(" + r.x + "," + r.y + " " + r.width + "x" + r.height + ")"; }
	public static void Label(Rect position, string text) { DrawnThisFrame.Add("Label " + R(position) + " " + text); }
	public static void DrawTexture(Rect position, Texture image) { DrawnThisFrame.Add("Texture " + R(position) + " " + (image == null ? "null" : image.name)); }
	// True in the frame the host's click or tap is released inside the rect, having also started there.
	public static bool Button(Rect position, string text) {
		DrawnThisFrame.Add("Button " + R(position) + " " + text);
		if (!Input.GetMouseButtonUp(0)) return false;
		return Inside(position, Input.mousePosition) && Inside(position, Input.mouseDownPos);
	}
	static bool Inside(Rect r, Vector2 screen) {
		float x = screen.x, y = Screen.height - screen.y;	// GUI y grows downward from the top
		return x >= r.x && x < r.x + r.width && y >= r.y && y < r.y + r.height;
	}
	internal static void BeginFrameInternal() { DrawnThisFrame.Clear(); }
	internal static void ResetInternal() { DrawnThisFrame.Clear(); s_Skin = null; }
}

public static class GUILayout {
	public static void FlexibleSpace() { }
	public static void Label(string text, GUIStyle style) { GUI.DrawnThisFrame.Add("Label " + text); }
}
}
