/*
 * Enemy legs that charge in a straight line. SetTargetPosition idles for a randomized retarget
 * time, then aims at a point 100 times the offset to the controller's target, sets the character's
 * mass to infinity, and subscribes StopMove to OnHitEdge. MoveTowardsTarget translates toward that
 * point on the floor plane. Hitting an edge runs StopMove, which targets the current position,
 * restores the stored mass, unsubscribes, and starts the next idle-and-aim cycle.
 */
using UnityEngine;
using System.Collections;

public class ArRocketLegs : ArEnemyLegs {
    private const float ROCKET_EXTRAPOLATION = 100f;

    private float _storedMass;
    
    #region MonoBehaviour
    protected override void OnDisable() {
        // Unsubscribing here keeps a disabled legs object from receiving edge hits.
        if (controller.character != null && controller.character.OnHitEdge != null) {
            controller.character.OnHitEdge -= StopMove;
        }
        base.OnDisable();
    }
    #endregion
    
    #region ArEnemyLegs

    public override void SetParent(ArEnemyController parent) {
        base.SetParent(parent);
    }

    protected override void Initialize() {
        _storedMass = controller.character.mass;

        base.Initialize();
    }

    /// <summary>
    /// Stops the movement of this Character.
    /// </summary>
    private void StopMove(ArDirection dir) {
        // Targeting the current position and clearing _startedMoving stop MoveTowardsTarget from
        // translating until the next charge.
        target = controller.character.position.position;
        StartCoroutine(SetTargetPosition());
        _startedMoving = false;
        controller.character.mass = _storedMass;
        controller.character.OnHitEdge -= StopMove;
    }

    #region ArLegsBasic

    public override void MoveTowardsTarget(Vector3 targetPos) { 
        if (_startedMoving && Vector3.Distance(controller.character.position.position, targetPos) > controller.closeEnough) {
            if (!boneAnimation.AnimationPlaying(MOVE_REGULAR) && !boneAnimation.AnimationPlaying(MOVE_REVERSE)) {
                boneAnimation.PlayAnimation(MOVE_REGULAR, false);
            }

            _direction = (targetPos - controller.character.position.position).normalized;
            _direction.y = 0f;
            _direction.Normalize();
            controller.character.position.Translate(_direction * controller.speed * controller.character.GetSpeedModifier() * Time.deltaTime);
        }
    }

    #endregion ArLegsBasic

    #region ArLegsAdvanced

    public override IEnumerator SetTargetPosition() {
        boneAnimation.PlayAnimation(IDLE, false);
        // The delay is the base timer plus the variance times a normal sample: for example, 2 +
        // 0.5 × 0.4 = 2.2 seconds.
        float time = controller.retargetTimer + controller.retargetVariance * ArMath.NormalDistribution();
        yield return new WaitForSeconds(time);
        if (!_startedMoving) {
            if (controller.target != null) {
                _startedMoving = true;
                target = controller.targetPosition - controller.character.position.position;
                // An offset of (3, 0, -1) puts the target 300 and -100 away, so the charge runs on
                // until an edge is hit rather than stopping at the enemy's target.
                target = controller.character.position.position + target * ROCKET_EXTRAPOLATION;
                _storedMass = controller.character.mass;
                // Mass is infinite during the charge; StopMove restores it from _storedMass.
                controller.character.mass = Mathf.Infinity;
                controller.character.OnHitEdge += StopMove;

                // The reverse animation plays when the target lies further in +z.
                if(controller.targetPosition.z > controller.character.position.position.z) {
                    boneAnimation.PlayAnimation(MOVE_REVERSE, false);
                }
                else {
                    boneAnimation.PlayAnimation(MOVE_REGULAR, false);
                }
            }
            else {
                // With no target, the coroutine retries after another delay.
                StartCoroutine(SetTargetPosition());
            }
        }
    }

    #endregion ArLegsAdvanced

    #endregion ArEnemyLegs
}
