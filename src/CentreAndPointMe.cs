using UnityEngine;

public class CentreAndPointMe : MonoBehaviour {
	public Transform ball1;
	public Transform ball2;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 d = (ball1.position - ball2.position);
		// Places this object at the midpoint of the two balls.
		transform.position = ball2.position + 0.5f*d;
		Vector3 up = Vector3.up;
		// Faces along d turned 90 degrees about world up, across the line between the balls;
		// coinciding balls give a zero direction.
		transform.rotation = Quaternion.LookRotation(Quaternion.AngleAxis(90, up) * d, up);
	}
}
