/*
 * Cycles a screen sprite at random: every ten seconds it plays a scale tween forward, swaps to one
 * of three sprite names when that tween finishes, plays the tween back and starts the wait again.
 * The coroutine restarts itself from the tween's finish handler, so the cycle runs as long as the
 * object stays active.
 */
using UnityEngine;
using System.Collections;

public class ArComputerScreen : MonoBehaviour
{
	private const string SPRITE_1 = "screenCenter_1";
	private const string SPRITE_2 = "screenCenter_2";
	private const string SPRITE_3 = "screenCenter_3";
	
	private TweenScale _tweenScale;
	private UISprite _sprite;
	
	void Awake()
	{
		_tweenScale = GetComponent<TweenScale>();
		_sprite = GetComponent<UISprite>();
	}
	
	void Start () 
	{
		StartCoroutine(Waiter());
	}

	IEnumerator Waiter()
	{
		yield return new WaitForSeconds(10f);

		_tweenScale.Play(true);
		
		// The handler first clears every finish listener so that the reverse play started below
		// does not swap the sprite again when it finishes.
		_tweenScale.onFinished += delegate(UITweener tween)
		{
			tween.onFinished = null;
			
			_sprite.spriteName = RerollSprite();
			
			_tweenScale.Play(false);
			// A new coroutine is started for each cycle rather than looping, so exactly one wait
			// is pending after each finish.
			StartCoroutine(Waiter());
		};
	}

	string RerollSprite()
	{
		// Rounding maps 1 up to 1.5 to 1, 1.5 up to 2.5 to 2 and 2.5 up to 3 to 3; for example,
		// 2.7 rounds to 3.
		float val = Random.Range(1f, 3f);
		val = Mathf.Round(val);
		
		if (val == 1)
			return SPRITE_1;
		
		if (val == 2)
			return SPRITE_2;
		
		if (val == 3)
			return SPRITE_3;
		
		return SPRITE_1;
	}
}
