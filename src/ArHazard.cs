/*
 * Marker component with empty Start and Update; it requires ArPopulatable and ArPosition on the
 * same object.
 */
using UnityEngine;

[RequireComponent(typeof(ArPopulatable))]
[RequireComponent(typeof(ArPosition))]

public class ArHazard : MonoBehaviour {

    private void Start() {
    	
	}
    
	private void Update() {
        
    }

}
