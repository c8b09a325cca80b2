///
/// @file ArCutsceneManager.cs
/// @brief 
/// Controls navigation through cutscene scenes
///

using System.Collections;
using UnityEngine;
using BelviVex;

/// <summary>
/// Auto-controlled cutscene manager
/// </summary>
public class ArCutsceneManager : MonoBehaviour {
	////////////////////////////////
	////        DATA
	
	public string sceneToLoad; // scene to next after a cutscene finishes
	
	public ArBoneAnimation transitionAnim;
	public ArBoneAnimation[] sceneAnims;
	public TweenAlpha tapToSkipWarning;
	
	private bool _tapToSkipReady;
	private float TAP_TO_SKIP_WARNING_DISPLAY_TIME = 3f;
	/// <summary>
	/// This stays -1 until Start sets it to 0, and NextScene skips deactivation while it is
	/// negative.
	/// </summary>
	private int _currSceneIndex = -1;
	

	////////////////////////////////
	////    LIFECYCLE METHODS

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start () {
		// With no warning label, the first tap skips at once. Otherwise the first tap only shows
		// the warning.
		if(tapToSkipWarning != null) {
			_tapToSkipReady = false;
			tapToSkipWarning.onFinished += OnWarningTweenFinished;
		} else {
			_tapToSkipReady = true;
		}
		if(transitionAnim != null) {
			transitionAnim.RegisterKeyframeTriggerDelegate(TransitionKeyframeTriggerHandler);
		}
		
		// Only the first scene starts active and listened to. Later scenes are activated and
		// hooked up by NextScene.
		if(sceneAnims.Length > 0) {
			for(int i = 0; i < sceneAnims.Length; i++) {
				if(i == 0) {
					sceneAnims[i].gameObject.SetActive(true);
					sceneAnims[i].RegisterKeyframeTriggerDelegate(SceneKeyframeTriggerHandler);
				} else {
					sceneAnims[i].gameObject.SetActive(false);
				}
			}
		}
		
		_currSceneIndex = 0;
	}
	
	/// <summary>
	/// Raises the enable event.
	/// </summary>
	private void OnEnable () {
		// This is paired with the removal in OnDisable so the static OnTap event never calls a
		// disabled manager.
		ArTouchInput.OnTap += OnTap;
	}
	
	/// <summary>
	/// Raises the disable event.
	/// </summary>
	private void OnDisable () {
		ArTouchInput.OnTap -= OnTap;
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	protected virtual void Update () {
		// This manager advances ArTouchInput itself every frame.
		ArTouchInput.GetInstance().Update();
	}
	
	/// <summary>
	/// Triggers the NextScene method in this instance
	/// </summary>
	protected virtual void NextScene () {
		if(_currSceneIndex >= 0) {
			sceneAnims[_currSceneIndex].gameObject.SetActive(false);
		}
		// Moving past the last scene ends the cutscene. A scene gets its trigger handler only when
		// it becomes current.
		_currSceneIndex++;
		if(_currSceneIndex >= sceneAnims.Length) {
			EndCutscene();
		} else {
			sceneAnims[_currSceneIndex].gameObject.SetActive(true);
			sceneAnims[_currSceneIndex].RegisterKeyframeTriggerDelegate(SceneKeyframeTriggerHandler);
			sceneAnims[_currSceneIndex].PlayAnimation(0, false);
		}
	}
	
	/// <summary>
	/// Tells the listener to load the next scene of the loading screen
	/// </summary>
	protected virtual void EndCutscene() {
		// A null or empty sceneToLoad falls back to the main menu.
		if(sceneToLoad != null && sceneToLoad != string.Empty) {
			ArApplication.LoadLevel(sceneToLoad, "LoadingScene");
		} else {
			ArApplication.LoadLevel(ArTypes.Scenes.MAIN_MENU_SCENE, "LoadingScene");
		}
	}
	
	/// <summary>
	/// Triggered when this Cutscene recieves a tap input
	/// </summary>
	/// <param name="touch">Touch.</param>
	protected virtual void OnTap(ref ArTouch touch) {
		// Skipping takes two taps. The first plays the warning in; once it has fully shown, a tap
		// within TAP_TO_SKIP_WARNING_DISPLAY_TIME (3 s) advances. After that the warning fades,
		// and the next tap shows it again.
		if(!_tapToSkipReady && tapToSkipWarning != null) {
			tapToSkipWarning.Play(true);
		} else {
			// This cancels the pending fade so the 3 s window starts over from this tap.
			StopAllCoroutines();
			StartCoroutine(FadeTapToSkipWarning());
			if(transitionAnim != null) {
				PlayTransition();
			} else {
				NextScene();
			}
		}
	}
	
	/// <summary>
	/// Recieved with each keyframe trigger event in the transition animation, use this to cycle scenes
	/// </summary>
	/// <param name="trigger">Trigger.</param>
	protected virtual void TransitionKeyframeTriggerHandler(SmoothMoves.UserTriggerEvent trigger) {
		if(trigger.tag == ArTypes.SmoothMoves.TriggerTags.Transition.ROOM_CHANGE_TAG) {
			NextScene(); // Cycling next cutscene image in scene
		}
	}
	
	/// <summary>
	/// Recieves keyframe trigger events during scene animations
	/// </summary>
	/// <param name="trigger">Trigger.</param>
	protected virtual void SceneKeyframeTriggerHandler(SmoothMoves.UserTriggerEvent trigger) {
		if(trigger.tag == ArTypes.SmoothMoves.TriggerTags.Cutscenes.NEXT_SCENE) {
			PlayTransition();
		}
	}
	
	/// <summary>
	/// Tween onFinished handler delegate for tapToSkipWarning UITweener.
	/// </summary>
	/// <param name="tween">the target tween</param>
	protected virtual void OnWarningTweenFinished(UITweener tween) {
		// onFinished also fires when the fade-out finishes, but only the forward finish arms
		// skipping.
		if(tween.direction == AnimationOrTween.Direction.Forward && !_tapToSkipReady) {
			_tapToSkipReady = true;
			StartCoroutine(FadeTapToSkipWarning());
		}
	}
	
	/// <summary>
	/// Tweens the skip warning label back transparent if available.
	/// </summary>
	protected IEnumerator FadeTapToSkipWarning () {
		// WaitForSeconds counts scaled time, so a changed timeScale stretches or shrinks the 3 s.
		yield return new WaitForSeconds(TAP_TO_SKIP_WARNING_DISPLAY_TIME);
		
		if(_tapToSkipReady && tapToSkipWarning != null) {
			_tapToSkipReady = false;
			tapToSkipWarning.Play(false);
		}
	}
	
	/// <summary>
	/// Plays the cutscene outro animation
	/// </summary>
	protected void PlayTransition() {
		if(transitionAnim != null) {
			// Index 2 is the east entry, clip 5. Its ROOM_CHANGE_TAG keyframe calls NextScene, and
			// each scene's end tag calls back here.
			transitionAnim.PlayAnimation(ArTypes.SmoothMoves.Animations.Transition.DIR_ANIMATIONS[2], false);
		} else {
			NextScene();
		}
	}
}
