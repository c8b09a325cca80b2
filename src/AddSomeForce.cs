using UnityEngine;

// adds force to a character when added to a GameObject
public class AddSomeForce : MonoBehaviour {
	
	bool done;
	public Transform aChild;
	
	void Awake() {

		// Index 0 is this object's own Transform, so [1] is the first child found; without a child
		// this throws.
		aChild = GetComponentsInChildren<Transform>()[1];
	}

	void FixedUpdate() {
		if (done)
			return;
		
		done = true;
		
		rigidbody.angularVelocity = Random.insideUnitSphere*10;
    }
}
