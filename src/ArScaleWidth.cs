using UnityEngine;

 /// <summary>
 /// Sets only x, to the original y scale times the aspect; y and z stay as they are. Example: y
 /// scale 2 at 16:9 gives x = 3.556.
 /// </summary>
 public class ArScaleWidth : MonoBehaviour {
  private Transform _transform;
  private float _baseYScale;
  
  private void Awake() {
    _transform = GetComponent<Transform>();
    _baseYScale = _transform.localScale.y;
    
    RecalculateWidth();
  }
  
  private void OnEnable() {
    // Subscribe to aspect ratio change event
    ArEventManager.Screen.OnAspectRatioChanged += RecalculateWidth;
  }
  
  private void OnDisable() {
    // Unsubscribe to aspect ratio change event
    ArEventManager.Screen.OnAspectRatioChanged -= RecalculateWidth;
  }
  
  /// When aspect ratio changes, widen this component
  private void RecalculateWidth() {
    
    Vector3 newScale = _transform.localScale;
    float aspect = (float)Screen.width / Screen.height;
    newScale.x = _baseYScale * aspect;
    
    _transform.localScale = newScale;
  }
}
