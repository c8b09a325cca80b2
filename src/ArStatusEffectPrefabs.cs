/*
 * Registers itself on Awake as the shared holder of the status-effect prefab.
 */
using UnityEngine;

public class ArStatusEffectPrefabs : MonoBehaviour {
	public GameObject status;
	
	private void Awake() {
		ArManagerReferences.statusEffectPrefabs = this;
	}
}
