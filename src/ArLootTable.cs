/*
 * Weighted random choice of a drop or a rarity; a drop that has its own loot table is resolved
 * through that table again.
 */
using System;
using UnityEngine;

public class ArLootTable: MonoBehaviour {
	public GameObject[] drops;
	public float[] chances;
	public float[] rarities = new float[] { 10.0f, 7.0f, 5.0f, 1.0f, 0.0f };
	
	int Weighted(float[] odds) {
		var total = 0.0f;
		
		for(int i=0; i< odds.Length; i++) {
			total += odds[i];
		}

		// For rarities the total is 23, so a roll of 15 passes 10 (leaving 5) and returns index 1.
		// A roll equal to the total falls through to the last index.
		var roll = UnityEngine.Random.value * total;
		
		for(int i=0; i < odds.Length; i++) {
			if(odds[i] > roll) {
				return i;
			}
			roll -= odds[i];
		}
		
		return odds.Length-1;
	}
	
	public GameObject GetDrop() {
		GameObject toDrop = drops[Weighted(chances)];
		var dropTable = toDrop.GetComponent<ArLootTable>() as ArLootTable;
		
		if(dropTable != null) {
			return dropTable.GetDrop();
		} else {
			return toDrop;
		}
	}
	
	public ArEquipment.Rarity GetRarity() {
		return (ArEquipment.Rarity)Weighted(rarities);
	}
}
