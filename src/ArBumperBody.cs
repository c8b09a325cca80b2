/*
 * Heavy body with the uppercut module type and shadow scale 1.5; after set-up its character gets
 * mass 2.5 and cannot be pushed.
 */
using UnityEngine;

public class ArBumperBody : ArEnemyBody {

	protected override void Awake() {
		modType = ArModule.Type.UPPERCUT;

		shadowBodyScale = 1.5f;

		base.Awake();
	}

	protected override void Initialize() {
		base.Initialize();
		
		controller.character.mass = 2.5f;
		controller.character.cantBePushed = true;
	}
}
