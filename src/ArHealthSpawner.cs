using System;
using UnityEngine;

//Spawns a number of collectible health objects then destroys itself
public class ArHealthSpawner: ArCharacter {
	
	public int min = 1;
	public int max = 5;
	
	private void Start () {
		// Random.value lies in [0,1], so with min 1 and max 5 this gives 1 to 4, and 5 only when
		// the value is exactly 1.
		var num = (int)((UnityEngine.Random.value * (max-min)) + min);
		
		for ( int i  = 0; i < num; i++ ) {
			DropHealth();
		}
		//destroy this object after spawning
		StartCoroutine(Die());		
	}
}
