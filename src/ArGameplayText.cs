using UnityEngine;

public class ArGameplayText : MonoBehaviour {
	//Static references
	public tk2dTextMesh damageText;
	
	private void Awake() {
		// Registers this holder so gameplay code can reach damageText through ArManagerReferences.
		ArManagerReferences.textPrefabs = this;
	}
	//Assigned in the editor
}
