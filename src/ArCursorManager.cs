/*
 * Drives three touch cursors: a tap marker taken from the pool at each tap, a trail that follows
 * one dragging touch, and a single animated movement marker placed in the world. Touch events come
 * from ArTouchInput, which this component updates every frame. The handlers convert screen points
 * into UI-camera world points. The movement marker hides when its animation completes or a room is
 * entered. It can also be locked so that repositioning is ignored.
 */
using UnityEngine;

public class ArCursorManager : MonoBehaviour {
	public UICamera uiCamera;
	private static readonly Vector3 UI_DEPTH_OFFSET = new Vector3(0, 0, -2);
	/// <summary>
	/// The movement marker sits 1 unit up and 1 unit toward negative z from the requested location.
	/// </summary>
	private static readonly Vector3 DEPTH_OFFSET = new Vector3(0, 1, -1);
	
	public GameObject tapCursorPrefab;
	public tk2dAnimatedSprite movementCursorPrefab;
	public TrailRenderer touchMoveCursorPrefab;
	
	TrailRenderer _touchMoveCursor;
	Transform _touchMoveTransform;
	tk2dAnimatedSprite _movementCursor;
	bool _movementCursorLocked;
	/// <summary>
	/// A value of -1 means no touch owns the trail. Otherwise it holds the id of the touch the
	/// trail follows.
	/// </summary>
	int _touchMoveId = -1;
	
	private void Awake() {
		ArManagerReferences.cursorManager = this;
		_movementCursor = ((GameObject)Instantiate(movementCursorPrefab.gameObject)).GetComponent<tk2dAnimatedSprite>();
		_movementCursorLocked = false;
		_movementCursor.animationCompleteDelegate = MovementAnimationComplete;
		ShowMoveCursor(false);
	}
	
	private void Update() {
		// Touch input is polled here once per frame, and the events it raises call the handlers
		// below.
		ArTouchInput.GetInstance().Update();
	}
	
	private void OnEnable() {
		ArTouchInput.OnTap += OnTap;
		ArTouchInput.OnTouchMove += OnTouchMove;
		ArTouchInput.OnTouchUp += OnTouchUp;
		ArEventManager.Dungeon.OnRoomEntered += OnRoomEntered;
	}
	private void OnDisable() {
		ArTouchInput.OnTap -= OnTap;
		ArTouchInput.OnTouchMove -= OnTouchMove;
		ArTouchInput.OnTouchUp -= OnTouchUp;
		ArEventManager.Dungeon.OnRoomEntered -= OnRoomEntered;
	}
	
	public void PositionMoveCursor(Vector3 loc) {
		if(!_movementCursorLocked) {
			ShowMoveCursor(true);
			_movementCursor.transform.position = loc + DEPTH_OFFSET;
		}
	}
	
	public void ShowMoveCursor(bool show) {
		//Call only if it needs to be called
		if (_movementCursor.gameObject.activeSelf != show) {
			_movementCursor.gameObject.SetActive(show);
			if (show) _movementCursor.Play();
		}
	}
	
	/// <summary>
	/// A negative time (the default) sets the lock and leaves it set. A time of 0 reverts it at the
	/// end of the frame. A positive time reverts it after that many seconds, so
	/// LockMoveCursor(true, 2) makes PositionMoveCursor ignore calls for 2 seconds.
	/// </summary>
	public void LockMoveCursor(bool lockCursor, float time = -1) {
		StartCoroutine(RunMoveCursorLock(lockCursor, time));
	}
	
	System.Collections.IEnumerator RunMoveCursorLock(bool lockCursor, float time) {
		_movementCursorLocked = lockCursor;
		if (time == 0f) {
			yield return new WaitForEndOfFrame();
		}
		else if(time > 0f) {
			yield return new WaitForSeconds(time);
		}
		else {
			yield break;
		}
		_movementCursorLocked = !lockCursor; //turn off the cursor_lock_toggle
	}
	
	//Called by ArTouchInput.Update()
	
	void OnTap(ref ArTouch touch) {
		ArPoolManager.instance.Activate(tapCursorPrefab, ScreenPointToUI(touch.position), Quaternion.identity);
	}
	
	void OnTouchMove(ref ArTouch touch) {
		// A trail starts only when none exists, no touch owns it and time is running. Its lifetime
		// is scaled by timeScale, so at a timeScale of 0.5 a prefab time of 1 becomes 0.5.
		if(_touchMoveCursor == null && _touchMoveId == -1 && Time.timeScale != 0){
			_touchMoveId = touch.id;
			_touchMoveCursor = ArPoolManager.instance.Activate(touchMoveCursorPrefab.gameObject).GetComponent<TrailRenderer>();
			_touchMoveTransform = _touchMoveCursor.transform;
				_touchMoveTransform.position = ScreenPointToUI(touch.position);
			_touchMoveCursor.time = touchMoveCursorPrefab.time * Time.timeScale;
		}
		else if(_touchMoveCursor != null && _touchMoveId == touch.id){
			// If the game pauses during a drag, the trail is taken down instead of being moved.
			if(Time.timeScale == 0){
				StartCoroutine(DestroyTouchMoveCursor());
			}else{
				_touchMoveTransform.position = ScreenPointToUI(touch.position);
			}
		}
	}
	
	void OnTouchUp(ref ArTouch touch) {
		if(_touchMoveCursor != null && _touchMoveId == touch.id){
			StartCoroutine(DestroyTouchMoveCursor());
		}
	}
	
	System.Collections.IEnumerator DestroyTouchMoveCursor() {
		// The fields are cleared at once so a new drag can start its own trail while this one
		// lingers. The old object returns to the pool after the prefab's trail time has passed in
		// real time.
		GameObject deactivateCursor = _touchMoveCursor.gameObject;
		_touchMoveCursor = null;
		_touchMoveTransform = null;
		_touchMoveId = -1;
		
		float t = 0;
		while(t < touchMoveCursorPrefab.time){
			yield return null;
			t += ArTimeManager.deltaRealTime;
		}
		ArPoolManager.instance.Deactivate(deactivateCursor.gameObject, false);
		
	}
	
	// Converts the screen point to UI coordinates.
	
	Vector3 ScreenPointToUI(Vector2 vec) {
		return uiCamera.camera.ScreenToWorldPoint(vec) + UI_DEPTH_OFFSET;
	}
	
	// Events
	
	void OnRoomEntered(ArRoomData roomData) {
		ShowMoveCursor(false);
	}
	
	void MovementAnimationComplete(tk2dAnimatedSprite sprite, int clip) {
		ShowMoveCursor(false);
	}
}
