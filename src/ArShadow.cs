/*
 * Keeps a pooled shadow sprite under an ArPosition. On enable it waits a frame and until misc
 * prefabs are available, then takes a shadow from the pool. Each LateUpdate places the shadow at a
 * fixed height under the object, shrinking and fading it as the object rises. Disabling returns it
 * to the pool.
 */
using UnityEngine;
using System.Collections;
[RequireComponent( typeof( ArPosition ) )]

public class ArShadow : MonoBehaviour {
	
	public float yOffset = .5f;
	
	private const float SHADOW_VISIBILITY_FALL_OFF = .01f;
	private const float SHADOW_SIZE_FALL_OFF = .1f;
	
	
	private GameObject _shadowObject;
	private ArPosition _followPosition;
	private Transform _shadowPosition;
	private tk2dSprite _shadowSprite;
	
	
	private float horizontalSize = 2f;
	private float verticalSize = .8f;
	public float shadowScale = 1.0f;
	
	
	private void Awake() {
		//get the respective components on the gameObject this script is attached to.
		_followPosition = GetComponent<ArPosition>();

	}

	private void OnDisable() {
		if(_shadowObject != null){
			ArPoolManager.instance.Deactivate(_shadowObject,true);
		}
	}

	
	private void OnEnable(){
		StartCoroutine(GetShadow());
	}
	
	IEnumerator GetShadow() {
		// Waits at least one frame before asking the pool for a shadow.
		yield return null;
		
		while(ArManagerReferences.miscPrefabs == null)
			yield return new WaitForEndOfFrame();
				
		
		var prefab = ArManagerReferences.miscPrefabs.shadowPrefab;
		
		_shadowObject 	 = ArPoolManager.instance.Activate(prefab, _followPosition.position, prefab.transform.localRotation);
		_shadowPosition  = _shadowObject.GetComponent<Transform>();
		_shadowSprite	 = _shadowObject.GetComponent<tk2dSprite>();
	}

	private void LateUpdate() {
		// Stays null until GetShadow finishes, so nothing is drawn before then.
		if(_shadowPosition != null) {

			Vector3 shadowPos = _followPosition.position;
			// Pins the shadow to yOffset no matter how high the object is.
			shadowPos.y = yOffset;
			shadowPos.z += SHADOW_VISIBILITY_FALL_OFF;
			
			_shadowPosition.position = shadowPos ;
			// Height 0 gives full size, height 5 gives half, and height 10 or more gives 0 after
			// clamping.
			float shadowScalar = 1- _followPosition.position.y * SHADOW_SIZE_FALL_OFF;
			if(shadowScalar < 0) shadowScalar = 0;
			else if(shadowScalar > 1) shadowScalar = 1;
			
			Vector3 newScale = new Vector3(horizontalSize,verticalSize,1) * shadowScale * shadowScalar;
			
			_shadowSprite.scale = newScale;
			Color alpha = _shadowSprite.color;
			// Height 5 gives alpha 0.75 and height 10 gives 0. Fading is quadratic, while size
			// shrinks linearly.
			alpha.a = 1-_followPosition.position.y*_followPosition.position.y*SHADOW_VISIBILITY_FALL_OFF;
			_shadowSprite.color = alpha;
		}
	}

	public void SetScale(float scale) {
		shadowScale = scale;
	}
}
