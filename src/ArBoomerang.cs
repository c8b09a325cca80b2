/*
 * Moves an attack outward and then back to its owner. Its speed falls to zero at one second of
 * flight and then rises again as it heads home. Once within catch range it plays a catch sound and
 * goes back to the pool, or is destroyed if it isn't pooled. Its looping launch sound is stopped
 * when it is disabled.
 */
using UnityEngine;

public class ArBoomerang : ArAttackDelivery
{
	public const float RETURN_DELAY_BASE = 1f;
	
	protected const float CATCH_DIST = 1.210f; // actually 1.1 but runs faster
	
	private float _momentum;
	private ArPooledObject _pooledObject;
	
	private float returnDelay;
	
	public override void OnEnable()
	{
		base.OnEnable();
		
		// The speed set on enable is kept as the peak that Update scales down and back up.
		_momentum = speed;
	}
	
	public override void OnDisable()
	{
		base.OnDisable();
		
		ArManagerReferences.soundManager.StopSingletonSound(
			onLaunchSound,
			this, false);
	}
	
	public void Start()
	{
		_pooledObject = GetComponent<ArPooledObject>();
	}
	
	public override void Update ()
	{		
		// Set a dynamic speed Stuff
		speed = _momentum * Mathf.Abs(((1 - (_baseLifetime - lifeTime))) / RETURN_DELAY_BASE);
		
		direction.y = 0f;
		
		// After the return delay the direction is re-aimed at the owner every frame, flattened to
		// the boomerang's own height.
		if (_baseLifetime - lifeTime > RETURN_DELAY_BASE && ownerPosition != null) {			
			target = ownerPosition.position;
			target.y = position.position.y;
			
			direction = target - position.position;
			
			direction = Vector3.Normalize(direction);
			
			// The check uses squared distance, so 1.21 matches a catch radius of 1.1.
			if (Vector3.SqrMagnitude(target - position.position) <= CATCH_DIST) {
				ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.attackClips.boomerangCatch);
				
				if (_pooledObject != null) {
					ArPoolManager.instance.Deactivate(gameObject);
				} else {			
					Destroy(gameObject);
				}
			}
		}
		
		base.Update ();
	}
	
	public override void PlayLaunchSound () {
		if (onLaunchSound != null) {
			ArManagerReferences.soundManager.PlaySingletonSound(onLaunchSound, this);
		}
	}
}
