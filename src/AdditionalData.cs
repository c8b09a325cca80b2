using UnityEngine;

// This is a ScriptableObject.  There are many reasons for a serializable object not to be 
// directly tied to a game object (it can easily be shared among many objects or packaged within 
// a prefab).  To prove that we are saving and loading preoperly, initialize this object randomly
// on creation.  When loading a scene, each instance of this scene object *should* show the same
// random value, which would be a clear indication that it was loaded properly (re-initializing it
// randomly on load would mean that we did not load it properly, it there has to be be another
// copy of it created).
[AddComponentMenu("Storage/Tests/AdditionalData")]
public class AdditionalData : ScriptableObject {
	/// <summary>
	/// The initializer runs whenever an instance is created, so an unchanged value after a load
	/// shows the instance was restored rather than re-created.
	/// </summary>
	public float value = Random.value;
}
