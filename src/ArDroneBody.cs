/*
 * Runs one drone that attacks on behalf of a controller using its own copy of the controller's
 * weapon. SetParent must run before Start, because Start reads controller.module to build that
 * copy. Act plays attack animation 1, and that animation's AttackTag keyframe calls
 * KeyframeTriggerHandler, which starts AttackSequence to spend a use and deliver the attack
 * through ArAttacker. The weapon's currCooldown and the _canAttack flag gate each new attack.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SmoothMoves;

[RequireComponent(typeof(ArAttacker))]
public class ArDroneBody : MonoBehaviour
{
    #region Variables

    [HideInInspector]
    public ArModule weapon;

    [HideInInspector]
    public ArCharacter parentChar;
    protected ArAttacker _attackGenerator;

    [HideInInspector]
    public ArDroneController controller;

    [HideInInspector]
    public ArBoneAnimation boneAnimation;

    private Transform _deliveryAnchor;
    protected Vector3 target;
    protected bool _canAttack = true;

    //Constants
    private const float DRONE_INITIAL_COOLDOWN = .25f;

    //Hardcoded this down to 0.05 because the shadow looked creepy
    [HideInInspector]
    public float shadowBodyScale = .05f;

    #endregion

    #region Functions
    private void Awake() 
    {
        // Gives weapon a value before Start replaces it with the copy built from the controller's
        // module.
        weapon = new ArModule(true);
        boneAnimation = GetComponent<ArBoneAnimation>();
        _attackGenerator = GetComponent<ArAttacker>();
    }

    /// <summary>
    /// Must be called before Start, because Start reads controller.module and Act reads parentChar
    /// to turn the drone.
    /// </summary>
    public void SetParent(ArDroneController parent)
    {
        controller = parent;
        parentChar = controller.GetComponent<ArCharacter>();
    }

    public virtual void Start()
    {
        BoneAnimation bones = GetComponent<BoneAnimation>();
        _deliveryAnchor = bones.GetBoneTransform("DeliveryAnchor");

        boneAnimation.RegisterKeyframeTriggerDelegate(KeyframeTriggerHandler);

        // Replaces the placeholder from Awake with a weapon built from the controller's module
        // config.
        weapon = new ArModule(controller.module.ToConfig(), false);

        //Drones shouldn't be able to summon more drones.
        if (weapon.moduleType == ArModule.Type.DRONE)
            weapon.moduleType = ArModule.Type.BULLET;

        //Backup Shark Breath
        if (weapon.rarity == ArEquipment.Rarity.UNIQUE)
        {
            weapon.moduleType = ArModule.Type.BOOMERANG;
        }

        // Uses stay at zero until the first CoolDownTimer below ends and refills them from
        // weapon.uses.
        weapon.usesRemaining = 0;

        // The first wait is a quarter of the weapon's cooldown: a 4 s cooldown gives a 1 s wait
        // before the first attack.
        StartCoroutine(CoolDownTimer(weapon.cooldown * DRONE_INITIAL_COOLDOWN));
    }

    public void Act(Vector3 targetPosition)
    {
        Vector3 directionToFace;
        //if the target is the player and weapon cooldown is 0, target the closest enemy
        if (controller.target == controller.playerPos)
        {
            //avoids JIT perf
            if (ArManagerReferences.floorManager.currRoom == null)
            {
                boneAnimation.PlayAnimation(2);
                return;
            }
            
            //Target is the player or no enemies
            if (ArManagerReferences.floorManager.currRoom.gameRoom.combat == null)
            {
                boneAnimation.PlayAnimation(2);
            }
            else if (ArManagerReferences.floorManager.currRoom.gameRoom.combat.enemies.Count <= 0)
            {
                boneAnimation.PlayAnimation(2);
            }
     
            // Faces the last stored target rather than the player, and returns before the
            // idle-animation check at the end of Act.
            directionToFace = target - parentChar.position.position;
            Vector3.Normalize(directionToFace);
            boneAnimation.FaceDirection(directionToFace);
            return;
            
        }
        else
        {
            // A new target is stored only while the weapon is off cooldown; otherwise the drone
            // keeps facing the previous one.
            if (weapon.currCooldown <= 0)
            {
                target = targetPosition;
                // _canAttack is set back to true only at the end of AttackSequence, so the next
                // attack waits for the keyframe-driven delivery and the gap after it.
                if (_canAttack && !boneAnimation.AnimationPlaying(1))
                {
                    _canAttack = false;
                    boneAnimation.PlayAnimation(1);

                    if (weapon.usesRemaining <= 0)
                    {
                        StartCoroutine(CoolDownTimer(controller.coolDown));
                    }
                }
            }
        }

        directionToFace = target - parentChar.position.position;
        Vector3.Normalize(directionToFace);
        boneAnimation.FaceDirection(directionToFace);

        // When no animation is playing, it falls back to animation 0.
        if (!boneAnimation.IsPlaying)
        {
            boneAnimation.PlayAnimation(0);
        }
    }

    /// <summary>
    /// Starts from the AttackTag keyframe. If animation 1 has stopped, no attack is delivered, but
    /// _canAttack is still restored after the wait.
    /// </summary>
    private IEnumerator AttackSequence(float coolBetweenAttacks)
    {
        //Double check that we triggered the attack.
        if (boneAnimation.AnimationPlaying(1))
        {
            weapon.usesRemaining--;

            if (weapon.usesRemaining <= 0)
            {
                // When the last use is spent, it asks the controller for a new target and starts
                // the full weapon cooldown, which refills the uses when it ends.
                controller.FindTarget(true);
                StartCoroutine(CoolDownTimer(weapon.cooldown));
            }

            ArAttackDelivery tempDeliv = _attackGenerator.Attack(_deliveryAnchor.position, target, weapon, 14, 1, true);
            tempDeliv.comboValue = 0;
        }

        yield return new WaitForSeconds(coolBetweenAttacks);

        _canAttack = true;
    }

    /// <summary>
    /// Lowers currCooldown once per frame after each yield, so the value overshoots below zero. For
    /// example, 1.0 with 0.4 s frames goes 0.6, 0.2, -0.2, then it is set to 0 and the uses are
    /// refilled.
    /// </summary>
    public virtual IEnumerator CoolDownTimer(float timeLeft)
    {
        weapon.currCooldown = timeLeft;
        while (weapon.currCooldown > 0)
        {
            yield return null;
            weapon.currCooldown -= Time.deltaTime;
        }

        weapon.usesRemaining = weapon.uses;
        weapon.currCooldown = 0;
    }

    protected virtual void KeyframeTriggerHandler(UserTriggerEvent triggerEvent)
    {
        // Only user triggers tagged AttackTag start an attack; other tags are ignored.
        if (triggerEvent.tag == "AttackTag")
        {
            StartCoroutine(AttackSequence(controller.attackTimer));
        }
    }
    #endregion
}
