/*
 * Shows a pooled floating damage number. Each activation resets its life, scale and white color,
 * then commits the color at the end of the frame. That delay lets a SetColor call made just after
 * activation show up from the start. Update moves the text along z and fades its alpha until its
 * half-second life runs out, then hands it back to the pool.
 */
using System.Collections;
using UnityEngine;
using System;
using Random = UnityEngine.Random;

public class ArDamageText : MonoBehaviour {

	private const float MIN_FONT_SCALE = 1;
	private const float MAX_FONT_SCALE = 3;
	private const float MAX_DAMAGE_TO_SCALE = 1000;
	private const float SPREAD_X_OFFSET = 1.25f;
	private const float SPREAD_Y_OFFSET = .75f;
	private const float ALPHA_DECAY_RATE = 1.5f;
	private const float SCROLL_UP_VALUE = 3 * 1;
	private const float TEXT_LIFE = 0.50f;
	private static readonly Vector3 FONT_SIZE = new Vector3(20, 20, 20);
	

	private Transform _transform;
	
	private tk2dTextMesh _mesh;
	
	private Color _textColor;

	[HideInInspector]
	public float lifeTime;
	
	public string text {
		get {
			return _mesh.text;
		}
		set {
			_mesh.text = value;
		}
	}
	
	private void Awake() {
		_mesh = GetComponent<tk2dTextMesh>();
		_transform = GetComponent<Transform>();
	}
	
	private void OnEnable() {
		lifeTime = TEXT_LIFE;
		_mesh.scale = FONT_SIZE;
		_textColor = Color.white;
			
		StartCoroutine(Initialize());
	}
	
	IEnumerator Initialize() {
		yield return new WaitForEndOfFrame();
		
		_mesh.color = _textColor;
        _mesh.Commit();
	}
	
	private void Update() {
		
		if(lifeTime > 0) {
			// Moves along z, not y, at SCROLL_UP_VALUE units per second.
			_transform.position = new Vector3(_transform.position.x,_transform.position.y, _transform.position.z+ SCROLL_UP_VALUE * Time.deltaTime);
			// Alpha falls 1.5 per second, so after the 0.5 s life it is about 0.25 rather than
			// fully clear.
			_textColor.a -= Time.deltaTime * ALPHA_DECAY_RATE;
			_mesh.color = _textColor;
			lifeTime -= Time.deltaTime;
			_mesh.Commit();
		} else {
			ArPoolManager.instance.Deactivate(gameObject);
		}
	}
	
	public void SpreadOffset(Vector2 values){
    	// Re-reads the transform so this works even if called before Awake.
    	_transform = gameObject.transform;
    	Vector3 offset = new Vector3(_transform.position.x + SPREAD_X_OFFSET* values.x , _transform.position.y + SPREAD_Y_OFFSET * values.y,_transform.position.z);
   		_transform.position = offset;
	}

	public void SetColor(Color newColor) {
		// Keeps the current alpha so an in-progress fade is not reset.
		_textColor = new Color(newColor.r, newColor.g, newColor.b, _textColor.a);
	}
	
	public void SetText(int damage) {
		// Damage 500 gives 0.5 * 2 + 1 = 2, so the scale is 40. Damage of 1000 or more caps at 3,
		// giving 60, and damage 0 gives 1.
		float fontScale = Mathf.Min(damage / MAX_DAMAGE_TO_SCALE, 1) * (MAX_FONT_SCALE - MIN_FONT_SCALE) + MIN_FONT_SCALE;
		_mesh.scale = FONT_SIZE * fontScale;
		text = damage.ToString();
	}
}
