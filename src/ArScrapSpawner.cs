using UnityEngine;

//Spawns a scrap of a given denomination then destroys itself.
public class ArScrapSpawner: ArCharacter {
	//Data
	public int denomination;
	public int num = 10;
	//Methods	
	
	private void Start () {
		// Spawns num scrap of the given denomination, then removes this spawner.
		MakeScrap(num, false, denomination);
		//destroy this object after spawning
		StartCoroutine(Die());
	}
}
