/*
 * Registers itself in the combat manager's repellants list while enabled and takes itself off when
 * disabled.
 */
using UnityEngine;
using System.Collections;

[RequireComponent( typeof( ArPosition ) )]
public class ArRepellant : MonoBehaviour {
	
	public float strength;
	
	[HideInInspector]
	public ArPosition pos;
	
	public void Awake() {
		pos = GetComponent<ArPosition>();
	}
	
	public void OnEnable() {
		StartCoroutine(AddToRepellants());
	}
	
	
	IEnumerator AddToRepellants() {
		// Polls once per frame until a combat manager exists, so enabling early still registers.
		while(ArManagerReferences.combatManager == null) {
			yield return new WaitForEndOfFrame();
		}
		ArManagerReferences.combatManager.repellants.Add(this);
	}
	
		public void OnDisable() {
		if(ArManagerReferences.combatManager != null)
			ArManagerReferences.combatManager.repellants.Remove(this);
	}
}
