/*
 * Drives the on-screen alert overlays: a two-stage side-swipe banner, a pulsing alarm with its
 * sound, and the boss name and subtitle card. Awake registers the instance in ArManagerReferences
 * so other scripts can reach it, as the hyper meter does for its swipe. Each effect plays a tween,
 * then chains follow-up tweens through onFinished callbacks that clear themselves, and ends by
 * resetting its objects for the next use. The boss card ends by raising the HUD's
 * TriggerWreckursionHPBar event, which slides in the boss health bar.
 */
using UnityEngine;
using System.Collections;


public class ArAlertManager : MonoBehaviour {

	public TweenPosition[] 		sideSwipeLeft;
	public TweenPosition[] 		sideSwipeRight;
	public TweenAlpha 			alert;
	public TweenAlpha 			bossName;
	public TweenAlpha			bossSubtitle;
	
	private UISprite 			sideSwipeLeftText;
	private UISprite 			sideSwipeRightText;
	private UILabel 			bossNameText;
	private UILabel				bossSubtitleText;
	
	
	private void Awake() {
		ArManagerReferences.alertManager = this;
		// Element 0 of each swipe array holds the sprite whose name is swapped; element 1 is the
		// second, exit tween played after it.
		sideSwipeLeftText 		= sideSwipeLeft[0].GetComponent<UISprite>();
		sideSwipeRightText 		= sideSwipeRight[0].GetComponent<UISprite>();
		bossNameText 			= bossName.GetComponent<UILabel>();
		bossSubtitleText		= bossSubtitle.GetComponent<UILabel>();
	}
	
	
	public void ToggleSideSwipe (string leftText, string rightText) {
		sideSwipeLeftText.spriteName = leftText;
		sideSwipeRightText.spriteName = rightText;
		sideSwipeLeftText.MakePixelPerfect();
		sideSwipeRightText.MakePixelPerfect();
		
		
		sideSwipeLeft[0].gameObject.SetActive(true);
		sideSwipeRight[0].gameObject.SetActive(true);
		
		sideSwipeLeft[0].Play(true);
		sideSwipeRight[0].Play(true);
		// Each stage's handler sets onFinished to null first, so it fires once per call and
		// handlers from earlier calls don't pile up. When the exit tween ends, both tweens are
		// rewound and the sprite name goes back to "hyper" (the right side to "ready").
		sideSwipeLeft[0].onFinished += delegate(UITweener tween) {
			tween.onFinished = null;
			sideSwipeLeft[1].Play(true);
			sideSwipeLeft[1].onFinished += delegate(UITweener tween2) {
				tween2.onFinished = null;
				sideSwipeLeft[0].gameObject.SetActive(false);
				sideSwipeLeft[1].Reset();
				sideSwipeLeft[0].Reset();
				sideSwipeLeft[1].enabled = false;
				sideSwipeLeftText.spriteName = "hyper";
			};
		};
		sideSwipeRight[0].onFinished += delegate(UITweener tween) {
			tween.onFinished = null;
			sideSwipeRight[1].Play(true);
			sideSwipeRight[1].onFinished += delegate(UITweener tween2) {
				tween2.onFinished = null;
				sideSwipeRight[0].gameObject.SetActive(false);
				sideSwipeRight[1].Reset();
				sideSwipeRight[0].Reset();
				sideSwipeRight[1].enabled = false;
				sideSwipeRightText.spriteName = "ready";
			};
		};
	}
	
	
	public void AlertBegin(float alertTime) {
		StartCoroutine(AlertTimer(alertTime));
	}
	
	
	private IEnumerator AlertTimer(float alertTime) {
		alert.gameObject.SetActive(true);
		alert.Play(true);
		
		ArManagerReferences.soundManager.PlaySingletonSound(ArManagerReferences.soundManager.bossClips.alarmSound, this);
		
		yield return new WaitForSeconds(alertTime);
		
		ArManagerReferences.soundManager.StopSingletonSound(ArManagerReferences.soundManager.bossClips.alarmSound, this);
		
		alert.enabled = false;
		// Turns the pulsing tween into a single fade: playing 0-to-current-alpha in reverse runs
		// from wherever the pulse stopped down to zero.
		alert.from = 0f;
		alert.to = alert.alpha;
		alert.style = UITweener.Style.Once;
		alert.Play(false);
		alert.onFinished += delegate(UITweener tween) {
			tween.onFinished = null;
			// ResetAlert restores the PingPong 0-to-1 settings this fade overwrote, so the next
			// AlertBegin pulses again.
			ResetAlert();
			AlertFinished(true);
		};
	}
	
	
	public void ResetAlert() {
		alert.gameObject.SetActive(false);
		alert.Reset();
		alert.enabled = false;
		alert.from = 0f;
		alert.to = 1f;
		alert.style = UITweener.Style.PingPong;
	}
	
	
	public bool AlertFinished(bool status) {
		return status;
	}
	
	
	
	public void ToggleBossNames (float nameTime) {
		// Integer division groups floors in fives: depth 1 to 5 picks subtitle 0, depth 6 to 10
		// picks subtitle 1.
		int index = (ArWhiteBoard.session.depth - 1) / 5;
		
		bossNameText.text = "WRECKURSION";
		bossSubtitleText.text = ArTypes.Labels.WRECKURSION_SUBTITLES[index];
		StartCoroutine(NameTimer(nameTime));
	}
	
	
	private IEnumerator NameTimer (float nameTime) {
		bossName.gameObject.SetActive(true);
		bossSubtitle.gameObject.SetActive(true);
		
		ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.bossClips.bossLaugh);
		bossName.Play(true);
		bossSubtitle.Play(true);
		yield return new WaitForSeconds(nameTime);
		bossName.Play(false);
		bossSubtitle.Play(false);
		bossSubtitle.onFinished += delegate(UITweener tween) {
			tween.onFinished = null;
			ResetName();
			BossNameFinished(true);
			
			if (ArEventManager.HUD.TriggerWreckursionHPBar != null) {
				ArEventManager.HUD.TriggerWreckursionHPBar();
			}
		};
	}
	
	
	public void ResetName () {
		bossName.gameObject.SetActive(false);
		bossSubtitle.gameObject.SetActive(false);
		bossNameText.text 		= string.Empty;
		bossSubtitleText.text 	= string.Empty;
	}
	
	
	public bool BossNameFinished(bool status) {
		return status;
	}
	
}
