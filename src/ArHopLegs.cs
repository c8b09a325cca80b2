/*
 * Legs that travel by hopping, using an ArBouncy. Each retarget cycle waits the retarget time and
 * then waits for the character to be near the ground. It then re-aims, schedules the next cycle,
 * and, when the enemy is not stunned, plays the hop clip and sound and launches the bounce 0.3 s
 * later. MoveTowardsTarget only turns the heading, so the bounce supplies all travel.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ArBouncy))]
public class ArHopLegs : ArEnemyLegs
{
	public const float VERTICAL_JUMP_POWER = 20f;
	public const float HORIZONTAL_JUMP_POWER = 20f;
	const float FLAP_ANIMATION_DELAY = .3f;

    ArBouncy bounce;
    ArPosition _position;

	protected override void Awake() {
		base.Awake();

		shadowLegsScale = (.15f);

		bounce = GetComponent<ArBouncy>();
	}

	/// <summary>
	/// The bounce must point at the character's position before base.Initialize starts the retarget
	/// chain.
	/// </summary>
	protected override void Initialize() {
		_position = controller.character.position;
		bounce.bouncePosition = _position;

		base.Initialize();
	}

	public override IEnumerator SetTargetPosition() {
		float time = controller.retargetTimer + (controller.retargetVariance * ArMath.NormalDistribution());
		yield return new WaitForSeconds(time);
		
		//wait for a natural 'pause' in the jump (when velocity is 0)
		while ( _position.position.y > .1f ) {
			yield return new WaitForEndOfFrame();
		}
		
		// With no controller target, the previous aim point is kept.
		_startedMoving = true;
		if (controller.target != null) {
			target = controller.targetPosition;
		}

		// The next cycle begins before this hop launches, but it first waits out the retarget
		// time.
		StartCoroutine(SetTargetPosition());
			
		Vector3 direction = target - _position.position;
		direction.Normalize();
		// The normalized heading gets height 1, then its horizontal parts are scaled by 20 and its
		// height by 20. A target due east at the same height gives a jump of (20, 20, 0).
		direction = new Vector3(direction.x, 1, direction.z);
		direction.Scale(new Vector3(HORIZONTAL_JUMP_POWER, VERTICAL_JUMP_POWER, HORIZONTAL_JUMP_POWER));

		if (!parentChar.isStunned) {
			if (!boneAnimation.AnimationPlaying(2)) {
                ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.enemyClips.hoppingLegs);
				boneAnimation.PlayAnimation (2, false);
			}
			
			yield return new WaitForSeconds(FLAP_ANIMATION_DELAY);
			bounce.StartBounce(direction);
		}
	}
	
	/// <summary>
	/// Only updates the facing heading; no translation happens here.
	/// </summary>
	public override void MoveTowardsTarget(Vector3 targetPos) {
		_direction = (targetPos - controller.character.position.position).normalized;
		_direction.y = 0;
		_direction.Normalize();
	}
}
