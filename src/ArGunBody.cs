/*
 * Enemy body that uses the bullet module type, with shadow scale 0.5.
 */
using UnityEngine;

public class ArGunBody : ArEnemyBody {

	protected override void Awake() {
		base.Awake();

		modType = ArModule.Type.BULLET;
		
		shadowBodyScale = .5f;
	}
}
