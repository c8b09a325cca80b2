/*
 * Drives a multi-stage boss body: incoming damage is trimmed so health stops at a floor set by how
 * many parts are destroyed, bone animations are played on request, waves of enemies are spawned
 * while it rages, and a death sequence drops treasure and kills the room's other enemies. The
 * floor state (_initialHealth, _stages, _partsDestroyed, temporarilyDisabled) is shared by
 * TriggerCollisionHandler, CheckOverKill and TempVulnerability. A vulnerability phase lowers the
 * floor by one stage and ReactivatePart raises it again. Start must run before any damage so that
 * _initialHealth is captured.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public class ArWreckursionBody : MonoBehaviour
{
	
	/// <summary>
	/// Number of stages the health bar is split into, read and written through destructableParts.
	/// It is the divisor in every health-floor calculation.
	/// </summary>
	private float _stages;
	 public float destructableParts{
		get{return _stages;}
		set{_stages=value;}
	}
	
	/// <summary>
	/// Stages already broken. TempVulnerability adds one and ReactivatePart takes one away, and
	/// each step moves the floor by one stage.
	/// </summary>
	public float _partsDestroyed;
	/// <summary>
	/// Health captured in Start. The floor is this value times (1 - _partsDestroyed/_stages).
	/// </summary>
	private float _initialHealth;
	
	/// <summary>
	/// Plays three roles here: the room enemy count below which RageLoop spawns, the cap on
	/// _currentSpawnCount, and the depth above which the rage explosion plays.
	/// </summary>
	const int MAX_ENEMIES_SPAWNED = 10;
	/// <summary>
	/// Indexed by depth/5 - 1 with integer division, so depth 5 to 9 uses 0.35, depth 10 to 14 uses
	/// 0.3 and depth 15 to 19 uses 0.25.
	/// </summary>
	static readonly float[] UNIQUE_CHANCES = new float[] { 0.35f, 0.3f, 0.25f };
	
	const float RAGE_INTERVAL = 7;
	/// <summary>
	/// Enemies asked for in the next rage wave. It grows by one after each wave that spawns, up to
	/// MAX_ENEMIES_SPAWNED.
	/// </summary>
	int _currentSpawnCount = 2;

	private ArBoneAnimation _boneAnimation;
	private ArTintableBones _bodyDeathTint;
	private bool _alive = true;
	public bool alive
	{
		get
		{
			return _alive;
		}
	}
	
	public bool isOut;
	private ArCharacter _character;
	
	private Transform _deathEffectBone;
	private Transform _deathEffectBoneB;
	
	private Transform _deathParticles;
	private Transform _deathParticlesB;
	
	/// <summary>
	/// Damage of the last colliding delivery, kept so that CheckOverKill can test it against the
	/// floor.
	/// </summary>
	private float _currentDelivery;

	/// <summary>
	/// While false, damage is clamped to the floor. A delivery that would cross the floor sets it,
	/// as does the end of TempVulnerability; InitialVulnerability clears it.
	/// </summary>
	public bool temporarilyDisabled = false;
	
	/// <summary>
	/// Set by TempVulnerability when its five-second window ends with health still above the floor.
	/// </summary>
	public bool activateFistRevive=false;
	public bool healthSegmentDepleted=false;

	#region unity callbacks
	
	void Awake() 
	{
		_boneAnimation = GetComponent<ArBoneAnimation>();
		_bodyDeathTint = GetComponent<ArTintableBones>();
		
		_character = GetComponent<ArCharacter>();
		_character.immuneToStatusEffects = true;
		_character.mass = float.MaxValue;
	}
 	
	void OnEnable()
	{
		// Handlers are added here and removed in OnDisable, so a disabled body stops reacting to
		// damage and death.
		_character = GetComponent<ArCharacter>();
		_character.OnTakeDamage += CheckOverKill; 
		_character.OnTakeDamage += FlashBody;
		_character.OnDeath += OnWrecursionDeath;
		_character.OnDeath += EradicateEnemies;
	}
	
	void OnDisable()
	{
		_character.OnTakeDamage -= CheckOverKill;
		_character.OnDeath -= OnWrecursionDeath;
		_character.OnDeath -= EradicateEnemies;
		_character.OnTakeDamage -= FlashBody;
	}

	// Use this for initialization
	void Start () 
	{
		_boneAnimation.RegisterKeyframeTriggerDelegate( KeyframeTriggerHandler, false, false );
		_boneAnimation.RegisterTriggerCollisionDelegate( TriggerCollisionHandler, false, false );
		_initialHealth=GetComponent<ArCharacter>().health;
		
		_deathEffectBone = _boneAnimation.GetBoneTransform("BulletDeliveryAnchor");
		_deathEffectBoneB = _boneAnimation.GetBoneTransform("MissileDeliveryAnchor");
		
		// Invoked only when a listener exists, since calling a null delegate throws.
		if (ArEventManager.Population.OnBossSpawned != null) {
			ArEventManager.Population.OnBossSpawned(_character);
		}
	}

	void Update()
	{
		// do not allow anything else to play while _alive is false 
		if ( _alive && _character.health <= 0 )
		{	
			// Catches health reaching zero by any path. Clearing _alive inside this block keeps it
			// from running again on later frames.
			ArManagerReferences.soundManager.PlayOneShot (ArManagerReferences.soundManager.bossClips.mechExploding);
			_bodyDeathTint.SetMeshColor( new Color(0.5f, 0.5f, 0.5f, 1.0f) );
			_alive = false;
					
			// For example, depth 11 plays ExplodeRage and depth 10 plays Explode.
			if (ArWhiteBoard.session.depth > MAX_ENEMIES_SPAWNED) {
				_boneAnimation.PlayAnimation( (int) AnimationIndexTypes.ExplodeRage );
			}
			else {
				_boneAnimation.PlayAnimation( (int) AnimationIndexTypes.Explode );
			}
			
			// instantiate a particle bound to _deathEffectBone
			Vector3 pos = _character.position.position;
			// Falls back to the character position when the anchor bone is missing. The same
			// fallback is used for the second bone below.
			if (_deathEffectBone != null) {
				pos = _deathEffectBone.position;
			}
			
			_deathParticles = ArPoolManager.instance.Activate(ArManagerReferences.miscPrefabs.bossDeathParticlePrefab.gameObject,
				pos,
				ArManagerReferences.miscPrefabs.bossDeathParticlePrefab.transform.rotation
			).transform;
			_deathParticles.GetComponent<ArDeliveryParticles>().AssignTransformAnchor( _deathEffectBone );
			
			pos = _character.position.position;
			if (_deathEffectBoneB != null) {
				pos = _deathEffectBoneB.position;
			}
			
			_deathParticlesB = ArPoolManager.instance.Activate(ArManagerReferences.miscPrefabs.bossDeathParticlePrefab.gameObject,
				pos,
				ArManagerReferences.miscPrefabs.bossDeathParticlePrefab.transform.rotation
			).transform;
			_deathParticlesB.GetComponent<ArDeliveryParticles>().AssignTransformAnchor( _deathEffectBoneB );
			
			StartCoroutine( Die() );
		}
	}
	
	#endregion	
	
	#region death
	
	/// <summary>
	/// Guards on isDead so the death event fires once, even though Update and FlashBody can both
	/// start this coroutine. It then waits while the Explode animation plays; ExplodeRage is not
	/// waited on.
	/// </summary>
	public IEnumerator Die()
	{
		// only proceed if this is not already dead
		if ( !_character.isDead )
		{
			// set the flag
			_character.isDead = true;
			
			// throw the death event
			if ( _character.OnDeath != null )
			{
				_character.OnDeath();
			}
			
			// wait for it to finish
			while ( _boneAnimation.AnimationPlaying( (int) AnimationIndexTypes.Explode ) )
			{
				yield return new WaitForEndOfFrame();
			}
		}
	}

	
	#endregion
	
	#region animation
		
	public void OpenMortar()
	{
		_boneAnimation.PlayAnimation( (int) AnimationIndexTypes.OpenMortar );
	}
	
	public void CloseMortar()
	{
		_boneAnimation.PlayAnimation( (int) AnimationIndexTypes.CloseMortar );
	}
	
	public void OpenGun()
	{
		_boneAnimation.PlayAnimation( (int) AnimationIndexTypes.OpenGun );
	}
	
	public void CloseGun()
	{
		_boneAnimation.PlayAnimation( (int) AnimationIndexTypes.CloseGun );
	}
	
	public void Rage()
	{
		_boneAnimation.PlayAnimation( (int) AnimationIndexTypes.StartRage );
	}
	
	public void RageOut()
	{
		isOut=true;
		_boneAnimation.PlayAnimation( (int) AnimationIndexTypes.RageOut );
	}
	
	public void Idle()
	{
		_boneAnimation.PlayAnimation( (int) AnimationIndexTypes.Idle );
	}
	
	public void Withdraw()
	{
		ArManagerReferences.soundManager.PlayOneShot (ArManagerReferences.soundManager.bossClips.retreatingInToMech);
		_boneAnimation.PlayAnimation( (int) AnimationIndexTypes.Withdraw );
	}
	
	public void Intro()
	{
		_boneAnimation.PlayAnimation( (int) AnimationIndexTypes.Intro );
	}
	
	public bool Playing( int index )
	{
		return _boneAnimation.AnimationPlaying( index );
	}
	
	/// <summary>
	/// Unlike InitialVulnerability, this starts RageLoop, which keeps spawning until the body dies.
	/// </summary>
	public void FinalVulnerability()
	{
		MakeVulnerable();
		StartCoroutine( RageLoop() );
	}
	
	/// <summary>
	/// Turns clamping back on and opens a five-second window in which one more stage can be broken.
	/// </summary>
	public void InitialVulnerability()
	{
		temporarilyDisabled = false;
		MakeVulnerable();
		StartCoroutine( TempVulnerability() );
	}
	
	private void MakeVulnerable()
	{
		ArManagerReferences.soundManager.PlayOneShot (ArManagerReferences.soundManager.bossClips.fallingOutOfMech);
		_boneAnimation.PlayAnimation( (int) AnimationIndexTypes.RageIn );
		_boneAnimation.PlayAnimation( (int) AnimationIndexTypes.RageFlash, true );
		isOut=true;
	}
	
	IEnumerator RageLoop()
	{
		// After a one-second pause, if still alive, this loops every RAGE_INTERVAL (7) seconds.
		// Each time the room holds fewer than 10 enemies, it asks for an ambush of
		// _currentSpawnCount enemies, giving waves of 2, 3, 4 and so on, capped at 10.
		float timer = 1.0f;
		yield return new WaitForSeconds( timer );

		if ( _alive )
		{
			_boneAnimation.PlayAnimation( (int) AnimationIndexTypes.RageOut );
			while ( _alive )
			{
				int currentEnemyCount = ArManagerReferences.floorManager.currRoom.gameRoom.combat.enemies.Count;
				if ( currentEnemyCount < MAX_ENEMIES_SPAWNED )
				{
					ArEventManager.Population.OnAmbushNumbered(
						ArManagerReferences.combatPrefabs.wreckursionEnemies1,
						_currentSpawnCount
					);
				
					if ( _currentSpawnCount < MAX_ENEMIES_SPAWNED )
					{
						_currentSpawnCount++;
					}
				}
			
				yield return new WaitForSeconds( RAGE_INTERVAL );
			}
		}
	}
	
	/// <summary>
	/// Counting one more part destroyed lowers the floor first; for example, 1000 health with 4
	/// stages goes from a floor of 1000 to 750. After five seconds, health at or below the floor
	/// marks the segment depleted, and otherwise activateFistRevive is set. Every path leaves
	/// temporarilyDisabled true.
	/// </summary>
	private IEnumerator TempVulnerability()
	{
		healthSegmentDepleted = false;
		_partsDestroyed ++;
		yield return new WaitForSeconds(5);
		if (!temporarilyDisabled){
			if (_character.health<=_initialHealth*(1-(_partsDestroyed/_stages))){
				activateFistRevive=false;
				healthSegmentDepleted = true;
				temporarilyDisabled = true;
			}

			if (!healthSegmentDepleted){
				activateFistRevive=true;
				temporarilyDisabled=true;

				yield break;
			}
		}
		temporarilyDisabled=true;
	}
	
	public void ReactivatePart(){
		// Raises the floor back by one stage, for example from 750 to 1000 in the example above.
		_partsDestroyed --;

	}
	#endregion
	
	#region sm callbacks
	
	protected virtual void KeyframeTriggerHandler( SmoothMoves.UserTriggerEvent triggerEvent ) 
	{
		// The DeathTag keyframe ends the explosion. All animations (-1) are stopped before the
		// object is destroyed.
		if ( triggerEvent.tag == "DeathTag" ) 
		{																				
			// disable all animations
			_boneAnimation.StopAnimation( -1 );
			
			// now destroy
			Destroy( gameObject );
		}
	}
	
	#endregion
	
	#region events
	
	/// <summary>
	/// Runs on every hit: a red flash and a combo bump while alive. At zero health it repeats the
	/// death sequence from Update and also starts the character's own Die coroutine.
	/// </summary>
	private void FlashBody( float dummy )
	{
		if ( _alive )
		{
			_bodyDeathTint.FlashMeshColor( new Color( 1, 0, 0 ), 0.2f );
			ArEventManager.Combat.OnComboIncreased( 0.075f );
		}
		
		if (_character.health <= 0)
		{	
			ArManagerReferences.soundManager.PlayOneShot (ArManagerReferences.soundManager.bossClips.mechExploding);
			_bodyDeathTint.SetMeshColor( new Color(0.5f, 0.5f, 0.5f, 1.0f) );
			_alive = false;
					
			if (ArWhiteBoard.session.depth > MAX_ENEMIES_SPAWNED) {
				_boneAnimation.PlayAnimation( (int) AnimationIndexTypes.ExplodeRage );
			}
			else {
				_boneAnimation.PlayAnimation( (int) AnimationIndexTypes.Explode );
			}
			
			// instantiate a particle bound to _deathEffectBone
			Vector3 pos = _character.position.position;
			if (_deathEffectBone != null) {
				pos = _deathEffectBone.position;
			}
			
			_deathParticles = ArPoolManager.instance.Activate(ArManagerReferences.miscPrefabs.bossDeathParticlePrefab.gameObject,
				pos,
				ArManagerReferences.miscPrefabs.bossDeathParticlePrefab.transform.rotation
			).transform;
			_deathParticles.GetComponent<ArDeliveryParticles>().AssignTransformAnchor( _deathEffectBone );
			
			pos = _character.position.position;
			if (_deathEffectBoneB != null) {
				pos = _deathEffectBoneB.position;
			}
			
			_deathParticlesB = ArPoolManager.instance.Activate(ArManagerReferences.miscPrefabs.bossDeathParticlePrefab.gameObject,
				pos,
				ArManagerReferences.miscPrefabs.bossDeathParticlePrefab.transform.rotation
			).transform;
			_deathParticlesB.GetComponent<ArDeliveryParticles>().AssignTransformAnchor( _deathEffectBoneB );
			
			StartCoroutine( Die() );
			StartCoroutine (_character.Die());
		}		
	}

	private void CheckOverKill( float dummy )
	{
		// If health minus the last delivery would fall under the floor, health is set exactly to
		// the floor. For example, with a floor of 750, health 800 and a delivery of 100, the
		// result 700 is under 750, so health becomes 750.
		if (!temporarilyDisabled){
			float testHealth = _character.health-_currentDelivery;
			if( testHealth < _initialHealth*(1-(_partsDestroyed/_stages))){
				_character.health = _initialHealth*(1-(_partsDestroyed/_stages));
			}
		}
	}

	
	protected virtual void TriggerCollisionHandler( SmoothMoves.ColliderTriggerEvent triggerEvent )
	{
		ArAttackDelivery delivery = triggerEvent.otherCollider.GetComponent<ArAttackDelivery>();
		if ( delivery != null )
		{
			
			// The delivery's damage is trimmed so that health lands on the floor, and clamping is
			// turned off. For example, with health 800, floor 750 and attackDamage 100,
			// attackDamage becomes 50.
			if (!temporarilyDisabled){
				_currentDelivery = delivery.attackDamage;
				float testHealth = _character.health-delivery.attackDamage;	
				if( testHealth < _initialHealth*(1-(_partsDestroyed/_stages))){
					delivery.attackDamage = _character.health - _initialHealth*(1-(_partsDestroyed/_stages));
					temporarilyDisabled = true;
				}
			}	
			// The hit sound and the attack are applied whether or not clamping is active.
			ArManagerReferences.soundManager.PlaySingletonSound( ArManagerReferences.soundManager.bossClips.wreckursionHit, this );
			delivery.AttackCharacter( _character, triggerEvent.otherColliderClosestPointToBone);
		}
	}
	
	
	public virtual void OnWrecursionDeath()
	{
		
		RewardTreasure();
	}
	
	private void RewardTreasure()
	{
		// The module is dropped at ground level (y = 0) under the body. With the chance from
		// UNIQUE_CHANCES it is a unique module, and otherwise a legendary one generated one depth
		// deeper.
		Vector3 pos = _character.position.position;
		pos.y = 0;
		
		GameObject droppable = ArPoolManager.instance.Activate(ArManagerReferences.itemPrefabs.moduleDrop.gameObject,pos,Quaternion.identity);
		ArDroppedEquipment droppedModule = droppable.GetComponent<ArDroppedEquipment>();
		
		if (Random.value<UNIQUE_CHANCES[ArWhiteBoard.session.depth/5 - 1]) {
			droppedModule.equipment = ArUniqueDropTable.PickModule();
			
		}
		else {
			droppedModule.equipment = ArModuleGen.GenerateModule(ArWhiteBoard.session.depth+1, ArEquipment.Rarity.LEGENDARY);
		}
	}
	
	private void EradicateEnemies()
	{ //murderous rampage
		// Deals float.MaxValue damage to every enemy in the current room's combat list, so the
		// spawned minions die with the body.
		List<GameObject> enemyList = ArManagerReferences.floorManager.currRoom.gameRoom.combat.enemies;
		
		// iterate through and KILL
		foreach( GameObject e in enemyList )
		{
			ArCharacter enemyChar = e.GetComponent<ArCharacter>();
			enemyChar.Damage( float.MaxValue, Color.white );
		}
	}
	
	#endregion
}
