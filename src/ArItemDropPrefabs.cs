using UnityEngine;

public class ArItemDropPrefabs : MonoBehaviour {
	//Static references
	public ArDroppedEquipment moduleDrop;//"Gear" in the art, technically "module"
	public ArHealthCollectible healthDrop;
	public ArScrap scrapDrop;
	public ArTeleporter teleporter;
	public ArTerminal terminal;
	public ArDroppedEquipment plugin;
	
	private void Awake() {
		// Registers this holder so drop code can reach these editor-assigned prefabs through
		// ArManagerReferences.
		ArManagerReferences.itemPrefabs = this;
	}
	//Assigned in the editor
}
