/*
 * Moves a spawned attack hitbox through the scene, hits the characters it overlaps, and turns its
 * modifier list into extra effects such as acid, chained lightning, knockback, or spawned fire,
 * gravity and area deliveries. Instances come from ArPoolManager: Awake records the prefab's
 * tuning once, OnEnable restores it and resets per-shot state on every activation, and a coroutine
 * then fixes the travel direction at the end of that frame. Update advances position and lifetime.
 * OnTriggerStay resolves the struck character and hands it to AttackCharacter, which applies
 * effects, damage, combo and piercing. Expiry or a destroying hit runs DestroySelfTimer, which can
 * spawn follow-up deliveries before returning the object to the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ArAttackDelivery : MonoBehaviour
{
    /// <summary>
    /// Shared tuning for the effect methods below, multiplied by a modifier rank or used to divide
    /// a force, as traced in the methods that read them.
    /// </summary>
    public const float LAUNCH_PER_LEVEL = 0.6f;
    protected readonly Vector3 LAUNCH_FORCE_UP = new Vector3(0, 18, 0);
    protected const float KNOCKBACK_FORCE = 15f;
    public const float KNOCKBACK_PER_LEVEL = 5f;
    protected const float DESTROY_SELF_TIME = 0.05f;
    /// <summary>
    /// With this at 0, reading comboValue once leaves the stored value at zero, so a delivery
    /// without a combo group reports its combo only on the first read.
    /// </summary>
    public const float COMBO_DIMINISH = 0f;
    public const float AOE_SCALING = 0.1f;
    public const float AOE_DAMAGE = 0.15f;
    public const float FIRE_DAMAGE = 0.1f;
    public const float FIRE_LIFESPAN = 3f;
    public const float GRAVITY_SCALING = 0.2f;
    public const float GRAVITY_LIFESPAN = 0.75f;
    public const float LIGHTNING_SCALING = 0.25f;
    public const float DEATHSPLOSION_SCALING = 0.50f;
    public const float STAGGER_POWER = 8f;
    public const float ACID_DAMAGE = 0.25f;
    public const float ACID_BASE_DAMAGE = 0.4f;
    public const int SHOTGUN_BULLET_COUNT = 5;
    public const float SHOTGUN_BULLET_KNOCKBACK_SCALING = 1.25f;
    /// <summary>
    /// Starting combo value each time the delivery is enabled.
    /// </summary>
    private const float BASE_HYPER_VALUE = 0.013333334f;
    /// <summary>
    /// Multiplier on explosion-module damage dealt to a layer 8 character, applied only when this
    /// delivery is on neither layer 14 nor layer 13.
    /// </summary>
    private const float EXPLODING_BARREL_NERF = .3f;

    [HideInInspector]
    public Vector3 target;
    [HideInInspector]
    public Vector3 direction;
    [HideInInspector]
    public ArPosition position;
    public ArPosition ownerPosition;
    [HideInInspector]
    public ArAttacker attacker;
    [HideInInspector]
    public ArBoneAnimation deliveryAnimation;
    [HideInInspector]
    public ArTintableBones tintableBones;
    [HideInInspector]
    public ArModule module;
    private Transform _transform;
    /// <summary>
    /// When set, Update counts movement and lifetime with ArTimeManager.deltaRealTime instead of
    /// Time.deltaTime, and comboValue reads as 0; OnEnable clears it.
    /// </summary>
    [HideInInspector]
    public bool hyperMode;

    public float speed = 0;
    public bool forceFromCenter;
    public bool isExplosionDelivery;
    public bool explodeOnDeath;
    public bool destroyOnCollision;
    public bool damageOnCollision = true;
    public bool canStagger = true;
    public float lifeTime = float.MaxValue;
    /// <summary>
    /// Seconds a struck character stays in collisionList, and so cannot be hit by this delivery,
    /// before it can be hit again.
    /// </summary>
    protected float _damageRepeatTime = 1f;

    public ArSoundManager.SoundClip onLaunchSound;
    public ArSoundManager.SoundClip onHitSound;
    public Color deliveryColor = Color.white;
    private float _destroySelfTime;

    /// <summary>
    /// Copies of the prefab's serialized settings, taken once in Awake so OnEnable can undo changes
    /// made to a pooled instance, such as the lifeTime and canStagger overrides set in
    /// ApplyFireModifier.
    /// </summary>
    protected float _baseLifetime;
    protected float _baseSpeed;
    protected bool _baseForceFromCenter;
    protected bool _baseExplodeOnDeath;
    protected bool _baseDestroyOnCollision;
    protected bool _baseDamageOnCollision;
    protected bool _baseCanStagger;
    protected Vector3 _baseScale;

    /// <summary>
    /// Characters hit within the last _damageRepeatTime seconds; AttackCharacter ignores them, and
    /// several modifiers use the count so they trigger only on the first hits.
    /// </summary>
    public List<ArCharacter> collisionList;
    public SphereCollider SphereCollider;
    public List<ArModifier> modifierList;
    private float _attackDamage;
    /// <summary>
    /// Reading has a side effect: the stored value is multiplied by COMBO_DIMINISH and the old
    /// value returned, and in hyper mode 0 is returned though the decay still happens. Example: a
    /// stored 0.5 returns 0.5 and leaves 0.
    /// </summary>
    public float comboValue
    {
        get
        {
            float returnValue = _currComboValue;
            _currComboValue *= COMBO_DIMINISH;
            if (hyperMode)
                return 0f;

            return returnValue;
        }

        set { _currComboValue = value; }
    }
    public float attackDamage
    {
        get { return _attackDamage; }

        set { _attackDamage = value; }
    }
    /// <summary>
    /// Hits left before the delivery turns destroyOnCollision on; see the end of AttackCharacter.
    /// </summary>
    public float remainingPierces = 0;
    public ArComboGroup comboGroup;
    private float _currComboValue;

    /// <summary>
    /// Runs once per pooled object, before its first OnEnable, so the base fields hold the prefab's
    /// values rather than any overrides a spawner applies later.
    /// </summary>
    public void Awake()
    {
        SphereCollider = GetComponent<SphereCollider>();
        position = GetComponent<ArPosition>();
        deliveryAnimation = GetComponent<ArBoneAnimation>();
        tintableBones = GetComponent<ArTintableBones>();
        _transform = GetComponent<Transform>();

        _baseLifetime = lifeTime;
        _baseSpeed = speed;
        _baseForceFromCenter = forceFromCenter;
        _baseExplodeOnDeath = explodeOnDeath;
        _baseDestroyOnCollision = destroyOnCollision;
        _baseDamageOnCollision = damageOnCollision;
        _baseCanStagger = canStagger;
        _baseScale = _transform.localScale;

        _destroySelfTime = DESTROY_SELF_TIME;
    }

    /// <summary>
    /// Runs on every pool activation. Subscribes to room events (removed again in OnDisable),
    /// clears damage, pierces, combo and the hit and modifier lists, and restores the base settings
    /// so nothing from the previous shot carries over.
    /// </summary>
    public virtual void OnEnable()
    {
        ArEventManager.Dungeon.OnRoomEntered += OnRoomEntered;
        ArEventManager.Combat.OnRoomCleared += OnRoomCleared;

        _attackDamage = 0;
        remainingPierces = 0;
        comboGroup = null;
        _currComboValue = BASE_HYPER_VALUE;
        collisionList = new List<ArCharacter>();
        modifierList = new List<ArModifier>();

        // SetBoneTint is only called when the previous shot left a non-white tint.
        if (deliveryColor != Color.white)
        {
            deliveryColor = Color.white;
            tintableBones.SetBoneTint(deliveryColor);
        }

        hyperMode = false;

        speed = _baseSpeed;
        lifeTime = _baseLifetime;
        forceFromCenter = _baseForceFromCenter;
        explodeOnDeath = _baseExplodeOnDeath;
        destroyOnCollision = _baseDestroyOnCollision;
        damageOnCollision = _baseDamageOnCollision;
        canStagger = _baseCanStagger;
        _transform.localScale = _baseScale;

        // Unhides the bones that HideDeliveryAnimation may have hidden and restarts animation 0
        // from the beginning.
        if (deliveryAnimation.IsInitialized())
        {
            if (deliveryAnimation.IsBoneHidden("DeliveryAnimation"))
            {
                deliveryAnimation.HideBone("DeliveryAnimation", false);
            }
            if (deliveryAnimation.IsBoneHidden("DeliveryAnimationB"))
            {
                deliveryAnimation.HideBone("DeliveryAnimationB", false);
            }

            deliveryAnimation.StopAnimation();
            deliveryAnimation.PlayAnimation(0, false);
        }

        StartCoroutine(InitializeDirection());
    }
    /// <summary>
    /// Waits until the end of the frame so that the target and position a spawner assigns after
    /// activation are in place before the direction is taken; the launch sound plays only then.
    /// </summary>
    public IEnumerator InitializeDirection()
    {
        yield return new WaitForEndOfFrame();

        // If target equals the current position, Normalize gives the zero vector and the delivery
        // does not move.
        direction = Vector3.Normalize(target - position.position);

        PlayLaunchSound();
    }

    public virtual void PlayLaunchSound()
    {
        if (onLaunchSound != null)
            ArManagerReferences.soundManager.PlayOneShot(onLaunchSound);
    }
    public virtual void OnDisable()
    {
        ArEventManager.Dungeon.OnRoomEntered -= OnRoomEntered;
        ArEventManager.Combat.OnRoomCleared -= OnRoomCleared;
    }
    public virtual void Update()
    {
        // Animation speed is scaled by the inverse of timeScale, for example 2 at timeScale 0.5;
        // skipped at 0 to avoid dividing by zero.
        if (Time.timeScale != 0)
        {
            deliveryAnimation.ScaleAnimationSpeeds(1f / Time.timeScale);
        }

        if (module.IsBullet())
            direction.y = 0f;   //bullets shouldnt go above or below anything

        Vector3 moveVector = direction * speed;

        // In hyper mode movement and lifetime use deltaRealTime, but while timeScale is 0 the
        // scaled deltaTime is used instead, which holds the delivery still.
        if (hyperMode && Time.timeScale != 0)
        {
			lifeTime -= ArTimeManager.deltaRealTime;
            moveVector *= ArTimeManager.deltaRealTime;
        }
        else
        {
            lifeTime -= Time.deltaTime;
            moveVector *= Time.deltaTime;
        }

        // WaitForSeconds in DestroySelfTimer counts scaled time, so in hyper mode the delay is
        // multiplied by timeScale: 0.05 at timeScale 0.5 becomes 0.025 scaled seconds, which is
        // still 0.05 real seconds.
        if (lifeTime <= 0f)
        {
            if (hyperMode && Time.timeScale != 0)
                _destroySelfTime *= Time.timeScale;

            StartCoroutine(DestroySelfTimer(explodeOnDeath));
        }

        // Movement is still applied on the frame the lifetime runs out; the pool deactivation
        // happens later, inside the coroutine.
        position.Translate(moveVector);



    }
    /// <summary>
    /// Called on each physics step while a collider overlaps, so repeat hits are filtered by
    /// collisionList in AttackCharacter. The character is taken from the collider itself, else from
    /// an enemy body or legs component; colliders with none of these are ignored.
    /// </summary>
    public virtual void OnTriggerStay(Collider other)
    {
        if (other == null)
            return;

        ArCharacter character = other.GetComponent<ArCharacter>();

        if (character == null)
        {
            ArEnemyBody enemyBody = other.GetComponent<ArEnemyBody>();
            if (enemyBody != null)
            {
                character = enemyBody.parentChar;
            }
            else
            {
                ArEnemyLegs legs = other.GetComponent<ArEnemyLegs>();
            if (legs != null)
                {
                    character = legs.parentChar;
                }
            }
        }

        if (character != null)  //AttackCharacter only expects hurtbox colliders
            AttackCharacter(character, other.ClosestPointOnBounds(position.position));
    }

    /// <summary>
    /// Attack a character. Deals damage and
    /// applies the delivery's modifier effects.
    /// </summary>
    /// <param name="colChar"></param>
    /// <param name="attackPosition"></param>
    public void AttackCharacter(ArCharacter colChar, Vector3 attackPosition)
    {
        // A character already in collisionList is skipped entirely, including the destroy and
        // pierce handling below.
        if (collisionList.Contains(colChar))
            return;

        if (damageOnCollision)
        {
            // Dodging or invincible targets skip modifier effects but still go through
            // ApplyAttackDamage. Effects run before the target joins collisionList, so the Count
            // <= 1 checks in ApplyAttackEffect see only earlier targets: 0 on the first, 1 on the
            // second, 2 on the third, which no longer passes.
            if (!colChar.isDodging && !colChar.isInvincible)
                ApplyAttackEffect(colChar);

            collisionList.Add(colChar);
            bool successfulAttack = ApplyAttackDamage(colChar);

            if (successfulAttack)
            {
                if (onHitSound != null)
                    ArManagerReferences.soundManager.PlaySingletonSound(onHitSound, this, true, false, -1);

                // Schedules removal from collisionList so the same character can be hit again
                // after _damageRepeatTime.
                StartCoroutine(DamageListTimer(_damageRepeatTime, colChar));

                // Combo is only reported for layer 14 deliveries striking a character that has an
                // ArEnemyController; with a shared combo group it also needs the group's currVal
                // above 0.
                if (this.gameObject.layer == 14 && colChar.GetComponent<ArEnemyController>() != null)
                {
                    if (comboGroup != null)
                    {
                        if (comboGroup.currVal > 0)
                        {
                            ApplyCombo();
                        }
                    }
                    else
                    {
                        ApplyCombo();
                    }
                }

                // Spark is placed at the contact point and turned to face the delivery.
                Transform newSparkHitParticle = ArPoolManager.instance.Activate(ArManagerReferences.attackPrefabs.sparkHitParticlePrefab.gameObject, attackPosition, Quaternion.identity).transform;
                newSparkHitParticle.LookAt(position.position);
                newSparkHitParticle.particleSystem.Play();
            }
            else
            {
                // A failed hit still blocks the character for the repeat time, and returning here
                // means it neither destroys the delivery nor uses up a pierce.
                StartCoroutine(DamageListTimer(_damageRepeatTime, colChar));
                return;
            }
        }

        // When damageOnCollision is false the code comes straight here, so a harmless delivery can
        // still be destroyed or spend pierces on contact.
        if (destroyOnCollision)
        {
            if (hyperMode && Time.timeScale != 0)
                _destroySelfTime *= Time.timeScale;

            StartCoroutine(DestroySelfTimer(explodeOnDeath));
        }

        // The destroy check above runs before the count drops, so the hit that reaches zero
        // survives. Example: with 2 pierces the first hit leaves 1, the second leaves 0 and turns
        // destroyOnCollision on, and the third destroys.
        if (remainingPierces > 0)
        {
            remainingPierces--;
            if (remainingPierces <= 0)
            {
                destroyOnCollision = true;
            }
        }
    }
    private IEnumerator DamageListTimer(float time, ArCharacter affectedCharacter)
    {
        yield return new WaitForSeconds(time);
        collisionList.Remove(affectedCharacter);
    }

    /// <summary>
    /// Destroy self after given time.
    /// </summary>
    /// <returns>The self timer.</returns>
    /// <param name="explodeDeath">Whether to explode on destruction.</param>
    private IEnumerator DestroySelfTimer(bool explodeDeath)
    {
        // _destroySelfTime is in scaled seconds and may already have been reduced for hyper mode
        // by Update or AttackCharacter.
        yield return new WaitForSeconds(_destroySelfTime);

        // Deliveries that push from their center leave a gravity or fire field behind when the
        // module carries those modifiers. Passing null makes the gravity field unattached;
        // ApplyFireModifier does not use its character argument.
        if (forceFromCenter)
        {
            ArModifier patchModifier = module.HasModofType(ArModifier.Type.GRAVITY);
            if (patchModifier != null)
            {
                ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.attackClips.closeBurst);
                ApplyGravityModifier(null, patchModifier.rank);
            }
            patchModifier = module.HasModofType(ArModifier.Type.FIRE);
            if (patchModifier != null)
            {
                ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.effectClips.Fire);
                ApplyFireModifier(null, patchModifier.rank);
            }
        }

        if (onLaunchSound != null)
            ArManagerReferences.soundManager.StopSingletonSound(onLaunchSound, this, false);

        // The explosion is built from this delivery's attackDamage at this moment.
        if (explodeDeath)
        {
            ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.attackClips.meteor);
            CreateAoE();
        }

        // Returns the object to the pool; OnDisable then drops the room event handlers.
        ArPoolManager.instance.Deactivate(gameObject, false);
    }

    /// <summary>
    /// Works out the final damage and stagger vector for one hit and returns applicant.Damage's
    /// result, which AttackCharacter uses to decide whether the hit counted. The local attackDamage
    /// starts from _attackDamage, so the boosts below never change the stored value.
    /// </summary>
    public virtual bool ApplyAttackDamage(ArCharacter applicant)
    {
        float hitStaggerSpeed = STAGGER_POWER;
        float attackDamage = _attackDamage;
        Vector3 planarDirection = new Vector3(direction.x, 0, direction.z);

        if (!canStagger)
        {
            hitStaggerSpeed = 0f;
			planarDirection = Vector3.zero;
        }
        else if (forceFromCenter)
        {
            // Pushes away from the delivery's center; y is cleared after normalizing, so a target
            // well above or below the center gets a push shorter than 1.
            planarDirection = applicant.position.position - position.position;
            planarDirection = Vector3.Normalize(planarDirection);
            planarDirection.y = 0;
        }

        if (module.moduleType == ArModule.Type.SHOTGUN)
        {
            // Each shotgun pellet staggers at 8 / (5 × 1.25) = 1.28.
            hitStaggerSpeed /= (SHOTGUN_BULLET_COUNT * SHOTGUN_BULLET_KNOCKBACK_SCALING);
        }

        //doin passives
        if (this.gameObject.layer == 14)
        {
            // Each matching passive adds damage × impact × rank; a module that counts as more than
            // one kind takes each boost in turn, so they compound. Example: impact 0.1 at rank 2
            // turns 100 into 120.
            ArPassive player_passive = null;
            if (module.IsMelee())
            {
                player_passive = ArManagerReferences.loadout.GetAvailablePassive(ArPassive.Type.INCREASE_MELEE_DAMAGE);

                if (player_passive != null && player_passive.rank > 0)
                {
                    attackDamage += (attackDamage * ArModuleData.PassiveData.getPassiveImpact(ArPassive.Type.INCREASE_MELEE_DAMAGE) * player_passive.rank);
                }
            }
            if (module.IsBullet())
            {
                player_passive = ArManagerReferences.loadout.GetAvailablePassive(ArPassive.Type.INCREASE_RANGED_DAMAGE);

                if (player_passive != null && player_passive.rank > 0)
                {
                    attackDamage += (attackDamage * ArModuleData.PassiveData.getPassiveImpact(ArPassive.Type.INCREASE_RANGED_DAMAGE) * player_passive.rank);
                }
            }
            if (module.IsExplosive())
            {
                player_passive = ArManagerReferences.loadout.GetAvailablePassive(ArPassive.Type.INCREASE_EXPLOSIVE_DAMAGE);

                if (player_passive != null && player_passive.rank > 0)
                {
                    attackDamage += (attackDamage * ArModuleData.PassiveData.getPassiveImpact(ArPassive.Type.INCREASE_EXPLOSIVE_DAMAGE) * player_passive.rank);
                }
            }
        }
        else if (this.gameObject.layer == 13)
        {
            // Records the damage dealt per enemy in SessionStatics.enemyFavorDict under its
            // resultsKey, creating the entry on the first hit; the damage passed to Damage is not
            // changed.
            if(attacker != null)
            {
                ArEnemyBody affectedEnemyBody = attacker.gameObject.GetComponent<ArEnemyBody>();
                if(affectedEnemyBody != null)
                {
                    ArEnemyController affectedEnemy = affectedEnemyBody.controller;
                    if(affectedEnemy.prefab != null)
                    {
                        long key = affectedEnemy.resultsKey;

                        if (!SessionStatics.enemyFavorDict.ContainsKey(key))
                        {
                            SessionStatics.EnemyDefinition newEnemy = new SessionStatics.EnemyDefinition(affectedEnemy.prefab, affectedEnemy.minibossModule, attackDamage);
                            SessionStatics.enemyFavorDict.Add(key, newEnemy);
                        }
                        else
                        {
                            SessionStatics.enemyFavorDict[key].damageDealt += attackDamage;
                        }
                    }
                }
            }


        }
        else if (module.moduleType == ArModule.Type.EXPLOSION && applicant.gameObject.layer == 8)
            attackDamage *= EXPLODING_BARREL_NERF;

        // The stagger vector is direction × speed, so a unit planar direction at the default power
        // pushes with length 8.
        return applicant.Damage(attackDamage, planarDirection * hitStaggerSpeed, deliveryColor);
    }

    /// <summary>
    /// Applies every modifier in list order. AREADAMAGE, FIRE, GRAVITY and LIGHTNING trigger only
    /// while collisionList.Count is at most 1; fire and gravity are also held back on
    /// forceFromCenter deliveries, which spawn them in DestroySelfTimer instead, except on
    /// shockwave modules, which always spawn them.
    /// </summary>
    public virtual void ApplyAttackEffect(ArCharacter character)
    {
        if (modifierList != null)
        {
            foreach (ArModifier modifier in modifierList)
            {
                switch (modifier.type)
                {
                    case ArModifier.Type.ACID:
                        ArManagerReferences.soundManager.PlaySingletonSound(ArManagerReferences.soundManager.effectClips.poison, this, false, false, -1);
                        ApplyAcid(character, modifier.rank);
                        break;
                    case ArModifier.Type.AREADAMAGE:
                        if (collisionList.Count <= 1)
                            ApplyAreaModifier(character, modifier.rank);
                        break;
                    case ArModifier.Type.FIRE:
                        if ((collisionList.Count <= 1 && !forceFromCenter) || module.moduleType == ArModule.Type.SHOCKWAVE)
                        {
                            ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.effectClips.Fire);
                            ApplyFireModifier(character, modifier.rank);
                        }
                        break;
                    case ArModifier.Type.EXPLODEONDEATH:
                        ApplyExplodeOnDeath(character, modifier.rank);
                        break;
                    case ArModifier.Type.FROST:
                        ArManagerReferences.soundManager.PlaySingletonSound(ArManagerReferences.soundManager.effectClips.frost, this, true, false, -1);
                        ApplyFrost(character, modifier.rank);
                        break;
                    case ArModifier.Type.GRAVITY:
                        // Gravity additionally needs _currComboValue above 0.
                        if ((collisionList.Count <= 1 && !forceFromCenter && _currComboValue > 0) || module.moduleType == ArModule.Type.SHOCKWAVE)
                        {
                            ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.attackClips.closeBurst);
                            ApplyGravityModifier(character, modifier.rank);
                        }
                        break;
                    case ArModifier.Type.KNOCKBACK:
                        ApplyKnockback(character, modifier.rank);
                        break;
                    case ArModifier.Type.LAUNCH:
                        ApplyLaunch(character, modifier.rank);
                        break;
                    case ArModifier.Type.LIGHTNING:
                        if (collisionList.Count <= 1)
                            ApplyLightning(character, modifier.rank);
                        break;
                    case ArModifier.Type.STUN:
                        ApplyStun(character, modifier.rank);
                        break;
                    case ArModifier.Type.DRAIN:
                        ApplyDrain(character, modifier.rank);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Chains shock from one character to the nearest one not yet struck, recursing with one rank
    /// less per jump until rank reaches 0 or nobody is left. The passive's rank is added only on
    /// the first call, while IgnoreList is null. Damage is rebuilt from _attackDamage on each call,
    /// so damage 100 at rank 3 deals 75, 50 and 25.
    /// </summary>
    private void ApplyLightning(ArCharacter character, int rank, List<ArCharacter> IgnoreList = null)
    {
        if (rank <= 0)
            return;

        float attackDamage = _attackDamage;

        ArPassive player_passive = null;
        if (character.gameObject.layer != 8)
        {
            player_passive = ArManagerReferences.loadout.GetAvailablePassive(ArPassive.Type.LIGHTNING_POTENCY);

            if (player_passive != null && player_passive.rank > 0)
            {
                attackDamage += (attackDamage * ArModuleData.PassiveData.getPassiveImpact(ArPassive.Type.LIGHTNING_POTENCY) * player_passive.rank);
            }
        }

        if (IgnoreList == null)
        {
            IgnoreList = new List<ArCharacter>();
            if (player_passive != null && player_passive.rank > 0)
                rank += player_passive.rank;
        }
        
        //if we are trying to apply lightning to the player, instead zap an available module
        if (character.gameObject.layer == 8)
        {
            ArManagerReferences.soundManager.PlaySingletonSound(ArManagerReferences.soundManager.effectClips.thunderZap, this, false, false, -1);

            List<ArModule> allMods = ArLoadout.GetAvailableModules();

            if (allMods.Count > 0)
            {
                // Only a module that still has uses is affected: it is emptied, its cooldown
                // restarted, and OnAttack raised for it.
                int rand = Random.Range(0, allMods.Count);

                if (allMods[rand] != null && allMods[rand].usesRemaining > 0)
                {
                    allMods[rand].usesRemaining = 0;
                    allMods[rand].currCooldown = allMods[rand].cooldown;
                    if (ArEventManager.Combat.OnAttack != null)
                        ArEventManager.Combat.OnAttack(allMods[rand]);
                }
            }
        }
        else if (rank >= 1)
        {
            IgnoreList.Add(character);
            KeyValuePair<ArCharacter, float> nearestCharacter = ArUtil.NearestCharacter(character, IgnoreList);
            ArCharacter nextCharacter = nearestCharacter.Key;
            if (nextCharacter != null)
            {
                attackDamage *= LIGHTNING_SCALING * rank;
                nextCharacter.ApplyShock(rank, attackDamage);
                // The ends are set on the prefab's ArLightningRenderer before Instantiate creates
                // the arc from that prefab.
                GameObject prefab = ArManagerReferences.attackPrefabs.lightningArcPrefab;
                ArLightningRenderer beam = prefab.GetComponent<ArLightningRenderer>();
                beam.startChar = character;
                beam.endChar = nextCharacter;
                Instantiate(prefab);
                ArManagerReferences.soundManager.PlaySingletonSound(ArManagerReferences.soundManager.effectClips.thunderArc, this, false, false, -1);
                ApplyLightning(nextCharacter, --rank, IgnoreList);
            }
            else
                ArManagerReferences.soundManager.PlaySingletonSound(ArManagerReferences.soundManager.effectClips.thunderZap, this, false, false, -1);
        }
    }
    /// <summary>
    /// Force is 15 plus 5 per rank, so rank 2 gives 25; a shotgun pellet divides that by 5 and by
    /// 1.25, giving 4.
    /// </summary>
    private void ApplyKnockback(ArCharacter character, int rank)
    {
        Vector3 planarDirection = new Vector3(direction.x, 0, direction.z);
        float knockbackForce = KNOCKBACK_FORCE + KNOCKBACK_PER_LEVEL * rank;

        if (forceFromCenter)
        {
            planarDirection = character.position.position - position.position;
            planarDirection = Vector3.Normalize(planarDirection);
            planarDirection.y = 0;
        }

        if (module.moduleType == ArModule.Type.SHOTGUN)
        {
            knockbackForce /= SHOTGUN_BULLET_COUNT;
            knockbackForce /= SHOTGUN_BULLET_KNOCKBACK_SCALING;
        }

        character.Stagger(planarDirection * knockbackForce);
    }
    private void ApplyLaunch(ArCharacter character, int rank)
    {
        Vector3 launchForceVelocity = LAUNCH_FORCE_UP;
        // Each rank above 1 adds 60% of the base upward force: rank 1 gives 18, rank 3 gives 18 +
        // 21.6 = 39.6, and a shotgun pellet divides the result by 6.25.
        launchForceVelocity += launchForceVelocity * LAUNCH_PER_LEVEL * (rank - 1);
        if (module.moduleType == ArModule.Type.SHOTGUN)
        {
            launchForceVelocity /= (SHOTGUN_BULLET_COUNT * SHOTGUN_BULLET_KNOCKBACK_SCALING);
        }
        // direction is added unscaled, so the horizontal part is small next to the vertical force.
        character.Stagger(direction + launchForceVelocity);
    }

    private void ApplyStun(ArCharacter character, int rank)
    {
        character.ApplyStatus(ArCharacter.Status.STUN, rank);
    }
    private void ApplyFrost(ArCharacter character, int rank)
    {
        character.ApplyStatus(ArCharacter.Status.FROST, rank);
    }
    private void ApplyAcid(ArCharacter character, int rank)
    {
        float attackDamage = _attackDamage;
        if (character.gameObject.layer != 8)
        {
            ArPassive player_passive = null;
            player_passive = ArManagerReferences.loadout.GetAvailablePassive(ArPassive.Type.ACID_POTENCY);

            if (player_passive != null && player_passive.rank > 0)
            {
                attackDamage += (attackDamage * ArModuleData.PassiveData.getPassiveImpact(ArPassive.Type.ACID_POTENCY) * player_passive.rank);
            }
        }
        // Acid damage is (0.25 × rank + 0.4) of the boosted damage: rank 2 applies 0.9 × damage.
        character.ApplyAcid(rank, (ACID_DAMAGE * rank + ACID_BASE_DAMAGE) * attackDamage);
    }

    private void ApplyExplodeOnDeath(ArCharacter character, int rank)
    {
        character.ApplyStatus(ArCharacter.Status.EXPLODEONDEATH, rank);
    }

    private void ApplyDrain(ArCharacter character, int rank)
    {
        character.ApplyStatus(ArCharacter.Status.DRAIN, rank);
    }

    private void ApplyAreaModifier(ArCharacter character, int rank)
    {
        // Spawns a close-burst delivery at this position, set up through the attacker with this
        // delivery's attackDamage.
        GameObject prefab = ArManagerReferences.attackPrefabs.closeBurstDeliveryPrefab.gameObject;
        ArAttackDelivery areaDelivery = ArPoolManager.instance.Activate(prefab, position.position, prefab.transform.rotation).GetComponent<ArAttackDelivery>();
        attacker.setDeliveryValues(position.position, position.position, module, gameObject.layer, areaDelivery, attackDamage, hyperMode, false);
        // Strips the modifiers that would spawn further areas, fields or chains, so the burst
        // cannot trigger them again.
        areaDelivery.RemoveModofType(ArModifier.Type.AREADAMAGE);
        areaDelivery.RemoveModofType(ArModifier.Type.FIRE);
        areaDelivery.RemoveModofType(ArModifier.Type.GRAVITY);
        areaDelivery.RemoveModofType(ArModifier.Type.LIGHTNING);
        ArModifier recolorMod = areaDelivery.module.GetTopModifier();
        // Pre-listing the struck character keeps the burst from hitting it a second time.
        areaDelivery.collisionList.Add(character);

        // Add Combo group
        if (comboGroup != null)
            areaDelivery.comboGroup = comboGroup;
        else
            areaDelivery.comboGroup = new ArComboGroup(0);

        if (recolorMod != null)
        {
            areaDelivery.deliveryColor = ArTypes.Colors.MODIFIER_TINTS[(int)recolorMod.type];
        }
        // Scales the burst's damage by 0.15 per rank: 100 at rank 2 becomes 30, before any
        // explosive passive.
        areaDelivery.attackDamage *= (AOE_DAMAGE * rank);

        if (character.gameObject.layer != 8)
        {
            ArPassive player_passive = ArManagerReferences.loadout.GetAvailablePassive(ArPassive.Type.INCREASE_EXPLOSIVE_DAMAGE);

            if (player_passive != null && player_passive.rank > 0)
            {
                areaDelivery.attackDamage += (areaDelivery.attackDamage * ArModuleData.PassiveData.getPassiveImpact(ArPassive.Type.INCREASE_EXPLOSIVE_DAMAGE) * player_passive.rank);
            }
        }
    }

    private void ApplyFireModifier(ArCharacter character, int rank)
    {
        float attackDamage = _attackDamage;
        float passiveLifetimeScaler = 0;
        ArPassive player_passive = null;   

        // The fire passive raises both damage and field lifetime, and only for layer 14
        // deliveries.
        if (this.gameObject.layer == 14)
        {
            player_passive = ArManagerReferences.loadout.GetAvailablePassive(ArPassive.Type.FIRE_POTENCY);
            if (player_passive != null && player_passive.rank > 0)
            {
                attackDamage += (attackDamage * ArModuleData.PassiveData.getPassiveImpact(ArPassive.Type.FIRE_POTENCY) * player_passive.rank);
                passiveLifetimeScaler = ArModuleData.PassiveData.getPassiveImpact(ArPassive.Type.FIRE_POTENCY) * player_passive.rank;
            }
        }


        Vector3 pos = position.position;
        // Places the field at ground height under the delivery.
        pos.y = 0;
        GameObject prefab = ArManagerReferences.attackPrefabs.fireDeliveryPrefab.gameObject;
        ArAttackDelivery fireDelivery = ArPoolManager.instance.Activate(prefab, pos, prefab.transform.rotation).GetComponent<ArAttackDelivery>();
        attacker.setDeliveryValues(pos, pos, module, gameObject.layer, fireDelivery, attackDamage, hyperMode, true);
        Color recolor = ArTypes.Colors.MODIFIER_TINTS[(int)ArModifier.Type.FIRE];
        ArTintableBones tintable = fireDelivery.GetComponent<ArTintableBones>();

        GameObject particle = ArPoolManager.instance.Activate(ArManagerReferences.attackPrefabs.areaFireParticlePrefabs.level1.gameObject, pos, ArManagerReferences.attackPrefabs.areaFireParticlePrefabs.level1.transform.rotation);
        ArDeliveryParticles dliveryParticle = particle.GetComponent<ArDeliveryParticles>();
        dliveryParticle.AssignAnchorDelivery(fireDelivery);
 
        tintable.boneTint = recolor;
        fireDelivery.lifeTime = FIRE_LIFESPAN;
        // Lifetime grows by the passive's impact × rank: 3 seconds with impact 0.1 at rank 2
        // becomes 3.6.
        fireDelivery.lifeTime += (fireDelivery.lifeTime * passiveLifetimeScaler);
        fireDelivery.modifierList.Clear();
        fireDelivery.deliveryColor = ArTypes.Colors.MODIFIER_TINTS[(int)ArModifier.Type.FIRE];
        fireDelivery.canStagger = false;
        // Fire deals 10% of the boosted damage per rank, for example 100 at rank 3 gives 30.
        fireDelivery.attackDamage *= (FIRE_DAMAGE * rank);
        
        if (comboGroup != null)
            fireDelivery.comboGroup = comboGroup;
        else
            fireDelivery.comboGroup = new ArComboGroup(0);
    }

    private void ApplyGravityModifier(ArCharacter character, int rank)
    {
        Vector3 pos = position.position;
        pos.y = 0;
        GameObject prefab = ArManagerReferences.attackPrefabs.gravityDeliveryPrefab.gameObject;
        ArAttackDelivery gravityDelivery = ArPoolManager.instance.Activate(prefab, pos, prefab.transform.rotation).GetComponent<ArAttackDelivery>();
        // The field is given zero damage and then set not to damage or stagger on contact; it
        // lasts 0.75 seconds per rank, so rank 2 gives 1.5.
        attacker.setDeliveryValues(pos, pos, module, gameObject.layer, gravityDelivery, 0, hyperMode, true);
        Color recolor = ArTypes.Colors.MODIFIER_TINTS[(int)ArModifier.Type.GRAVITY];
        ArTintableBones tintable = gravityDelivery.GetComponent<ArTintableBones>();
        gravityDelivery.canStagger = false;
        gravityDelivery.damageOnCollision = false;

        GameObject particle = ArPoolManager.instance.Activate(ArManagerReferences.attackPrefabs.areaGravityParticlePrefabs.level1.gameObject, pos, ArManagerReferences.attackPrefabs.areaGravityParticlePrefabs.level1.transform.rotation);
        ArDeliveryParticles deliveryParticle = particle.GetComponent<ArDeliveryParticles>();
        deliveryParticle.AssignAnchorDelivery(gravityDelivery);

        tintable.boneTint = recolor;
        gravityDelivery.lifeTime = GRAVITY_LIFESPAN * rank;
        gravityDelivery.modifierList.Clear();
        gravityDelivery.deliveryColor = recolor;

        //create moveable grav if there's something to move
        if (character != null)
        {
            ArGravity gravity = gravityDelivery.GetComponent<ArGravity>();
            gravity.connectedChar = character;
            gravity.gravRank = rank;
        }
    }

    private void CreateAoE()
    {
        GameObject prefab = ArManagerReferences.attackPrefabs.explosionDeliveryPrefab.gameObject;
        ArAttackDelivery aoeDelivery = ArPoolManager.instance.Activate(prefab, position.position, prefab.transform.rotation).GetComponent<ArAttackDelivery>();
        attacker.setDeliveryValues(position.position, position.position, module, gameObject.layer, aoeDelivery, attackDamage, hyperMode, false);
        ArModifier patchModifier = module.HasModofType(ArModifier.Type.AREADAMAGE);

        //Scale up the AoE value of grenades
        if (patchModifier != null)
        {
            aoeDelivery.RemoveModofType(ArModifier.Type.AREADAMAGE);
            // Each AREADAMAGE rank grows the explosion by 10% of its scale: rank 3 gives 1.3 times
            // the size.
            aoeDelivery.transform.localScale += (aoeDelivery.transform.localScale * (AOE_SCALING * patchModifier.rank));
        }

        if (ArEventManager.Combat.OnScreenShake != null)
            ArEventManager.Combat.OnScreenShake(Vector3.up);
    }

    /// <summary>
    /// Removes only the first modifier of the given type and reports whether one was found.
    /// </summary>
    public bool RemoveModofType(ArModifier.Type typeCheck)
    {
        ArModifier removeModifier = null;

        if (modifierList != null)
        {
            foreach (ArModifier modifier in modifierList)
            {
                if (modifier.type == typeCheck)
                {
                    removeModifier = modifier;
                    break;
                }
            }
        }

        if (removeModifier != null)
        {
            modifierList.Remove(removeModifier);
            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// With a combo group, reports the group's value and copies the group's currVal into this
    /// delivery. Without one, reads comboValue, which also zeroes the stored value and yields 0 in
    /// hyper mode.
    /// </summary>
    private void ApplyCombo()
    {
        if (comboGroup != null)
        {
            ArEventManager.Combat.OnComboIncreased(comboGroup.value);
            _currComboValue = comboGroup.currVal;
        }
        else
            ArEventManager.Combat.OnComboIncreased(comboValue);
 
    }
    /// <summary>
    /// Any room change returns the delivery to the pool.
    /// </summary>
    private void OnRoomEntered(ArRoomData room)
    {
        ArPoolManager.instance.Deactivate(gameObject, false);
    }

    private void OnRoomCleared(ArCombatRoom room)
    {
        // Layer 13 deliveries still in flight after a room is cleared stop damaging and
        // staggering.
        if (this.gameObject.layer == 13)
        {
            damageOnCollision = false;
            canStagger = false;
        }
    }

        public void HideDeliveryAnimation()
        {
            // OnEnable unhides both bones when the delivery is reused; the B bone is only hidden
            // on forceFromCenter deliveries.
            deliveryAnimation.HideBone("DeliveryAnimation");
            if (forceFromCenter)
                deliveryAnimation.HideBone("DeliveryAnimationB");
        }
}
