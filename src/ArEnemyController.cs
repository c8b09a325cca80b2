/*
 * Builds an enemy from pooled body and legs parts and drives it each frame. Awake takes both parts
 * from the pool, links them back with SetParent and sizes this object's capsule from theirs. Start
 * sees the flags a spawner sets after InstantiateEnemy returns, and uses them to fill in health,
 * scrap, scale and shadow; it then hangs the body on the legs' BodyAnchor bone and finds the
 * player. Update moves the legs and lets the body act toward the target. The character's OnDeath
 * runs OnEnemyDeath for drops, and ProcessDeath returns the parts to the pool before destroying
 * this object.
 */
using UnityEngine;

/// <summary>
/// The base enemy type.
/// </summary>
[RequireComponent(typeof(ArCharacter))]
[RequireComponent(typeof(ArPosition))]
[RequireComponent(typeof(ArShadow))]
public class ArEnemyController : MonoBehaviour
{
	public const float MINIBOSS_SPEED_SCALE = 1.4f;
	public const float MINIBOSS_COOLDOWN_SCALE = 0.4f;
	public const float MINIBOSS_SIZE_SCALE = 1.4f;
	public const float MINIBOSS_HEALTH_SCALE = 1.5f;

	public const float SUPERMINIBOSS_SPEED_SCALE = 1.3f;
	public const float SUPERMINIBOSS_COOLDOWN_SCALE = 0.2f;
	public const float SUPERMINIBOSS_SIZE_SCALE = 1.8f;
	public const float SUPERMINIBOSS_HEALTH_SCALE = 2f;
	public const float SUPERMINIBOSS_DAMAGE_SCALE = 1.1f;

	const float SPRINTING_VELOCITY_SCALE = 1.7f;
	/// <summary>
	/// Threshold for the health drop roll: with no luck, a roll of 0.1 or less drops health, which
	/// is a 10% chance.
	/// </summary>
	const float HEALTH_ROLL = 0.1f;
	/// <summary>
	/// Spread passed to ArMath.scrapValue when Start sets the scrap dropped on death.
	/// </summary>
	const float SCRAP_VARIANCE = 0.3f;

	/// <summary>
	/// Local position of the body under the legs' BodyAnchor bone, applied in Start.
	/// </summary>
	static private readonly Vector3 BODY_OFFSET_FROM_LEGS = new Vector3 (0f, 0f, -0.1f);

	#region Variables

	/// <summary>
	/// Assigned by InstantiateEnemy only after Instantiate returns, so it is still unset during
	/// this object's Awake; resultsKey reads it.
	/// </summary>
	[HideInInspector]
	public ArEnemyController prefab;

	public string resultsName;

	[HideInInspector]
	public bool onResultsScreen = false;

	public int level = 1;
	public ArEnemyHealth health = ArEnemyHealth.MEDIUM;

	[HideInInspector]
	public bool isMiniBoss = false;
	[HideInInspector]
	public bool dropsItsModule = false;

	public bool canBeMiniBoss = true;

	[HideInInspector]
	public ArCharacter character;
	[HideInInspector]
	public ArPosition target;

	public float resultsSize = 1f;
	public Vector3 resultsOffset = Vector3.zero;

	/// <summary>
	/// -1 marks the key as not yet computed.
	/// </summary>
	private long _resultsKey = -1;
	/// <summary>
	/// Computed on first read and then cached: the prefab's instance id, plus the module id for a
	/// miniboss that has one. An id of -1234 and a module id of 7 give -1227; later changes to
	/// isMiniBoss do not alter the cached key.
	/// </summary>
	public long resultsKey {
		get {
			if (_resultsKey == -1) {
				_resultsKey = prefab.GetInstanceID();
				if (isMiniBoss && minibossModule != null) {
					_resultsKey += minibossModule.id;
				}
			}
			return _resultsKey;
		}
	}

	public float size = 1f;
	public float bodyAnimSpeed = 1f;
	public float legAnimSpeed = 1f;

	[HideInInspector]
	public ArModule.Type[] supportedModules;

	public int usesBeforeCoolDown = 1;
	public float damage = 1f;
	public float coolDown = 1f;
	public float coolVariance = 0.2f;

	public float attackTimer = 1f;
	public float attackVariance = 0.2f;

	public float speed = 1f;
	public float retargetTimer = 3f;
	public float retargetVariance = 1f;
	public float minimumAttackDistance = 10f;
	public float closeEnough = 1f;

	/// <summary>
	/// Becomes null once DeactivateParts clears enemyBody.
	/// </summary>
	public ArModule minibossModule {
		get {
			if (enemyBody == null) {
				return null;
			}
			return enemyBody.weaponDrop;
		}
	}

	[HideInInspector]
	public ArEnemyLegs enemyLegs;
	public ArShadow shadow;

	[HideInInspector]
	public ArEnemyBody enemyBody;
	public ArEnemyBody bodyPrefab;

	public ArEnemyLegs legsPrefab;

	// Berserk
	bool _berserker = false;
	float _berserkLevel = 0f;

	public ArModifier[] modifiers;
	public float bodyOther1;
	public float bodyOther2;
	public float bodyOther3;

	public float legsOther1;
	public float legsOther2;
	public float legsOther3;
	public float legsOther4;

	public float shadowScale = 0;

	/// <summary>
	/// Needs target to be set by FindTarget, otherwise reading it throws.
	/// </summary>
	public Vector3 targetPosition {
		get {
			return target.center;
		}
	}

	#endregion

	/// <summary>
	/// Spawns at the world origin with no rotation.
	/// </summary>
	public static ArEnemyController InstantiateEnemy(GameObject prefab) {
		return InstantiateEnemy (prefab, Vector3.zero, Quaternion.identity);
	}

	/// <summary>
	/// Clones the prefab through its controller component, which copies the whole GameObject, then
	/// records the source prefab on the copy.
	/// </summary>
	public static ArEnemyController InstantiateEnemy(GameObject prefab, Vector3 position, Quaternion rotation) {
		ArEnemyController targetPrefab = prefab.GetComponent<ArEnemyController>();
		ArEnemyController instance = (ArEnemyController)Instantiate(targetPrefab, position, rotation);
		instance.prefab = targetPrefab;
		return instance;
	}

	#region Set-up
	/// <summary>
	/// The flags are cleared here and set by the spawner afterwards, so a fresh or reused enemy
	/// starts as a plain enemy.
	/// </summary>
	void Awake() {
		isMiniBoss = false;
		dropsItsModule = false;
		onResultsScreen = false;

		character = GetComponent<ArCharacter>();

		GameObject body = ArPoolManager.instance.Activate(
			bodyPrefab.gameObject,
			transform.position,
			Quaternion.identity);

		enemyBody = body.GetComponent<ArEnemyBody>();
		enemyBody.SetParent(this);

		GameObject legs = ArPoolManager.instance.Activate(
			legsPrefab.gameObject,
			transform.position,
			Quaternion.identity);

		enemyLegs = legs.GetComponent<ArEnemyLegs>();
		enemyLegs.SetParent(this);

		shadow = GetComponent<ArShadow>();

		CapsuleCollider parentCollider = GetComponent<CapsuleCollider>();
		CapsuleCollider bodyCollider = enemyBody.GetComponent<CapsuleCollider>();
		CapsuleCollider legsCollider = enemyLegs.GetComponent<CapsuleCollider>();
		// Radius and height are each the larger of the two parts' values, so they may come from
		// different parts. For example, a body with radius 0.5 and height 3 and legs with radius
		// 0.8 and height 2 give radius 0.8 and height 3.
		parentCollider.radius = bodyCollider.radius > legsCollider.radius ? bodyCollider.radius : legsCollider.radius;
		parentCollider.height = bodyCollider.height > legsCollider.height ? bodyCollider.height : legsCollider.height;

		// The supported modules are taken from the body prefab, not from the pooled instance.
		supportedModules = bodyPrefab.supportedModules;

		// OnDestroy removes this handler.
		character.OnDeath += OnEnemyDeath;
		character.showHealthRing = true;
	}

	/// <summary>
	/// Start runs after the spawner has set level, size, isMiniBoss and onResultsScreen, so
	/// everything that depends on those values lives here rather than in Awake.
	/// </summary>
	void Start() {
		character.scrapDeathPool = ArMath.scrapValue (health, 1f, SCRAP_VARIANCE);
		character.scrapOnHitPool = 3;

		// CUSTOM health keeps the maximum health already set on the character.
		if (health != ArEnemyHealth.CUSTOM) {
			// Base health for the level and health class, scaled by one plus a random deviation of
			// healthVariance. A miniboss then adds a VERY_STRONG amount for the current session
			// depth, and the current health is filled to the new maximum.
			character.maxHealth = ArMath.CalcEnemyHealth (level, health)
				* (1f + ArMath.Deviation (character.healthVariance));
			if (isMiniBoss) {
				character.maxHealth += ArMath.CalcEnemyHealth (ArWhiteBoard.session.depth, ArEnemyHealth.VERY_STRONG);
			}
			character.health = character.maxHealth;
		}

		// Body and legs are scaled uniformly by size; the legs' collider is resized to match
		// later, in their own set-up.
		if (size != 1) {
			Vector3 sizeMod = new Vector3(size, size, size);
			enemyBody.transform.localScale = sizeMod;
			enemyLegs.transform.localScale = sizeMod;
		}

		// The shadow uses the larger of the body and leg shadow scales, times size; a 1.5 body on
		// 0.15 legs at size 1.4 gives 2.1.
		if (enemyBody.shadowBodyScale > enemyLegs.shadowLegsScale) {
			shadowScale = enemyBody.shadowBodyScale * size;
		}
		else {
			shadowScale = enemyLegs.shadowLegsScale * size;
		}

		GetComponent<ArShadow> ().SetScale (shadowScale);

		if (size != 1 && character.healthRing != null) {
			character.healthRing.size = size;
		}

		// Parenting the body to the legs' BodyAnchor bone makes it ride the leg animation; the
		// legs' bone animation also lists it as a child transform.
		SmoothMoves.BoneAnimation legsBoneAnim = enemyLegs.GetComponent<SmoothMoves.BoneAnimation>();
		Transform bodyAnchor = legsBoneAnim.GetBoneTransform("BodyAnchor");
		Transform bodyTransform = enemyBody.transform;
		bodyTransform.parent = bodyAnchor;
		bodyTransform.localPosition = BODY_OFFSET_FROM_LEGS;

		ArBoneAnimation moveAnimation = enemyLegs.GetComponent<ArBoneAnimation>();
		moveAnimation.childTransforms.Add(enemyBody.transform);

		// Enemies on the results screen get no status bones and no target, and Update skips them.
		if (!onResultsScreen) {
			SmoothMoves.BoneAnimation bodyBoneAnim = enemyBody.GetComponent<SmoothMoves.BoneAnimation>();
			character.StatusBoneInitialize(bodyBoneAnim);
			FindTarget();
		}

		// The boss event is raised only when something is subscribed to it.
		if (isMiniBoss && ArEventManager.Population.OnBossSpawned != null) {
			ArEventManager.Population.OnBossSpawned(character);
		}
	}
	#endregion

	void OnDestroy() {
		character.OnDeath -= OnEnemyDeath;
	}

	/// <summary>
	/// Called only when the enemy 'dies', not when its destroyed by leaving the screen
	/// </summary>
	public void OnEnemyDeath ()
	{
		// The drop is placed at ground height under the enemy. Outside raid mode, the body's
		// module drops if this enemy is flagged to drop it; otherwise a health roll is made. Luck
		// lowers the roll: a roll of 0.15 with luck 0.1 becomes 0.05 and drops health. Every death
		// counts toward enemiesBeaten, raid mode or not.
		Vector3 position = character.position.position;
		position.y = 0f;

		if (!ArWhiteBoard.session.raidMode) {
			if (enemyBody.weaponDrop != null && dropsItsModule) {
				GameObject go = ArPoolManager.instance.Activate(
					ArManagerReferences.itemPrefabs.moduleDrop.gameObject,
					position,
					Quaternion.identity);
				ArDroppedEquipment drop = go.GetComponent<ArDroppedEquipment>();
				drop.equipment = enemyBody.weaponDrop;
			} else {
				float health_roll = Random.value;
				if (ArWhiteBoard.currentLuck > 0f) {
					health_roll -= ArWhiteBoard.currentLuck;
				}
				if (health_roll <= HEALTH_ROLL) {
					character.DropHealth ();
				}
			}
		}

		ArWhiteBoard.session.enemiesBeaten++;
	}

	/// <summary>
	/// Expects an object tagged Player that has an ArPosition component.
	/// </summary>
	void FindTarget() {
		target = GameObject.FindGameObjectWithTag("Player").GetComponent<ArPosition>();
	}

	#region Main Update Loop
	// Update is called once per frame
	void Update ()
	{
		// While the target is missing, a new player search is made every frame.
		if(!onResultsScreen){
			if(target == null){
				FindTarget();
			}

			if(character.CanIAct())
			{
				/* Berserk */
				if(_berserker){
					if (character.GetSpeedModifier() >= 1) { // Don't speed you up.
                    // Each frame the modifier is at least 1, the base modifier is multiplied by
                    // one minus the health fraction times half the berserk level. At half health
                    // and level 1 that factor is 0.75, and the reductions compound from frame to
                    // frame.
                    character.baseSpeedModifier *= 1f - (character.health / character.maxHealth) * (_berserkLevel/2);
					}
				}

				// Legs move first, then the body acts toward the target's current position.
				enemyLegs.Move();
				enemyBody.Act(target.position);
			}

			// While the enemy is staggered and airborne, clip 3 plays on both parts. Once it is
			// grounded with clip 3 still playing, both parts go back to clip 0.
			if (!character.isDead && character.isStaggered) {
				bool shouldStartStruckAnimation = character.position.position.y > 0f;
				bool currentlyPlayingStrukAnimation = enemyBody.boneAnimation.AnimationPlaying (3);

				if (shouldStartStruckAnimation && !currentlyPlayingStrukAnimation) {
					enemyBody.boneAnimation.PlayAnimation (3, false);
					enemyLegs.boneAnimation.PlayAnimation (3, false);
				} else if (!shouldStartStruckAnimation && currentlyPlayingStrukAnimation) {
					enemyBody.boneAnimation.PlayAnimation (0, false);
					enemyLegs.boneAnimation.PlayAnimation (0, false);
				}
			}
		}
	}
	#endregion

	/// <summary>
	/// Raises the enemy death event when it has subscribers, then removes the enemy.
	/// </summary>
	public void ProcessDeath ()
	{
		if (ArEventManager.Enemy.OnDeath != null) {
			ArEventManager.Enemy.OnDeath(gameObject);
		}

		// Body and legs are children of this object, so they are handed back to the pool before it
		// is destroyed.
		DeactivateParts();
		Destroy(gameObject);
	}

	/// <summary>
	/// Speed goes up by a factor of 1.7, and a zero retarget time and variance make the legs re-aim
	/// with no delay.
	/// </summary>
	public void PreSuicideSpeedBoost ()
	{
		speed *= SPRINTING_VELOCITY_SCALE;
		retargetTimer = 0f;
		retargetVariance = 0f;
	}

	/// <summary>
	/// Each field is cleared after its part is returned, so repeat calls do nothing.
	/// </summary>
	public void DeactivateParts ()
	{
		if (enemyBody != null) {
			ArPoolManager.instance.Deactivate(enemyBody.gameObject, false);
			enemyBody = null;
		}

		if (enemyLegs != null) {
			ArPoolManager.instance.Deactivate(enemyLegs.gameObject, false);
			enemyLegs = null;
		}
	}
}
