/*
 * Spawns pooled attack-delivery objects for a character's attack module and configures each one's
 * layer, target, damage, modifiers, pierce and particle effects. The first Attack overload is the
 * main entry point. On the first call it resolves multistrike and cross modifiers, calling itself
 * again for each cross copy. It picks a prefab by module type and collision layer, and schedules
 * follow-up strikes through the MultiStrike coroutine, which calls Attack again after a short
 * delay. Every spawned delivery passes through setDeliveryValues. Start must run before any
 * attack, because it fills the prefab table and resolves the owning character whose position and
 * drain ranks the attacks read.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Placed on a player character, enemy body or drone body. The last delivery it configured is kept
/// in _attackDelivery and returned from each Attack call.
/// </summary>
public class ArAttacker : MonoBehaviour {

    private const float SCALE_NORMALIZED_STAB_OFFSET = 2.0f;

    //subtle differences between attack delivery prefab types should perhaps be refactored into data

    //attack spreads of AREASPREAD from each modifier
    private const float CROSS_SPREAD1 = 3.1415926535897932384626433832795f;
    /// <summary>
    /// Rank 2 offsets each of these two angles from the original target, so its two copies are
    /// placed independently rather than chained one after another.
    /// </summary>
    private const float CROSS_SPREAD2A = 2.356194490192344928846982537459627163f;
    private const float CROSS_SPREAD2B = 3.926990816987241548078304229099378605f;
    /// <summary>
    /// Rank 3 applies this angle three times in a chain, each step starting from the previous
    /// copy's target.
    /// </summary>
    private const float CROSS_SPREAD3 = 1.5707963267948966192313216916398f;
    /// <summary>
    /// Rank 4 applies this angle seven times in a chain, once before the loop and six times inside
    /// it.
    /// </summary>
    private const float CROSS_SPREAD4 = 0.7853981633974483096156608458199f;
    /// <summary>
    /// The whole shotgun fan: the first pellet is aimed half of this angle to one side, and each
    /// later pellet is turned by a fifth of it.
    /// </summary>
    private const float SHOTGUN_SPREAD = 0.7853981633974483096156608458199f;

    /// <summary>
    /// Pellets per shotgun blast; the module's damage is divided evenly among them.
    /// </summary>
    private const int SHOTGUN_BULLETS = 5;
    
    /// <summary>
    /// Distance handed to ArMath.OffsetByAngle when building bullet and shotgun targets in the
    /// first Attack overload.
    /// </summary>
    private const float BULLET_DIST = 500f;
    /// <summary>
    /// Added to a delivery's speed only when its bullet module carries a pierce modifier.
    /// </summary>
    private const float PIERCE_SPEED_BOOST = 10.0f;
    /// <summary>
    /// Seconds between chained multistrike hits, before any hyper-mode time-scale adjustment.
    /// </summary>
    private const float MULTI_STRIKE_DELAY = 0.15f;
    /// <summary>
    /// Per-extra-strike damage bonus in Attack. setDeliveryValues also uses it as the per-rank
    /// growth factor for explosive area damage.
    /// </summary>
    private const float MULTI_STRIKE_SCALING = 0.1f;
	/// <summary>
	/// Fraction of damage removed per owner drain rank, e.g. 2 ranks remove 10% of a delivery's
	/// damage.
	/// </summary>
	private const float DRAIN_DAMAGE_REDUCTION = 0.05f;

    private const float FLOURISH_SCALE = 0.25f;

	// constants for spawning attacks
	#region Attack spawning
	// randomized offsets
	private const float RANDOM_MORTAR_OFFSET_RANGE = 1.75f;
	/// <summary>
	/// Passed to ArMath.PointOnArc to shift the target of each follow-up shockwave strike.
	/// </summary>
	private const float RANDOM_SHOCKWAVE_OFFSET_RANGE = 1.047197551196597746154214461093f;
	#endregion

    //used to set values from asset editing gui
    private ArAttackDelivery _attackDelivery;
    /// <summary>
    /// Filled from ArManagerReferences in Start; Attack dereferences it, so attacking before Start
    /// has run would fail.
    /// </summary>
    private ArAttackPrefabs _attackPrefabs;
    
    /// <summary>
    /// Copied into every delivery by setDeliveryValues; it stays unset if Start found no owner.
    /// </summary>
    private ArPosition ownerPosition;
    /// <summary>
    /// Resolved in Start from whichever character component this GameObject carries; Attack reads
    /// its drainRanks.
    /// </summary>
    private ArCharacter owner;

    private float speed;
    
	/// <summary>
	/// Start this instance.
	/// </summary>
    private void Start()
    {
        // Resolves the owner in a fixed order: a direct ArCharacter first, then an enemy body's
        // parent character, then a drone body's parent character. The first match wins.
        _attackPrefabs = ArManagerReferences.attackPrefabs;
        owner = GetComponent<ArCharacter>();

        // if the owner is null, this is an enemy
        if (owner == null)
        {
            // if the enemy body is not null, the character must be an enemy
            ArEnemyBody body = GetComponent<ArEnemyBody>();
            if (body != null)
            {
                owner = body.parentChar;
            }
        }
        // if the owner is still null here, it might be a drone
        if (owner == null)
        {
            // if the drone body is not null, the character must be an drone
            ArDroneBody body = GetComponent<ArDroneBody>();
            if (body != null)
            {
                owner = body.parentChar;
            }
        }

        // and if the owner is still null at this point, then .. well .. something is wrong.  so do nothing?
        if (owner != null)
        {
            ownerPosition = owner.position;
        }
    }
    
    /// <summary>
    /// Returns the last delivery spawned by this call. Shotgun blasts and cross copies create
    /// several deliveries, but only the final one is returned. Recursive calls pass firstAttack
    /// false, so multistrike and cross are resolved only once per player action. The precomputed
    /// aCount and totalAttacks are forwarded instead.
    /// </summary>
    public ArAttackDelivery Attack(Vector3 originPos, Vector3 targetPos, ArModule attackModule, int collisionLayer = 12, int aCount = 1, bool firstAttack = true, int totalAttacks = 1, bool hyperMode = false) {
        
        float spread;
        float deliveryDamage = 0;
        float distance;
        int attackCount;

        // determine the number of strikes for multistrike attacks
        ArModifier multiStrikeMod = attackModule.HasModofType(ArModifier.Type.MULTISTRIKE);
        // Only the first call reads the multistrike rank. Cross copies and delayed strikes keep
        // the attackCount they were given, so a chain never restarts itself.
        if (multiStrikeMod != null && firstAttack)
        {
            attackCount = multiStrikeMod.rank + 1;

            if (hyperMode)
            {
                ++attackCount;
            }

            // totalAttacks keeps the full strike count for damage splitting, while attackCount is
            // decremented along the chain.
            totalAttacks = attackCount;
        }
        else
        {
            attackCount = aCount;
        }

        // split the damage between the strikes, with a bonus for each additional strike
        deliveryDamage = attackModule.damage / totalAttacks;
        // Worked example: damage 100, multistrike rank 2 gives 3 strikes. Each strike deals 100/3
        // ≈ 33.3, plus 33.3 × 0.1 × 2 ≈ 6.7, for about 40 per strike and about 120 in total.
        if (totalAttacks > 1)
        {
            deliveryDamage += deliveryDamage * MULTI_STRIKE_SCALING * (totalAttacks - 1);
        }
        else
        {
            // A single strike takes the module's full damage with no bonus.
            deliveryDamage = attackModule.damage;
        }

        //create a cross attack
        ArModifier crossMod = attackModule.HasModofType(ArModifier.Type.CROSS);
        // Cross copies are spawned before this call's own delivery. Each copy runs the rest of
        // Attack itself, including its own multistrike chain and drain reduction.
        if (crossMod != null && firstAttack)
        {
            Vector3 newTarget;

			int rank = crossMod.rank;
			
			// Every copy keeps the original origin-to-target distance, so copies land at the same
			// range in different directions.
			distance = Vector3.Distance(originPos, targetPos);
			
			// Hyper mode raises the rank by one. A rank-4 modifier in hyper mode therefore becomes
			// 5, which matches no case below and spawns no copies.
			if( hyperMode )
			{
				++rank;
			}
			
            switch (rank)
            {
                case 1:
                    newTarget = ArMath.OffsetByAngle(originPos, targetPos, CROSS_SPREAD1, distance);
                    // firstAttack is false here, so the copy skips multistrike and cross
                    // resolution. It inherits attackCount and totalAttacks, which keeps per-strike
                    // damage the same as the primary attack.
                    Attack(originPos, newTarget, attackModule, collisionLayer, attackCount, false, totalAttacks, hyperMode);
                    break;
                case 2:
                    newTarget = ArMath.OffsetByAngle(originPos, targetPos, CROSS_SPREAD2A, distance);
                    Attack(originPos, newTarget, attackModule, collisionLayer, attackCount, false, totalAttacks, hyperMode);

                    newTarget = ArMath.OffsetByAngle(originPos, targetPos, CROSS_SPREAD2B, distance);
                    Attack(originPos, newTarget, attackModule, collisionLayer, attackCount, false, totalAttacks, hyperMode);
                    break;
                case 3:
                    newTarget = ArMath.OffsetByAngle(originPos, targetPos, CROSS_SPREAD3, distance);
                    Attack(originPos, newTarget, attackModule, collisionLayer, attackCount, false, totalAttacks, hyperMode);

                    // Rotates from the previous copy's target rather than from targetPos, so the
                    // three copies step further around the origin one after another.
                    newTarget = ArMath.OffsetByAngle(originPos, newTarget, CROSS_SPREAD3, distance);
                    Attack(originPos, newTarget, attackModule, collisionLayer, attackCount, false, totalAttacks, hyperMode);

                    newTarget = ArMath.OffsetByAngle(originPos, newTarget, CROSS_SPREAD3, distance);
                    Attack(originPos, newTarget, attackModule, collisionLayer, attackCount, false, totalAttacks, hyperMode);
                    break;
                case 4:
                    newTarget = ArMath.OffsetByAngle(originPos, targetPos, CROSS_SPREAD4, distance);
                    Attack(originPos, newTarget, attackModule, collisionLayer, attackCount, false, totalAttacks, hyperMode);

                    //7 attacks
                    for (int i = 0; i < 6; ++i)
                    {
                        // Six chained steps plus the one before the loop give seven copies in
                        // total; with the primary attack that makes eight deliveries.
                        newTarget = ArMath.OffsetByAngle(originPos, newTarget, CROSS_SPREAD4, distance);
                        Attack(originPos, newTarget, attackModule, collisionLayer, attackCount, false, totalAttacks, hyperMode);
                    }
                    break;
            }

        }

        //create the delivery object
        if (collisionLayer == 13/*ArLayers.ENEMY*/ && (attackModule.IsMelee() || attackModule.moduleType == ArModule.Type.METEOR || attackModule.moduleType == ArModule.Type.BULLET || attackModule.moduleType == ArModule.Type.SHOTGUN))
        {

            // This branch runs only for layer 13 combined with melee, meteor, bullet or shotgun
            // modules. Any other module type on that layer falls through to the switch below and
            // uses the regular delivery prefabs.
            if (attackModule.IsMelee())
            {
                _attackDelivery = ArPoolManager.instance.Activate(_attackPrefabs.enemyMeleePrefab.gameObject, originPos, Quaternion.identity).GetComponent<ArAttackDelivery>();
                _attackDelivery = setDeliveryValues(originPos, targetPos, attackModule, collisionLayer, _attackDelivery, deliveryDamage, hyperMode);

                // Enemy melee deliveries hide their "DeliveryAnimation" bone after setup.
                _attackDelivery.deliveryAnimation.HideBone("DeliveryAnimation", true);
            }
            else if (attackModule.moduleType == ArModule.Type.METEOR)
            {
                // Mortars spawn at the target with the prefab's own rotation, and the target is
                // also passed as origin to setDeliveryValues.
                _attackDelivery = ArPoolManager.instance.Activate(_attackPrefabs.enemyMortarPrefab.gameObject, targetPos, _attackPrefabs.enemyMortarPrefab.transform.rotation).GetComponent<ArAttackDelivery>();
                _attackDelivery = setDeliveryValues(targetPos, targetPos, attackModule, collisionLayer, _attackDelivery, deliveryDamage, hyperMode);
                _attackDelivery.onLaunchSound = ArManagerReferences.soundManager.attackClips.meteorIncoming;
            }
            else if (attackModule.moduleType == ArModule.Type.BULLET)
            {
                // The bullet's target is recomputed through OffsetByAngle with a zero angle and
                // BULLET_DIST rather than taken directly from targetPos.
                Vector3 bulletTarget = ArMath.OffsetByAngle(originPos, targetPos, 0, BULLET_DIST);

                _attackDelivery = ArPoolManager.instance.Activate(_attackPrefabs.enemyBulletPrefab.gameObject, originPos, Quaternion.identity).GetComponent<ArAttackDelivery>();
                _attackDelivery = setDeliveryValues(originPos, bulletTarget, attackModule, collisionLayer, _attackDelivery, deliveryDamage, hyperMode);
                
                _attackDelivery.onLaunchSound = ArManagerReferences.soundManager.attackClips.bullet;
                _attackDelivery.onHitSound = ArManagerReferences.soundManager.attackClips.bullet;
            }
            else if (attackModule.moduleType == ArModule.Type.SHOTGUN)
            {
                // The enemy shotgun plays its sound on every call, unlike the player branch, which
                // checks firstAttack.
                ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.attackClips.shotgun);

                // Overwrites the multistrike split: each pellet gets damage / 5 with no
                // multi-strike bonus.
                deliveryDamage = attackModule.damage / SHOTGUN_BULLETS;

                distance = BULLET_DIST;
                float tempSpread = SHOTGUN_SPREAD / 2;
                // Worked trace with spread S: the pellets go out at offsets -S/2, -3S/10, -S/10,
                // +S/10 and +3S/10 from the aim line, because each loop pass turns the anchor by
                // S/5 after spawning.
                Vector3 shotgunAnchor = ArMath.OffsetByAngle(originPos, targetPos, -tempSpread, distance);
                shotgunAnchor.y = originPos.y;
                tempSpread = SHOTGUN_SPREAD / 5;

				// One combo group is shared by all five pellets. Its value getter zeroes the value
				// on the first read, so only one reader collects the combo value.
				ArComboGroup cb = new ArComboGroup( attackModule.comboValue );
				
                for (int i = 0; i < SHOTGUN_BULLETS; ++i)
                {
                    _attackDelivery = ArPoolManager.instance.Activate(_attackPrefabs.enemyBulletPrefab.gameObject, originPos, Quaternion.identity).GetComponent<ArAttackDelivery>();
                    _attackDelivery = setDeliveryValues(originPos, shotgunAnchor, attackModule, collisionLayer, _attackDelivery, deliveryDamage, hyperMode);
                    _attackDelivery.onHitSound = ArManagerReferences.soundManager.attackClips.bullet;

                    // Drain is applied per pellet here. Shotgun modules are excluded from the
                    // drain step at the end of Attack so it is not applied twice.
                    _attackDelivery.attackDamage -= _attackDelivery.attackDamage * DRAIN_DAMAGE_REDUCTION * owner.drainRanks;
                    shotgunAnchor = ArMath.OffsetByAngle(originPos, shotgunAnchor, tempSpread, distance);

					_attackDelivery.comboGroup = cb;
                }
            }
        }
        else switch (attackModule.moduleType) {

            case ArModule.Type.BULLET:

                // Player bullets get the same zero-angle, BULLET_DIST target rebuild as the enemy
                // bullet branch.
                Vector3 target = ArMath.OffsetByAngle(originPos, targetPos, 0, BULLET_DIST);

                _attackDelivery = ArPoolManager.instance.Activate(_attackPrefabs.bulletDeliveryPrefab.gameObject, originPos, Quaternion.identity).GetComponent<ArAttackDelivery>();
                _attackDelivery = setDeliveryValues(originPos, target, attackModule, collisionLayer, _attackDelivery, deliveryDamage, hyperMode);
                _attackDelivery.onLaunchSound = ArManagerReferences.soundManager.attackClips.bullet;
                _attackDelivery.onHitSound = ArManagerReferences.soundManager.attackClips.bullet;
                break;

            case ArModule.Type.SHOTGUN:
                // play shotgun SFX on the first play only
                if (firstAttack)
                {
                    // Sound plays only on the first call, so cross copies of a player shotgun stay
                    // silent.
                    ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.attackClips.shotgun);
                }

                // Same per-pellet damage split and fan layout as the enemy shotgun branch, using
                // the player bullet prefab.
                deliveryDamage = attackModule.damage / SHOTGUN_BULLETS;

                distance = BULLET_DIST;
                spread = SHOTGUN_SPREAD / 2;
                Vector3 anchor = ArMath.OffsetByAngle(originPos, targetPos, -spread, distance);
                anchor.y = originPos.y;
                spread = SHOTGUN_SPREAD / 5;
				// Shared across the pellets of this one blast only; each cross copy builds its own
				// group.
				ArComboGroup comboGroup = new ArComboGroup( attackModule.comboValue );
				
                for (int i = 0; i < SHOTGUN_BULLETS; ++i)
                {
                    _attackDelivery = ArPoolManager.instance.Activate(_attackPrefabs.bulletDeliveryPrefab.gameObject, originPos, Quaternion.identity).GetComponent<ArAttackDelivery>();
					
                    _attackDelivery = setDeliveryValues(originPos, anchor, attackModule, collisionLayer, _attackDelivery, deliveryDamage, hyperMode);
                    _attackDelivery.onHitSound = ArManagerReferences.soundManager.attackClips.bullet;
					
                    // Per-pellet drain, for the same reason as the enemy shotgun branch.
                    _attackDelivery.attackDamage -= _attackDelivery.attackDamage * DRAIN_DAMAGE_REDUCTION * owner.drainRanks;
                    anchor = ArMath.OffsetByAngle(originPos, anchor, spread, distance);
					
					_attackDelivery.comboGroup = comboGroup;
                }
                break;

            case ArModule.Type.SLASH:
                _attackDelivery = ArPoolManager.instance.Activate(_attackPrefabs.slashDeliveryPrefab.gameObject, originPos, Quaternion.identity).GetComponent<ArAttackDelivery>();
                _attackDelivery = setDeliveryValues(originPos, targetPos, attackModule, collisionLayer, _attackDelivery, deliveryDamage, hyperMode);
                _attackDelivery.onLaunchSound = ArManagerReferences.soundManager.attackClips.slash;
                break;

            case ArModule.Type.UPPERCUT:
                _attackDelivery = ArPoolManager.instance.Activate(_attackPrefabs.uppercutDeliveryPrefab.gameObject, originPos, Quaternion.identity).GetComponent<ArAttackDelivery>();
                _attackDelivery = setDeliveryValues(originPos, targetPos, attackModule, collisionLayer, _attackDelivery, deliveryDamage, hyperMode);
                _attackDelivery.onHitSound = ArManagerReferences.soundManager.attackClips.uppercut;
                break;

            case ArModule.Type.DOWNSLAM:

                _attackDelivery = ArPoolManager.instance.Activate(_attackPrefabs.downSmashDeliveryPrefab.gameObject, originPos, Quaternion.identity).GetComponent<ArAttackDelivery>();
                _attackDelivery = setDeliveryValues(originPos, targetPos, attackModule, collisionLayer, _attackDelivery, deliveryDamage, hyperMode);
                _attackDelivery.onHitSound = ArManagerReferences.soundManager.attackClips.downwardsSmash;
                break;

            case ArModule.Type.BOOMERANG:

                // Both endpoints are pinned to height 2.5 before spawning, so the boomerang flies
                // level whatever the input heights are.
                originPos.y = 2.5f;
                targetPos.y = 2.5f;

                _attackDelivery = ArPoolManager.instance.Activate(_attackPrefabs.boomerangDeliveryPrefab.gameObject, originPos, Quaternion.identity).GetComponent<ArAttackDelivery>();
                _attackDelivery = setDeliveryValues(originPos, targetPos, attackModule, collisionLayer, _attackDelivery, deliveryDamage, hyperMode);
                _attackDelivery.onHitSound = ArManagerReferences.soundManager.attackClips.slash;
                _attackDelivery.onLaunchSound = ArManagerReferences.soundManager.attackClips.boomerang;
                break;

            case ArModule.Type.CLOSEBURST:
                // Spawns with the prefab's stored rotation instead of the identity rotation.
                _attackDelivery = ArPoolManager.instance.Activate(_attackPrefabs.closeBurstDeliveryPrefab.gameObject, originPos, _attackPrefabs.closeBurstDeliveryPrefab.transform.rotation).GetComponent<ArAttackDelivery>();
                _attackDelivery = setDeliveryValues(originPos, targetPos, attackModule, collisionLayer, _attackDelivery, deliveryDamage, hyperMode);
                _attackDelivery.onLaunchSound = ArManagerReferences.soundManager.attackClips.closeBurst;
                break;

            case ArModule.Type.EXPLOSION:
                _attackDelivery = ArPoolManager.instance.Activate(_attackPrefabs.explosionDeliveryPrefab.gameObject, originPos, _attackPrefabs.closeBurstDeliveryPrefab.transform.rotation).GetComponent<ArAttackDelivery>();
                _attackDelivery = setDeliveryValues(originPos, targetPos, attackModule, collisionLayer, _attackDelivery, deliveryDamage, hyperMode);
                break;

            case ArModule.Type.METEOR:
                // Meteors spawn at the target, and the target is also passed as origin, matching
                // the enemy mortar branch.
                _attackDelivery = ArPoolManager.instance.Activate(_attackPrefabs.meteorDeliveryPrefab.gameObject, targetPos, Quaternion.identity).GetComponent<ArAttackDelivery>();
                _attackDelivery = setDeliveryValues(targetPos, targetPos, attackModule, collisionLayer, _attackDelivery, deliveryDamage, hyperMode);
                _attackDelivery.onLaunchSound = ArManagerReferences.soundManager.attackClips.meteorIncoming;
                break;

            case ArModule.Type.SHOCKWAVE:
                _attackDelivery = ArPoolManager.instance.Activate(_attackPrefabs.shockwaveDeliveryPrefab.gameObject, originPos, Quaternion.identity).GetComponent<ArAttackDelivery>();
                _attackDelivery = setDeliveryValues(originPos, targetPos, attackModule, collisionLayer, _attackDelivery, deliveryDamage, hyperMode);
                _attackDelivery.onLaunchSound = ArManagerReferences.soundManager.attackClips.closeBurst;
                _attackDelivery.onHitSound = ArManagerReferences.soundManager.attackClips.closeBurst;
                break;

            default:
                // An unhandled type only logs. _attackDelivery keeps whatever an earlier call left
                // there, and the code below still reads it.
                Debug.Log("MODULE TYPE NOT IMPLEMENTED");
                break;
        }

        //create additional attacks with multistrike
        if (attackCount > 1) {

            // Meteors move the next strike's target by a random normal-distributed offset on x and
            // z. Each chained call adds a fresh offset to the already moved target, so later
            // strikes drift further.
            if (attackModule.moduleType == ArModule.Type.METEOR) {

                // The scale factor multiplies each ArMath.NormalDistribution sample, so larger
                // values widen the scatter.
                float offsetX = RANDOM_MORTAR_OFFSET_RANGE * ArMath.NormalDistribution();
                float offsetZ = RANDOM_MORTAR_OFFSET_RANGE * ArMath.NormalDistribution();

                targetPos += new Vector3(offsetX, 0, offsetZ);
            }

            // offset the BOSS's shock wave
            if (attackModule.moduleType == ArModule.Type.SHOCKWAVE) {
                // Shockwave follow-ups get a new target from ArMath.PointOnArc, using this offset
                // angle and BULLET_DIST.
                targetPos = ArMath.PointOnArc(originPos, targetPos, RANDOM_SHOCKWAVE_OFFSET_RANGE, BULLET_DIST);
            }

            // Schedules the next strike with the current attackCount; MultiStrike decrements it.
            // Example: 3 → 2 → 1 spawns three strikes, and the last call stops because its
            // attackCount is not greater than 1.
            StartCoroutine(MultiStrike(originPos, targetPos, attackModule, attackCount, totalAttacks, collisionLayer, hyperMode));
        }

        // each drain stack reduces the attack's damage by a percentage
		if( owner.drainRanks > 0 && attackModule.moduleType != ArModule.Type.SHOTGUN )
		{
			// Applied to the one delivery returned by this call. e.g. 40 damage with 2 drain ranks
			// becomes 40 − 40 × 0.05 × 2 = 36.
			_attackDelivery.attackDamage -= _attackDelivery.attackDamage * DRAIN_DAMAGE_REDUCTION * owner.drainRanks;
		}
		
		return _attackDelivery;
	}


    /// <summary>
    /// Spawns a single attack at the module's full damage, with no multistrike, cross or drain
    /// handling. Only layer 12 produces a delivery here; any other layer returns whatever
    /// _attackDelivery already held from an earlier call.
    /// </summary>
    public ArAttackDelivery Attack(Vector3 originPos, Vector3 targetPos, ArModule attackModule, bool isWreckursion, int collisionLayer = 12, int aCount = 1, bool firstAttack = true, int totalAttacks = 1, bool hyperMode = false)
    {

        float deliveryDamage = attackModule.damage;
        float distance;

        if (collisionLayer == 12)
        {
            switch (attackModule.moduleType)
            {
                case ArModule.Type.BULLET:

                    // Unlike the first overload, the bullet flies straight at targetPos with no
                    // BULLET_DIST rebuild.
                    _attackDelivery = ArPoolManager.instance.Activate(_attackPrefabs.enemyBulletPrefab.gameObject, originPos, UnityEngine.Quaternion.identity).GetComponent<ArAttackDelivery>();
                    _attackDelivery = setDeliveryValues(originPos, targetPos, attackModule, collisionLayer, _attackDelivery, deliveryDamage, hyperMode);
                    _attackDelivery.onLaunchSound = ArManagerReferences.soundManager.attackClips.bullet;
                    _attackDelivery.onHitSound = ArManagerReferences.soundManager.attackClips.bullet;
                    break;

                case ArModule.Type.SHOTGUN:
                    ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.attackClips.shotgun);
                    deliveryDamage = attackModule.damage / SHOTGUN_BULLETS;
                    // The fan radius is the actual origin-to-target distance rather than
                    // BULLET_DIST, so the pellets aim at points at the target's range.
                    distance = Vector3.Distance(originPos, targetPos);
                    float spread = SHOTGUN_SPREAD / 2;
                    Vector3 shotgunAnchor = ArMath.OffsetByAngle(originPos, targetPos, -spread, distance);
                    shotgunAnchor.y = originPos.y;
                    spread = SHOTGUN_SPREAD / 5;
					// Shared combo group for the five pellets, with the same take-once behaviour
					// as in the first overload.
					ArComboGroup comboGroup = new ArComboGroup( attackModule.comboValue );
					
                    for (int i = 0; i < SHOTGUN_BULLETS; ++i)
                    {
                        _attackDelivery = ArPoolManager.instance.Activate(_attackPrefabs.enemyBulletPrefab.gameObject, originPos, UnityEngine.Quaternion.identity).GetComponent<ArAttackDelivery>();
                        _attackDelivery = setDeliveryValues(originPos, shotgunAnchor, attackModule, collisionLayer, _attackDelivery, deliveryDamage, hyperMode);
                        _attackDelivery.onHitSound = ArManagerReferences.soundManager.attackClips.bullet;
                        shotgunAnchor = ArMath.OffsetByAngle(originPos, shotgunAnchor, spread, distance);
						
						_attackDelivery.comboGroup = comboGroup;
                    }
                    break;

                case ArModule.Type.CLOSEBURST:
                    _attackDelivery = ArPoolManager.instance.Activate(_attackPrefabs.closeBurstDeliveryPrefab.gameObject, originPos, _attackPrefabs.closeBurstDeliveryPrefab.transform.rotation).GetComponent<ArAttackDelivery>();
                    _attackDelivery = setDeliveryValues(originPos, targetPos, attackModule, collisionLayer, _attackDelivery, deliveryDamage, hyperMode);
                    _attackDelivery.onLaunchSound = ArManagerReferences.soundManager.attackClips.closeBurst;

                    break;

                case ArModule.Type.EXPLOSION:
                    _attackDelivery = ArPoolManager.instance.Activate(_attackPrefabs.explosionDeliveryPrefab.gameObject, originPos, _attackPrefabs.closeBurstDeliveryPrefab.transform.rotation).GetComponent<ArAttackDelivery>();
                    _attackDelivery = setDeliveryValues(originPos, targetPos, attackModule, collisionLayer, _attackDelivery, deliveryDamage, hyperMode);
                    break;

                case ArModule.Type.METEOR:
                    _attackDelivery = ArPoolManager.instance.Activate(_attackPrefabs.enemyMortarPrefab.gameObject, targetPos, _attackPrefabs.enemyMortarPrefab.transform.rotation).GetComponent<ArAttackDelivery>();
                    _attackDelivery = setDeliveryValues(targetPos, targetPos, attackModule, collisionLayer, _attackDelivery, deliveryDamage, hyperMode);
                    _attackDelivery.onLaunchSound = ArManagerReferences.soundManager.attackClips.meteorIncoming;
                    break;


                default:
                    Debug.Log("MODULE TYPE NOT IMPLEMENTED");
                    break;
            }
        }
        // May be null if no delivery has been spawned yet and the layer or module type is not
        // handled.
        return _attackDelivery;
    }

    /// <summary>
    /// Configures a pooled delivery in a fixed order: core fields, then the module's modifiers,
    /// then facing, pierce, area-damage scale, colour tint and particle effects. Passing
    /// ignoreVisualMods stops after the pierce step. The same object is returned so callers can
    /// chain assignments.
    /// </summary>
    public ArAttackDelivery setDeliveryValues(Vector3 originPos, Vector3 targetPos, ArModule attackMod, int layer, ArAttackDelivery toSet, float deliveryDamage, bool hyperMode, bool ignoreVisualMods = false)
    {
        toSet.gameObject.layer = layer;
        toSet.target = targetPos;
        toSet.attackDamage = deliveryDamage;
        // Every delivery shares the owner's position reference captured in Start.
        toSet.ownerPosition = ownerPosition;
        toSet.attacker = this;
		toSet.hyperMode = hyperMode;
        toSet.comboValue = attackMod.comboValue;

        toSet.module = attackMod;

        //apply the individual modifier values within the module
        attackMod.AddModifiers(toSet, hyperMode);

        // fix issues with projectiles appearing to miss, by ensuring delivery objects always deliver at their targets
        if (!attackMod.IsExplosive())
        {
            // convert originPos -> targetPos to a vector
            Vector3 directionVector = targetPos - originPos;

            // find the difference between the "top" of the projectile and the top of that vector
            // aim => projectile "top" direction
            toSet.deliveryAnimation.FaceDirection(directionVector);
        }

        // --------------- attack-specific data OPERATIONS (either store them or assign them)  ---------------
        if (attackMod.IsBullet())
        {
            // Pierce setup runs only for bullet modules; other modules ignore any pierce modifier
            // here.
            ArModifier pierceMod = attackMod.HasModofType(ArModifier.Type.PIERCE);
            int pierceValue = 0;
            // if the attack is piercing, increase the piercing value
            // the value can be (-1) infinite, or any non-negative number
            if (pierceMod != null)
            {
                pierceValue = pierceMod.rank;

				// Hyper mode adds one pierce on top of the modifier's rank.
				if( hyperMode )
				{
					++pierceValue;
				}
				
                // no stagger or destroy on collision for piercing attacks
                toSet.canStagger = false;
                // Piercing bullets neither stagger nor get destroyed on hit, so remainingPierces
                // is what limits them.
                toSet.destroyOnCollision = false;
 
                toSet.remainingPierces = pierceValue;
                // Raises whatever speed the delivery already has by PIERCE_SPEED_BOOST, so
                // piercing bullets fly faster than plain ones.
                toSet.speed += PIERCE_SPEED_BOOST;
            }
        }

        // Callers wanting only the gameplay values skip tinting, area scaling and all particle
        // spawning.
        if (ignoreVisualMods)
        {
            return toSet;
        }
		

        ArModifier topModifier = attackMod.primaryModifier;
		
        // remove the area damage modifiers, since the explosiveness was taken care of in attackDelivery
        if (attackMod.IsExplosive())
        {
			// Looked up on the module, while the removal below acts on the delivery. The scale
			// grows only when both hold.
			ArModifier areaDamageModifier = attackMod.HasModofType( ArModifier.Type.AREADAMAGE );
			
            if (areaDamageModifier != null && toSet.RemoveModofType(ArModifier.Type.AREADAMAGE))
            {
                // Example: area-damage rank 3 adds 0.3 × the delivery animation's local scale to
                // the delivery's own local scale.
                toSet.transform.localScale += toSet.deliveryAnimation.transform.localScale * (MULTI_STRIKE_SCALING * areaDamageModifier.rank);
            }
        }

        // --------------- Delivery-specific VISUAL OPERATIONS ---------------
        // --------------- Geometry tinting ---------------
        if (topModifier != null) 
        {
            // The tint table is indexed by the modifier type's integer value, so it needs an entry
            // for every type.
            Color deliveryColor = ArTypes.Colors.MODIFIER_TINTS[(int) topModifier.type];
            // White counts as no tint; the delivery keeps its existing colour and bones.
            if (deliveryColor != Color.white)
            {
                toSet.deliveryColor = deliveryColor;
                toSet.tintableBones.SetBoneTint(deliveryColor);
            }



            // --------------- Particle effects ---------------
            // now instantiate any delivery-specific particle effects
            ArModifier topNotifier = attackMod.GetTopModifier(true, false, topModifier.type);
			
            // INITIAL EFFECTS //

            // 1) Primary modifier effects

            Transform initialEffects = null;
            Transform anchorEffect = null;

            // The particle-effect entry is an array indexed by rank − 1, so a rank-1 modifier uses
            // element 0. Ranks below 1 or above the array length would index out of range.
            if (ArModuleData.ModifierData.getParticleEffect(topModifier.type) != null)
            {
				// Explosion deliveries use the type's single explosion effect instead of the
				// rank-indexed particle effect.
				if( ! toSet.isExplosionDelivery )
				{
					initialEffects = ArPoolManager.instance.Activate(ArModuleData.ModifierData.getParticleEffect(topModifier.type)[topModifier.rank - 1].gameObject, toSet.position.position, Quaternion.identity).transform;
				}
				else
				{
					initialEffects = ArPoolManager.instance.Activate(ArModuleData.ModifierData.getExplosionEffect(topModifier.type).gameObject, toSet.position.position, Quaternion.identity).transform;
				}
				
                // Anchor for if the delivery isn't part of the parent, but needs to be static in place (null target meteor)
                // if there was a "top modifier", update the emanating particles, else there is no need for it
                if (toSet.forceFromCenter)
                {
					// With no secondary modifier, a second copy of the primary effect is spawned
					// as the anchor effect. The next block then has nothing to spawn.
					if( topNotifier == null )
					{
						if( toSet.isExplosionDelivery )
						{
							anchorEffect = ArPoolManager.instance.Activate(ArModuleData.ModifierData.getExplosionEffect(topModifier.type).gameObject, toSet.position.position, Quaternion.identity).transform;
						}
						else
						{
							anchorEffect = ArPoolManager.instance.Activate(ArModuleData.ModifierData.getParticleEffect(topModifier.type)[topModifier.rank - 1].gameObject, toSet.position.position, Quaternion.identity).transform;
						}
						
                        anchorEffect.GetComponent<ArDeliveryParticles>().AssignAnchorExplosion(toSet, false);
					}
					
                    // For center-forced deliveries the primary effect is registered with true,
                    // while the anchor copies above and below are registered with false.
                    initialEffects.GetComponent<ArDeliveryParticles>().AssignAnchorExplosion(toSet, true);
                }
                else
                {
                    // Non-center-forced deliveries attach the primary effect through
                    // AssignAnchorDelivery instead.
                    initialEffects.GetComponent<ArDeliveryParticles>().AssignAnchorDelivery(toSet);
                }
            }

            // 2) Buff / Debuff effects
            if (topNotifier != null)
            {
                // The secondary modifier's effect takes the anchor slot. It overwrites any anchor
                // effect created for the primary modifier only when the primary had none.
                if (ArModuleData.ModifierData.getParticleEffect(topNotifier.type) != null)
                {
                    if (!toSet.isExplosionDelivery)
                    {
                        anchorEffect = ArPoolManager.instance.Activate(ArModuleData.ModifierData.getParticleEffect(topNotifier.type)[topNotifier.rank - 1].gameObject, toSet.position.position, Quaternion.identity).transform;
                    }
                    else
                    {
                        anchorEffect = ArPoolManager.instance.Activate(ArModuleData.ModifierData.getExplosionEffect(topNotifier.type).gameObject, toSet.position.position, Quaternion.identity).transform;
                    }

                    if (toSet.forceFromCenter)
                    {
                        anchorEffect.GetComponent<ArDeliveryParticles>().AssignAnchorExplosion(toSet, false);

                        // and in case it seemed weird, create a default initial initialEffect
                        if (initialEffects == null)
                        {
                            // When the primary modifier had no effect, the secondary modifier's
                            // effect also fills the initial slot, so a center-forced delivery
                            // still gets both effects.
                            if (!toSet.isExplosionDelivery)
                            {
                                initialEffects = ArPoolManager.instance.Activate(ArModuleData.ModifierData.getParticleEffect(topNotifier.type)[topNotifier.rank - 1].gameObject, toSet.position.position, Quaternion.identity).transform;
                            }
                            else
                            {
                                initialEffects = ArPoolManager.instance.Activate(ArModuleData.ModifierData.getExplosionEffect(topNotifier.type).gameObject, toSet.position.position, Quaternion.identity).transform;
                            }

                            initialEffects.GetComponent<ArDeliveryParticles>().AssignAnchorExplosion(toSet, true);
                        }
                    }
                    else
                    {
                        anchorEffect.GetComponent<ArDeliveryParticles>().AssignAnchorDelivery(toSet);
                    }
                }
                else if (toSet.forceFromCenter && initialEffects != null)
                {
                    // The secondary modifier has no particle effect, so the primary type's
                    // explosion effect is used as the anchor.
                    anchorEffect = ArPoolManager.instance.Activate(ArModuleData.ModifierData.getExplosionEffect(topModifier.type).gameObject, toSet.position.position, Quaternion.identity).transform;
                    anchorEffect.GetComponent<ArDeliveryParticles>().AssignAnchorExplosion(toSet, false);
                }
            }

            // FINISH INITIAL EFFECTS


            // INITIALIZE PRIMARY PARTICLE EFFECT

            // this spits out particles from the center of the explosion radius
            // outermost, so it also instantiates them in the explosion field
            if (initialEffects != null)
            {
                // Each effect is started through the coroutine, so it begins playing at the end of
                // the current frame rather than immediately.
                StartCoroutine(ParticleInitialize(initialEffects));

                // if an anchor particle effect was never created, inherit the initialEffect
                if (anchorEffect == null && toSet.forceFromCenter)
                {
                    // The same transform then serves both roles and is registered a second time
                    // with false. It is also started by the coroutine a second time, and again in
                    // the anchor check further down.
                    anchorEffect = initialEffects;
                    anchorEffect.GetComponent<ArDeliveryParticles>().AssignAnchorExplosion(toSet, false);

                    StartCoroutine(ParticleInitialize(anchorEffect));
                }
            }
            else // if no initial RADIATING initial effect was created that means it didn't specify that it was radiating
                if (toSet.isExplosionDelivery)
                {
                    // Explosion deliveries always end up with an initial effect, using the shared
                    // explosion particle prefab when no modifier supplied one.
                    initialEffects = ArPoolManager.instance.Activate(ArManagerReferences.attackPrefabs.explosionParticlePrefab.gameObject, toSet.position.position, ArManagerReferences.attackPrefabs.explosionParticlePrefab.transform.rotation).transform;
                    initialEffects.GetComponent<ArDeliveryParticles>().AssignAnchorExplosion(toSet, true);
                    StartCoroutine(ParticleInitialize(initialEffects));
                }


            // INITIALIZE CONCENTRATED ON ENEMY BITS
            // similar error handling to above
            if (anchorEffect != null)
            {
                StartCoroutine(ParticleInitialize(anchorEffect));
            }
            else
                if (toSet.isExplosionDelivery)
                {
                    // The same fallback for the anchor slot, so explosion deliveries always get
                    // both effects.
                    anchorEffect = ArPoolManager.instance.Activate(ArManagerReferences.attackPrefabs.explosionParticlePrefab.gameObject, toSet.position.position, ArManagerReferences.attackPrefabs.explosionParticlePrefab.transform.rotation).transform;
                    anchorEffect.GetComponent<ArDeliveryParticles>().AssignAnchorExplosion(toSet, false);
                    StartCoroutine(ParticleInitialize(anchorEffect));
                }


            // REDUCE INITIAL BURST BY 1/2 IF IN EXPLOSION + MOD CASE
            if (initialEffects != null && anchorEffect != null)
            {
                if (!toSet.forceFromCenter)
                {
                    // Dividing by 1.5 lowers each emission rate to two thirds, e.g. 30 becomes 20
                    // per second. It applies only when both effects exist and the delivery is not
                    // center-forced.
                    anchorEffect.particleSystem.emissionRate /= 1.5f;
                    initialEffects.particleSystem.emissionRate /= 1.5f;
                }
            }
        }
        else if (toSet.isExplosionDelivery)
        {
                // With no primary modifier, only explosion deliveries get particles: two copies of
                // the default explosion effect, registered with true and false.
                Transform concentratedBits = ArPoolManager.instance.Activate(ArManagerReferences.attackPrefabs.explosionParticlePrefab.gameObject, toSet.position.position, ArManagerReferences.attackPrefabs.explosionParticlePrefab.transform.rotation).transform;
                concentratedBits.GetComponent<ArDeliveryParticles>().AssignAnchorExplosion(toSet, true);
                Transform firstBits = ArPoolManager.instance.Activate(ArManagerReferences.attackPrefabs.explosionParticlePrefab.gameObject, toSet.position.position, ArManagerReferences.attackPrefabs.explosionParticlePrefab.transform.rotation).transform;
                firstBits.GetComponent<ArDeliveryParticles>().AssignAnchorExplosion(toSet, false);

                // Unity cannot start a coroutine on an inactive GameObject, so the effects are
                // played immediately when this attacker is inactive.
                if (gameObject.activeInHierarchy)
                {
                    StartCoroutine(ParticleInitialize(concentratedBits));
                    StartCoroutine(ParticleInitialize(firstBits));
                }
                else
                {
                    concentratedBits.particleSystem.Play();
                    firstBits.particleSystem.Play();
                }
        }



        return toSet;
    }
    

    // use this method to secure a proper time length of an attacker dissapearing before actually initializing
    public IEnumerator ParticleInitialize(Transform particles)
    {
        // Waits for the end of the current frame before playing, which gives the pooled object a
        // frame to settle before its particles play.
        yield return new WaitForEndOfFrame();
        particles.particleSystem.Play();
    }


    /* delay event that reattacks for multistrike attacks */
    private IEnumerator MultiStrike(Vector3 originPos, Vector3 targetPos, ArModule attackModule, int attackCount, int tAttacks, int collisionLayer = 12, bool hyperMode = false) {
        // Example: hyper mode at time scale 0.5 gives a delay of 0.075. WaitForSeconds counts
        // scaled time, so the real wait stays about 0.15 seconds, and the chain keeps its
        // real-time pace during slowdown.
        float delay = MULTI_STRIKE_DELAY;

		// A zero time scale leaves the delay unscaled, so the strike resumes once time runs again.
		if( hyperMode && Time.timeScale != 0.0f )
		{
			delay *= Time.timeScale;
		}
		
        // Attack is called again only after this wait. Because firstAttack is false, that call
        // neither recomputes multistrike nor respawns cross copies.
        yield return new WaitForSeconds(delay);

        //check again for another strike in the chain
        //damage is adpated from the module in the attack call
        Attack(originPos, targetPos, attackModule, collisionLayer, attackCount - 1, false , tAttacks, hyperMode);
    }
    
}

/// <summary>
/// Holds one combo value that several deliveries share, such as the pellets of a single shotgun
/// blast.
/// </summary>
public class ArComboGroup
{
	/// <summary>
	/// Backing value handed out by the value getter; it becomes zero after the first read.
	/// </summary>
	private float _value;
	/// <summary>
	/// Public mirror of the remaining value; it is set alongside _value and cleared on the first
	/// read.
	/// </summary>
	public float currVal;
	
	public ArComboGroup( float val )
	{
		_value = val;
		currVal = val;
	}
	
	/// <summary>
	/// Reading this property consumes it: the first read returns the stored value and every later
	/// read returns 0. Example: constructed with 5, the first read gives 5, then 0.
	/// </summary>
	public float value
	{
		get
		{
			float result = _value;
			
			// Both fields are cleared before the saved result is returned.
			_value = 0;
			currVal = _value;
			
			return result;
		}
	}
}
