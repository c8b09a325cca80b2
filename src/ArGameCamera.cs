/*
 * Positions a fixed orthographic game camera with a sheared projection, converts between screen
 * and world points, and plays short screen shakes. Start caches the camera and transform and
 * applies the layout. Update reapplies the layout and raises OnAspectRatioChanged whenever the
 * aspect or orthographic size differs from the last frame. Stagger and screen-shake events,
 * subscribed only while enabled, each start a shake, and _shakingScreen drops new requests while
 * one is running.
 */
using UnityEngine;
using System.Collections;

public class ArGameCamera : MonoBehaviour
{
	private float prevAspectRatio;
	private float prevOrthoSize;

	[HideInInspector]
	public Camera cameraComponent;

	public float screenShakeDuration = 0.1f;
	public float screenShakeDistance = 0.2f;
	public float distance = 50.0f;
	
	private Transform _transform;
	private bool _shakingScreen;

	void OnEnable( )
	{
		ArEventManager.Player.OnStaggerStart += OnPlayerStagger;
		ArEventManager.Combat.OnScreenShake += OnScreenShake;
	}

	void OnDisable( )
	{
		ArEventManager.Player.OnStaggerStart -= OnPlayerStagger;
		ArEventManager.Combat.OnScreenShake -= OnScreenShake;
	}

	public void Start( )
	{
		cameraComponent = GetComponent<Camera>( );
		_transform = GetComponent<Transform>( );

		_shakingScreen = false;

		RefreshSettings( );
	}

	public void Update( )
	{
		// The previous values start at zero, so this also fires on the first Update.
		if( prevAspectRatio != cameraComponent.aspect || prevOrthoSize != cameraComponent.orthographicSize )
		{
			// These values changed.
            if (ArEventManager.Screen.OnAspectRatioChanged != null)
            {
                ArEventManager.Screen.OnAspectRatioChanged();
            }

			RefreshSettings();
		}

		prevAspectRatio = cameraComponent.aspect;
		prevOrthoSize = cameraComponent.orthographicSize;
	}
	
	/// <summary>
	/// Takes a position in screen space and returns a position in world space.
	/// </summary>
	/// <returns>Position in the world</returns>
	/// <param name="screenPos">Position on the screen.</param>
	public Vector3 ScreenPointToWorld( Vector2 screenPos )
	{
		// The Vector2 widens to z = 0, which gives a point on the camera's own plane; that point
		// is then raised along world y by 97.5% of the far clip distance.
		return cameraComponent.ScreenToWorldPoint( screenPos ) + new Vector3( 0.0f, cameraComponent.farClipPlane * 0.975f, 0.0f );
	}

	public Vector3 WorldPointToScreen( Vector3 worldPos )
	{
		return cameraComponent.WorldToScreenPoint( worldPos );
	}

	public Ray ScreenPointToRay( Vector2 screenPos )
	{
		return ( new Ray( ScreenPointToWorld(screenPos), new Vector3( 0f, -1f, 1f ).normalized ) );
	}

	protected void RefreshSettings()
	{
		_transform.position = new Vector3(0.0f, distance, -distance);
		_transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f); 
		
		cameraComponent.ResetProjectionMatrix();
		var mat = cameraComponent.projectionMatrix;
		// Adds view depth into clip-space y. With the zero rotation above, points along world
		// direction (0, -1, 1) share a screen row, which is the direction ScreenPointToRay casts
		// along.
		mat.m12 = -1.0f * mat.m11;
		cameraComponent.projectionMatrix = mat;
	}

	private void OnPlayerStagger( Vector3 velocity )
	{
		// The velocity's x and z become screen-plane x and y; a zero velocity normalizes to zero,
		// so it produces no visible shake.
		var dir = new Vector3( velocity.x, velocity.z, 0f ).normalized;
		StartCoroutine( ScreenShake( dir * screenShakeDistance, screenShakeDuration ) );
	}

	private void OnScreenShake( Vector3 dir )
	{
		StartCoroutine( ScreenShake( dir * screenShakeDistance, screenShakeDuration ) );
	}

	IEnumerator ScreenShake( Vector3 offset, float time )
	{
		if( _shakingScreen )
		{
			yield break;
		}

		_shakingScreen = true;

		float t = 0f;
		float halfTime = time / 2;
		var start = _transform.position;
		var end = _transform.position + offset;

		// With the default 0.1 duration, each half lasts 0.05 seconds, moving out to start +
		// offset and back; the final assignment removes any overshoot.
		while (t <= halfTime)
		{
			_transform.position = Vector3.Lerp( start, end, t / halfTime );
			t += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		t = 0f;
		while (t <= halfTime)
		{
			_transform.position = Vector3.Lerp( end, start, t / halfTime );
			t += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		_transform.position = start;
		_shakingScreen = false;
	}
}
