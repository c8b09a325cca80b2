using UnityEngine;
using System;

public class ArPosition : MonoBehaviour {
	
	/// <summary>
	/// Global Position of this object.
	/// </summary>
	public Vector3 position {
		get {return _transform.position;}
		// Height is clamped at 0, and Translate goes through this setter too.
		set { if(value.y < 0)
				value.y = 0;
			_transform.position = value;
		}
	}
	
	/// <summary>
	/// The center to use in interractions with this object.
	/// </summary>
	public Vector3 center {
		get {
			Vector3 value = _transform.position;
			// The interaction point is halfHeight above the base position.
			value.y += halfHeight;
			return value;
		}
	}
	
	/// <summary>
	/// Zaxis rotation of the object. Probably dont use this.
	/// Does not use radians.
	/// </summary>
	public float rotation {
		get {return _transform.eulerAngles.z;}
		set {
			// Applied as a delta around world forward from the current z euler angle, which ranges
			// from 0 to 360.
			var deltaAngle = value - rotation;
			_transform.Rotate(Vector3.forward,deltaAngle,Space.World);
		}
	}
	
	/// <summary>
	/// 2 Dimensional scale of the gameobject (ignores depth Z value.)
	/// </summary>
	public Vector2 scale {
		get {return new Vector2(_transform.localScale.x, _transform.localScale.y);}
		set { 
			// Keeps the existing z scale.
			Vector3 newScale = new Vector3(value.x,value.y,_transform.localScale.z);
			_transform.localScale=newScale;
		}
	}
	
	
	private Transform _transform;
	
	/// <summary>
	/// Half of the height of the collider used to pick this object up.
	/// </summary>
	public float halfHeight;


	
	public void Translate(Vector3 deltaPos) {
		position = position + deltaPos;
	}
	
	public void Rotate(float deltaAngle) {
		rotation = rotation + deltaAngle;
	}
	
	private void Awake() {
		// Cached here, so the properties must not be used before Awake.
		_transform = transform;
	}
}
