using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// AR destructible. Provides a structure for destructable objects. Contains conditional composable destructibles (like the exploding barrel and crab).
/// </summary>
public class ArDestructible: ArCharacter {
	//protected fields
	protected ArDoodadComponent _doodad;
	//local fields
	Transform _transform;
	//desing visible fields
	public float valueComparedToEnemy;//How much is this thing worth, scrap wise, compared to the main enemy in the dungeon
	public float scrapVariance;//How much will this thing vary when dropping scrap
	public bool overrideDamage = true;
	public ArEnemyHealth healthRating = ArEnemyHealth.WEAK;
	public Vector3 deathParticleOffset;
	public ArSoundManager.SoundClip OnHitSound;
	public ArSoundManager.SoundClip OnDeathSound;
	
	public override void Awake() {
		base.Awake();
		_doodad = GetComponent<ArDoodadComponent>();
		_transform = GetComponent<Transform>();
	}
	
	public override void OnEnable() {
		base.OnEnable();
		// This subscription also guarantees OnDeath has a handler when Die invokes it.
		OnTakeDamage += PlayHitSound;
		OnDeath += PlayDeathSound;
	}
	
	/// <summary>
	/// Plays the hit sound when the character takes damage.
	/// </summary>
	public void PlayHitSound(float nothing) {
		ArManagerReferences.soundManager.PlayOneShot(OnHitSound);
	}
	
	/// <summary>
	/// Plays the death sound when Die() is called.
	/// </summary>
	public void PlayDeathSound() {
		ArManagerReferences.soundManager.PlayOneShot(OnDeathSound);
	}
	
	public virtual void Start() {
		// Scrap reward is derived from the health rating, the value relative to the dungeon enemy,
		// and the variance.
		scrapDeathPool = ArMath.scrapValue(healthRating, valueComparedToEnemy, scrapVariance);
	}
	
	public override bool Damage(float damagePoints, Vector3 staggerForce, Color textColor) {
		// With the override on, every hit counts as exactly 1 point, so health is effectively a
		// hit count.
		if(overrideDamage) {
			return base.Damage(1f, staggerForce, textColor);
		}
		return base.Damage(damagePoints, staggerForce, textColor);
	}
	
	internal override void CreateDamageIndicator(float damage, Color textColor) { //don't make a damage indicator for doodads?
	}

	public override void ApplyAcid(int rank, float damage) { //No acid for doodads
	}
	
	/// <summary>
	/// Every status except EXPLODEONDEATH is ignored.
	/// </summary>
	public override void ApplyStatus(ArCharacter.Status status, int rank) {
		if(status == ArCharacter.Status.EXPLODEONDEATH) {
			// Deals one point per rank before the status is applied.
			for(int i = 0; i < rank; i++) {
				Damage(1f, Vector3.zero, Color.white);
			}
			base.ApplyStatus(status, rank);
		}
	}
		
	public override IEnumerator Die() {
		// Set before OnDeath so handlers already see the object as dead.
		isDead = true;
		OnDeath();
		// spawn the reclamation here
		Vector3 particlePosition = _transform.position + _transform.TransformDirection(deathParticleOffset);
		ArPoolManager.instance.Activate(ArManagerReferences.miscPrefabs.deathstructibleParticlePrefab.gameObject, particlePosition, Quaternion.identity);
		// give the other enemies one frame to attack it before destroying it
		yield return new WaitForEndOfFrame();
		Destroy(gameObject);
	}	
}
