using UnityEngine;

// this is a straight up monobehaviour (attached to a cube in the test scene).
// As we can see, assets that are not serializable objects can be stored as a component.
// However, the asset is a shared asset (stored in the project) which means there is 
// only one copy of it, and all gameobjects/components reference to it.  This allows
// Object.Equals(resource) to compare true for two gameobject's components.  We can use
// this trick whenever a component or gamobject contains a unique reference to some unity
// asset.

// See ArrayOfPrefabs
[AddComponentMenu("Storage/Tests/Additional Data Storage")]
public class AdditionalDataStorage : MonoBehaviour {
	// is serialized because it is public
	public AdditionalData data;
	
	/// <summary>
	/// Every component given the same data object points to one shared instance, so the value check
	/// holds only if loading restores that reference.
	/// </summary>
	void Start () {
		// Don't create data if we're deserializing
        // because then we'll just loose the state that we're going to check
        if ( LevelSerializer.IsDeserializing )
            return;

		// 'data' would be initialized on Deserialization (directly, not through this start function)
		// if it had been serialized.  Otherwise, we'll initialize it here.
		//
		// No check for Object.operator==(Object, null) is neccessary because data will not equal 
		// null on deserialization if it had been serialized (because we told it to be). If data 
		// was not serialized and we're loading, then the editor related data we have in here will 
		// be the only thing that allows this line to execute, all other circumstances should
		// skip the if (including new gameobjects that just happened to have this same instance
		// in the editor).
		if ( data == null ) {
			// CreateInstance makes a runtime-only object with a fresh random value; it is not
			// written into the project.
			data = ScriptableObject.CreateInstance<AdditionalData>();
		}
	}
}
