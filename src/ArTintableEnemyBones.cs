/*
 * Chooses the bone tint before the base set-up runs. It finds the owning controller through a legs
 * or body component on the same object. Minibosses take the tint of the top modifier on their
 * body's weapon, with white swapped for a light grey, and other enemies get an orange tint.
 */
using UnityEngine;

public class ArTintableEnemyBones : ArTintableBones {
	
	private static readonly Color BASIC_BONE_TINT = new Color(1f, 0.5f, 0f);
	private static readonly Color MINIBOSS_BONE_TINT = new Color(
		0.85f,
		0.85f,
		0.85f,
		1f);
		

	protected override void Initialize () {
		// Legs are checked first; the body is used only when there is no legs component.
		ArEnemyController parentController = null;
		ArEnemyLegs legs = GetComponent<ArEnemyLegs>();
		if (legs != null) {
			parentController = legs.controller;
		} else {
			
			ArEnemyBody body = GetComponent<ArEnemyBody>();
			if (body != null) {
				parentController = body.controller;
			}
		}
			
		// Requires one of the two components, so that parentController is set.
		if (parentController.isMiniBoss) {
			ArModifier mod = parentController.enemyBody.weapon.GetTopModifier(true, false, ArModifier.Type.NONE);
			ArModifier.Type modType;
			if (mod != null) {
				modType = mod.type;
			} else {
				modType = ArModifier.Type.NONE;
			}

			SetMinibossTint(modType);
		}
		else {
			boneTint = BASIC_BONE_TINT;
		}

		base.Initialize();
	}

	/// <summary>
	/// Looks the tint up in the modifier tint table by the modifier type's index. A white result
	/// becomes grey 0.85 so minibosses still look tinted.
	/// </summary>
	private void SetMinibossTint(ArModifier.Type mainModifierType) {

		Color tint = ArTypes.Colors.MODIFIER_TINTS[(int)mainModifierType];

		if(tint == Color.white){
			boneTint = MINIBOSS_BONE_TINT;
		}else{
			boneTint = tint;
		}
	}
}
