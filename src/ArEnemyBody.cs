/*
 * A per-body component for an enemy whose AI lives in an ArEnemyController. Awake caches the base
 * weapon, scale and collider size. SetParent then hands the attacker to the controller's character
 * and subscribes to its events, and OnEnable restores the cached values and starts a deferred
 * initialization. That initialization copies the controller's weapon stats and starts the first
 * cooldown. Act checks range and cooldown and starts the attack animation; the "AttackTag"
 * keyframe fires the shot through ArAttacker. A death event plays the death animation and calls
 * controller.ProcessDeath once it ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///	Manage data that can vary for multiple instances of cloned bodies on a single AI brain
/// </summary>
public abstract class ArEnemyBody: MonoBehaviour {
	#region private constants
	/// <summary>
	/// Act starts an attack only while the parent character's y position is below this value.
	/// </summary>
	public const float MIN_ATT_Y = 2f;
	#endregion
	
	#region Private attributes
	//Data
	protected bool _canAttack = false;
	//Flags
	protected Vector3 target;
	#endregion
	
	#region public fields
	public ArModule.Type[] supportedModules;
	[HideInInspector] public ArModule weapon;
	/// <summary>
	/// These cached values let OnEnable and SetColliderSize restore pooled bodies from their base
	/// state instead of compounding earlier changes.
	/// </summary>
	ArModule _baseWeapon;//For MiniBoss module resetting
	Vector3 _baseScale; //For MiniBoss scale resetting
	float _baseColliderHeight, _baseColliderRadius; //To cache minAttackDistance and size
	[HideInInspector] public ArModule weaponDrop;
	protected ArModule.Type modType;
	[HideInInspector] public ArCharacter parentChar;
	[HideInInspector] public ArEnemyController controller;
	protected ArAttacker _attackGenerator;
	[HideInInspector] public ArBoneAnimation boneAnimation;
	protected CapsuleCollider _collider;
	protected Transform _deliveryAnchor;
	Transform _transform;
	ArTintableBones _tintableBones;
	[HideInInspector] public float shadowBodyScale = 1f;
	#endregion
	
	#region private methods
	protected virtual void Awake() {
		weapon = new ArModule(true);
		_baseWeapon = weapon;
		//gets and caches the bone animation scripts
		boneAnimation = GetComponent<ArBoneAnimation>();
		_tintableBones = GetComponent<ArTintableBones>();
		_attackGenerator = GetComponent<ArAttacker>();
		_transform = GetComponent<Transform>();
		_collider = GetComponent<CapsuleCollider>();
		// Cached before any resize, so repeated SetColliderSize calls scale from the base size.
		_baseColliderHeight = _collider.height;
		_baseColliderRadius = _collider.radius;
		_baseScale = _transform.localScale;
	}
	
	/// <summary>
	/// Must run before OnDisable, which reads parentChar. OnEnable does not resubscribe, so after a
	/// disable the handlers are attached again only by calling SetParent again.
	/// </summary>
	public void SetParent(ArEnemyController parent) {
		controller = parent;
		parentChar = controller.GetComponent<ArCharacter>();
		parentChar.attacker = _attackGenerator;
		parentChar.OnDeath += OnDeath;
		parentChar.OnTakeDamage += OnTakeDamage;
		parentChar.OnStaggerStart += OnStaggerStart;
	}
	
	protected virtual void OnEnable() {
		_canAttack = true;
		weaponDrop = null;
		weapon = _baseWeapon;
		_transform.localScale = _baseScale;
		// Animation resets are skipped until the bone animation reports itself initialized, as on
		// a first enable.
		if(boneAnimation.IsInitialized()) {
			boneAnimation.ScaleAnimationSpeeds(1f);
			boneAnimation.animationLocked = false;
			boneAnimation.StopAnimation(-1);
			boneAnimation.PlayAnimation(0, false);
		}
		StartCoroutine(RunInitialize());
	}
	
	protected virtual void OnDisable() {
		parentChar.OnDeath -= OnDeath;
		parentChar.OnTakeDamage -= OnTakeDamage;
		parentChar.OnStaggerStart -= OnStaggerStart;
	}
	
	protected virtual IEnumerator RunInitialize() {
		// Waits to the end of the frame so the controller's values are in place. Initialization is
		// skipped on the results screen, and the collider is sized one frame later either way.
		yield return new WaitForEndOfFrame();
		if(!controller.onResultsScreen) {
			Initialize();
		}
		yield return null;
		SetColliderSize();
	}
	
	/// <summary>
	/// Called at the end of the frame after enabling, once all dependent objects have initialized.
	/// </summary>
	protected virtual void Initialize() {
		// A module type set elsewhere is kept; only NONE is replaced with modType.
		if(weapon.moduleType == ArModule.Type.NONE) {
			weapon.moduleType = modType;
		}
		boneAnimation.ScaleAnimationSpeeds(controller.bodyAnimSpeed);
		// Mini-bosses keep their own weapon stats; other bodies take the controller's damage,
		// cooldown and uses.
		if (controller.isMiniBoss == false)
		{
			weapon.damage = controller.damage;
			weapon.cooldown = controller.coolDown;
			weapon.uses = controller.usesBeforeCoolDown;
		}
		// With no uses left, the body cannot attack until the first cooldown ends and
		// CoolDownTimer refills the uses.
		weapon.usesRemaining = 0;
		StartCoroutine(CoolDownTimer(weapon.cooldown + ArMath.Deviation(controller.coolVariance)));
	}
	
	/// <summary>
	/// Sets the size of the collider within some delta range.
	/// </summary>
	protected virtual void SetColliderSize() {
		if(_collider != null) {
			float scale = 1f;
			// Only sizes below 1 enlarge the collider. For example, size 0.5 gives scale 2 and
			// doubles the base height and radius, while size 1 or more keeps the base values.
			if(controller.size < 1f) {
				scale = 1f / controller.size;
			}
				_collider.height = _baseColliderHeight * scale;
				_collider.radius = _baseColliderRadius * scale;
		}
	}
	
	protected virtual void Start() {
		// The DeliveryAnchor bone is the origin of the attack in AttackSequence.
		_deliveryAnchor = boneAnimation.GetBoneTransform("DeliveryAnchor");
		boneAnimation.RegisterKeyframeTriggerDelegate(KeyframeTriggerHandler, false, false);
	}
	
	/// <summary>
	/// Starts an attack when the target is in range, then faces the target.
	/// </summary>
	public virtual void Act(Vector3 targetPosition) {
		// Squared distances avoid a square root. With minimumAttackDistance 3, an attack needs
		// sqrDist of 9 or less.
		var sqrDist = Vector3.SqrMagnitude(parentChar.position.position - targetPosition);
		if(weapon.currCooldown <= 0 && parentChar.isStunned == false && 
			sqrDist <= controller.minimumAttackDistance * controller.minimumAttackDistance) {
			if (parentChar.position.position.y < MIN_ATT_Y) {
				target = targetPosition;
				if(_canAttack) {
					StartAttack();
				}
			}
		}
		// target changes only when an attack begins, so the body keeps facing the last attack
		// target rather than targetPosition.
		var direction = target - parentChar.position.position;
		boneAnimation.FaceDirection(direction);
		// Falls back to idle when nothing plays, and stops any blade swing sound left from a CLOSEBURST
		// attack.
		if(boneAnimation.IsPlaying == false) {
			if(weapon.moduleType == ArModule.Type.CLOSEBURST) {
				ArManagerReferences.soundManager.StopSingletonSound(ArManagerReferences.soundManager.enemyClips.bladeEnemySwings, this);
			}
			boneAnimation.PlayAnimation((int)ArAnimations.IDLE, false);
		}
	}
	
	protected virtual void StartAttack() {
		// Further attacks are blocked until AttackSequence finishes its wait.
		_canAttack = false;
		if(weapon.moduleType == ArModule.Type.CLOSEBURST) {
			ArManagerReferences.soundManager.PlaySingletonSound(ArManagerReferences.soundManager.enemyClips.bladeEnemySwings, this);
		}
		StartPlayAttackAnim();
		// With uses 3, three attacks run before the cooldown restarts and blocks Act.
		weapon.usesRemaining--;
		if(weapon.usesRemaining <= 0) {
			StartCoroutine(CoolDownTimer(weapon.cooldown + ArMath.Deviation(controller.coolVariance)));
		}
	}
	
	private void StartPlayAttackAnim()
	{
		// Reset prior attack animation if attacks are spammed
		if(boneAnimation.AnimationPlaying((int)ArAnimations.ATTACK)) {
			boneAnimation.StopAnimation((int)ArAnimations.ATTACK);	
		}
		boneAnimation.PlayAnimation((int)ArAnimations.ATTACK, false);
	}
	
	protected virtual IEnumerator AttackSequence(float coolBetweenAttacks) {
		// The attack is delivered only if the attack animation is still playing when the keyframe
		// fires.
		if(boneAnimation.AnimationPlaying((int)ArAnimations.ATTACK)) {
			_attackGenerator.Attack(_deliveryAnchor.position, target, weapon, 13, 1, true);
		}
		// A speed modifier of 2 halves the wait before the next attack is allowed.
		yield return new WaitForSeconds(coolBetweenAttacks / parentChar.GetSpeedModifier());
		_canAttack = true;
	}
	
	/// <summary>
	/// Resets the CD to weapon.Cooldown.
	/// </summary>
	protected IEnumerator CoolDownTimer(float timeLeft) {
		// Counts down from weapon.cooldown once per frame; Act treats any value above 0 as still
		// cooling down.
		weapon.currCooldown = weapon.cooldown;
		while(weapon.currCooldown > 0) {
			yield return 0;
			weapon.currCooldown -= Time.deltaTime;
		}
		weapon.usesRemaining = weapon.uses;
		weapon.currCooldown = 0;
	}
	
	protected virtual void OnTakeDamage(float damagePoints) {
		// Hurt feedback needs a living parent and positive damage, and the hurt animation plays
		// only while the parent is stunned.
		if(parentChar.isDead == false && damagePoints > 0) {
			ArManagerReferences.soundManager.PlaySingletonSound(ArManagerReferences.soundManager.enemyClips.enemyHurt, this);
			_tintableBones.FlashMeshColor(ArTypes.Colors.HURT_TINT, .2f);
			if(parentChar.isStunned == true) {
				boneAnimation.PlayAnimation((int)ArAnimations.HURT, false);
			}
		}
	}
	
	void OnStaggerStart(Vector3 velocity) {
		if(parentChar.isDead == false && velocity != Vector3.zero) {
			boneAnimation.PlayAnimation((int)ArAnimations.HURT, false);
		}
	}
	
	protected virtual void OnDeath() {
		if(weapon.moduleType == ArModule.Type.CLOSEBURST) {
			ArManagerReferences.soundManager.StopSingletonSound(ArManagerReferences.soundManager.enemyClips.bladeEnemySwings, this);
		}
		ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.enemyClips.enemyDeath);
		boneAnimation.PlayAnimation((int)ArAnimations.DEATH, false);
		// Locking keeps the death animation from being replaced before WaitForDeath sees it
		// finish.
		boneAnimation.animationLocked = true;
		StartCoroutine(WaitForDeath());
	}
	
	protected IEnumerator WaitForDeath() {
		// Polls at each end of frame, so ProcessDeath runs only after the death animation stops.
		while(boneAnimation.AnimationPlaying((int)ArAnimations.DEATH)) {
			yield return new WaitForEndOfFrame();
		}
		controller.ProcessDeath();
	}
	#endregion
	
	#region EventHandlers
	protected virtual void KeyframeTriggerHandler(SmoothMoves.UserTriggerEvent triggerEvent) {
		// The attack animation's "AttackTag" keyframe is what actually launches the attack and
		// later re-enables attacking.
		if(triggerEvent.tag == "AttackTag") {
			StartCoroutine(AttackSequence(controller.attackTimer + ArMath.Deviation(controller.attackVariance)));
		}
	}
	#endregion
}
