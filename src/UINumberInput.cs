/*
 * NGUI input that keeps a number clamped between minValue and maxValue and shows it using format.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/Input (Numeric)")]
public class UINumberInput : UIInput {
	public float minValue = 0f;
	public float maxValue = 1f;
	public float initialValue = 0f;
	public string format = "0.0";

	private float _currentValue = 0f;

	private void Start() {
		SetValue(initialValue);
	}

	private void SetValue(float value) {
		_currentValue = Mathf.Max(Mathf.Min(value, maxValue), minValue);
		text = _currentValue.ToString(format);
		base.UpdateLabel();
	}

	protected override void UpdateLabel() {
		// Empty text or a trailing point is left as typed, so "0." can become "0.5". Text that
		// doesn't parse reverts to the last value. A parsed value is clamped, e.g. 1.5 with a max
		// of 1 shows "1.0".
		if(text.Length == 0 || text.EndsWith(".")) {
			base.UpdateLabel();
			return;
		}

		float result;
		if(float.TryParse(text, out result) == false) {
			text = _currentValue.ToString(format);
			base.UpdateLabel();
			return;
		}

		SetValue(result);
	}
}
