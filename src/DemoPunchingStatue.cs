using UnityEngine;
using System.Collections;

public class DemoPunchingStatue: MonoBehaviour {
	ArBoneAnimation _boneAnimation;
	ArCharacter _character;
	
	void Awake() {
		_boneAnimation = GetComponent<ArBoneAnimation>();
		_character = GetComponent<ArCharacter>();
		// To hide this wart a bit
		_character.immuneToStatusEffects = true;
		_character.mass = float.MaxValue;
	}
	
	void Start() {
		// Keyframe tags in the animations drive the escape and the removal.
		_boneAnimation.RegisterKeyframeTriggerDelegate(
			KeyframeTriggerHandler, 
			false, false
		);
		// Play the initial idle animation
		_boneAnimation.PlayAnimation((int)ArAnimations.DEMO_IDLE, false);
		
		StartCoroutine(RunDemoLoop());
	}
	
	/// <summary>
	/// Wants-game and fight each hold for 3 seconds before the exit animation, and this runs once.
	/// </summary>
	IEnumerator RunDemoLoop() {
		_boneAnimation.PlayAnimation((int)ArAnimations.DEMO_WANTSGAME, false);
		yield return new WaitForSeconds(3);
		_boneAnimation.PlayAnimation((int)ArAnimations.DEMO_FIGHT, false);
		yield return new WaitForSeconds(3);
		_boneAnimation.PlayAnimation((int)ArAnimations.DEMO_EXIT, false);
	}
	
	///<summary>
	/// Looping logic for making a demo statue that is invincible and talks to the player, and then escapes
	///</summary>
	protected virtual void KeyframeTriggerHandler(SmoothMoves.UserTriggerEvent triggerEvent) {
		// These tag strings must match the trigger tags in the SmoothMoves animation data.
		if(triggerEvent.tag == "EscapeStartTag") {
			_boneAnimation.PlayAnimation((int)ArAnimations.DEMO_ESCAPE, false);
		} else if(triggerEvent.tag == "EscapeEndTag") {
			Destroy(gameObject);
		}
	}
}
