/*
 * Shows the current boss's health as a slider that eases toward each new value and briefly
 * brightens on every hit. OnBossSpawned supplies the boss; a miniboss bar slides in at once, while
 * a Wreckursion bar waits for TriggerWreckursionHPBar, raised when the alert manager's boss name
 * card ends. Damage to the Wreckursion body or either fist restarts the easing, always reading the
 * body's health. On the boss's death its handlers are removed and the bar slides out.
 */
using UnityEngine;
using System.Collections;



public class ArBossHPIndicator : MonoBehaviour {

	private const string			FIND_BOSS_HP_BAR		= "BOSS HPBAR/Boss HP Bar";
	private const string 			FIND_BOSS_HP_ICON		= "BOSS HPBAR/BossMiniIcon";
	private const string			FIND_BOSS_TWEEN			= "BOSS HPBAR";
	private const string			MINIBOSS_SPRITE			= "miniboss-icon";
	private const string			WRECKURSION_SPRITE		= "wreckursion-icon";
	
	private static readonly Color 	MINIBOSS_COLOR			= new Color(0.7f, 0f, 0f);
	private static readonly Color	WRECKURSION_COLOR		= new Color(0f, 0.5f, 1f);
	
	
	private UISlider 				_bossHPBar;
	private UISlicedSprite			_bossHPBarFG;
	private UISprite				_bossHPIcon;
	private TweenPosition			_bossHPTween;
	private ArCharacter 			_theBoss;
	private float					_oldHealth;
	private Color					_startColor;
	private bool					_isWreckursion;
	private ArCharacter				_lefty;
	private ArCharacter				_righty;
	
	
	public float brightnessScalar 	= 0.1f;
	public float timeToLerp		  	= 0.25f;
	
	
	//#### SETUP FUNCTIONS ####//
	
	private void Awake () {
		Transform thisTransform		= transform;
		
		_bossHPBar 					= thisTransform.Find(FIND_BOSS_HP_BAR).GetComponent<UISlider>();
		_bossHPBarFG				= _bossHPBar.foreground.GetComponent<UISlicedSprite>();
		_bossHPIcon					= thisTransform.Find(FIND_BOSS_HP_ICON).GetComponent<UISprite>();
		_bossHPTween				= thisTransform.Find(FIND_BOSS_TWEEN).GetComponent<TweenPosition>();
	}
	
	private void OnEnable () {
		ArEventManager.Population.OnBossSpawned 		+= SetUpBossHPBar;
		ArEventManager.HUD.TriggerWreckursionHPBar 		+= ShowWreckursionHPBar;
	}
	
	private void OnDisable () {
		ArEventManager.Population.OnBossSpawned 		-= SetUpBossHPBar;
		ArEventManager.HUD.TriggerWreckursionHPBar 	  	-= ShowWreckursionHPBar;
	}
	
	private void SetUpBossHPBar (ArCharacter boss) {
		_theBoss 						= boss;
		_theBoss.OnTakeDamage 			+= OnTakeDamage;
		_theBoss.OnDeath				+= OnDeath;
		
		// The slider runs 0 to 1, so a boss at 150 of 200 health starts at 0.75.
		_bossHPBar.sliderValue 			= _theBoss.health / _theBoss.maxHealth;
		_oldHealth						= _theBoss.health;
		_isWreckursion					= _theBoss.GetComponent<ArWreckursionBody>() != null;
		
		
		if (_isWreckursion) {
			// The fists are reached through the AI object found by its instantiated name, so that
			// object must exist when the body spawns.
			GameObject wreckursionAIObject 	= GameObject.Find("Wreckursion(Clone)");
			ArWreckursionAI ai 				= wreckursionAIObject.GetComponent<ArWreckursionAI>();
			_lefty							= ai.leftFist.GetComponent<ArCharacter>();
			_righty							= ai.rightFist.GetComponent<ArCharacter>();
			
			_lefty.OnTakeDamage				+= OnTakeDamage;
			_righty.OnTakeDamage			+= OnTakeDamage;
			
			_startColor						= WRECKURSION_COLOR;
			
			_bossHPIcon.spriteName			= WRECKURSION_SPRITE;
			_bossHPBarFG.color				= WRECKURSION_COLOR;
		} else {
			_startColor						= MINIBOSS_COLOR;
			
			_bossHPIcon.spriteName			= MINIBOSS_SPRITE;
			_bossHPBarFG.color				= MINIBOSS_COLOR;
			
			_bossHPTween.method				= UITweener.Method.BounceIn;
			_bossHPTween.duration			= 1f;
			_bossHPTween.Play(true);
		}
	}
	
	private void ShowWreckursionHPBar () {
		_bossHPTween.method				= UITweener.Method.BounceIn;
		_bossHPTween.duration			= 1f;
		_bossHPTween.Play(true);
	}
	
	
	//#### EVENT HANDLERS ####//
	
	private void OnTakeDamage (float damageTaken) {
		// A new hit cancels any easing still running; because _oldHealth was already moved to the
		// last target, the bar restarts from that target rather than from where it was drawn.
		StopAllCoroutines();
		StartCoroutine(TakeDamage());
	}
	
	private IEnumerator TakeDamage () {
		// Health is read after the next fixed update, not at the moment the damage event fires.
		yield return new WaitForFixedUpdate();
		StartCoroutine(LerpBossHPBar(_oldHealth, _theBoss.health, timeToLerp));
		_oldHealth = _theBoss.health;
	}
	
	
	private void OnDeath () {
		_theBoss.OnTakeDamage 			-= OnTakeDamage;
		_theBoss.OnDeath				-= OnDeath;
		
		_bossHPTween.method				= UITweener.Method.Linear;
		_bossHPTween.duration			= 0.7f;
		_bossHPTween.Play(false);
	}
	
	
	private IEnumerator LerpBossHPBar (float startHealth, float endHealth, float totalTime) {
		float 						time 			= 0f;
		float						percent			= 0f;
		float						health			= 0f;
		float 						colorScalar		= 0f;
		
		while(time <= totalTime) {
			// With timeToLerp 0.25 and brightnessScalar 0.1, halfway through the health sits
			// midway between start and end and each colour channel is raised by 0.05 over the
			// start colour.
			percent 		= time / totalTime;
			health 			= Mathf.Lerp(startHealth, endHealth, percent);
			colorScalar 	= Mathf.Lerp(brightnessScalar, 0f, percent);
			
			UpdateBossHPBar(health, colorScalar);
			
			time += Time.deltaTime;
			
			yield return new WaitForEndOfFrame();
		}
		
		// The loop stops once time passes totalTime, usually before percent reaches 1, so this
		// final call snaps to the exact health and the plain start colour.
		UpdateBossHPBar(endHealth);
	}
	
	
	private void UpdateBossHPBar(float health, float colorScalar = 0) {
		_bossHPBar.sliderValue 			= health / _theBoss.maxHealth;
		_bossHPBarFG.color 				= _startColor + new Color(colorScalar, colorScalar, colorScalar);
	}
}
