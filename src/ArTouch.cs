using UnityEngine;

/// <summary>
/// One finger (or the mouse) as ArTouchInput tracks it, in screen pixels.
/// </summary>
public struct ArTouch {
	/// Index of the touch in ArTouchInput's table; -1 means none.
	public int id;
	public Vector2 position;
	public Vector2 startPosition;
	/// Movement since the last frame.
	public Vector2 deltaPosition;
	/// Time.realtimeSinceStartup when the touch began.
	public float startTime;
	/// True once the touch has moved past the move threshold.
	public bool moved;
	/// True once OnPress has been raised for this touch.
	public bool pressed;
}
