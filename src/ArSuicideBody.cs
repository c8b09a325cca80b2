using UnityEngine;
using System.Collections;

public class ArSuicideBody : ArEnemyBody {

	private bool _isSprinting = false;

	protected override void Awake() {
		base.Awake();

		modType = ArModule.Type.CLOSEBURST;
	}

	protected override void OnEnable () {
		base.OnEnable();

		// The sprint latch must be cleared for each reuse from the pool.
		_isSprinting = false;
	}

	/// <summary>
	/// This replaces the base attack. The only damage comes from the detonation.
	/// </summary>
	public override void Act(Vector3 targetPosition) {
		target = targetPosition;
		
		if(_isSprinting == false) {
			float distance = Vector3.Distance(parentChar.position.position, targetPosition);
			
			// bodyOther2 is the trigger distance and bodyOther1 the fuse in seconds. The latch
			// makes detonation start only once.
			if(distance < controller.bodyOther2){
				controller.PreSuicideSpeedBoost ();

				_isSprinting = true;

				StartCoroutine(DetonationSequence(controller.bodyOther1));
			}
		}
    }
	
	IEnumerator DetonationSequence(float blastTimer) {
		boneAnimation.PlayAnimation(2, false);

		yield return new WaitForSeconds (blastTimer);

		Explode ();
	}

	void Explode() {
		if(parentChar.health > 0) { // If the boom explodes before this guy dies kill him now.
			ArManagerReferences.soundManager.PlayOneShot (ArManagerReferences.soundManager.effectClips.Explosion);
			
			_attackGenerator.Attack(
				parentChar.position.position,
				target,
				weapon,
				13,
				1,
				true,
				1,
				false);
		}

		Color tint;
		if (weapon.modifiers.Length == 0 || weapon.modifiers [0] == null) {
			tint = ArTypes.Colors.MODIFIER_TINTS [(int)ArModifier.Type.AREADAMAGE];
		} else {
			tint = ArTypes.Colors.MODIFIER_TINTS [(int)weapon.modifiers [0].type];
		}

		// The body always finishes itself off, whether or not the blast ran. The tint comes from
		// its first modifier, or AREADAMAGE if it has none.
		parentChar.Damage (parentChar.health, tint);
	}
}
