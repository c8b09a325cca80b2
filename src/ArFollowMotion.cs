/*
 * Shifts this object each frame by the target's world movement times followRatio, so 0.5 moves it
 * half as far.
 */
using UnityEngine;

public class ArFollowMotion: MonoBehaviour {
	public Transform target;
	Transform _transform;
	
	Vector3 _prevPosition;
	public float followRatio = 1.0f;
	
	void Awake() {
		_transform = transform;
		if(target != null) {
			_prevPosition = target.position;
		}
	}

	void Update() {
		if(target != null) {
			Vector3 delta = target.position - _prevPosition;
			if(delta.sqrMagnitude > 0) {
				_transform.Translate(delta * followRatio, Space.World);
				_prevPosition = target.position;
			}
		}
	}
}
