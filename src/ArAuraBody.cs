/*
 * Enemy body that uses the close-burst module type, with shadow scale 0.6.
 */
using UnityEngine;

public class ArAuraBody : ArEnemyBody {

	protected override void Awake() {
		base.Awake();

		modType = ArModule.Type.CLOSEBURST;

		shadowBodyScale = .6f;
	}
}
