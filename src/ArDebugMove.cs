/*
 * Moves this object each frame from keyboard input, sending the step through its ArPosition when
 * one was found and otherwise moving the Transform in world space.
 */
using UnityEngine;

/// <summary>
/// Debug move. A debug component that moves an object with a positional z translation
/// </summary>
[RequireComponent(typeof(ArPosition))]
public class ArDebugMove : MonoBehaviour {
	private ArPosition position;
	
	public float speed = 4.0f;
	
	private void Start () {
		position = GetComponent<ArPosition>();
	}
	
	private void Update () {
		Vector3 transVec = Vector3.zero;
		if (Input.GetKey(KeyCode.A)) {
			transVec.x = -1.0f;
		} else if (Input.GetKey(KeyCode.D)) {
			transVec.x = 1.0f;
		}
		if (Input.GetKey(KeyCode.W)) {
			transVec.z = 1.0f;
		} else if (Input.GetKey(KeyCode.S)) {
			transVec.z = -1.0f;
		}
		if (Input.GetKey(KeyCode.Q)) {
			transVec.y = -1.0f;
		} else if (Input.GetKey(KeyCode.E)) {
			transVec.y = 1.0f;
		}
		
		// Scaling by deltaTime keeps movement frame-rate independent: at speed 4 and 0.02 s
		// frames, each held axis moves 0.08 units, and diagonal moves are not normalized.
		transVec *= speed * Time.deltaTime;
		
		if(position != null) {
			position.Translate(transVec);
		} else {
			transform.Translate(transVec, Space.World);
		}
		
		// Rotation input is not scaled by deltaTime, so the Transform fallback turns one degree
		// per frame.
		float transIn = .0f;
		if (Input.GetKey(KeyCode.R)) {
			transIn = -1f;
		} else if (Input.GetKey(KeyCode.F)) {
			transIn = 1f;
		}
		if(position != null) {
			position.Rotate(transIn);
		} else {
			transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, transform.eulerAngles.z + transIn);
		}
	}
}
