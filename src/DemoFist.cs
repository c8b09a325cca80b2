/*
 * Runs a looping scripted fist attack. A coroutine cycles three bone animations on fixed timers, a
 * keyframe tagged AttackTag fires a close-burst attack at players, and attacks that hit the fist's
 * colliders are passed to its character.
 */
using UnityEngine;
using System.Collections;

public class DemoFist : MonoBehaviour 
{
	private ArBoneAnimation _boneAnimation;
	private ArAttacker _attacker;
	private ArCharacter _character;
	private ArPosition _position;
	private ArModule _weapon;
	
	#region unity callbacks

	void Awake()
	{
		_boneAnimation = GetComponent<ArBoneAnimation>();
		_attacker = GetComponent<ArAttacker>();
		_character = GetComponent<ArCharacter>();
		_position = GetComponent<ArPosition>();
		
		// The weapon is built in code as a close burst with 5 damage, one use and a one-second
		// cooldown.
		_weapon = new ArModule( true );
		_weapon.moduleType = ArModule.Type.CLOSEBURST;
		_weapon.damage = 5.0f;
		_weapon.cooldown = 1.0f;
		_weapon.uses = 1.0f;
		
		_character.immuneToStatusEffects = true;
		_character.mass = float.MaxValue;
	}

	// Use this for initialization
	void Start () 
	{
		_boneAnimation.RegisterKeyframeTriggerDelegate( KeyframeTriggerHandler, false, false );
		_boneAnimation.RegisterTriggerCollisionDelegate( TriggerCollisionHandler, false, false );
		StartCoroutine( RunDemoAttack() );
	}
	

	#endregion
	
	private IEnumerator RunDemoAttack()
	{
		// Plays animation 0, then repeats: animation 1 after 3 s, animation 2 after 2 s more, and
		// a one-second crossfade back to 0 after 4 s more, a 9-second cycle.
		_boneAnimation.PlayAnimation( 0, false );
		while ( true )
		{
			yield return new WaitForSeconds( 3 );
			_boneAnimation.PlayAnimation( 1, false );
			yield return new WaitForSeconds( 2 );
			_boneAnimation.PlayAnimation( 2, false );
			yield return new WaitForSeconds( 4 );
			_boneAnimation.CrossfadeAnimation( 0, 1.0f, false );
		}
	}
	
	#region sm callbacks
	
	protected virtual void KeyframeTriggerHandler( SmoothMoves.UserTriggerEvent triggerEvent ) 
	{
		if ( triggerEvent.tag == "AttackTag" ) 
		{
			// Origin and target are both the fist's own position, so the burst is centred on it.
			_attacker.Attack( _position.position, _position.position, _weapon, ArTypes.Layers.ATTACK_TARGET_PLAYER, 1, true, 1, false );
		}
	}
	
	protected virtual void TriggerCollisionHandler( SmoothMoves.ColliderTriggerEvent triggerEvent )
	{
		ArAttackDelivery delivery = triggerEvent.otherCollider.GetComponent<ArAttackDelivery>();
		if ( delivery != null )
		{	
			delivery.AttackCharacter( _character, triggerEvent.otherColliderClosestPointToBone);
		}
	}
	
	#endregion
	
}
