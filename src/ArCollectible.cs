/*
 * Base for objects picked up by touch: it can snap to ground height on Awake, and any collider
 * staying in its trigger calls PickUp with that collider's ArCharacter, which may be null. Pooled
 * instances go back to the pool; others are destroyed.
 */
using UnityEngine;

public abstract class ArCollectible : MonoBehaviour
{
	private ArPooledObject _pooledObject;
	
	public bool forceToGround = true;
	
	protected virtual void Awake()
	{
		if (forceToGround)
		{
			Vector3 groundPos = transform.position;
			groundPos.y = 0f;
			transform.position = groundPos;
		}
	}
	
	protected virtual void Start()
	{
		_pooledObject = GetComponent<ArPooledObject>();
	}
	
	public virtual void PickUp()
	{
		if (_pooledObject != null) {
			ArPoolManager.instance.Deactivate(gameObject, true);
		} else {
			Destroy(gameObject);
		}
	}
	
	public virtual void PickUp(ArCharacter character)
	{
		PickUp();
	}
	
	private void OnTriggerStay(Collider collisionInfo)
	{
		// Runs each physics step while overlapping, for any collider, not only characters.
		PickUp(collisionInfo.gameObject.GetComponent<ArCharacter>());
	}
}
