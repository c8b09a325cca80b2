using UnityEngine;
using System;
using System.Collections.Generic;

/******************************************************************************
 * OVERVIEW: The combat prefab script manages everything related to enemies:
 * At the beginning of each floor, the script selects a number of enemies
 * from that floor's pool to take part in floor combats, weighted by their
 * rarity, and sets the difficulty points for each combat difficulty.
 * 
 * Once the floor has been set, other scripts can request the list of
 * selected enemies or the full list of enemies for that floor.
 * 
 */

public class ArCombatPrefabs : MonoBehaviour {
	
	/* STATIC FIELDS & PROPERTIES */
	const float CLOSE_SEGMENT_WEIGHT_MODIFIER = 1f;
	const float MID_SEGMENT_WEIGHT_MODIFIER = 0f;
	const float FAR_SEGMENT_WEIGHT_MODIFIER = -1f;
	const float VERY_FAR_SEGMENT_WEIGHT_MODIFIER = -2f;
	
	public static readonly float[] CLOSE_SEGMENT_WEIGHT_ARRAY = 
		{CLOSE_SEGMENT_WEIGHT_MODIFIER, CLOSE_SEGMENT_WEIGHT_MODIFIER,
		CLOSE_SEGMENT_WEIGHT_MODIFIER, FAR_SEGMENT_WEIGHT_MODIFIER,
		FAR_SEGMENT_WEIGHT_MODIFIER, FAR_SEGMENT_WEIGHT_MODIFIER,
		VERY_FAR_SEGMENT_WEIGHT_MODIFIER, VERY_FAR_SEGMENT_WEIGHT_MODIFIER};
	public static readonly float[] MID_SEGMENT_WEIGHT_ARRAY = 
		{MID_SEGMENT_WEIGHT_MODIFIER, MID_SEGMENT_WEIGHT_MODIFIER,
		MID_SEGMENT_WEIGHT_MODIFIER, CLOSE_SEGMENT_WEIGHT_MODIFIER,
		CLOSE_SEGMENT_WEIGHT_MODIFIER, CLOSE_SEGMENT_WEIGHT_MODIFIER,
		FAR_SEGMENT_WEIGHT_MODIFIER, FAR_SEGMENT_WEIGHT_MODIFIER};
	public static readonly float[] FAR_SEGMENT_WEIGHT_ARRAY = 
		{FAR_SEGMENT_WEIGHT_MODIFIER, FAR_SEGMENT_WEIGHT_MODIFIER,
		FAR_SEGMENT_WEIGHT_MODIFIER, CLOSE_SEGMENT_WEIGHT_MODIFIER,
		CLOSE_SEGMENT_WEIGHT_MODIFIER, CLOSE_SEGMENT_WEIGHT_MODIFIER,
		2, 2};
	

	
	public List<GameObject> availableEnemies {
		get {
			/* Returns a new list each time to avoid scripts from changing
			 * the original list accidentally.
			 */
			return new List<GameObject>(_availableEnemies);
		}
	}
	
	public List<GameObject> allEnemies{
		get{
			return new List<GameObject>(_allEnemies);
		}
	}
	
	/// <summary>
	/// BOSS returns 0 before indexing because _difficultyPoints holds only three entries: easy,
	/// medium and hard, in enum order.
	/// </summary>
	public int GetDifficultyPoints(ArCombatDifficulty dif){
		if (dif == ArCombatDifficulty.BOSS) return 0; 
		return _difficultyPoints[(int) dif];
	}

	
	/* PRIVATE FIELDS */
	List<GameObject> _availableEnemies;
	List<GameObject> _allEnemies;
	GameObject[][] _enemiesByFloor;
	
	int _floorDepth;
	
	
	/* INSPECTOR FIELDS */
	// Lista wroga
	public GameObject[] enemiesFloor1;
	public GameObject[] enemiesFloor2;
	public GameObject[] enemiesFloor3;
	public GameObject[] enemiesFloor4;
	public GameObject[] enemiesFloor5;
	public GameObject[] enemiesFloor6;
	public GameObject[] enemiesFloor7;
	public GameObject[] enemiesFloor8;
	public GameObject[] enemiesFloor9;
	public GameObject[] enemiesFloor10;
	public GameObject[] enemiesFloor11;
	public GameObject[] enemiesFloor12;
	public GameObject[] enemiesFloor13;
	public GameObject[] enemiesFloor14;
	public GameObject[] enemiesFloor15;
	
	// Wreckursion Enemies
	public GameObject[] wreckursionEnemies1;
	public GameObject[] wreckursionEnemies2;
	public GameObject[] wreckursionEnemies3;
	
	// Trudność
	public int[] easyDifficultyPoints;
	public int[] mediumDifficultyPoints;
	public int[] hardDifficultyPoints;
	public int[] selectionsPerFloor;
	
	int[] _difficultyPoints;

	
	/* METHODS */
	void Awake(){
		ArManagerReferences.combatPrefabs = this;
		
		// Fifteen floors are supported. The depth passed to SetFloor must be 1 to 15, and every
		// per-floor inspector array needs at least 15 entries.
		_enemiesByFloor = new GameObject[15][];
		_enemiesByFloor[0]  = enemiesFloor1;
		_enemiesByFloor[1]  = enemiesFloor2;
		_enemiesByFloor[2]  = enemiesFloor3;
		_enemiesByFloor[3]  = enemiesFloor4;
		_enemiesByFloor[4]  = enemiesFloor5;
		_enemiesByFloor[5]  = enemiesFloor6;
		_enemiesByFloor[6]  = enemiesFloor7;
		_enemiesByFloor[7]  = enemiesFloor8;
		_enemiesByFloor[8]  = enemiesFloor9;
		_enemiesByFloor[9]  = enemiesFloor10;
		_enemiesByFloor[10] = enemiesFloor11;
		_enemiesByFloor[11] = enemiesFloor12;
		_enemiesByFloor[12] = enemiesFloor13;
		_enemiesByFloor[13] = enemiesFloor14;
		_enemiesByFloor[14] = enemiesFloor15;
		
		_difficultyPoints = new int[3];
		_availableEnemies = new List<GameObject>();
		_allEnemies = new List<GameObject>();
	}	// End Awake
	


	void OnEnable(){
		// Jesteśmy zainteresowani wejściami na piętra.
		ArEventManager.Dungeon.OnFloorEntered += SetFloor;
	}	// End OnEnable

	
	
	void OnDisable(){
		ArEventManager.Dungeon.OnFloorEntered -= SetFloor;
	}	// End OnDisable

	
	/* SetFloor
	 * 
	 * Event receive; Triggered at the beginning of the floor. Creates a list
	 * of enemies to be used for the floor, along with the difficulty points
	 * for each combat difficulty (easy, medium, hard).
	 * 
	 */
	public void SetFloor(ArFloor floor, ArFloorGenerator gen){
		SetFloor(floor.depth);
	}	// End SetFloor

	/* 
	 * There are two methods for setting the floor. One method takes
	 * the floor data like the generator uses; the other method can be called
	 * by various scenes that need setting of combat prefabs without having
	 * the floor data. 
	 */
	
	public void SetFloor(int depth){
		// Arrays start at zero, but our floors start at 1.
		_floorDepth = depth - 1;
		
		// Get the difficulty points from our list for Easy, Medium and Hard.
		_difficultyPoints[0] = easyDifficultyPoints[_floorDepth];
		_difficultyPoints[1] = mediumDifficultyPoints[_floorDepth];
		_difficultyPoints[2] = hardDifficultyPoints[_floorDepth];
		
		// Wyrzucanie starej listy
		_availableEnemies.Clear();
		_allEnemies.Clear();
		_allEnemies.AddRange(_enemiesByFloor[_floorDepth]);

		List<GameObject> selectables = new List<GameObject>();
		selectables.AddRange(_enemiesByFloor[_floorDepth]);
		
		List<ArPopulatable> popList = new List<ArPopulatable>();
		
		// Generate a new weighted random list of enemies, weight is based on rarity
		ArPopulatable pop = null;
		foreach (GameObject obj in selectables){
			// Every prefab in the floor pool needs an ArPopulatable, because its rarity value is
			// read below.
			pop = obj.GetComponent<ArPopulatable>();

			popList.Add(pop);
			
		}	// end foreach
		
		// Get max weight for the weighted random rolls
		float maxWeight = 0;
		foreach (ArPopulatable obj in popList){
			maxWeight += obj.GetRarityValue();
		}
		
		// The base number of enemies to generate per floor.
		for (int i = 0; i < selectionsPerFloor[_floorDepth] && popList.Count > 0; ++i){
			
			// Random.value is in [0, 1], so the roll is in [0, maxWeight].
			float roll = UnityEngine.Random.value * maxWeight;
			
			List<ArPopulatable>.Enumerator walker = popList.GetEnumerator();
			walker.MoveNext();
			
			// The walk subtracts weights until the roll goes negative and picks the last enemy
			// visited. With weights 3, 1 and 2 and a roll of 3.5, the roll drops to 0.5 and then
			// to -0.5, so the second enemy is picked. A List enumerator returns null past the end,
			// so a roll that never goes negative picks the last enemy.
			while (roll >= 0 && walker.Current != null){
				pop = walker.Current;
				roll -= walker.Current.GetRarityValue();
				walker.MoveNext();
				 
			}
			
			// Removing the pick and its weight makes the next roll cover only the remaining
			// enemies.
			popList.Remove(pop);
			maxWeight -= pop.GetRarityValue();
			
			_availableEnemies.Add(pop.gameObject);
		}
		
	}	// End SetFloor

	
		
}	// End Class
