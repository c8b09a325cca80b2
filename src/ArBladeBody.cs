/*
 * Body that attacks in bursts of five. StartAttack loads the counter, and each AttackSequence run
 * fires one attack and waits the cooldown divided by the speed modifier, so 1 s at modifier 2
 * waits 0.5 s. Attacking is re-enabled once the counter reaches zero.
 */
using UnityEngine;
using System.Collections;

public class ArBladeBody : ArEnemyBody {
	
	private const int NUM_BLADE_ATTACKS = 5;
	
	private int currAttacks = 0;

	protected override void Awake() {
		modType = ArModule.Type.SLASH;
		base.Awake();
	}

	protected override IEnumerator AttackSequence(float coolBetweenAttacks) {
		_attackGenerator.Attack(
			_deliveryAnchor.position,
			target,
			weapon,
			13,
			1,
			true,
			1,
			false);

		yield return new WaitForSeconds(coolBetweenAttacks / parentChar.GetSpeedModifier());
		currAttacks--;
		if (currAttacks <= 0) {
			_canAttack = true;
		}
	}

	protected override void StartAttack() {
		currAttacks = NUM_BLADE_ATTACKS;
		base.StartAttack();
	}
}
