/*
 * Shows status-effect particles on a character by following a transform and playing or stopping
 * one particle system for each status. When the followed transform is gone, it stops every status
 * effect, waits a quarter second and returns itself to the pool. Deactivate clears all particle
 * systems at once before doing the same.
 */
using UnityEngine;
using System.Collections;

public class ArStatusEffectVisual : MonoBehaviour
{
	private const float DEATH_TIME = 0.25f;
	
    public Transform followTransform;
	
    private Transform _transform;
    
    public ParticleSystem acid;
	public ParticleSystem frost;
	public ParticleSystem spark;
	public ParticleSystem stun;
	public ParticleSystem hit;
	public ParticleSystem cooldown;
	public ParticleSystem shocked;
	public ParticleSystem drain;

	private void Start()
	{
		_transform = transform;
	}
	
	protected virtual void LateUpdate()
	{
		// LateUpdate runs after characters have moved this frame, so the effects don't trail a
		// frame behind.
		if (followTransform != null)
		{
			_transform.position = followTransform.position;
		}
		else
		{
			StartCoroutine(RunDeactivate());
		}
	}
	
	IEnumerator RunDeactivate()
	{
		DisableAllStatuses();
		
		// The delay lets stopped particles die off before the object goes back to the pool.
		yield return new WaitForSeconds(DEATH_TIME);
		
		ArPoolManager.instance.Deactivate(gameObject);
	}
	
	public void EnableStatus(ArCharacter.Status status)
	{
		// Statuses not listed here have no visual and are ignored.
		switch (status)
		{
		case ArCharacter.Status.STUN:
			stun.Play(true);
			break;
		case ArCharacter.Status.ACID:
			acid.Play(true);
			break;
		case ArCharacter.Status.FROST:
			frost.Play(true);
			break;
		case ArCharacter.Status.EXPLODEONDEATH:
			spark.Play(true);
			break;
		case ArCharacter.Status.SHOCKED:
			shocked.Play(true);
			break;
		case ArCharacter.Status.DRAIN:
			drain.Play (true);
			break;
		}
	}
	
	public void DisableStatus(ArCharacter.Status status)
	{
		switch (status)
		{
		case ArCharacter.Status.STUN:
			stun.Stop(true);
			break;
		case ArCharacter.Status.ACID:
			acid.Stop(true);
			break;
		case ArCharacter.Status.FROST:
			frost.Stop(true);
			break;
		case ArCharacter.Status.EXPLODEONDEATH:
			spark.Stop(true);
			break;
		case ArCharacter.Status.SHOCKED:
			shocked.Stop(true);
			break;
		case ArCharacter.Status.DRAIN:
			drain.Stop (true);
			break;
		}
	}
	
	/// <summary>
	/// The hit and cooldown systems are tied to no status, so only Deactivate clears them.
	/// </summary>
	public void DisableAllStatuses()
	{
		DisableStatus(ArCharacter.Status.STUN);
		DisableStatus(ArCharacter.Status.ACID);
		DisableStatus(ArCharacter.Status.FROST);
		DisableStatus(ArCharacter.Status.EXPLODEONDEATH);
		DisableStatus(ArCharacter.Status.SHOCKED);
		DisableStatus(ArCharacter.Status.DRAIN);
	}
	
	public void Deactivate()
	{
		// Clearing the target first makes LateUpdate take the same deactivation path.
		followTransform = null;
		
		acid.Clear();
		spark.Clear();
		frost.Clear();
		shocked.Clear();
		hit.Clear();
		cooldown.Clear();
		stun.Clear();
		drain.Clear();
		
		StartCoroutine( RunDeactivate());
	}
}
