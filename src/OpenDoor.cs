using UnityEngine;

// opens the door basically (adds physics force).
public class OpenDoor : MonoBehaviour {
	
	// Update is called once per frame
	void Update () {
		
		if ( Input.GetKeyDown(KeyCode.B) ) {
			// The impulse hits 0.3 units to the side of the center, so the body spins as well as
			// moves.
			rigidbody.AddForceAtPosition(Vector3.forward*10f, transform.position+new Vector3(0.3f,0f,0f), ForceMode.Impulse);
		}
		
	}
}
