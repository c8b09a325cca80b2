/*
 * Hovering legs whose retarget picks a point from ArMath.PointOnArc, around the player's position
 * and the enemy's own position. It passes arc and legsOther1 plus legsOther2 times a normal
 * sample. The thruster particles are added as a child transform of the bone animation.
 */
using UnityEngine;
using System.Collections;

public class ArHoverLegs : ArEnemyLegs
{
	public float arc = Mathf.PI;
	
    protected override void Awake() {
        base.Awake();

		ParticleSystem thruster = GetComponentInChildren<ParticleSystem>();
		boneAnimation.childTransforms.Add(thruster.transform);

		shadowLegsScale = (.15f);
    }

	public override IEnumerator SetTargetPosition() {
		float time = controller.retargetTimer + (controller.retargetVariance * ArMath.NormalDistribution());
		yield return new WaitForSeconds(time);

		_startedMoving = true;
		// With no controller target, the previous aim point is kept and the chain still continues.
		if (controller.target != null) {
			target = ArMath.PointOnArc(
				controller.targetPosition,
				controller.character.position.position,
				arc,
				controller.legsOther1 + controller.legsOther2 * ArMath.NormalDistribution());
		}
		StartCoroutine(SetTargetPosition());
	}
}
