using UnityEngine;

 /// <summary>
 /// Scales all three axes by screen aspect over 4:3. Example: at 16:9, 1.778 / 1.333 = 1.333, so
 /// every axis grows by a third.
 /// </summary>
 public class ArLetterboxer : MonoBehaviour {
	private const float BASE_ASPECT = 4.0f / 3.0f;
	
  private Transform _transform;
  private Vector3 _baseScale;
  
  private void Awake() {
    _transform = GetComponent<Transform>();
    // Kept so each recalculation starts from the original scale instead of compounding.
    _baseScale = _transform.localScale;
    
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
    
    float aspect = (float)Screen.width / Screen.height;
    float proportion = aspect / BASE_ASPECT;
    
    _transform.localScale = _baseScale * proportion;
  }
}
