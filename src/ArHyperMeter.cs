/*
 * Shows the player's hyper meter: it eases the fill toward the combo meter, pulses and offers a
 * press prompt once full, starts hyper when clicked during an unfinished room, and shows the
 * remaining hyper time as a draining bar. _hyperFilled marks a full, unused meter and
 * _hyperRunning an active hyper; OnHyperStart and OnHyperEnd both clear the first and reset the
 * tracker's meter to zero. Room entry, closing doors and room clearing only decide whether the
 * press prompt or the plain label is shown.
 */
using UnityEngine;
using System.Collections;



public class ArHyperMeter : MonoBehaviour {
	
	public float 					lerpDuration		= 0.35f;
	public TweenColor				fillColorTween;
	public TweenAlpha				pressAlphaTween;
	public Color					drainColor			= Color.white;
	public GameObject				hyperTextObject;
	public GameObject				pressTextObject;
	
	public UIFilledSprite			hyperFillSprite;	
	private bool					_hyperFilled;
	private bool					_hyperRunning;
	
	private ArPlayerController		_player;
	private ArComboTracker			_comboTracker;
	private Color					_baseFillColor;
		
	
	
	private void Start () {
		_player						= GameObject.FindGameObjectWithTag("Player").GetComponent<ArPlayerController>();
		_comboTracker				= _player.GetComponent<ArComboTracker>();
		_baseFillColor				= hyperFillSprite.color;
		_hyperFilled 				= false;
		_hyperRunning				= false;
	}
	#region EVENT HANDLERS
	private void OnEnable () {
		ArEventManager.Combat.OnComboChanged 		+= OnComboChanged;
		ArEventManager.Dungeon.OnRoomEntered 		+= OnRoomEntered;
		
		ArEventManager.Dungeon.CloseDoors 			+= CheckCombat;
		ArEventManager.Combat.OnRoomCleared 		+= OnRoomCleared;
		
		ArEventManager.Combat.OnHyperStart			+= OnHyperStart;
		ArEventManager.Combat.OnHyperEnd			+= OnHyperEnd;
	}
	
	private void OnDisable () {
		ArEventManager.Combat.OnComboChanged 		-= OnComboChanged;
		ArEventManager.Dungeon.OnRoomEntered 		-= OnRoomEntered;
		
		ArEventManager.Dungeon.CloseDoors 			-= CheckCombat;
		ArEventManager.Combat.OnRoomCleared 		-= OnRoomCleared;
		
		ArEventManager.Combat.OnHyperStart			-= OnHyperStart;
		ArEventManager.Combat.OnHyperEnd			-= OnHyperEnd;
	}
	
	
	private void Update () {
		if (_hyperRunning) {
			// The drain is the unused share of hyper time: with hyperTime 2 of hyperDuration 8 the
			// fill shows 0.75.
			float amount						= 1f - (_player.hyperTime / _player.hyperDuration);
			
			hyperFillSprite.fillAmount			= amount;
		}
	}
	
	private void OnComboChanged(ArComboTracker combo) {
		// While hyper runs the fill is owned by Update, so combo changes don't move it.
		if (!_player.hyperActive && !_hyperRunning) {
			StartCoroutine(LerpHyperMeter(combo.meter, lerpDuration));
		}
	}

	
	private void OnRoomCleared (ArCombatRoom room) {
		if (_hyperFilled) {
			ShowPressText(false);
		}
	}
	
	
	private void OnRoomEntered (ArRoomData data) {
		CheckCombat();
	}
	
	
	private void CheckCombat () {
		if (_hyperFilled && ArManagerReferences.floorManager != null && ArManagerReferences.floorManager.currRoom != null) {
			if (ArManagerReferences.floorManager.currRoom.complete) {
				ShowPressText(false);
			} else {
				ShowPressText(true);
			}
		}
	}
	
	
	private void OnClick() {
		// Clicking does nothing unless the meter is full and the current room is still in
		// progress.
		if (_hyperFilled && _player != null && ArManagerReferences.floorManager != null && !ArManagerReferences.floorManager.currRoom.complete) {
			_player.StartHyper();
			_comboTracker.meter							= 0f;
		}
	}
	
	
	private void OnHyperStart () {
		_hyperRunning									= true;
		
		ToggleHyperPulse(false);
		
		fillColorTween.color							= drainColor;
		hyperFillSprite.color							= drainColor;
		
		_comboTracker.meter								= 0f;
	}
	
	
	private void OnHyperEnd () {
		_hyperRunning									= false;
		
		hyperFillSprite.color							= _baseFillColor;
		
		ToggleHyperPulse(false);
		
		_comboTracker.meter								= 0f;
		hyperFillSprite.fillAmount						= 0f;
	}
	#endregion EVENT HANDLERS
	
	/// <summary>
	/// Turning the pulse on marks the meter filled and plays the tweens and ready sound; turning it
	/// off disables and rewinds both tweens so the next fill starts from their first frame.
	/// </summary>
	private void ToggleHyperPulse(bool state) {
		if (state) {
			_hyperFilled								= true;
				
			ShowPressText(true);
			
			
			
			fillColorTween.Play(true);
			pressAlphaTween.Play(true);
				
			if (ArManagerReferences.soundManager != null) {
				ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.playerClips.hyperReady);
			}
		} else {
			_hyperFilled								= false;
				
			ShowPressText(false);
			
			
			fillColorTween.enabled						= false;
			pressAlphaTween.enabled						= false;
			
			fillColorTween.Reset();
			pressAlphaTween.Reset();
			
		}		

	}
	
	
	private void ShowPressText(bool show) {
		if (hyperTextObject != null && pressTextObject != null) {
			// Exactly one of the two text objects stays active: the press prompt when show is
			// true, the hyper label otherwise. Each SetActive only runs when the state would
			// change.
			if (hyperTextObject.activeSelf == show) {
				hyperTextObject.SetActive(!show);
			}
			
			if (pressTextObject.activeSelf != show) {
				pressTextObject.SetActive(show);
			}
		}
	}
		

	// Lerps fill meter for no ticking UI element
	private IEnumerator LerpHyperMeter(float amount, float time) {
		float t												= 0f;
		float startAmount									= hyperFillSprite.fillAmount;
		
		// Advances by ArTimeManager.deltaRealTime and freezes while Time.timeScale is 0, so a
		// paused game holds the fill where it is.
		while (t <= time) {
			if (Time.timeScale > 0f) {
				hyperFillSprite.fillAmount 					= Mathf.Lerp(startAmount, amount, (t/time));
				t += ArTimeManager.deltaRealTime;
			}
			
			
			yield return new WaitForEndOfFrame();
		}
		
		hyperFillSprite.fillAmount 							= amount;
		
		// The !_hyperFilled check keeps later combo changes on a full meter from firing
		// OnHyperFilled, the sound and the side swipe again.
		if (amount >= 1f && !_hyperFilled) {								// if the meter is full : pulse! PRESS ME
			
			if (ArEventManager.Combat.OnHyperFilled != null) {
				ArEventManager.Combat.OnHyperFilled();
			}
			
			ToggleHyperPulse(true);
			
			if (ArManagerReferences.alertManager != null) {
				ArManagerReferences.alertManager.ToggleSideSwipe("hyper", "ready");
			}
		}
	}
}
