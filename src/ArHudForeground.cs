/*
 * Dims the HUD foreground texture while a popup is open by scaling its tint colour, and restores
 * the base tint when the popup closes.
 */
using UnityEngine;

[RequireComponent(typeof(UITexture))]
public class ArHudForeground : MonoBehaviour {
	private const string TINT_VECTOR = "_TintColor";
    private static readonly Color BASE_COLOR = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	
	private Material _material;
	
	private void Awake() {
		_material = GetComponent<UITexture>().material;
		_material.SetVector(TINT_VECTOR, BASE_COLOR);
	}
	
	private void OnEnable() {
		ArEventManager.Popup.PopupOpened += PopupOpened;
		ArEventManager.Popup.PopupClosed += PopupClosed;
	}
	
	private void OnDisable() {
		ArEventManager.Popup.PopupOpened -= PopupOpened;
		ArEventManager.Popup.PopupClosed -= PopupClosed;
	}
	
	private void PopupOpened() {
		// Gives RGB of 0.15 each (0.5 × 0.3); alpha is reset because multiplying a Color scales
		// alpha too.
		Color color = BASE_COLOR * 0.3f;
		color.a = BASE_COLOR.a;
		_material.SetVector(TINT_VECTOR, color);
	}
	
	private void PopupClosed() {
		_material.SetVector(TINT_VECTOR, BASE_COLOR);
	}
}
