/*
 * Throws an object in a random or given arc, simulates gravity, ground rebounds and sliding
 * friction frame by frame, then after a short pause pulls it toward targetPosition until it is
 * within collect range and picked up. Bounce starts the UpdateBounce coroutine only when no bounce
 * is running; later calls just replace the velocity. _lastBounceVelocity keeps the latest impulse
 * so each ground hit can relaunch at 60% of it. BaseOnHitEdge mirrors both velocities off walls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Math = System.Math;

public class ArBouncy : MonoBehaviour
{
	private const float BASE_MAGNET_TIME = 0.5f;

	private const float MAGNET_ACCELERATION = 1f;
	private const float MAGNET_MAX_SPEED = 15f;
	private const float COLLECT_DIST = 1f;
	private const float BOUNCE_GRAVITY = (70);
	private const float BOUNCE_FRICTION = (30);
	private const float BOUNCE_AIR_FRICTION_SCALAR = (0.35f);

	//reflect vel in xz
	private const float WALL_BOUNCE_VEL_RATIO = (-1);
	
	private const float MAX_BOUNCE_FORCE = 30f;


	[HideInInspector]
	public ArPosition targetPosition;

	public ArPosition bouncePosition;
	
	private ArCollectible _collectible;
	
	private float _magnetTimer;
	private float _magnetVelocity = 0f;
	
	private bool _bouncing = false;

	private float _mass = 1;
	
	public bool singleBounce;
	
	public bool magnitize = true;
	
	private Vector3 _bounceVelocity;
	private Vector3 _lastBounceVelocity;
	
	[HideInInspector]
	public Vector3 flingDirection;
	
	public Action OnBounce;

	
	private void Awake()
	{
		_collectible = GetComponent<ArCollectible>();
		bouncePosition = GetComponent<ArPosition>();
	}
	
	private void OnEnable()
	{
		_bouncing = false;
	}
	
	private void OnDisable()
	{
		StopAllCoroutines ();
	}
	
	public void StartBounce()
	{			 
		// The square root biases the upward part toward the 30 maximum; the sideways parts fall
		// anywhere in -30 to 30.
		float yComp = Mathf.Sqrt(UnityEngine.Random.value) * MAX_BOUNCE_FORCE;
		float xComp = (UnityEngine.Random.value - 0.5f) * MAX_BOUNCE_FORCE * 2;
		float zComp = (UnityEngine.Random.value - 0.5f) * MAX_BOUNCE_FORCE * 2;

		StartBounce(new Vector3(xComp, yComp, zComp));
	}
	
	public void StartBounce(Vector3 impulse) {
		// Scrap thrown toward positive x rolls the other way.
		if (GetComponent<ArScrap>() != null && impulse.x > 0) {
			GetComponent<ArScrap>().rollDirection = -1;
		}
		Bounce(impulse);	
	}
	
	//initiate a bounce, which gets it going if its not going, or updates its velocity if it is.
	private void Bounce(Vector3 impulse) 
	{
		if (!_bouncing)
		{
			_bouncing = true;
			_magnetTimer = BASE_MAGNET_TIME;
			
			_bounceVelocity = impulse/_mass;
			_lastBounceVelocity = impulse;
			
			StartCoroutine(UpdateBounce());
		}
		else
		{
			_bounceVelocity = impulse/_mass;
			_lastBounceVelocity = impulse;
		}
	}
	
	IEnumerator UpdateBounce()
	{
		// Phase one moves the object until its squared speed drops to 0.1 or less; phase two waits
		// the magnet delay; the last step clears _bouncing and starts magnetism.
		while (_bounceVelocity.sqrMagnitude > 0.1f)
		{
			ApplyBounce();

			yield return new WaitForEndOfFrame();
		}
		
		while (_magnetTimer > 0)
		{
			_magnetTimer -= Time.deltaTime;
			
			yield return new WaitForEndOfFrame();
		}
		
		_bouncing = false;
		
		if (magnitize)
			Magnetize();
	}
	
	void ApplyBounce()
	{
		Vector3 currPos = bouncePosition.position;

		//apply velocity
		currPos += _bounceVelocity * Time.deltaTime;

		bouncePosition.position = currPos;

		//gravity
		float airFrictionScalar = 1;
		if (bouncePosition.position.y <= 0) {
			//end if we're going slow and hit the ground
			Vector3 transferedVel = _lastBounceVelocity * 0.6f;
			if (!singleBounce && transferedVel.magnitude > 5) {
				// Mirroring y puts the object back above the ground by as far as it sank this
				// frame.
				bouncePosition.position = new Vector3(
					bouncePosition.position.x, 
					-bouncePosition.position.y, 
					bouncePosition.position.z
				);
				
				if(OnBounce != null){
					OnBounce();
				}
				
				Bounce(transferedVel);
			} else {
				// Once it can't rebound it stays on the ground and slides, with full friction
				// instead of the reduced air friction.
				_bounceVelocity.y = 0;
			}
		} else {
			_bounceVelocity.y -= BOUNCE_GRAVITY * Time.deltaTime;
			airFrictionScalar = BOUNCE_AIR_FRICTION_SCALAR;
		}

		//XZ friction
		Vector2 flatVelocity = new Vector2(_bounceVelocity.x, _bounceVelocity.z);
		//friction is opposite velocity, limited by BOUNCE_FRICTION * Time.deltaTime, unless it's too big. doesn't change y
		Vector2 frictionVector = -flatVelocity.normalized * BOUNCE_FRICTION * airFrictionScalar * Time.deltaTime;

		// If one friction step would be bigger than the flat speed, the flat velocity is zeroed so
		// friction can't reverse it.
		if (frictionVector.sqrMagnitude > flatVelocity.sqrMagnitude) {
			_bounceVelocity.x = 0;
			_bounceVelocity.z = 0;
		} else {
			_bounceVelocity.x += frictionVector.x;
			_bounceVelocity.z += frictionVector.y;
		}
	}
	
	void Magnetize()
	{
		if (targetPosition != null)
		{
			_magnetVelocity = 0;
			StartCoroutine(UpdateMagnetism());
		}
	}
	
	IEnumerator UpdateMagnetism()
	{
		// The loop runs until the target is cleared or the object comes within squared distance 1
		// of it and is picked up.
		while(targetPosition != null)
		{			
			Vector3 direction = Vector3.Normalize(targetPosition.position - bouncePosition.position);
			
			if (Time.deltaTime != 0 && _magnetVelocity < MAGNET_MAX_SPEED)
				_magnetVelocity += MAGNET_ACCELERATION;
			if (_magnetVelocity < MAGNET_MAX_SPEED)
				_magnetVelocity += MAGNET_ACCELERATION;
			
			bouncePosition.position += direction * _magnetVelocity * Time.deltaTime;
			
			if (Vector3.SqrMagnitude(targetPosition.position - bouncePosition.position) <= COLLECT_DIST &&
				_collectible != null)
			{
				// Pickup only happens when an ArCollectible is present; without one the object
				// keeps chasing the target.
				_collectible.PickUp();
				break;
			}
			
			yield return new WaitForEndOfFrame();
		}
	}
	
	public void BaseOnHitEdge(ArDirection dir) {
		// Only a moving object is reflected; the stored impulse flips too, so later ground
		// rebounds keep the new direction.
		if (_bounceVelocity.sqrMagnitude > 0) {
			if (dir == ArDirection.EAST || dir == ArDirection.WEST) {
				_bounceVelocity.x *= -1;
				_lastBounceVelocity.x *= -1;
			} else if (dir == ArDirection.NORTH || dir == ArDirection.SOUTH) {
				_bounceVelocity.z *= -1;
				_lastBounceVelocity.z *= -1;
			}
		}
	}
}
