using System.Collections;
using UnityEngine;

/// <summary>
/// Tints the bar by health band from barColors, hides missing health with the mask's x scale, and
/// pulses an overlay at low health.
/// </summary>
public class ArHPBar : MonoBehaviour {
	private const string TINT_VECTOR = "_TintColor";
	
	public Color[] barColors;
	public float timeToLerp = 0.25f;
	public float blinkIntensity = 0.63f;
	public float blinkPeriod = 1f;
	public float healthWarningThreshold = 0.1f;
	public float brightnessScalar = 0.1f;
	
	private ArCharacter _playerRef;
	private float _playerHPMax;
	private float _prevHealth;
	
	private float _colorStep;
	
	private Material _frontBarMaterial;
	private Transform _mask;

	private Material _blinkMaterial;

	private void Awake() {
		// barColors must not be empty. With 4 colours the step is 0.25, one band per quarter of
		// max health.
		_colorStep = 1.0f / barColors.Length;
	}
	
	private void OnEnable() {
		ArEventManager.Player.OnHit += OnChangeHealth;
		ArEventManager.Player.OnHeal += OnChangeHealth;
		ArEventManager.Popup.PopupOpened += PopupOpened;
		ArEventManager.Popup.PopupClosed += PopupClosed;
	}
	
	private void OnDisable() {
		ArEventManager.Player.OnHit -= OnChangeHealth;
		ArEventManager.Player.OnHeal -= OnChangeHealth;
		ArEventManager.Popup.PopupOpened -= PopupOpened;
		ArEventManager.Popup.PopupClosed -= PopupClosed;
	}
	
	private void Start () {
		// Needs an object tagged "Player" with an ArCharacter component.
		_playerRef = GameObject.FindGameObjectWithTag("Player").GetComponent<ArCharacter>();
		_mask = transform.Find("mask");

		//_playerHPMax is original max health
		_prevHealth = _playerHPMax = _playerRef.maxHealth;
		
		UITexture barTexture = transform.Find("bar").gameObject.GetComponent<UITexture>();
		// Each bar gets its own material copy, so tint changes reach only this bar.
		_frontBarMaterial = new Material(barTexture.material);
		barTexture.material = _frontBarMaterial;
		
		UITexture blinkTexture = transform.Find("blink").gameObject.GetComponent<UITexture>();
		_blinkMaterial = new Material(blinkTexture.material);
		blinkTexture.material = _blinkMaterial;
		
		//Update the health bar immediately, so that it starts off with the proper bar
		UpdateHealthBar(_playerRef.health);
	}

	private void OnChangeHealth(ArCharacter playerObject) {
		OnChangeHealth(playerObject.gameObject);
	}
	
	private void OnChangeHealth(GameObject playerObject) {
		// Stopping coroutines also ends any blink. CheckWarningBlink below starts it again while
		// health is still low.
		StopAllCoroutines();
		Color tint = _blinkMaterial.GetVector(TINT_VECTOR);
		tint.a = 0f;
		_blinkMaterial.SetVector(TINT_VECTOR, tint);
		StartCoroutine(LerpHealthBar(_prevHealth, _playerRef.health, timeToLerp));
				
		// Set to the target right away, so the next hit lerps from the new value rather than the
		// mid-animation one.
		_prevHealth = _playerRef.health;

		CheckWarningBlink();
	}
	
	private void CheckWarningBlink() {
		// For example, max health 200 and threshold 0.1 blink at 20 or below. The max is the value
		// read in Start.
		if (_playerRef.health <= _playerHPMax * healthWarningThreshold) {
			StartCoroutine(WarningBlink(blinkPeriod));
		}
	}
	
	IEnumerator LerpHealthBar(float startHealth, float endHealth, float totalTime) {
		float time = 0;
		// The brightness boost fades from brightnessScalar to 0 over the lerp. The final call
		// snaps the bar to the exact end value.
		while (time <= totalTime) {
			float percent = time / totalTime;
			
			float health = Mathf.Lerp(startHealth, endHealth, percent);
			float colorOffset = Mathf.Lerp(brightnessScalar, 0f, percent);
			UpdateHealthBar(health,colorOffset,1f);
			
			time += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		
		UpdateHealthBar(endHealth);
	}
	
	/// <summary>
	/// Runs until stopped. The overlay alpha rises to half of blinkIntensity over half a period and
	/// falls back; the default 0.63 peaks at 0.315.
	/// </summary>
	IEnumerator WarningBlink(float period) {
		float time = 0f, halfPeriod = period / 2f;
		float intensity = 0f;
		Color tint = _blinkMaterial.GetVector(TINT_VECTOR);
		while (true) {
			while (time <= halfPeriod) {
				intensity = Mathf.Lerp(0f, blinkIntensity, time/halfPeriod);
	            tint.a = 0.5f * intensity;
	            _blinkMaterial.SetVector(TINT_VECTOR, tint);
				
				time += Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}

			tint.a = 0.5f * blinkIntensity;
			_blinkMaterial.SetVector(TINT_VECTOR, tint);
			time = 0f;
			
			while (time <= halfPeriod) {
				intensity = Mathf.Lerp(blinkIntensity, 0f, time/halfPeriod);
	            tint.a = 0.5f * intensity;
	            _blinkMaterial.SetVector(TINT_VECTOR, tint);
				
				time += Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}

			tint.a = 0f;
			_blinkMaterial.SetVector(TINT_VECTOR, tint);
			time = 0f;
		}
	}
	
	private void PopupOpened() {
		//Stop the HPBarLerping when a popup opens, so that it doesn't incorrectly lerp
		//based on a previous hp level that is close to the target HP level.
		//Update it so that it reflects accurate Percentages of missing HP.
		StopAllCoroutines();
		// The bar is shown at 30% colour while a popup is open.
		UpdateHealthBar(_playerRef.health,0f,0.3f);
	}
	
	/// <summary>
	/// Gets called when a popup is closed, to force an update on the HP Bar. This resolves
	/// an issue where the HP Bar will update at the same time as the Popup value changes occur.
	/// Instead, it forces it to update once the popup has finished closing, so that it stops
	/// obstructing the value changes of visuals as well as HP changes.
	/// </summary>
	private void PopupClosed() {
		UpdateHealthBar(_playerRef.health);
		CheckWarningBlink();
	}
	
	private void UpdateHealthBar(float health, float colorOffset = 0, float colorScalar = 1f) {
		float percent = health / _playerHPMax;
		
		// For example, with 4 colours and 60% health, ceil(2.4) - 1 gives index 2. At 0 health the
		// index is -1 and the tint is left as it was.
		int colorIndex = (int)Mathf.Ceil(percent / _colorStep) - 1;
		
		if (colorIndex >= 0) {
			float alpha = barColors[colorIndex].a;
			Color newColor = barColors[colorIndex] * colorScalar;
			Color altColor = new Color(newColor.r + colorOffset, newColor.g + colorOffset,
						   newColor.b + colorOffset, alpha);
			_frontBarMaterial.SetVector(TINT_VECTOR, altColor);
		}
		
		Vector3 maskScale = _mask.localScale;
		// For example, at 60% health the mask covers 0.4 of the bar.
		maskScale.x =  1f - percent;
		_mask.localScale = maskScale;
	}
}
