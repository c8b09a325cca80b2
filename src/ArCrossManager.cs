/*
 * Spawns pooled error-cross and error-clock sprites at a world position, fades each one out over
 * one second of real time, then returns it to the pool. A lazily created singleton object runs the
 * fade coroutines. Awake copies both prefabs from the shared references, so it must run before
 * either Create method is called.
 */
using UnityEngine;
using System.Collections;

public class ArCrossManager : MonoBehaviour {
	private static ArCrossManager instance;
	
	private GameObject _errorCrossPrefab;
	private GameObject _errorClockPrefab;
	/// <summary>
	/// Each spawned sprite is shifted 1 unit along negative z from the position it was given.
	/// </summary>
	private static readonly Vector3 DEPTH_OFFSET = new Vector3(0, 0, -1);
	
	//Singleton object
	public static ArCrossManager Instance {
		get {
			if (instance == null) {
				// AddComponent runs Awake on the new component at once, so both prefab fields are
				// filled before the first Create call returns.
				instance = new GameObject("ArCrossManager").AddComponent<ArCrossManager>();
			}
			return instance;
		}
	}
	
	public void OnApplicationQuit() {
		// Clearing the static reference on quit means a later access to Instance builds a new
		// object instead of returning the old component.
		instance = null;
	}
	
	public void Awake() {
		_errorCrossPrefab = ArManagerReferences.miscPrefabs.errorCrossPrefab;
		_errorClockPrefab = ArManagerReferences.miscPrefabs.errorClockPrefab;
	}
	
	public void CreateCross(Vector3 position) {
		tk2dSprite errorCross = ArPoolManager.instance.Activate(_errorCrossPrefab).GetComponent<tk2dSprite>();
		
		errorCross.transform.position = position + DEPTH_OFFSET;
		StartCoroutine(FadeOut(errorCross, 1));
	}
	
	public void CreateClock(Vector3 position) {
		tk2dSprite errorClock = ArPoolManager.instance.Activate(_errorClockPrefab).GetComponent<tk2dSprite>();
		
		errorClock.transform.position = position + DEPTH_OFFSET;
		StartCoroutine(FadeOut(errorClock, 1));
	}
	
	private IEnumerator FadeOut(tk2dSprite sprite, float duration) {
		Color startColor = sprite.color;
		Color color = startColor;
		float time = 0;
		
		while (time < duration) {
			// Alpha falls in a straight line with elapsed real time. With duration 1, after 0.25 s
			// the alpha is 0.75.
			color.a = 1 - time / duration;
			sprite.color = color;
			
			time += ArTimeManager.deltaRealTime;
			yield return new WaitForEndOfFrame();
		}
		// The starting color is restored before the sprite goes back to the pool, so the next
		// Activate of this prefab begins unfaded.
		sprite.color = startColor;
		ArPoolManager.instance.Deactivate(sprite.gameObject, true);
	}
}
