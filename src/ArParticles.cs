/*
 * Manages a ParticleSystem and its child systems as one effect. Awake lowers emission when quality
 * is low and records the resulting rates. OnEnable restores those rates, so a reused pooled effect
 * starts at full emission again. One frame later a timer stops emission, waits for particles to
 * die, then returns the object to the pool or destroys it. Entering a room either deactivates
 * pooled, unattached effects or clears attached ones.
 */
using UnityEngine;
using System.Collections;

public class ArParticles : MonoBehaviour {

	public delegate void OnFinished(ArParticles particles);

	public bool destroyAfterDuration = true;
	public bool burstParticles = true;
	public const float LOW_QUALITY_EMISSION_RATIO = .4f;
	public bool attachedToParentAnimation = false;
	public OnFinished onFinished;

	protected ParticleSystem _particles;
	protected ParticleSystem[] _childParticles;
	private ArPooledObject _pooledObject;
	
	private float _baseEmissionRate;
	protected float[] _childEmissionRates;

	protected virtual void Awake() {
		_particles = GetComponent<ParticleSystem>();
		if(!ArOptions.highQuality)
			_particles.emissionRate *= LOW_QUALITY_EMISSION_RATIO;
		// Recorded after the quality scaling, so OnEnable restores the already-reduced rate.
		_baseEmissionRate = _particles.emissionRate;
		
		_childParticles = GetComponentsInChildren<ParticleSystem> ();
		_childEmissionRates = new float[_childParticles.Length];
		for (int i = 0; i < _childParticles.Length; i++) {
			if(!ArOptions.highQuality)
				_childParticles[i].emissionRate *= LOW_QUALITY_EMISSION_RATIO;
			_childEmissionRates[i] = _childParticles[i].emissionRate;
		}
			
		
	}

	protected virtual void OnEnable() {
		ArEventManager.Dungeon.OnRoomEntered += OnRoomEntered;
		_particles.emissionRate = _baseEmissionRate;
		
		for (int i = 0; i < _childParticles.Length;i++)	
				_childParticles[i].emissionRate =  _childEmissionRates[i];

		// Waits a frame before starting the timer. Emission may have been zeroed during the
		// previous pooled use and is restored above.
		StartCoroutine(Initialize());
	}

	protected virtual IEnumerator Initialize() {
		yield return new WaitForEndOfFrame();
		
		if(destroyAfterDuration)
			DestroyParticlesAfterDuration ();
	}

	protected virtual void OnDisable() {
		ClearParticles();
		ArEventManager.Dungeon.OnRoomEntered -= OnRoomEntered;
		// When attached, it takes itself out of the parent bone animation's child list so it stops
		// being driven.
		if(attachedToParentAnimation) {	
			// hierarchy is set so this particle is a child of a skeletal animation.
			Transform trans = transform;
			if(trans.parent != null) {
				ArBoneAnimation bones = trans.parent.GetComponent<ArBoneAnimation>();
				if(bones != null) {
					bones.childTransforms.Remove(trans);
				}
			} 
		}
	}

	protected virtual void Start() {
		 _pooledObject = GetComponent<ArPooledObject>();
	}

	protected virtual void DestroyParticlesAfterDuration() {
		// Uses the particle lifetime as the wait, so the last particles can fade out.
		StartCoroutine(DestroyTimer(_particles.startLifetime));
	}

	protected virtual void OnRoomEntered(ArRoomData room) {
		if(!attachedToParentAnimation) {
			// Unpooled, unattached effects ignore room changes and run out their timer.
			if(_pooledObject != null)
				ArPoolManager.instance.Deactivate(gameObject);
		} else {
			ClearParticles();
		}
	}

	protected virtual IEnumerator DestroyTimer (float time)
	{
		
		// Non-burst effects keep emitting for one lifetime, then stop and wait another, for 2 x
		// startLifetime in all. Burst effects stop emitting at once and wait one lifetime.
		if(!burstParticles) {
			yield return new WaitForSeconds(time);
			time = _particles.startLifetime;
		}
		_particles.emissionRate = 0;
		
		for (int i = 0; i < _childParticles.Length;i++)
					_childParticles[i].emissionRate = 0;


		yield return new WaitForSeconds(time);
		
		// Pooled objects go back to the pool without calling onFinished. Only unpooled ones raise
		// the callback and are destroyed.
		if(_pooledObject != null)
			ArPoolManager.instance.Deactivate(gameObject);
		else {
			if(onFinished != null)
				onFinished(this);
			
			Destroy(gameObject);
		}
	}
	
	private void ClearParticles() {
		_particles.Clear();
		for (int i = 0; i < _childParticles.Length;i++)
					_childParticles[i].Clear();
	}
}
