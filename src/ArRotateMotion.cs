/*
 * Spins around axis by speed degrees each frame, so its rate depends on frame rate.
 */
using UnityEngine;

public class ArRotateMotion: MonoBehaviour {
	private Transform _transform;
	public float speed;
	public Vector3 axis = Vector3.up;

	void Awake() {
		_transform = transform;
	}

	void Update() {
		_transform.Rotate(axis, speed);
	}
}
