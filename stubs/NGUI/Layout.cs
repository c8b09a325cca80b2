// Stand-in for NGUI's layout pieces (UIPanel, UIAnchor, UIRoot, UIGrid, SpringPanel): plain C#, written from the game's calls.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour {
	// Multiplies into its widgets in NGUI; here TweenAlpha keeps it.
	public float alpha = 1f;
}

public class UIAnchor : MonoBehaviour {
	public Vector2 relativeOffset = Vector2.zero;
}

public class UIRoot : MonoBehaviour {
	public int manualHeight = 800;
}

// Lays the children out in cells, row by row (or column by column).
public class UIGrid : MonoBehaviour {
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow = false;
	public bool sorted = false;
	public bool hideInactive = true;

	bool mStarted;

	void Start() { mStarted = true; Reposition(); }

	void Update() { if (repositionNow) { repositionNow = false; Reposition(); } }

	public void Reposition() {
		if (!mStarted) { repositionNow = true; return; }
		Transform t = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < t.childCount; ++i) {
			Transform c = t.GetChild(i);
			if (c != null && (!hideInactive || c.gameObject.activeSelf)) list.Add(c);
		}
		if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		int x = 0, y = 0;
		foreach (Transform c in list) {
			float depth = c.localPosition.z;
			c.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, 0f - cellHeight * y, depth)
				: new Vector3(cellWidth * y, 0f - cellHeight * x, depth);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

// Springs the object's localPosition to target in real time, then stops.
public class SpringPanel : MonoBehaviour {
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	float mLast;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength) {
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.mLast = Time.realtimeSinceStartup;
		sp.enabled = true;
		return sp;
	}

	void OnEnable() { mLast = Time.realtimeSinceStartup; }

	void Update() {
		float now = Time.realtimeSinceStartup;
		float delta = now - mLast;
		mLast = now;
		Transform t = transform;
		Vector3 pos = t.localPosition;
		pos = Vector3.Lerp(pos, target, 1f - Mathf.Exp(-strength * delta));
		if ((pos - target).sqrMagnitude < 0.0001f) { pos = target; enabled = false; }
		t.localPosition = pos;
	}
}
