using UnityEngine;

/// <summary>
/// Turns Unity's touches (or the mouse, as touch 0, when there are none) into gestures: down, move,
/// move start, up, tap, double tap, press (hold) and flick. Several components call Update every
/// frame; the input is processed once per frame whoever calls first.
/// </summary>
public class ArTouchInput {
	public delegate void TouchEvent(ref ArTouch touch);

	public static event TouchEvent OnTouchDown;
	public static event TouchEvent OnTouchMove;
	public static event TouchEvent OnMoveStart;
	public static event TouchEvent OnTouchUp;
	public static event TouchEvent OnTap;
	public static event TouchEvent OnDoubleTap;
	public static event TouchEvent OnPress;
	public static event TouchEvent OnFlick;

	public const int MAX_TOUCHES = 5;
	/// Pixels a touch must move before it counts as moving.
	private const float MOVE_THRESHOLD = 20f;
	/// Longest touch, in seconds, that still counts as a tap or a flick.
	private const float TAP_TIME = 0.3f;
	private const float FLICK_TIME = 0.5f;
	/// Hold time, in seconds, after which a still touch is a press.
	private const float PRESS_TIME = 0.5f;
	/// Longest gap between two taps of a double tap, and how far apart they may be.
	private const float DOUBLE_TAP_TIME = 0.3f;
	private const float DOUBLE_TAP_DISTANCE = 40f;

	private static ArTouchInput _instance;

	private ArTouch[] _touches = new ArTouch[MAX_TOUCHES];
	private bool[] _down = new bool[MAX_TOUCHES];
	private int _lastFrame = -1;
	private float _lastTapTime = -1f;
	private Vector2 _lastTapPosition;

	public static ArTouchInput GetInstance() {
		if (_instance == null) {
			_instance = new ArTouchInput();
		}
		return _instance;
	}

	private ArTouchInput() {
		for (int i = 0; i < MAX_TOUCHES; i++) _touches[i].id = -1;
	}

	/// <summary>
	/// Reads this frame's input and raises the gesture events.
	/// </summary>
	public void Update() {
		if (_lastFrame == Time.frameCount) return;
		_lastFrame = Time.frameCount;

		if (Input.touchCount > 0) {
			foreach (Touch touch in Input.touches) {
				if (touch.fingerId < 0 || touch.fingerId >= MAX_TOUCHES) continue;
				bool ended = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
				Track(touch.fingerId, touch.position, !ended);
			}
		} else {
			Track(0, Input.mousePosition, Input.GetMouseButton(0));
		}
	}

	private void Track(int id, Vector2 position, bool held) {
		float now = Time.realtimeSinceStartup;
		if (held && !_down[id]) {
			_down[id] = true;
			_touches[id] = new ArTouch();
			_touches[id].id = id;
			_touches[id].position = _touches[id].startPosition = position;
			_touches[id].startTime = now;
			Raise(OnTouchDown, id);
			return;
		}
		if (!_down[id]) return;

		_touches[id].deltaPosition = position - _touches[id].position;
		_touches[id].position = position;
		if (_touches[id].deltaPosition != Vector2.zero) {
			if (!_touches[id].moved && (position - _touches[id].startPosition).magnitude > MOVE_THRESHOLD) {
				_touches[id].moved = true;
				Raise(OnMoveStart, id);
			}
			Raise(OnTouchMove, id);
		}

		float heldFor = now - _touches[id].startTime;
		if (held) {
			if (!_touches[id].moved && !_touches[id].pressed && heldFor >= PRESS_TIME) {
				_touches[id].pressed = true;
				Raise(OnPress, id);
			}
			return;
		}

		// released: the gesture comes first, then the touch ends
		_down[id] = false;
		if (!_touches[id].moved && !_touches[id].pressed && heldFor <= TAP_TIME) {
			bool doubleTap = _lastTapTime >= 0 && now - _lastTapTime <= DOUBLE_TAP_TIME
				&& (position - _lastTapPosition).magnitude <= DOUBLE_TAP_DISTANCE;
			Raise(OnTap, id);
			if (doubleTap) {
				_lastTapTime = -1f;
				Raise(OnDoubleTap, id);
			} else {
				_lastTapTime = now;
				_lastTapPosition = position;
			}
		} else if (_touches[id].moved && heldFor <= FLICK_TIME) {
			Raise(OnFlick, id);
		}
		Raise(OnTouchUp, id);
		_touches[id].id = -1;
	}

	private void Raise(TouchEvent touchEvent, int id) {
		if (touchEvent != null) {
			touchEvent(ref _touches[id]);
		}
	}
}
