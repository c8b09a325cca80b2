/*
 * Heals the picking character by 350. Only if the heal takes effect does it play the pickup sound
 * and particles and finish through the base PickUp.
 */
using UnityEngine;

public class ArHealthCollectible: ArCollectible {
	const float HEALTH_UP = 350f;
	public ParticleSystem healthPickupParticles;
	
	public override void PickUp(ArCharacter character) {
		if(character == null) {
			return;
		}
		var healed = character.Heal(HEALTH_UP);
		if(healed) {
			ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.utilityClips.healthPickup);
			ArPoolManager.instance.Activate(healthPickupParticles.gameObject, transform.position, healthPickupParticles.transform.rotation);
			// The healing particle sits just in front of the Player-tagged object's center. It is
			// parented to that object and added to its bone animation's child transforms.
			var pos = GameObject.FindGameObjectWithTag("Player").GetComponent<ArPosition>() as ArPosition;
			var particlePosition = new Vector3(pos.center.x, pos.center.y, pos.center.z - 1f);
			GameObject particleInstance = ArPoolManager.instance.Activate(ArManagerReferences.miscPrefabs.healingParticlePrefab.gameObject, particlePosition, ArManagerReferences.miscPrefabs.healingParticlePrefab.transform.rotation);
			var particleTr = particleInstance.GetComponent<Transform>();
			particleTr.parent = pos.GetComponent<Transform>();
			var boneAnimation = pos.GetComponent<ArBoneAnimation>() as ArBoneAnimation;
			boneAnimation.childTransforms.Add(particleTr);
			base.PickUp();
		}
	}
}
