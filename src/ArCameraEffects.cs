/*
 * Drives a short zoom-and-blur transition of the camera into and out of a hyper mode. StartHyper
 * and EndHyper flip the shared _hyperRunning flag and start a coroutine that interpolates over
 * 0.23 seconds, then snaps to the end values. When ArOptions.postProcessing is set, the transition
 * drives the MotionBlur and ArHyperModeEffect components; otherwise it fades the alpha of the
 * low-quality mesh's _TintColor. Both paths shrink the orthographic size relative to the base size
 * captured in Awake.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(MotionBlur))]
[RequireComponent(typeof(ArHyperModeEffect))]
public class ArCameraEffects : MonoBehaviour
{
	/// <summary>
	/// Values reached at full hyper: the orthographic size shrinks by 0.5, and the vignette
	/// intensity falls from 3000 to 5; the ending transition runs them in reverse.
	/// </summary>
	const float HYPER_BLUR_AMOUNT = 0.5f;
	const float HYPER_CAMERA_SIZE_DELTA = -0.5f;
	const float HYPER_START_VIGNETTE_INTENSITY = 3000.0f;
	const float HYPER_DURATION_VIGNETTE_INTENSITY = 5.0f;

	private Camera _camera;
	private ArHyperModeEffect _hyperPost;
	private MotionBlur _motionBlur;
	public MeshRenderer lowQualityHyperMesh;

	/// <summary>
	/// Captured once in Awake; the end transition restores exactly this size, overwriting any size
	/// set elsewhere after Awake.
	/// </summary>
	float _cameraBaseSize;
	/// <summary>
	/// StartHyper acts only when this is false and EndHyper only when it is true, so repeated calls
	/// to either are ignored.
	/// </summary>
	bool _hyperRunning;

	const float HYPER_LOW_QUALITY_MAX_ALPHA = 0.5f;

	void Awake( )
	{
		_camera = GetComponent<Camera>( );

		_cameraBaseSize = _camera.orthographicSize;

		_hyperPost = _camera.GetComponent<ArHyperModeEffect>( );
		_motionBlur = _camera.GetComponent<MotionBlur>( );

		_hyperPost.enabled = false;
		_motionBlur.enabled = false;

		_hyperRunning = false;
	}
	
	public void StartHyper( )
	{
		if( !_hyperRunning )
		{
			_hyperRunning = true;
			StartCoroutine( RunHyperStart( ) );
		}
	}

	IEnumerator RunHyperStart( )
	{
		Color lowQualityTint = Color.white;
		bool highQuality = ArOptions.postProcessing;
		if( highQuality )
		{
			_hyperPost.enabled = true;
			_motionBlur.enabled = true;

			_hyperPost.scaleOverallEffect = 1.0f;
		}
		else
		{
			lowQualityHyperMesh.gameObject.SetActive( true );
			// Only the alpha of this tint is changed below, so the material's existing colour is
			// kept.
			lowQualityTint = lowQualityHyperMesh.material.GetVector( "_TintColor" );
		}

		float stopTime = 0.23f;

		float time = 0f;
		while(time < stopTime)
		{
			// At time 0.115 the ratio is 0.5, which gives a size of base minus 0.25, a blur of
			// 0.25 and a vignette intensity of 2502.5.
			var timeRatio = time / stopTime;

			// Do HYPER
			_camera.orthographicSize = Mathf.Lerp( _cameraBaseSize, _cameraBaseSize + HYPER_CAMERA_SIZE_DELTA, timeRatio );
			if( highQuality )
			{
				_motionBlur.blurAmount = Mathf.Lerp( 0f, HYPER_BLUR_AMOUNT, timeRatio );
				_hyperPost.vignetteIntensity = Mathf.Lerp( HYPER_START_VIGNETTE_INTENSITY, HYPER_DURATION_VIGNETTE_INTENSITY, timeRatio );
				_hyperPost.vignetteInvertAmount = Mathf.Lerp( 1f, 0f, timeRatio );
			} else
			{
				lowQualityTint.a = Mathf.Lerp( 0.0f, HYPER_LOW_QUALITY_MAX_ALPHA, timeRatio );
				lowQualityHyperMesh.material.SetVector( "_TintColor", lowQualityTint );
			}

			yield return null;
			time += ArTimeManager.deltaRealTime;
		}

		// The loop exits before the ratio reaches 1, so the final values are set explicitly here.
		_camera.orthographicSize = _cameraBaseSize + HYPER_CAMERA_SIZE_DELTA;
		if( highQuality )
		{
			_motionBlur.blurAmount = HYPER_BLUR_AMOUNT;
			_hyperPost.vignetteIntensity = HYPER_DURATION_VIGNETTE_INTENSITY;
			_hyperPost.vignetteInvertAmount = 0f;
		} else
		{
			lowQualityTint.a = HYPER_LOW_QUALITY_MAX_ALPHA;
			lowQualityHyperMesh.material.SetVector( "_TintColor", lowQualityTint );
		}
	}

	public void EndHyper( )
	{
		if( _hyperRunning )
		{
			_hyperRunning = false;
			StartCoroutine( RunHyperEnd( ) );
		}
	}

	IEnumerator RunHyperEnd( )
	{
		bool highQuality = ArOptions.postProcessing;
		Color lowQualityTint = Color.white;
		if( !highQuality )
		{
			lowQualityTint = lowQualityHyperMesh.material.GetVector( "_TintColor" );
		}

		float stopTime = 0.23f;

		float time = 0f;
		while(time < stopTime)
		{
			var timeRatio = time / stopTime;

			// Do HYPER
			_camera.orthographicSize = Mathf.Lerp( _cameraBaseSize + HYPER_CAMERA_SIZE_DELTA, _cameraBaseSize, timeRatio );
			if( highQuality )
			{
				_motionBlur.blurAmount = Mathf.Lerp( HYPER_BLUR_AMOUNT, 0f, timeRatio );
				_hyperPost.vignetteIntensity = Mathf.Lerp( HYPER_DURATION_VIGNETTE_INTENSITY, HYPER_START_VIGNETTE_INTENSITY, timeRatio );
				_hyperPost.vignetteInvertAmount = Mathf.Lerp( 0f, 1f, timeRatio );
			}
			else
			{
				lowQualityTint.a = Mathf.Lerp( HYPER_LOW_QUALITY_MAX_ALPHA, 0.0f, timeRatio );
				lowQualityHyperMesh.material.SetVector( "_TintColor", lowQualityTint );
			}
				
			yield return null;
			time += ArTimeManager.deltaRealTime;
		}

		_camera.orthographicSize = _cameraBaseSize;
		if( highQuality )
		{
			_motionBlur.blurAmount = 0f;
			_hyperPost.vignetteIntensity = HYPER_START_VIGNETTE_INTENSITY;
			_hyperPost.vignetteInvertAmount = 1f;
		} else
		{
			lowQualityTint.a = 0.0f;
			lowQualityHyperMesh.material.SetVector( "_TintColor", lowQualityTint );
		}

		// Waits until the end of the frame, so the reset values are in place for it before the
		// effects are switched off.
		yield return new WaitForEndOfFrame( );

		if( highQuality )
		{
			_hyperPost.enabled = false;
			_motionBlur.enabled = false;
		} else
		{
			lowQualityHyperMesh.gameObject.SetActive( false );
		}
	}
}
