using UnityEngine;
using System.Collections;

/******************************************************************************
 * OVERVIEW: Manages the tweening and flair of showing the scrap value.
 * 
 * It displays the current amount of scrap gained during gameplay - however,
 * the scrap label will be tinted and tweened in several ways.
 * 
 *  1. POP BURST: When scrap is changed, the icon and the label scale outward
 *  and then scale back to normal. This gives the appearance of a 'pop'.
 *  
 *  2. TINT STYLING: Depending on the current combo tier, the scrap label tint
 *  and icon tint changes.
 *  * Lv.0-9: Tier 0
 *  * Lv.10-29: Tier 1
 *  * Lv.30 and above: Tier 2
 * 
 *  
 *  3. FADE TIMING: When scrap changes, the icon and label are shown fully
 *  for a short cooldown, then fade out again.
 *  
 *  Outside of gameplay, the label shows the global scrap and counts up or
 *  down when the store changes it.
 */
	

public class ArScrapIndicator : MonoBehaviour {

	/* CONSTANTS */
	const float COOLDOWN_TIME = 2f;
	/// <summary>
	/// The burst starts at 1.2 times the resting scale and tweens back, so a resting scale of (40,
	/// 40, 1) bursts from (48, 48, 1).
	/// </summary>
	const float SCALE_MULTIPLIER = 1.2f;
	const float TIME_TO_LERP = 1f;
	
	/* INSPECTOR FIELDS */
	public TweenAlpha iconAlphaTween;
	public TweenAlpha valueAlphaTween;
	public TweenScale iconScaleTween;
	public TweenScale valueScaleTween;
	public bool gameplay = true;

	/* PRIVATE FIELDS */
	UISlicedSprite _iconSprite;
	UILabel _valueSprite;
	
	Vector3 _iconScale;
	Vector3 _valueScale;
	int _currentComboTier;


	/// <summary>
	/// Outside gameplay the label is this object's own UILabel. In gameplay it is replaced by the
	/// label on valueAlphaTween, and the icon comes from iconAlphaTween.
	/// </summary>
	void Awake(){
		_valueSprite = GetComponent<UILabel>();

		if (gameplay){
			_iconSprite = iconAlphaTween.GetComponent<UISlicedSprite>();
			_valueSprite = valueAlphaTween.GetComponent<UILabel>();
		}
		
	}	// End Awake


	/// <summary>
	/// This runs after Awake has resolved the sprites. Z is forced to 1 so the burst only stretches
	/// x and y.
	/// </summary>
	void Start(){
		if (gameplay){
			_iconScale = _iconSprite.transform.localScale;
			_valueScale = _valueSprite.transform.localScale;
			_iconScale = new Vector3(_iconScale.x * SCALE_MULTIPLIER,
			                         _iconScale.y * SCALE_MULTIPLIER, 1f);
			_valueScale = new Vector3(_valueScale.x * SCALE_MULTIPLIER,
			                          _valueScale.y * SCALE_MULTIPLIER, 1f);
			
			iconScaleTween.from = _iconScale;
			valueScaleTween.from = _valueScale;
		
			_valueSprite.text = ArWhiteBoard.session.currentScrap.ToString();
		}else{
			// "{0:#,###0}" always prints at least one digit and groups thousands with the current
			// culture's separator, so 1234567 becomes "1,234,567" and 0 becomes "0".
			_valueSprite.text = string.Format("{0:#,###0}", ArProgress.globalScrap);
		}
	}	// End Start
	
	
	void OnEnable(){
		ArEventManager.HUD.UpdateScrapHUD += UpdateScrap;
		ArEventManager.Store.StoreUpdateScrap += UpdateStoreScrap;
		ArEventManager.Combat.OnComboChanged += UpdateScrapColor;
	}	// End OnEnable

	
	void OnDisable(){
		ArEventManager.HUD.UpdateScrapHUD -= UpdateScrap;
		ArEventManager.Store.StoreUpdateScrap -= UpdateStoreScrap;
		ArEventManager.Combat.OnComboChanged -= UpdateScrapColor;
	}	// End OnDisable
	
	
	void UpdateScrap(){
		_valueSprite.text = ArWhiteBoard.session.currentScrap.ToString();
		FadeOut();
		ScrapBurstEffect();
	}	// End UpdateScrap


	void UpdateStoreScrap(int before, int after){
		StartCoroutine(LerpScrapValue(before, after, TIME_TO_LERP, _valueSprite));

	}	// End UpdateStoreScrap

	
	/// <summary>
	/// The tier comes from the static ArComboTracker.comboLevel (0 to 9, 10 to 29, 30 and up).
	/// Colours are rewritten only when the tier changes, and the tier indexes SCRAP_TINT_COLORS, so
	/// that array needs at least three entries.
	/// </summary>
	void UpdateScrapColor(ArComboTracker combo){
		bool changed = false;

		if (ArComboTracker.comboLevel >= 30){
			if (_currentComboTier != 2){
				changed = true;
				_currentComboTier = 2;
			}
		}else if (ArComboTracker.comboLevel >= 10){
			if (_currentComboTier != 1){
				changed = true;
				_currentComboTier = 1;
			}
		}else{
			if (_currentComboTier != 0){
				changed = true;
				_currentComboTier = 0;
			}
		}

		if (changed){
			_valueSprite.color = ArTypes.Colors.SCRAP_TINT_COLORS[_currentComboTier];
			_iconSprite.color = ArTypes.Colors.SCRAP_TINT_COLORS[_currentComboTier];
	
		}
	}	// End UpdateScrapColor



	/// <summary>
	/// Resetting before Play restarts the burst from the enlarged scale even when an earlier burst
	/// is still running.
	/// </summary>
	void ScrapBurstEffect(){
		iconScaleTween.    Reset();
		valueScaleTween.   Reset();
		
		iconScaleTween.    Play(true);
		valueScaleTween.   Play(true);
	}	// End ScrapBurstEffect


	void FadeOut(){
		// This cancels a pending cooldown so the fade timer restarts on every change. It also
		// stops any LerpScrapValue count running on this component.
		StopAllCoroutines();
		// Czyszczenie i normalizowanie 
		iconAlphaTween.    Reset();
		valueAlphaTween.   Reset();
		_iconSprite.       alpha = 1f;
		_valueSprite.      alpha = 1f;
		StartCoroutine(PreFadeCooldown(COOLDOWN_TIME));
	}	// End FadeOut



	/// <summary>
	/// The fade begins only after COOLDOWN_TIME seconds with no further change. The parameter
	/// shadows the constant of the same name.
	/// </summary>
	IEnumerator PreFadeCooldown(float COOLDOWN_TIME){
		// Czekamy 
		yield return new WaitForSeconds(COOLDOWN_TIME);
		iconAlphaTween.    Play(true);
		valueAlphaTween.   Play(true);
	}	// End PreFadeCooldown
	
	
	IEnumerator LerpScrapValue(int startScrap, int endScrap,
	                           float totalTime, UILabel scrapText){
		
		// An unchanged value needs no count.
		if (startScrap == endScrap){
			yield break;
		}
		
		float time = 0f;
	
		// For a count from 1000 to 2000 over 1 s, the label shows 1250 at 0.25 s. The int cast
		// truncates the value.
		while (time <= totalTime){
			float percent = (float) time / totalTime;
			int scrap = (int) Mathf.Lerp(startScrap, endScrap, percent);

			scrapText.text = string.Format("{0:#,###0}", scrap);

			// Time.deltaTime is scaled, so the count stalls while timeScale is 0.
			yield return new WaitForEndOfFrame();
			time += Time.deltaTime;
		}
		
		// The loop exits once time passes totalTime, which may be before percent reaches 1. This
		// line makes the label always end on endScrap.
		scrapText.text = string.Format("{0:#,###0}", endScrap);

		
	}	// End LerpScrapValue

	
		

}	// End class
