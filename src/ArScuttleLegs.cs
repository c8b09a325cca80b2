/*
 * Enemy legs that repeatedly pick a point on an arc around the controller's target and walk toward
 * it.
 */
using UnityEngine;
using System.Collections;

public class ArScuttleLegs : ArEnemyLegs {

    #region MonoBehaviour

    protected override void Awake() {
        shadowLegsScale = 0.95f;
        base.Awake();
    }

    protected override void Start() {
        base.Start();
    }

    #endregion

    #region ArLegsAdvanced

    public override IEnumerator SetTargetPosition() {
        if (controller.target != null) {
            // PointOnArc receives the target position, the current position, legsOther2 converted
            // from degrees to radians, and the current distance scaled by legsOther1.
            target = ArMath.PointOnArc(controller.target.position, controller.character.position.position, controller.legsOther2 * Mathf.Deg2Rad, (controller.target.position - controller.character.position.position).magnitude * controller.legsOther1);

            float time = controller.retargetTimer + controller.retargetVariance * ArMath.NormalDistribution();
            _startedMoving = true;
            yield return new WaitForSeconds(time);
            // The coroutine reschedules itself after the randomized delay, and the loop ends once
            // there is no target.
            StartCoroutine(SetTargetPosition());
        }
    }

    #endregion ArLegsAdvanced
}
