/*
 * An attack that arms itself: two seconds into its lifetime it turns on destroyOnCollision.
 */
using UnityEngine;

public class ArMine : ArAttackDelivery
{
	private const float DETONATE_DELAY = 2f;
	
	public override void Update () {
		
		base.Update ();
		
		if (lifeTime < _baseLifetime - DETONATE_DELAY && !destroyOnCollision) {
			destroyOnCollision = true;
		}
	}
}
