/*
 * Enemy body that uses the shotgun module type and keeps the base shadow scale.
 */
using UnityEngine;

public class ArShotgunBody : ArEnemyBody {

	protected override void Awake() {
		base.Awake();

		modType = ArModule.Type.SHOTGUN;
	}
}
