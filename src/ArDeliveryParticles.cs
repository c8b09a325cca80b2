/*
 * Keeps a particle effect attached to an anchor, which is either a named bone of an attack
 * delivery's animation or any transform. Each frame it follows the anchor's position and scales
 * with its world scale. Without an active anchor it copies its parent's scale, or starts timing
 * its own destruction when it has no parent.
 */
using UnityEngine;

public class ArDeliveryParticles : ArParticles
{
	protected Transform _transform;
	protected Transform _anchor; 
	
	protected Vector3 _initialScale;
	
	protected override void Awake()
	{
		base.Awake ();
		_transform = GetComponent<Transform>();
		
		// The prefab scale is captured once so the anchor's scale multiplies it rather than
		// compounding every frame.
		_initialScale = _transform.localScale;
	}
	
	protected override void OnDisable()
	{
		base.OnDisable ();
		
		// Clearing the anchor on disable keeps a pooled instance from following an old target when
		// it is reused.
		_anchor = null;
	}
	
	protected virtual void Update()
	{
		if (_anchor != null && _anchor.gameObject.activeInHierarchy)
		{
			// With an initial scale of 1 and an anchor scaled by 2 on x, the particles get an x
			// scale of 2.
			_transform.localScale = new Vector3(_initialScale.x * _anchor.lossyScale.x,
			                                    _initialScale.y * _anchor.lossyScale.y,
			                                    _initialScale.z * _anchor.lossyScale.z);
			
			_transform.position = _anchor.position;
		}
		else if (_transform.parent != null)
		{
			_transform.localScale = _transform.parent.localScale;
		}
		else
			StartCoroutine(DestroyTimer(_particles.startLifetime));
	}
	
	public virtual void AssignAnchorDelivery(ArAttackDelivery delivery)
	{
		SmoothMoves.BoneAnimation boneAnim = delivery.GetComponent<SmoothMoves.BoneAnimation>();
		_anchor = boneAnim.GetBoneTransform("ParticleAnchor");
		
		// The effect is moved right away so it doesn't show a frame at its old position before
		// Update runs.
		this._transform.position = _anchor.position;
	}
	
	public virtual void AssignAnchorExplosion(ArAttackDelivery delivery, bool isAbone)
	{
		SmoothMoves.BoneAnimation boneAnim = delivery.GetComponent<SmoothMoves.BoneAnimation>();
		// Explosions have two anchor bones, so one delivery can carry two effects.
		if (isAbone)
			_anchor = boneAnim.GetBoneTransform("ParticleAnchorA");
		else
			_anchor = boneAnim.GetBoneTransform("ParticleAnchorB");
		
		this._transform.position = _anchor.position;
	}
	
	public virtual void AssignTransformAnchor(Transform targetTrans)
	{
		_anchor = targetTrans;
		this._transform.position = _anchor.position;
	}
}
