using UnityEngine;

// when the player taps, a tap cursor is activated using a pool (ideally) 
// and animates itself until there are no more frames.
[RequireComponent(typeof(tk2dAnimatedSprite))]
public class TapCursor : MonoBehaviour {
	private tk2dAnimatedSprite _spriteAnim;
	
	private void Awake() {
		_spriteAnim = GetComponent<tk2dAnimatedSprite>();
		// Set once in Awake, which runs before OnEnable, so the callback is in place before the
		// first Play.
		_spriteAnim.animationCompleteDelegate = deleteOnAnimationEnd;
	}
	
	private void OnEnable() {
		// Runs on every reactivation from the pool, so each reuse replays the animation from the
		// start.
		_spriteAnim.Play();
	}
	
	private void deleteOnAnimationEnd(tk2dAnimatedSprite sprite, int clipId) {
		// Hands the object back to the pool instead of destroying it, so it can be reused.
		ArPoolManager.instance.Deactivate(gameObject);
	}
}
