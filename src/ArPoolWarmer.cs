using System;
using UnityEngine;

#pragma warning disable 1591

public class ArPoolWarmer : MonoBehaviour {
	public WarmingData[] objectsToWarm;

	void Start () {
		foreach (WarmingData data in objectsToWarm) {
			// skip if it is a "low quality" object, and we have high quality on:
			if (ArOptions.highQuality && data.lowQualityOnly) {
				continue;
			}
			// Allocate adds to whatever the pool already holds, so each Start adds
			// amountToAllocate more objects.
			ArPoolManager.instance.Allocate(data.prefab, data.amountToAllocate, data.capMaxAmount);
		}
	}
	
	[Serializable]
	public class WarmingData {
		public GameObject prefab;
		public int amountToAllocate;
		public bool capMaxAmount;
		public bool lowQualityOnly;
	}
}
