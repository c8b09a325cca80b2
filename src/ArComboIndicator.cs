/*
 * Displays the combo count from ArComboTracker, tinting it by tier and pulsing it when it rises.
 * Each OnComboChanged updates the number, recolours the label, multiplier mark and light when the
 * tier changes, then either schedules a fade-out when the combo drops to zero or restores full
 * opacity and plays a scale burst.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class ArComboIndicator : MonoBehaviour {

	private const float				COOLDOWN_TIME				= 1f;
	private const float				SCALE_MULTIPLIER			= 1.2f;
	private const float				LIGHTSPRITE_DEFAULT_ALPHA	= 0.5f;

	public 	TweenAlpha				valueAlphaTween;
	public	TweenAlpha				xAlphaTween;
	public 	TweenAlpha				lightAlphaTween;
	public 	TweenScale				valueScaleTween;
	public 	TweenScale				xScaleTween;
	public 	TweenScale				lightScaleTween;
	
	private UILabel					_valueSprite;
	private UILabel					_xSprite;
	private UISlicedSprite			_lightSprite;
	
	private Vector3					_valueScale;
	private Vector3					_xScale;
	private Vector3					_lightScale;
	
	private int						_currentComboTier		= 0;
	private int						_lastComboLevel			= 0;
	
	
	
	private void Start () {
		_valueSprite				= GetComponent<UILabel>();
		_xSprite					= xAlphaTween.GetComponent<UILabel>();
		_lightSprite				= lightAlphaTween.GetComponent<UISlicedSprite>();
		_valueScale					= _valueSprite.transform.localScale; 
		_xScale						= _xSprite.transform.localScale;
		_lightScale					= _lightSprite.transform.localScale;
		
		// The burst tweens start from 1.2 times each element's scale and play toward the tweens'
		// own target; z is kept at 1.
		_valueScale					= new Vector3(_valueScale.x * SCALE_MULTIPLIER, _valueScale.y * SCALE_MULTIPLIER, 1f);
		_xScale						= new Vector3(_xScale.x * SCALE_MULTIPLIER, _xScale.y * SCALE_MULTIPLIER, 1f);
		_lightScale					= new Vector3(_lightScale.x * SCALE_MULTIPLIER, _lightScale.y * SCALE_MULTIPLIER, 1f);
		
		
		valueScaleTween.from		= _valueScale;
		xScaleTween.from			= _xScale;
		lightScaleTween.from		= _lightScale;
	}
	
	
	#region EVENT HANDLERS
	private void OnEnable () {
		ArEventManager.Combat.OnComboChanged += UpdateCombo;
	}
	
	private void OnDisable () {
		ArEventManager.Combat.OnComboChanged -= UpdateCombo;
	}
	
	private void UpdateCombo (ArComboTracker combo) {
		bool 						boostCombo						= false;
		
		_valueSprite.text 											= ArComboTracker.comboLevel.ToString();
		
		// Tiers: 0 to 9 is tier 0, 10 to 29 tier 1, 30 and up tier 2; recolouring only happens on
		// a tier change, for example going from 9 to 10.
		if (ArComboTracker.comboLevel >= 30) {
			if (_currentComboTier != 2) {
				boostCombo											= true;
				_currentComboTier 									= 2;
			}
		} else if (ArComboTracker.comboLevel >= 10) {
			if (_currentComboTier != 1) {
				boostCombo											= true;
				_currentComboTier 									= 1;
			}
		} else {
			if (_currentComboTier != 0) {
				boostCombo											= true;
				_currentComboTier 									= 0;
			}
		}
		
		if (boostCombo) {
			_valueSprite.color										= ArTypes.Colors.SCRAP_TINT_COLORS[_currentComboTier];
			_lightSprite.color 										= ArTypes.Colors.SCRAP_TINT_COLORS[_currentComboTier];
			_xSprite.color											= ArTypes.Colors.SCRAP_TINT_COLORS[_currentComboTier];
		}
		
		// Stopping coroutines here cancels a pending fade, so a combo that restarts within the
		// one-second cooldown stays visible.
		StopAllCoroutines();
		
		if (ArComboTracker.comboLevel == 0) {
			StartCoroutine(PreFadeCooldown(COOLDOWN_TIME));
		} else {
			// Only an increase gets the burst: decrements and repeats of the last level leave
			// opacity and scale alone.
			if (!combo.decrementCombo && ArComboTracker.comboLevel != _lastComboLevel) {
				valueAlphaTween.Reset();
				xAlphaTween.Reset();
				lightAlphaTween.Reset();
				_valueSprite.alpha									= 1f;
				_xSprite.alpha 										= 1f;
				_lightSprite.alpha									= LIGHTSPRITE_DEFAULT_ALPHA;
				ComboBurstEffect();
			}
		}
		_lastComboLevel												= ArComboTracker.comboLevel;
	}
	#endregion EVENT HANDLERS
	
	
	private void ComboBurstEffect () {
		valueScaleTween.Reset();
		xScaleTween.Reset();
		lightScaleTween.Reset();
		
		valueScaleTween.Play(true);
		xScaleTween.Play(true);
		lightScaleTween.Play(true);
	}
	
	
	/// <summary>
	/// Waits out the cooldown before fading all three elements, so the zero stays readable briefly.
	/// </summary>
	private System.Collections.IEnumerator PreFadeCooldown (float COOLDOWN_TIME) {
		yield return new WaitForSeconds(COOLDOWN_TIME);
		valueAlphaTween.Play(true);
		xAlphaTween.Play(true);
		lightAlphaTween.Play(true);
	}
}
