///
/// @file ArPlayAnimation.cs
/// @brief 
/// A class that controls the animation of a bone animation prefab such that it requires little set-up for cutscenes
///

using System.Collections;
using UnityEngine;
using BelviVex;

/// <summary>
/// A class that controls the animation of a bone animation prefab such that it requires little set-up for cutscenes.
/// </summary>
[RequireComponent(typeof(ArBoneAnimation))]
public class ArPlayAnimation : MonoBehaviour {
	////////////////////////////////
	////        DATA

	public int[] animations;
	private ArBoneAnimation _animation;
	
	
	////////////////////////////////
	////    LIFECYCLE METHODS

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake () {
		_animation = GetComponent<ArBoneAnimation>();
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start () {
		StartCoroutine(PlayAnimations());
	}
	
	/// <summary>
	/// Plays the animations.
	/// </summary>
	private IEnumerator PlayAnimations () {
		// This waits one frame so the first clip starts after every Start of this frame has run.
		yield return null;
		foreach(int anim in animations) {
			// All clips are requested in the same frame, with nothing awaited between calls.
			_animation.PlayAnimation(anim, false);
		}
	}	
}
