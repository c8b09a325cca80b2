/*
 * Bobs the object's world position up and down on a sine wave, one full cycle every bobTime
 * seconds, with bobHeight as the amplitude.
 */
using UnityEngine;

public class ArBobMotion : MonoBehaviour
{
	public float bobHeight;
	public float bobTime;
	public bool scaleBob;
	
	private float _bobRadian;
	private float _bobPrevOffset;
	
	private Transform _transform;
	
	protected virtual void Awake()
	{
		_transform = GetComponent<Transform>();
	}
	
	protected virtual void Update()
	{
		// A zero period turns bobbing off and also avoids dividing by zero.
		if (bobTime != 0.0f)
		{
			_bobRadian += (Time.deltaTime/bobTime) * (2.0f * Mathf.PI);
			if (_bobRadian > 2.0f * Mathf.PI)
				_bobRadian -= 2.0f * Mathf.PI;
			
			float bobOffset = Mathf.Sin(_bobRadian) * bobHeight;
			if (scaleBob)
				bobOffset *= _transform.lossyScale.y;
			
			Vector3 trans = _transform.position;
			// Only the change since last frame is added, so movement from other sources in the
			// same frame is kept.
			trans.y += (bobOffset - _bobPrevOffset);
			_transform.position = trans;
			
			_bobPrevOffset = bobOffset;		
		}
	}
}
