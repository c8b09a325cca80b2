/*
 * Shows the progress of an asynchronous scene load on a slider. In tap-to-continue mode it holds
 * scene activation, fades out the bar once loading reaches its ceiling and then waits for a tap
 * before activating the scene. The level name comes from ArWhiteBoard.levelToLoad.
 */
using UnityEngine;
using System;

public class ArLoadingBar : MonoBehaviour 
{
	private const float MAX_PERCENT = 0.9f;
	
	public TweenAlpha[] progressBarTween;
	public TweenAlpha tapContinueTween;
	public bool tapToContinue;
	
	private UISlider _loadingSlider;
	private AsyncOperation _loadingAsync;
	
	private float _progress;
	
	private bool _isDone;
	
	void Awake()
	{
		_loadingSlider = GetComponent<UISlider>();
		
		// Tap mode loads at low background priority and quick mode at high priority.
		if (tapToContinue)
			Application.backgroundLoadingPriority = ThreadPriority.Low;
		
		else
			Application.backgroundLoadingPriority = ThreadPriority.High;
		
		
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	
	void OnEnable()
	{
		// OnTap is subscribed only in tap mode, and OnDisable unsubscribes under the same check so
		// the two stay paired.
		if (tapToContinue)
			ArTouchInput.OnTap += OnTap;
	}
	
	void OnDisable()
	{
		if (tapToContinue)
			ArTouchInput.OnTap -= OnTap;
	}
	
	void Start () 
	{
		// With an empty level name no load starts, and Update leaves the slider untouched.
		if (ArWhiteBoard.levelToLoad != string.Empty)
		{
			_loadingAsync = Application.LoadLevelAsync(ArWhiteBoard.levelToLoad);
			
			if (tapToContinue)
				_loadingAsync.allowSceneActivation = false;
		}
	}
	
	void Update () 
	{
		if (tapToContinue)
			ArTouchInput.GetInstance().Update();
		
		if (_loadingAsync != null)
		{
			// Dividing by 0.9 rescales the held maximum to a full bar; for example, a progress of
			// 0.45 gives 0.5.
			_progress = _loadingAsync.progress / MAX_PERCENT;
			_loadingSlider.sliderValue = _progress;
			
			if (!_isDone && _progress >= 1)
			{
				if (tapToContinue)
				{
					progressBarTween[0].Play(true);
					progressBarTween[1].Play(true);
					
					progressBarTween[2].Play(true);
					
					// _isDone is set and the continue prompt shown only after the third fade ends,
					// so taps during the fade are ignored.
					progressBarTween[2].onFinished += delegate(UITweener tween)
					{
						tween.onFinished = null;
						
						_isDone = true;
						tapContinueTween.Play(true);
					};
				}
				
				else
					_isDone = true;
			}
		}
	}
	
	private void OnTap(ref ArTouch touch)
	{
		if (tapToContinue && _loadingAsync != null && _isDone)
		{
			_loadingAsync.allowSceneActivation = true;
		}
	}
}
