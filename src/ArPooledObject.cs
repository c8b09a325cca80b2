using UnityEngine;

#pragma warning disable 1591

// This class maintains the handle to its source prefab.
// It is intended to provide a public way for giving and
// setting data to the object, and deactivate it on a
// destroy event.

// That latter reason is to prevent more objects from being
// destroyed than activated in the pool.
// Use "Deactivate" like you would "Destroy" or just
// use "ArPool Remove" in GetComponent cases!
public class ArPooledObject : MonoBehaviour {
	// This is necessary because you can't check 
	// to see if you're errorenously destroying an
	// object when the applicaion quits!
	static bool _removeDestroyedFromPool = true; 
	
	// All pooled objects should have this
	[HideInInspector]
	public GameObject sourcePrefab;
	
	/// <summary>
	/// Removes a destroyed object from its pool so the pool never hands out a destroyed reference.
	/// Skipped after quit and while no pools exist.
	/// </summary>
	private void OnDestroy() {
		if(_removeDestroyedFromPool &&
		   ArPoolManager.instance != null &&
		   ArPoolManager.instance.pools.Count != 0) {
			ArPoolManager.instance.Remove(gameObject);
		}
	}
	
	private void OnApplicationQuit() {
		// Static flag that is set once on quit and never reset, so every later OnDestroy skips
		// pool removal.
		_removeDestroyedFromPool = false;
	}
}
