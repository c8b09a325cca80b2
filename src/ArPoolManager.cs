using System;
using UnityEngine;
using System.Collections.Generic;

#pragma warning disable 1591

// This class manages all the active ArPools and provides one easy
// interface for accessing all the gameobjects!
public class ArPoolManager {
	//
	// Because this is a non-monobehaviour singleton
	// it is best that all methods are static, but I
	// still fell that what this class actually does is
	// easier to read in an object oriented manner!
	//
	// Just keep in mind that this class cannot take
	// advantage of Awake or Start and such.
	// 

	// Static part of the class:
	private static ArPoolManager _instance;

	public Dictionary<GameObject, ArPool> pools;

	/// <summary>
	/// The constructor is private, so only the instance getter creates one, and it subscribes to
	/// OnLevelUnloaded exactly once.
	/// </summary>
	private ArPoolManager() {
		if(_instance != null && _instance != this) {
			// Another one exists!
		}

		this.pools = new Dictionary<GameObject, ArPool>();		

		ArEventManager.Game.OnLevelUnloaded += this.OnLevelUnloaded;
	}

	public static ArPoolManager instance {
		get {
			if (_instance == null) {
				_instance = new ArPoolManager();
			}
			
			return _instance;
		}
	}

	public GameObject Activate(GameObject prefab) {
		ArPool pool = GetPool(prefab);
		return pool.Activate();
	}
	public GameObject Activate(GameObject prefab, Vector3 position, Quaternion rotation) {
		ArPool pool = GetPool(prefab);
		return pool.Activate(position, rotation);
	}

	public void Deactivate(GameObject deadObject, bool mayRepeat = false) {
		// Base case: we're quitting!
		if(instance.pools.Count == 0) {
			return;
		}

		ArPooledObject thisObject = deadObject.GetComponent<ArPooledObject>();
		// The object must carry ArPooledObject and come from a pool in the current dictionary, or
		// the lookup below throws.
		if(!pools.ContainsKey(thisObject.sourcePrefab)) {
			//Error Message
		}
		ArPool objectsPool = pools[thisObject.sourcePrefab];
		
		objectsPool.Deactivate(deadObject, mayRepeat);
	}
	public void Remove(GameObject deadObject) {
		// Base case: we're quitting!
		if(instance.pools.Count == 0) {
			return;
		}

		ArPooledObject thisObject = deadObject.GetComponent<ArPooledObject>();
		// Unlike Deactivate, an unknown source prefab is ignored here.
		if(!pools.ContainsKey(thisObject.sourcePrefab)) {
			// Object is already gone
			return;
		}
		ArPool objectsPool = pools[thisObject.sourcePrefab];
		
		objectsPool.Remove(deadObject);
	}

	/// <summary>
	/// Primes the necessary amount of GameObject for deployment
	/// Might as well uncap the arPool while we're at it!
	/// </summary>
	/// <param name="prefab">The GameObject to instantiate</param>
	/// <param name="amount">How many to instantiate</param>
	/// <param name="limitCapacity">The pool becomes capped at its current number of GameObjects upon reaching "amount"</param>
	public void Allocate(GameObject prefab, int amount, bool limitCapacity = false) {
		ArPool pool = GetPool(prefab);

		pool.Allocate(amount);

		if(limitCapacity) {
			// Caps the pool at its total after allocation, so it never grows past that. Later
			// activations recycle the oldest active object.
			pool.capacity = pool.count;
		}
	}

	#region Private

	/// <summary>
	/// Keyed by prefab reference, with one pool per prefab created on first use.
	/// </summary>
	private ArPool GetPool(GameObject prefab) {
		//Are we prime for a new pool, or is one found from the past?
		if(!pools.ContainsKey(prefab)) {
			ArPool pool = new ArPool(prefab);
			pools.Add(prefab, pool);
		}

		return pools[prefab];
	}

	private void OnLevelUnloaded() {
		// Swaps in an empty dictionary and never deactivates anything. Objects from earlier pools
		// are no longer tracked by any pool.
		pools = new Dictionary<GameObject, ArPool>();
	}

	#endregion // End Private
}
