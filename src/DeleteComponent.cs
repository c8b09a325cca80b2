using UnityEngine;

// shows that the component, after being deleted after serialization, is not created but DeletedComponent is.
// the only component that is created would be the ComponentExtensions.cs component which destroyes
// all components after deserialization
[AddComponentMenu("Storage/Tests/Delete Component")]
public class DeleteComponent : MonoBehaviour {
	
	// ComponentExtensions.cs*** destroys all components after serailization, but it doesn't destroy all components *before*
	// serailization because setting it wouldn't do anything.  We destroy the componet before serializing by hand.
	void Start () {
		// Removed only on a fresh start, so the saved state lacks DeletedComponent; Destroy takes
		// effect at the end of the current frame.
		if ( LevelSerializer.IsDeserializing == false )
			Destroy( GetComponent<DeletedComponent>() );
	}
}
