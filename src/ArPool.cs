/*
 * Keeps instances of one prefab in two linked lists: active ones in activation order, and
 * deactivated ones ready for reuse. Activate hands these out instead of instantiating fresh
 * copies. When a finite capacity is set and the active list is full, Activate first deactivates
 * the oldest active object. Deactivated objects are disabled, unparented and hidden from the
 * hierarchy, and Activate undoes this and repositions them. Allocate pre-creates disabled objects,
 * and every instance the pool creates gets an ArPooledObject that records its source prefab.
 */
using UnityEngine;
using System.Collections.Generic;

#pragma warning disable 1591

public class ArPool {
	public const int INFINITE_CAPACITY = -1;

	public LinkedList<GameObject> activeList;
	public LinkedList<GameObject> deadList;
	public GameObject sourcePrefab;

	Transform _sourceTransform;
	int _capacity;

	public ArPool(GameObject sourcePrefab) {
		this.sourcePrefab = sourcePrefab;
		this.capacity = INFINITE_CAPACITY;

		_sourceTransform = sourcePrefab.GetComponent<Transform>();

		this.activeList = new LinkedList<GameObject>();
		this.deadList = new LinkedList<GameObject>();
	}

	public int capacity {
		get {
			return _capacity;
		}
		set {
			// A finite capacity below the current total of active and dead objects is ignored, and
			// the old value stays.
			if(value == INFINITE_CAPACITY ||
			   value >= count) {
				_capacity = value;
			}
			else {
				// OH NO! Error!
			}
		}
	}
	public int count {
		get {
			return activeList.Count + deadList.Count;
		}
	}

	public GameObject Activate() {
		return this.Activate(_sourceTransform.position, _sourceTransform.rotation);
	}
	public GameObject Activate(Vector3 position, Quaternion rotation) {
		// For example, with capacity 3 and 3 objects active, the oldest active object is
		// deactivated first, so the active count stays at 3.
		if(activeList.Count >= capacity && capacity != INFINITE_CAPACITY) {
			//
			// WARNING! The OLDEST OBJECT TO REMAIN ACTIVE HAS BEEN REMOVED
			//
			GameObject longestAlive = activeList.First.Value;
			this.Deactivate(longestAlive, false);
		}

		GameObject gameObject;
		if(deadList.Count > 0) {
			gameObject = deadList.First.Value;
			deadList.RemoveFirst();

			gameObject.hideFlags = HideFlags.None;

			Transform trans = gameObject.GetComponent<Transform>();
			trans.position = position;
			trans.rotation = rotation;
			trans.parent = null;
			
			gameObject.SetActive(true);
		}
		else {
			gameObject = InstantiateObject(position, rotation);
		}
		
		activeList.AddLast(gameObject);

		return gameObject;
	}

	public void Deactivate(GameObject toDeactivate, bool mayRepeat = false) {
		// Are we ok with deactivating anything, event if it's not here?
		if(mayRepeat && !activeList.Contains(toDeactivate)) {
			return;
		}

		toDeactivate.SetActive(false);
		toDeactivate.transform.parent = null;
		
		activeList.Remove(toDeactivate);
		deadList.AddLast(toDeactivate);

		toDeactivate.hideFlags = HideFlags.HideInHierarchy;
	}

	public void Remove(GameObject toRemove) {
		// The reference is only dropped from whichever list holds it; the object itself is neither
		// destroyed nor disabled here.
		if(activeList.Contains(toRemove)) {
			activeList.Remove(toRemove);
		}
		else if(deadList.Contains(toRemove)) {
			deadList.Remove(toRemove);
		}
		else {
			// It's gone!
		}
	}

	public void Allocate(int amount) {
		// Adjust capacity accordingly
		int testCapacity = count + amount;
		// A finite capacity grows to fit: count 2, capacity 3 and amount 4 set capacity to 6. An
		// infinite capacity stays infinite.
		if (testCapacity > capacity && capacity != INFINITE_CAPACITY) {
			capacity = testCapacity;
		}

		// Load up the requested amount of undestroyed objects
		for(int i = 0; i < amount; i++) {
			GameObject newObject = InstantiateObject(Vector3.zero, Quaternion.identity);
			newObject.SetActive(false);

			deadList.AddLast(newObject);
			newObject.hideFlags = HideFlags.HideInHierarchy;
		}
	}

	#region Private Methods

	GameObject InstantiateObject(Vector3 position, Quaternion rotation) {
		// Setup a tracable object
		GameObject newObject = Object.Instantiate(sourcePrefab, position, rotation) as GameObject;
		// This marker lets a manager find the source prefab of any instance created by the pool.
		ArPooledObject genericScript = newObject.AddComponent(typeof(ArPooledObject)) as ArPooledObject;
		genericScript.sourcePrefab = sourcePrefab;

		return newObject;
	}

	#endregion //End Private Methods
}
