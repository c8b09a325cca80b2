/*
 * Enemy body that uses the meteor module type, with shadow scale 0.5.
 */
using UnityEngine;

public class ArMissileBody : ArEnemyBody {
	
	protected override void Awake() {
		base.Awake();

		modType = ArModule.Type.METEOR;

		shadowBodyScale = .5f;
	}
}
