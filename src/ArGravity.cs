/*
 * A gravity-well attack that can ride along on a connected character and pulls other characters
 * toward its center while they overlap its trigger. The pull is applied as a stagger only beyond a
 * minimum flat distance and is much stronger on the player layer.
 */
using UnityEngine;

public class ArGravity : ArAttackDelivery
{	
	private const float GRAVITY_FORCE = 1.75f;
	private const float GRAVITY_FORCE_PER_RANK = 1f;
	private const int GRAVITY_PLAYER_MULTIPLIER = 6;
	private const float MIN_DIST = 4f;
	
	public int gravRank = 1;
	
	public ArCharacter connectedChar = null;
	
	public override void Update() 
	{
		base.Update();
		
		if (connectedChar != null) {
			// The position is set after the base update so the well stays on the character even if
			// the base movement moved it.
			position.position = connectedChar.position.position;
		}
	}
	
	public override void OnTriggerStay(Collider other) 
	{
		if (other == null)
			return;
		
		ArCharacter hitChar = other.GetComponent<ArCharacter>();
		if (hitChar == null)
		{
			ArEnemyBody enemyBody = other.GetComponent<ArEnemyBody>();
			if (enemyBody != null) {
				hitChar = enemyBody.parentChar;
			} else {
				ArEnemyLegs enemyLegs = other.GetComponent<ArEnemyLegs>();
				if (enemyLegs != null) {
					hitChar = enemyLegs.parentChar;
				}
			}
		}

		// Dodging characters are skipped.
		if (hitChar != null && !hitChar.isDodging)
		{
			// don't pull the player that is connected
			if (connectedChar != null && hitChar == connectedChar) {
				return;
			}
			Vector3 flatDir = new Vector3(direction.x, 0f, direction.z);
			
			// First find direction to character (in XZ plane)
			flatDir = hitChar.position.position - position.position;
			flatDir = Vector3.Normalize(flatDir);
			flatDir.y = 0;
			
			float dist = Vector3.Distance(new Vector3(hitChar.position.position.x, 0f, 
			             	                          hitChar.position.position.z), 
			                              new Vector3(position.position.x, 0f,
			                              	          position.position.z));
			
			// Apply strong pulling prior to the distance.
			if (dist > MIN_DIST) {
				// The stagger points back toward the well: rank 1 gives 1.75 + 1 = 2.75, and the
				// player layer gets 2.75 × 6 = 16.5.
				Vector3 stagger = flatDir * -1 * (GRAVITY_FORCE + (GRAVITY_FORCE_PER_RANK * gravRank));
				
				// this is the player
				if (hitChar.gameObject.layer == 8) {
					stagger *= GRAVITY_PLAYER_MULTIPLIER;
				}
				
				hitChar.Stagger(stagger);
			}
		}
	}
}
