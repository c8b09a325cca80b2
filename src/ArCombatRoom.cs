using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent( typeof(ArGameRoom) )]
public class ArCombatRoom : MonoBehaviour 
{
	#region fields
	
	private const float INITIAL_WEIGHTS = 2;
	private const float WEIGHT_REDUCER = 0.8f;
	private const float AMBUSH_HEIGHT = 20;
	private const float AMBUSH_HEIGHT_VARIANCE = 5;
	
	public ArGameRoom gameRoom;
	
	public ArCombatDifficulty difficulty;
	public List<GameObject> enemies;
	
	#endregion
	
	#region unity callbacks
	
	public virtual void Awake()
	{
		gameRoom = GetComponent<ArGameRoom>();
		// A list assigned in the inspector is kept.
		if ( enemies == null )
		{
			enemies = new List<GameObject>();
		}
	}
	
	private void OnEnable()
	{
		ArEventManager.Enemy.OnDeath += UpdateEnemyList;
		
		ArEventManager.Combat.OnCooldown += OnCooldown;
	}
	
	private void OnDisable()
	{
		ArEventManager.Enemy.OnDeath -= UpdateEnemyList;
		
		ArEventManager.Combat.OnCooldown -= OnCooldown;
	}
	
	#endregion

	#region helpers	
	
	public virtual void UpdateEnemyList( GameObject enemy )
	{
		// Iterating backwards keeps RemoveAt from skipping entries. Destroyed (null) entries are
		// pruned as well.
		for ( int i = enemies.Count - 1; i >= 0; i-- )
		{
			if ( enemies[i] == enemy || enemies[i] == null )
			{
				enemies.RemoveAt( i );
			}
		}
		
		// This fires on every death that leaves the list empty, even for an enemy that was not
		// listed.
		if ( enemies.Count == 0 )
		{
			ArEventManager.Combat.OnRoomCleared( this );
		}
	}
	
	#endregion

	#region placement	

	public void GenerateTest( List<ArPosition> contents )
	{
		GameObject testEnemy = ArManagerReferences.combatPrefabs.availableEnemies[0];
		
		
		for ( int i = 0; i < 50; ++i )
		{
			GameObject currEnemy = ArEnemyController.InstantiateEnemy( testEnemy ).gameObject;
			contents.Add( currEnemy.GetComponent<ArPosition>() );
			enemies.Add( currEnemy );
			
		}
	}
	
	public List<GameObject> CreateEnemies( List<ArPosition> contents, int points )
	{
		System.Random rnd = new System.Random();
		
		List<GameObject> result = new List<GameObject>();
		List<GameObject> enemyChoices = ArManagerReferences.combatPrefabs.availableEnemies;
		
		
		for ( int j = enemyChoices.Count; j > 0; --j )
		{
			int index = rnd.Next( j );
			
			GameObject currObject = enemyChoices[index];
			enemyChoices.RemoveAt( index );
			ArPopulatable currPopulatable = currObject.GetComponent<ArPopulatable>();
			// A type is used only if its minimum group fits the budget. For example, 10 points,
			// difficulty 3 and a minimum of 2 pass.
			if ( currPopulatable.minSpawnNumber * currPopulatable.difficultyValue <= points )
			{
				// The upper bound of Next is exclusive, so the group size is from min to max - 1.
				// Spawning also stops once points drop below one enemy's cost, so 10 points at
				// cost 3 yield at most 3 enemies.
				index = rnd.Next( currPopulatable.minSpawnNumber, currPopulatable.maxSpawnNumber );
			
			
				for ( ; index > 0 && currPopulatable.difficultyValue <= points; points -= currPopulatable.difficultyValue, index-- )
				{			
					GameObject currEnemy = ArEnemyController.InstantiateEnemy( currObject ).gameObject;
					enemies.Add( currEnemy );
					result.Add( currEnemy );
					contents.Add( currEnemy.GetComponent<ArPosition>() );
					
				}
			}
		}
		
		return result;
	}
	
	public virtual void GenerateEnemies( List<ArPosition> contents )
	{
	
		int points = ArManagerReferences.combatPrefabs.GetDifficultyPoints( difficulty );
		foreach ( ArPosition currContent in contents )
		{
			ArPopulatable currPop = currContent.GetComponent<ArPopulatable>();
			if ( currPop != null )
			{
				// Content already placed spends budget. The result can go negative, and then no
				// type passes the budget check.
				points -= currPop.difficultyValue;
			}
		}
		
		// create enemies
		CreateEnemies( contents, points );
		
		// then place ALL content
		PlaceContents( contents );
	}
	
	public void PlaceContents( List<ArPosition> contents )
	{
		// collect the populatable contents
		List<GameObject> objects = new List<GameObject>();
		foreach ( ArPosition contentPos in contents )
		{
			ArPopulatable contentPop = contentPos.gameObject.GetComponent<ArPopulatable>();
			if ( contentPop != null )
			{
				objects.Add( contentPos.gameObject );
			}
		}
		
		// create a collection and a weight for each of the 8 segments
		List<GameObject>[] combatPartitions = new List<GameObject>[8];
		for ( int i = 0; i < combatPartitions.Length; i++ )
		{
			combatPartitions[i] = new List<GameObject>();
		}
		float[] weights = new float[] { INITIAL_WEIGHTS, INITIAL_WEIGHTS, INITIAL_WEIGHTS,			// corners
										INITIAL_WEIGHTS, INITIAL_WEIGHTS, INITIAL_WEIGHTS,			// non corners
										INITIAL_WEIGHTS, INITIAL_WEIGHTS };							// middles (required)
		float[] tempWeights = new float[weights.Length];
		
		// iterate through each item
		foreach ( GameObject currObject in objects )
		{
			// given the range enum, get a copy of the collection of weights
			weights.CopyTo( tempWeights, 0 );
			
			// add the corresponding weight to the base weight
			switch ( currObject.GetComponent<ArPopulatable>().rangeValue )
			{
				case ArPopulatable.RangeValue.CLOSE:
					
					// iterate through the temp collection and add the close weights 
					for ( int i = 0; i < tempWeights.Length; i++ )
					{
						tempWeights[i] += ArCombatPrefabs.CLOSE_SEGMENT_WEIGHT_ARRAY[i];
					}
					break;
				case ArPopulatable.RangeValue.MID:
					
					// iterate through the temp collection and add the mid weights 
					for ( int i = 0; i < tempWeights.Length; i++ )
					{
						tempWeights[i] += ArCombatPrefabs.MID_SEGMENT_WEIGHT_ARRAY[i];
					}	
					break;
				case ArPopulatable.RangeValue.FAR:
					
					// iterate through the temp collection and add the far weights 
					for ( int i = 0; i < tempWeights.Length; i++ )
					{
						tempWeights[i] += ArCombatPrefabs.FAR_SEGMENT_WEIGHT_ARRAY[i];
					}
					
					break;
				case ArPopulatable.RangeValue.NONE:
					break;
				default:
					break;
			}
			
			// verify no weight is less than 0
			for ( int i = 0; i < tempWeights.Length; i++ )
			{
				// Range bonuses may be negative. Clamping keeps any segment from subtracting from
				// the roll total.
				if ( tempWeights[i] < 0 )
				{
					tempWeights[i] = 0;
				}
			}
			
			// now approximate a choice
			float currWeight = 0;
			foreach( float t in tempWeights )
			{
				currWeight += t;
			}
			
			// randomize
			currWeight = UnityEngine.Random.value * currWeight;
			
			// loop until exhausted
			int delegateIndex = tempWeights.Length;
			// This is a roulette pick that walks from the last segment down. The loop stops at the
			// segment whose weight pushes the remaining roll to zero or below, and delegateIndex
			// is that segment.
			while ( delegateIndex > 0 && currWeight > 0 )
			{
				// remove weight
				currWeight -= tempWeights[delegateIndex - 1];
				
				// decrement
				delegateIndex--;
			}
			
			// add object
			combatPartitions[delegateIndex].Add( currObject );
			
			// mod segment value
			weights[delegateIndex] *= WEIGHT_REDUCER;
			
		}
		
		
				
		
		
		// From the entry direction, proofread the list and output
		ArDirection entry = gameRoom.directionEntered;
		
		// Nicer to work with broken out arrays
		List<GameObject>[] reordered = new List<GameObject>[combatPartitions.Length + 1];
		
		switch ( entry ) 
		{
			case ArDirection.SOUTH:
				reordered[0] = combatPartitions[7];
				reordered[1] = combatPartitions[4];
				reordered[2] = combatPartitions[6];
				reordered[3] = combatPartitions[5];
				reordered[4] = combatPartitions[1];
				reordered[5] = combatPartitions[3];
				reordered[6] = combatPartitions[2];
				reordered[7] = new List<GameObject>();	// CLOSER BOSS SPAWN IN VICINITY OF WRECKURSION
				reordered[8] = combatPartitions[0];
				break;
				
			case ArDirection.NORTH:
				reordered[0] = combatPartitions[0];
				reordered[1] = new List<GameObject>();	// CLOSER BOSS SPAWN IN VICINITY OF WRECKURSION
				reordered[2] = combatPartitions[2];
				reordered[3] = combatPartitions[3];
				reordered[4] = combatPartitions[1];
				reordered[5] = combatPartitions[5];
				reordered[6] = combatPartitions[6];
				reordered[7] = combatPartitions[4];
				reordered[8] = combatPartitions[7];
				break;
				
			case ArDirection.WEST:
				reordered[0] = combatPartitions[6];
				reordered[1] = combatPartitions[3];
				reordered[2] = combatPartitions[0];
				reordered[3] = combatPartitions[4];
				reordered[4] = combatPartitions[1];
				reordered[5] = new List<GameObject>();	// CLOSER BOSS SPAWN IN VICINITY OF WRECKURSION
				reordered[6] = combatPartitions[7];
				reordered[7] = combatPartitions[5];
				reordered[8] = combatPartitions[2];
				break;
				
			case ArDirection.EAST:
				reordered[0] = combatPartitions[0];
				reordered[1] = combatPartitions[3];
				reordered[2] = combatPartitions[6];
				reordered[3] = new List<GameObject>();	// CLOSER BOSS SPAWN IN VICINITY OF WRECKURSION
				reordered[4] = combatPartitions[1];
				reordered[5] = combatPartitions[4];
				reordered[6] = combatPartitions[2];
				reordered[7] = combatPartitions[5];
				reordered[8] = combatPartitions[7];
				break;
				
			default:
				break;
		}
		
		combatPartitions = reordered;
		
		// if any events want to modify the direction, then this is the time to do it!
		if ( ArEventManager.Population.OnEnemiesPlaced != null )
		{
			// Handlers receive the grid array itself, and placement reads it afterwards, so their
			// changes take effect.
			ArEventManager.Population.OnEnemiesPlaced( entry, combatPartitions );
		}
		
		// NOW! go thru the directions and place objects
		for ( int i = 0; i < combatPartitions.Length; i++ ) 
		{
			foreach ( GameObject currPlaceable in combatPartitions[i] ) 
			{
				// generate an x and a y value that will have values based on the segment
				float xPos = (UnityEngine.Random.value + i % 3) / 3;
				float yPos = (UnityEngine.Random.value + i / 3) / 3;

				// place by xy
				ArPosition pos = currPlaceable.GetComponent<ArPosition>();				
				ArPlacer.Place( pos, gameRoom.roomMesh, xPos, yPos, 0 );
			}
		}
	}
	
	public GameObject GenerateMiniboss( List<ArPosition> contents )
	{
		List<GameObject> enemyList = ArManagerReferences.combatPrefabs.allEnemies;
		
		System.Random rnd = new System.Random();
		
		// NOTE: This used to pick a static fat enemy, guardian of the room.
		// now we pick from all available enemies.
		
		GameObject miniboss = null;
		ArEnemyController miniBossControl = null;
		ArCharacter miniBossCharacter = null;
		
		do
		{
			int index = rnd.Next( enemyList.Count );
			miniboss = enemyList[index];
			enemyList.Remove( miniboss );
		
			miniBossControl = miniboss.GetComponent<ArEnemyController>();
		} while( !miniBossControl.canBeMiniBoss && enemyList.Count > 0);
		
		miniboss = ArEnemyController.InstantiateEnemy( miniboss ).gameObject;
		miniBossControl = miniboss.GetComponent<ArEnemyController>();
		miniBossCharacter = miniboss.GetComponent<ArCharacter>();
		
		ArModule.Type moduleType = miniBossControl.supportedModules[rnd.Next(0, miniBossControl.supportedModules.Length)];
		
		// make sure the type selected is valid for the depth
		if ( ArModuleData.ModuleStats.getFirstFloor( moduleType ) > ArWhiteBoard.session.depth )
		{
			for ( int i = 0; i < miniBossControl.supportedModules.Length; i++ )
			{
				moduleType = miniBossControl.supportedModules[i];
				if ( ArModuleData.ModuleStats.getFirstFloor( moduleType ) <= ArWhiteBoard.session.depth )
				{
					break;
				}
			}
		}
		
		/*	Two types of Minibosses now: SuperMinibosses and Minibosses
		 * 	Super minibosses are stronger minibosses who will drop rare weapons (kinda like the old ones if u will)
		 * 	Minibosses are stronger minibosses who drop weapons still 
		 */
		ArModule weapon = null;
		if (gameRoom.data.superMiniboss) {
			weapon = ArModuleGen.GenerateModule(ArWhiteBoard.session.depth, true, ArEquipment.Rarity.UNCOMMON, moduleType);
			
			// stats
			miniBossControl.size *= 1.8f;	
			miniBossCharacter.mass *= 1.8f;
			miniBossCharacter.baseSpeedModifier *= 1.3f;
			miniBossCharacter.maxHealth *= 2;
			
			// weapon
			miniBossControl.enemyBody.weapon = new ArModule( weapon.ToConfig() );
			foreach ( ArModifier currModifier in miniBossControl.enemyBody.weapon.modifiers ) {
				if (currModifier != null && currModifier.type != ArModifier.Type.NONE) {
					currModifier.rankUp();	
				}
			}
			
			// increase damage
			miniBossControl.enemyBody.weapon.damage *= 1.1f;	
			// reduce cooldown
			miniBossControl.enemyBody.weapon.cooldown *= 0.2f;
		}
		else {
			weapon = ArModuleGen.GenerateModule(ArWhiteBoard.session.depth, true, ArEquipment.Rarity.COMMON, moduleType);
			
			// weapon
			miniBossControl.enemyBody.weapon = new ArModule( weapon.ToConfig() );
			miniBossControl.enemyBody.weapon.cooldown *= 0.4f;
			
			// stats
			miniBossControl.size *= 1.4f;	
			miniBossCharacter.mass *= 1.4f;
			miniBossCharacter.baseSpeedModifier *= 1.4f;
			miniBossCharacter.maxHealth *= 1.5f;
		}
		
		miniBossControl.isMiniBoss = true;
		miniBossControl.dropsItsModule = true;

		// drop the generated module
		miniBossControl.enemyBody.weaponDrop = weapon;
		
		// add to lists
		enemies.Add( miniboss );
		// Health is set after maxHealth is scaled, so the miniboss starts at full health.
		miniBossCharacter.health = miniBossCharacter.maxHealth;
		contents.Add( miniboss.GetComponent<ArPosition>() );
		
		return miniboss;
	}
	
	public void PlaceEnemyInAir( GameObject enemy, float xPos, float yPos )
	{
		ArPosition currPosition = enemy.GetComponent<ArPosition>();
		ArCharacter chrctr = enemy.GetComponent<ArCharacter>();
		
		// height will be AMBUSH_HEIGHT + or - HEIGHT_VARIANCE
		float height = AMBUSH_HEIGHT + AMBUSH_HEIGHT_VARIANCE * ArMath.NormalDistribution();
		
		// place
		ArPlacer.Place( currPosition, gameRoom.roomMesh, xPos, yPos, height );
		
		// absolute force
		chrctr.Stagger( new Vector3( 0, -0.1f, 0 ) );
	}
	// could be useful for any ambush spawning
	public virtual void SpawnAmbush( List<GameObject> enemiesToSpawn )
	{
		
		foreach ( GameObject currEnemy in enemiesToSpawn )
		{
			// randomize x and y
			float xPos = UnityEngine.Random.value;
			float yPos = UnityEngine.Random.value;
			
			PlaceEnemyInAir( currEnemy, xPos, yPos );
		}
		
	}
	
	public void SpawnAmbush( List<ArPosition> contents, GameObject[] availableEnemies, int number )
	{				
		System.Random rnd = new System.Random();
		
		List<GameObject> enemiesToSpawn = new List<GameObject>();
		
		for ( ; number > 0; number-- )
		{
			// quick select
			GameObject currObject = availableEnemies[rnd.Next( availableEnemies.Length )];
			
			// instantiate directly with prefab model
			currObject = ArEnemyController.InstantiateEnemy( currObject ).gameObject;
		
			// and add to enemies list
			enemies.Add( currObject );
			
			// now add to placement lists for single ambush
			enemiesToSpawn.Add( currObject );
			
			// add to contents
			contents.Add( currObject.GetComponent<ArPosition>() );
				
		}
		
		SpawnAmbush( enemiesToSpawn );
	}
	
	
	#endregion
	#region ui/texts/guis
	
	private void OnCooldown( ArModule module )
	{
		if ( !ArProgress.seenCooldownPopup )
		{
			string message = "Modules overheat after a certain number of\nuses. " + module.name + " will be unusable for a few seconds while it cools down.";
			StartCoroutine( CooldownPopup( message ) );
		}
	}
	
	private IEnumerator CooldownPopup( string message )
	{
		yield return new WaitForEndOfFrame();
		ArManagerReferences.popupManager.CreatePopup( message, ArTypes.Popup.Generic.OK_STRING, ArTypes.Popup.Generic.OK_ACTION );
		// The flag is set only once the popup exists, one frame after the cooldown event.
		ArProgress.seenCooldownPopup = true;
	}
	
	#endregion
}
