/*
 * Holds a character's health, status effects, stagger motion and scrap drops, and turns incoming
 * hits into changes to them. Damage applies defense and bonuses, shows a pooled damage number,
 * raises OnTakeDamage and starts Die when health reaches zero; Die raises OnDeath a frame later
 * and then spawns death particles, drain healing and a death explosion. Statuses keep a rank and a
 * remaining time in two arrays indexed by Status, and for most of them a coroutine started on
 * first application counts the time down and clears both. Stagger moves the position each frame in
 * its own coroutine until the character has stopped and landed. Edge, damage and death handlers
 * are added in OnEnable and removed in OnDisable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(ArPosition))]

public class ArCharacter : MonoBehaviour {

	public enum Status {
		STAGGER,
		STUN,
		ACID,
		FROST,
        EXPLODEONDEATH,
        SHOCKED,
        DRAIN,
		COUNT
	}

	/// <summary>
	/// Divided by the frost rank in GetSpeedModifier, so higher ranks slow more.
	/// </summary>
	const float FROST_SPEED_RATIO = 0.75f;

	const float BASE_ACID_DAMAGE = 1f;
	/// <summary>
	/// Per-rank bonus on damage taken while flak is active, and also the share of max health the
	/// death explosion deals.
	/// </summary>
	const float BASE_FLAK_DAMAGE = .085f;
	const float BASE_DRAIN_HEAL = 12f;
	const float DRAIN_HEAL_PER_RANK = 4f;

	/// <summary>
	/// Base duration in seconds for each Status in enum order, so STAGGER lasts 0.5, STUN 0.75,
	/// ACID 2 and FROST 2; ApplyStatus multiplies STUN and FROST by rank.
	/// </summary>
	static readonly float[] BASE_STATUS_TIMES = {
		.5f,
		.75f,
		2f,
		2f,
		3f,
		.8f,
		3f,
		.5f
	};

    static readonly Vector3 DAMAGE_NUMBER_OFFSET = new Vector3(-0.75f, 2.5f, 0.5f);

	/// <summary>
	/// Stagger physics in units per second: gravity and ground friction slow the push, air friction
	/// is 0.35 of the ground value, and an edge bounces a character back at half speed unless its
	/// speed along that axis is 0.4 or less.
	/// </summary>
	const float STAGGER_GRAVITY = 70f;
	const float STAGGER_FRICTION = 110f;
	const float STAGGER_AIR_FRICTION_SCALAR = 0.35f;
	const float WALL_BOUNCE_MIN_VEL = 0.4f;
	const float WALL_BOUNCE_VEL_RATIO = -0.5f;

	const float POISON_DAMAGE_INDICATOR_COOLDOWN = 1f;
	const float SCRAP_ON_HIT_PORTION = 0.3f;
	const float ACID_PLAYER_DAMAGE = 50f;
	const float MAX_SCRAP_LOSS_ON_HIT = 3f;
	const float SLOW_PUSH_AMOUNT = .1f;

	public bool showHealthRing;
	
	/// <summary>
	/// Acid damage gathered since the last poison number was shown; zero means no indicator is
	/// pending.
	/// </summary>
	float _curPoisonDamage;
	public float defense = 0f;
	[HideInInspector] public ArStatusEffectVisual statusEffectVisual;
	[HideInInspector] public ArHealthRing healthRing;
	private Transform _statusEffectBone;

	public Action<Vector3> OnStaggerStart;
	public Action OnStaggerEnd;
	public Action<ArDirection> OnHitEdge;
	public Action OnDeath;
	public Action<float> OnTakeDamage;
	public Action OnAttackDodged;
	public Action OnHeal;

	[HideInInspector] public ArPosition position;
	[HideInInspector] public CapsuleCollider capsule;
    [HideInInspector] public ArAttacker attacker;
	[HideInInspector] public bool isDead;
	[HideInInspector] public bool isDodging;
	[HideInInspector] public bool isInvincible;
    public bool hasSecondWind;

    public float health;
    public float healthVariance;
	[HideInInspector] public float maxHealth;
    public bool immuneToStatusEffects;
    public bool cantBePushed;
	/// <summary>
	/// Acid damage per second for non-player targets, stored by ApplyAcid.
	/// </summary>
	private float _acidDamage;

    /// <summary>
    /// scrapOnHitPool gives one scrap per hit until it runs out, and whatever is left of both pools
    /// drops on death.
    /// </summary>
    public int scrapDeathPool;
	public int scrapOnHitPool = 3;

	/// <summary>
	/// Rank 0 means a status is inactive, and time is the seconds left; both arrays are indexed by
	/// the Status value.
	/// </summary>
	int[] _statusRanks = new int[(int) Status.COUNT];
	float[] _statusTime = new float[(int) Status.COUNT];

	public int drainRanks { get { return _statusRanks[(int) Status.DRAIN]; } }

	public float baseSpeedModifier = 1f;

	Vector3 _staggerVelocity = new Vector3(0f, 0f, 0f);
	public float mass = 1f;
	public bool isStaggered { get { return _statusRanks[(int) Status.STAGGER] > 0; } }
	public bool isStunned { get { return _statusRanks[(int) Status.STUN] > 0; } }

	/// <summary>
	/// Squared distance, which avoids a square root when only comparing ranges.
	/// </summary>
	public float SqrMagnitude(ArCharacter character) {
		return Vector3.SqrMagnitude(position.position - character.position.position);
	}

	public bool CanIAct() {
		return !isDead && _statusRanks[(int) Status.STUN] == 0 && _statusRanks[(int) Status.STAGGER] == 0;
	}

  	/// <summary>
  	/// Example: base 1 with frost rank 1 gives 0.75, and rank 2 gives 0.375. For non-player objects
  	/// the FROST_POTENCY passive rank, if the loadout has it, is added to the frost rank first.
  	/// </summary>
  	public float GetSpeedModifier() {
		float modifier = baseSpeedModifier;
  		int frostRank = _statusRanks[(int) Status.FROST];
  		if (frostRank > 0) {
			if (this.gameObject.layer != (int) ArTypes.Layers.PLAYER) {
				ArPassive extraFrost = ArManagerReferences.loadout.GetAvailablePassive(ArPassive.Type.FROST_POTENCY);
				if (extraFrost != null) {
					frostRank += extraFrost.rank;
				}
			}
			modifier *= FROST_SPEED_RATIO / (float) frostRank;
		}
  		return modifier;
  	}

    public virtual void Awake() {
	    position = GetComponent<ArPosition>();
	    capsule = GetComponent<CapsuleCollider>();
        attacker = GetComponent<ArAttacker>();
        isDead = false;
        // Health is varied once per instance: 100 with variance 0.1 and a sample of 0.5 from
        // NormalDistribution becomes 105, and maxHealth takes that value.
        health += health * healthVariance * ArMath.NormalDistribution();
		maxHealth = health;
    }
    
    public virtual void OnEnable() {
	    OnHitEdge += BaseOnHitEdge;
        // Scrap on hit is wired only for non-player objects; OnDisable removes the same handlers,
        // so re-enabling a pooled object does not add them twice.
        if ((int) gameObject.layer != (int) ArTypes.Layers.PLAYER) OnTakeDamage += ScrapOnHit;
	    OnDeath += ScrapOnDeath;
	}

    private void OnDisable() {
	    OnHitEdge -= BaseOnHitEdge;
        if ((int) gameObject.layer != (int) ArTypes.Layers.PLAYER) OnTakeDamage -= ScrapOnHit;
	    OnDeath -= ScrapOnDeath;
    }

    void Start() {
    	if (showHealthRing) {
			// The ring comes from the pool and is handed back to it in OnDestroy.
			healthRing = ArPoolManager.instance.Activate(ArManagerReferences.miscPrefabs.healthRingPrefab.gameObject).GetComponent<ArHealthRing>();
	    	healthRing.character = this;
    	}
    }

    void OnDestroy() {
    	if (showHealthRing && healthRing != null) {
			ArPoolManager.instance.Deactivate(healthRing.gameObject);
    	}
		if (statusEffectVisual != null) {
			statusEffectVisual.Deactivate();
		}
    }

    /// <summary>
    /// Stagger follows only when the base overload reports a hit and the target is not invincible,
    /// and the vertical part of the force is dropped.
    /// </summary>
    public virtual bool Damage(float damagePoints, Vector3 staggerForce, Color textColor) {
        if (Damage(damagePoints, textColor)) {
            if (!isInvincible && staggerForce != Vector3.zero) {
                staggerForce.y = 0f;
                Stagger(staggerForce);
            }
            return true;
        }
        return false;
	}

    /// <summary>
    /// Returns false only when dead or dodging, so an invincible target still returns true but
    /// loses no health. Example: 10 damage with defense 0.2 gives 8, and active flak at rank 2 adds
    /// 8 * 0.085 * 2 for 9.36.
    /// </summary>
    public bool Damage(float damagePoints, Color textColor) {
        if (isDead) {
            return false;
        }
		if (isDodging) {
			if (!isInvincible && OnAttackDodged != null) {
				OnAttackDodged();
			}
			return false;
		}
		if (!isInvincible) {
			damagePoints -= damagePoints * defense;
			if (_statusTime[(int) Status.EXPLODEONDEATH] > 0) {
				damagePoints += damagePoints * BASE_FLAK_DAMAGE * _statusRanks[(int) Status.EXPLODEONDEATH];
			}

			if (gameObject.layer != (int) ArTypes.Layers.PLAYER) {
				ArPassive comboDamage = ArManagerReferences.loadout.GetAvailablePassive(ArPassive.Type.COMBO_DAMAGE);
				if (comboDamage != null) {
					// The combo bonus grows with the current combo level and applies only to
					// non-player targets.
					damagePoints += damagePoints * ArComboTracker.comboLevel * ArModuleData.PassiveData.getPassiveImpact(ArPassive.Type.COMBO_DAMAGE);
				}
			}
			// Second wind: a hit that would leave less than 1 health sets health to exactly 1
			// instead, as long as health is above 1.
			if (hasSecondWind && damagePoints > health-1 && health > 1) {
				health = 1f;
			} else {
				health -= damagePoints;
			}
			CreateDamageIndicator(damagePoints, textColor);
            if (OnTakeDamage != null) {
                OnTakeDamage(damagePoints);
            }
			// Die sets isDead at once, so a second lethal hit in the same frame does not start
			// another Die.
			if (health <= 0 && !isDead) {
				StartCoroutine(Die());
			}
		}
		return true;
	}

	public bool Heal(float healPoints) {
        // Any heal ends acid: the status loop sees zero time on its next check and clears the
        // rank.
        _statusTime[(int)Status.ACID] = 0f;
		// At full health nothing is added and false is returned; otherwise health is capped at
		// maxHealth.
		if (health < maxHealth) {
			health += healPoints;
			if (health > maxHealth) {
				health = maxHealth;
			}
			if (OnHeal != null) {
				OnHeal();
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Cycles the shared offset through 0, 1, -1 and back so consecutive damage numbers spread
	/// apart; a stored value outside those three is returned unchanged.
	/// </summary>
	private Vector2 SetOffset() {
		switch (ArWhiteBoard.damageTextOffsetXValue) {
			case 0:
				ArWhiteBoard.damageTextOffsetXValue = 1;
				ArWhiteBoard.damageTextOffsetYValue = 1;
				break;
			case 1:
				ArWhiteBoard.damageTextOffsetXValue = -1;
				ArWhiteBoard.damageTextOffsetYValue = -1;
				break;
			case -1:	 
				ArWhiteBoard.damageTextOffsetXValue = 0;
				ArWhiteBoard.damageTextOffsetYValue = 0;
				break;
		}
		return new Vector2(ArWhiteBoard.damageTextOffsetXValue, ArWhiteBoard.damageTextOffsetYValue);
}

	internal virtual void CreateDamageIndicator(float damage, Color textColor) {
		Vector3 pos = position.position + DAMAGE_NUMBER_OFFSET;
		ArDamageText popup = ArPoolManager.instance.Activate(ArManagerReferences.textPrefabs.damageText.gameObject, pos, Quaternion.identity).GetComponent<ArDamageText>();
        // Shown damage is rounded up, so 9.36 displays as 10.
        popup.SetText((int)Math.Ceiling(damage));
        popup.SetColor(textColor);
		popup.SpreadOffset(SetOffset());
	}

	/// <summary>
	/// isDead is set before the one-frame wait so hits during that frame are ignored; OnDeath,
	/// which drops the scrap pools, runs after the wait.
	/// </summary>
	public virtual IEnumerator Die() {
		if (!isDead) {
			isDead = true;
            yield return new WaitForEndOfFrame();
            if (OnDeath != null) {
                OnDeath();
            }
		}
        // Particles spawn at the status bone once StatusBoneInitialize has set it, else at the
        // character's position.
        Vector3 partPos = position.position;
        if (_statusEffectBone != null) {
            partPos = _statusEffectBone.position;
        }
        ArPoolManager.instance.Activate(ArManagerReferences.miscPrefabs.deathParticlePrefab.gameObject, partPos, Quaternion.identity);
        // Drain heals the player only when an enemy dies with drain time left.
        if (_statusTime[(int)Status.DRAIN] > 0f && this.gameObject.layer == (int)ArTypes.Layers.ENEMY) {
            HealOnDrain();
        }
        if (_statusTime[(int)Status.EXPLODEONDEATH] > 0f) {
            ExplodeOnDeath();
        }
    }

    private void HealOnDrain() {
        // Heals 12 plus 4 per drain rank, so rank 2 gives 20; the sound and particles appear only
        // if the player was below max health.
        if (GameObject.FindGameObjectWithTag("Player").GetComponent<ArCharacter>().Heal(((float)BASE_DRAIN_HEAL) + DRAIN_HEAL_PER_RANK * _statusRanks[(int)Status.DRAIN])) {
            ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.utilityClips.healthPickup);
            ArPosition playerPos = GameObject.FindGameObjectWithTag("Player").GetComponent<ArPosition>();
            Vector3 pos = new Vector3(playerPos.center.x, playerPos.center.y, playerPos.center.z - 1f); //center z-1 for rendering regions
            GameObject particles = ArPoolManager.instance.Activate(ArManagerReferences.miscPrefabs.healingParticlePrefab.gameObject, pos, ArManagerReferences.miscPrefabs.healingParticlePrefab.transform.rotation);
            Transform healParticles = particles.transform;
            // Parenting to the player and listing the particles in childTransforms makes them move
            // and mirror with the player's facing.
            healParticles.parent = playerPos.transform;
            ArBoneAnimation playerAnims = playerPos.GetComponent<ArBoneAnimation>();
            playerAnims.childTransforms.Add(healParticles);
        }
    }

	private void ExplodeOnDeath() {
		// The explosion always carries knockback at the flak rank and deals 8.5% of this
		// character's max health.
		GameObject prefab = ArManagerReferences.attackPrefabs.explosionDeliveryPrefab.gameObject;
		ArAttackDelivery delivery = ArPoolManager.instance.Activate (prefab, position.position, prefab.transform.rotation).GetComponent<ArAttackDelivery>();
		ArModifier flak = new ArModifier(ArModifier.Type.KNOCKBACK, _statusRanks[(int)Status.EXPLODEONDEATH]);
		ArModifier lastModifier = flak;
		delivery.modifierList.Add(flak);
		delivery.gameObject.layer = (int)ArTypes.Layers.ATTACK_TARGET_ENEMY;
        delivery.deliveryColor = ArTypes.Colors.MODIFIER_TINTS[4];
        delivery.attackDamage = maxHealth * BASE_FLAK_DAMAGE;
		delivery.collisionList.Add(this);

		// Each active status is copied onto the explosion, and the last one added, in the order
		// stun, frost, drain, acid, picks the explosion effect; with none active, knockback picks
		// it.
		if (_statusRanks[(int)Status.STUN] > 0f) {
			ArModifier stun = new ArModifier(ArModifier.Type.STUN, _statusRanks[(int)Status.STUN]);
			delivery.modifierList.Add(stun);
			lastModifier = stun;
		}
		if (_statusRanks[(int)Status.FROST] > 0f) {
			ArModifier frost = new ArModifier(ArModifier.Type.FROST, _statusRanks[(int)Status.FROST]);
			delivery.modifierList.Add(frost);
			lastModifier = frost;
		}
		if (_statusRanks[(int)Status.DRAIN] > 0f) {
			ArModifier drain = new ArModifier(ArModifier.Type.DRAIN, _statusRanks[(int)Status.DRAIN]);
			delivery.modifierList.Add(drain);
			lastModifier = drain;
		}
		if (_statusRanks[(int)Status.ACID] > 0f) {
			ArModifier acid = new ArModifier(ArModifier.Type.ACID, _statusRanks[(int)Status.ACID]);
			delivery.modifierList.Add(acid);
			lastModifier = acid;
		}
		
		Transform explosion = ArPoolManager.instance.Activate(ArModuleData.ModifierData.getExplosionEffect(lastModifier.type).gameObject, delivery.position.position, ArManagerReferences.attackPrefabs.explosionParticlePrefab.transform.rotation).transform;
		explosion.GetComponent<ArDeliveryParticles>().AssignAnchorExplosion(delivery, true);
		Transform lighting = ArPoolManager.instance.Activate(ArModuleData.ModifierData.getExplosionEffect(lastModifier.type).gameObject, delivery.position.position, ArManagerReferences.attackPrefabs.explosionParticlePrefab.transform.rotation).transform;
		lighting.GetComponent<ArDeliveryParticles>().AssignAnchorExplosion(delivery, false);

		// Particles are set up through the attacker only when this character has one.
		if (attacker != null) {
			StartCoroutine(attacker.ParticleInitialize(explosion));
			StartCoroutine(attacker.ParticleInitialize(lighting));
		}
	}

	public virtual void ApplyStatus(Status status, int rank) {
		// Rank is raised to at least 1. Immune characters get nothing, and invincible ones show
		// the effect visual but gain no rank or time.
		if (rank < 1) rank = 1;
		if (immuneToStatusEffects) {
			return;
		}
		if (statusEffectVisual != null) {
			statusEffectVisual.EnableStatus(status);
		}
		if (isInvincible) {
			return;
		}
		int curRank = _statusRanks[(int) status];
		// An equal or higher rank replaces the current one and restarts the time, and a lower rank
		// changes nothing. Example: STUN at rank 2 lasts 0.75 * 2 = 1.5 seconds.
		if (curRank <= rank) {
			_statusRanks[(int) status] = rank;
			float timeModifier = ((float) 1f);
			switch (status) {
				case Status.STUN:
					timeModifier *= (float) rank;
					break;
				case Status.FROST:
					timeModifier *= (float) rank;
					break;
				default:
					break;
			}
			_statusTime[(int) status] = BASE_STATUS_TIMES[(int) status] * timeModifier;
		}
		// The timer coroutine starts only when the status was inactive, so reapplying refreshes
		// the running loop instead of starting a second one.
		if (curRank == 0) {
			StartCoroutine(RunStatusTimer(status));
		}
	}

	public void RemoveAllStatuses() {
		// Loops over every status before DRAIN in enum order, so DRAIN is left as it is.
		for (int i = 0; i < (int) Status.DRAIN; i++) {
			RemoveStatus((Status) i);
		}
	}

	public void RemoveStatus(Status status) {
		if (statusEffectVisual != null) {
			statusEffectVisual.DisableStatus(status);
			_statusRanks[(int) status] = 0;
			_statusTime[(int) status] = 0f;
			if (status == Status.STAGGER) {
				_staggerVelocity = Vector3.zero;
			}
		}
	}

	/// <summary>
	/// Uses the same rank and timer rules as ApplyStatus, but the rank is not raised to 1, the
	/// duration does not scale with rank, and the given damage per second is stored.
	/// </summary>
	public virtual void ApplyAcid(int rank, float damage) {
		if (!isInvincible && !immuneToStatusEffects) {
			int curRank = _statusRanks[(int) Status.ACID];
			if (curRank <= rank) {
				_statusRanks[(int) Status.ACID] = rank;
				float timeModifier = 1f;
				_acidDamage = damage;
				_statusTime[(int) Status.ACID] = BASE_STATUS_TIMES[(int) Status.ACID] * timeModifier;
			}
			if (curRank == 0) {
				StartCoroutine(RunStatusTimer(Status.ACID));
			}
		}
	}

	public virtual void ApplyShock(int rank, float damage) {
		// Shock deals its damage at once and does not use the rank and time arrays; ShockDissapate
		// clears the visual after 0.8 seconds.
		Damage(damage, ArTypes.Colors.MODIFIER_TINTS[3]);
		if (statusEffectVisual != null) {
			statusEffectVisual.EnableStatus(Status.SHOCKED);
			StartCoroutine(ShockDissapate());
		}
	}

	IEnumerator ShockDissapate() {
		yield return new WaitForSeconds(BASE_STATUS_TIMES[(int) Status.SHOCKED]);
		statusEffectVisual.DisableStatus(Status.SHOCKED);
	}

	IEnumerator RunStatusTimer(Status status) {
		//Determining on apply instead of building one method for each status in case I want to make some unique
		int intStatus = (int) status;
		if (statusEffectVisual != null) {
			statusEffectVisual.EnableStatus(status);
		}
		while (_statusTime[intStatus] > 0f) {
			switch(status) {
				case Status.ACID:
                    // Non-player targets lose the stored damage per second; the player loses a
                    // fixed 50 per second, only while above 1 health and never below it.
                    float dmg = _acidDamage * Time.deltaTime;
                    if (this.gameObject.layer != (int)ArTypes.Layers.PLAYER) {
                        health -= dmg;
                    } else if(health>1f){
                        health -= Time.deltaTime * ACID_PLAYER_DAMAGE;
                        if (ArEventManager.Player.OnHit != null) {
                            ArEventManager.Player.OnHit(this);
                        }
                        if (health < 1f) {
                            health = 1f;
                        }
                    }
					// The first tick after a report starts a one-second indicator that shows the
					// total gathered in that time and then resets it.
					if (_curPoisonDamage == 0f) {
						StartCoroutine(PoisonDamageIndicator());
					}
					_curPoisonDamage += dmg;
                    // Acid can kill non-player targets, so death is checked here just as in
                    // Damage.
                    if (health <= 0 && !isDead) {
                        StartCoroutine(Die());
                    }
					break;
				default:
					break;
			}
			// Time is counted down per frame; when it runs out the loop ends and the rank, time
			// and visual are all cleared.
			_statusTime[intStatus] -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		_statusRanks[intStatus] = 0;
		_statusTime[intStatus] = 0f;
		if (statusEffectVisual != null) {
			statusEffectVisual.DisableStatus(status);
		}
	}

	IEnumerator PoisonDamageIndicator() {
		yield return new WaitForSeconds(POISON_DAMAGE_INDICATOR_COOLDOWN);
		CreateDamageIndicator(_curPoisonDamage, ArTypes.Colors.MODIFIER_TINTS[9]);
        if (OnTakeDamage != null) {
            // OnTakeDamage gets 0 because the acid loop has already taken the health; subscribers
            // such as ScrapOnHit still run on it.
            OnTakeDamage(0);
        }
        _curPoisonDamage = 0f;
	}

	public void Stagger(Vector3 impulse) {
		if (!isInvincible) {
			// A first push sets rank 1 and starts UpdateStagger, and later pushes while staggered
			// add to the velocity. Example: impulse (10, 0, 0) on mass 2 gives a velocity of 5
			// along x.
			if (_statusRanks[(int)Status.STAGGER]==0) {
				_statusRanks[(int) Status.STAGGER] = 1;
				_statusTime[(int) Status.STAGGER] = BASE_STATUS_TIMES[(int)Status.STAGGER];
				_staggerVelocity = impulse/mass;
				StartCoroutine (UpdateStagger ());
				if (OnStaggerStart != null) {
					OnStaggerStart(_staggerVelocity);
				}
			} else {
                _staggerVelocity += impulse / mass;
			}
		}
	}

	private IEnumerator UpdateStagger() {
		while (_statusTime[(int)Status.STAGGER] > 0f) {
			// While the character is moving or airborne the timer is held at full, so the 0.5
			// second countdown starts only once it is still and on the ground.
			while (_staggerVelocity.sqrMagnitude > 0f || position.position.y > 0f) {
				_statusTime[(int)Status.STAGGER] = BASE_STATUS_TIMES[(int)Status.STAGGER];
				ApplyStagger ();
				yield return new WaitForEndOfFrame ();
			}
			_statusTime[(int)Status.STAGGER] -= Time.deltaTime;
			yield return new WaitForEndOfFrame ();
		}
		_statusRanks[(int)Status.STAGGER] = 0;
		if (OnStaggerEnd != null) {
			OnStaggerEnd();
		}
		yield break;
	}

	void ApplyStagger() {
		Vector3 pos = position.position;
		pos += _staggerVelocity * Time.deltaTime;
		position.position = pos;
		float modifier = 1f;
		// On the ground vertical speed is zeroed; in the air gravity pulls it down and friction
		// drops to 0.35 of its ground value.
		if (position.position.y <= 0f) {
			_staggerVelocity.y = 0f;
		} else {
			_staggerVelocity.y -= STAGGER_GRAVITY * Time.deltaTime;
			modifier = STAGGER_AIR_FRICTION_SCALAR;
		}
		Vector2 staggerVel2 = new Vector2(_staggerVelocity.x, _staggerVelocity.z);
		Vector2 frictionVel = - staggerVel2.normalized * STAGGER_FRICTION * modifier * Time.deltaTime;
		// Friction that would overshoot zero stops horizontal motion instead of reversing it.
		// Example: at 50 frames a second ground friction removes 2.2 a frame, so a speed of 5
		// becomes 2.8, then 0.6, then 0.
		if (frictionVel.sqrMagnitude > staggerVel2.sqrMagnitude) {
			_staggerVelocity.x = 0f;
			_staggerVelocity.z = 0f;
		} else {
			_staggerVelocity.x += frictionVel.x;
			_staggerVelocity.z += frictionVel.y;
		}
	}

	public void StatusBoneInitialize(SmoothMoves.BoneAnimation statusAnim) {
		GameObject statusEffect = ArPoolManager.instance.Activate(ArManagerReferences.statusEffectPrefabs.status, transform.position, Quaternion.identity);
		statusEffectVisual = statusEffect.GetComponent<ArStatusEffectVisual>();
		_statusEffectBone = statusAnim.GetBoneTransform("Status");
		statusEffectVisual.followTransform = _statusEffectBone;
	}

	private void BaseOnHitEdge(ArDirection dir) {
		// Only a staggering character bounces: on an east or west edge x is reversed at half
		// speed, so 3 becomes -1.5, and a speed of 0.4 or less just stops.
		if (_staggerVelocity.sqrMagnitude > 0f) {
			if (dir == ArDirection.EAST || dir == ArDirection.WEST) {
				if (Mathf.Abs(_staggerVelocity.x) <= WALL_BOUNCE_MIN_VEL) {
					_staggerVelocity.x = 0f;
				} else {
					_staggerVelocity.x *= WALL_BOUNCE_VEL_RATIO;
				}
			} else if (dir == ArDirection.NORTH || dir == ArDirection.SOUTH) {
				if (Mathf.Abs(_staggerVelocity.z) <= WALL_BOUNCE_MIN_VEL) {
					_staggerVelocity.z = 0f;
				} else {
					_staggerVelocity.z *= WALL_BOUNCE_VEL_RATIO;
				}
			}
		}
	}

	void OnTriggerStay(Collider other) { // THIS IS FOR KEEPING UP WITH PUSH ON MOVEMENT LOGIC IN ARCONTROLLABLE
		ArCharacter character = other.GetComponent<ArCharacter>();
		// Only near the ground and when pushable, the character steps 0.1 units per physics step
		// directly away from an overlapping character, with the vertical part removed; matching
		// centers give a zero direction and no step.
		if (this.position.position.y < SLOW_PUSH_AMOUNT && !cantBePushed && character != null) {
			Vector3 ownDir = character.position.position - this.position.position;
			ownDir.y = 0;
			Vector3 ownUnitDir = ownDir.normalized;
			this.position.position -= SLOW_PUSH_AMOUNT * ownUnitDir;
		}
	}

    public void ScrapOnHit(float damagePoints) {
        // One scrap per hit, so a pool of 3 pays out on the first three hits.
        if (scrapOnHitPool > 0) {
            MakeScrap(1);
            scrapOnHitPool--;
        }
    }

    public void ScrapOnDeath() {
		// Both pools are emptied so a second death callback drops nothing more.
		MakeScrap(scrapDeathPool+scrapOnHitPool);
		scrapDeathPool = 0;
        scrapOnHitPool = 0;

	}
    
    public void MakeScrap(int value, bool useCombo = true, int forceDenomination = 0) {
		ArPosition target = GameObject.FindGameObjectWithTag("Player").GetComponent<ArPosition>();
		int comboLevel = ArComboTracker.comboLevel;
		int denomination = 1;
        if (useCombo) {
            // Takes the denomination for the last threshold in the list that the combo level
            // reaches, or 1 if none is reached.
            for (int i = 0; i < ArScrap.COMBO_DENOMINATIONS.Length; ++i) {
                if (comboLevel >= ArScrap.COMBO_DENOMINATIONS[i]) {
                    denomination = ArScrap.SCRAP_DENOMINATIONS[i];
                }
            }
        } else {
            // With the combo ignored, forceDenomination indexes SCRAP_DENOMINATIONS directly.
            denomination = ArScrap.SCRAP_DENOMINATIONS[forceDenomination];
        }
        // value is a count of drops, each worth the chosen denomination.
        for (int i = 0; i < value; ++i) {
            InitializeScrap(denomination, target);
        }
	}

	public void InitializeScrap(int value, ArPosition target) {
        ArScrap scrap;
        ArBouncy bounce;
        GameObject drop = ArPoolManager.instance.Activate(ArManagerReferences.itemPrefabs.scrapDrop.gameObject, position.position, Quaternion.identity);
        scrap = drop.GetComponent<ArScrap>();
        bounce = scrap.GetComponent<ArBouncy>();
        // Each drop bounces toward the player's position, found by tag in MakeScrap.
        bounce.targetPosition = target;
        bounce.StartBounce();
        scrap.value = value;
    }
	
	public void DropHealth() {
        GameObject drop = ArPoolManager.instance.Activate(ArManagerReferences.itemPrefabs.healthDrop.gameObject, position.position, Quaternion.identity);
		drop.GetComponent<ArBouncy>().StartBounce();
	}
}
