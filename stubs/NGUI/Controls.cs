// Stand-in for NGUI's controls (UISlider, UICheckbox, UIPopupList, UIInput, UIInputSaved): plain C#, written from the game's calls.
using System.Collections.Generic;
using UnityEngine;

public class UISlider : MonoBehaviour {
	public enum Direction { Horizontal, Vertical }

	public delegate void OnValueChange(float val);

	public Transform foreground;
	public Direction direction = Direction.Horizontal;
	public int numberOfSteps = 0;
	public Vector2 fullSize = Vector2.zero;
	public OnValueChange onValueChange;
	float rawValue = 1f;

	// The value snapped to numberOfSteps (when more than one step).
	public float sliderValue {
		get { return Snap(rawValue); }
		set { Set(value, false); }
	}

	float Snap(float v) {
		v = Mathf.Clamp01(v);
		if (numberOfSteps > 1) v = Mathf.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1);
		return v;
	}

	// Tells the listeners the starting value once.
	void Start() { Set(rawValue, true); }

	public void ForceUpdate() { Set(rawValue, true); }

	// A touch on the slider's collider sets the value from where it is along the collider.
	void OnPress(bool pressed) { if (pressed) UpdateDrag(); }

	void OnDrag(Vector2 delta) { UpdateDrag(); }

	void UpdateDrag() {
		Camera cam = UICamera.currentCamera;
		Collider col = GetComponent<Collider>();
		if (cam == null || col == null) return;
		Bounds b = col.bounds;
		Vector3 lo = cam.WorldToScreenPoint(b.min), hi = cam.WorldToScreenPoint(b.max);
		Vector2 p = UICamera.currentPos;
		sliderValue = direction == Direction.Horizontal ? Mathf.InverseLerp(lo.x, hi.x, p.x) : Mathf.InverseLerp(lo.y, hi.y, p.y);
	}

	void Set(float input, bool force) {
		float before = sliderValue;
		rawValue = Mathf.Clamp01(input);
		float val = sliderValue;
		if (!force && before == val) return;
		if (foreground != null) {
			UIFilledSprite fill = foreground.GetComponent<UIFilledSprite>();
			if (fill != null) fill.fillAmount = val;
			else if (fullSize != Vector2.zero) {
				Vector3 s = foreground.localScale;
				if (direction == Direction.Horizontal) { s.x = fullSize.x * val; s.y = fullSize.y; }
				else { s.x = fullSize.x; s.y = fullSize.y * val; }
				foreground.localScale = s;
			}
		}
		if (onValueChange != null) onValueChange(val);
	}
}

public class UICheckbox : MonoBehaviour {
	public delegate void OnStateChange(bool state);

	public bool startsChecked = true;
	// Checkboxes under the same root form a radio group: checking one unchecks the others.
	public Transform radioButtonRoot;
	public bool optionCanBeNone = false;
	public OnStateChange onStateChange;

	bool mChecked = true;
	bool mStarted;

	public bool isChecked {
		get { return mChecked; }
		set { if (radioButtonRoot == null || value || optionCanBeNone || !mStarted) Set(value); }
	}

	// Tells the listeners the starting state once.
	void Start() {
		mChecked = !startsChecked;
		mStarted = true;
		Set(startsChecked);
	}

	void OnClick() { if (enabled) isChecked = !isChecked; }

	void Set(bool state) {
		if (!mStarted) {
			mChecked = state;
			startsChecked = state;
			return;
		}
		if (mChecked == state) return;
		if (radioButtonRoot != null && state) {
			foreach (UICheckbox cb in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
				if (cb != this && cb.radioButtonRoot == radioButtonRoot) cb.Set(false);
		}
		mChecked = state;
		if (onStateChange != null) onStateChange(mChecked);
	}
}

public class UIPopupList : MonoBehaviour {
	public delegate void OnSelectionChange(string item);

	public UILabel textLabel;
	public List<string> items = new List<string>();
	public OnSelectionChange onSelectionChange;
	string mSelectedItem;

	public string selection {
		get { return mSelectedItem; }
		set {
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			if (textLabel != null) textLabel.text = value;
			if (onSelectionChange != null) onSelectionChange(mSelectedItem);
		}
	}

	// Tells the listeners the starting selection (the first item if none) once.
	void Start() {
		string s = string.IsNullOrEmpty(mSelectedItem) ? (items.Count > 0 ? items[0] : null) : mSelectedItem;
		mSelectedItem = null;
		if (s != null) selection = s;
	}

	// In NGUI a click opens the list to pick from; here a click steps to the next item.
	void OnClick() {
		if (!enabled || items.Count == 0) return;
		int i = items.IndexOf(mSelectedItem);
		selection = items[(i + 1) % items.Count];
	}
}

public class UIInput : MonoBehaviour {
	public UILabel label;

	// The field typed into: a click on its collider selects it, Return or disabling ends it.
	static UIInput sSelected;
	string mText = "";
	string mDefaultText;
	bool mDoInit = true;
	// Just selected: its whole text is selected, so the first key typed replaces it.
	bool mAllSelected;

	public string text {
		get { if (mDoInit) Init(); return mText; }
		set { if (mDoInit) Init(); mText = value ?? ""; ShowText(); }
	}

	protected void Init() {
		mDoInit = false;
		if (label != null) mDefaultText = label.text;
	}

	void OnClick() {
		if (!enabled) return;
		sSelected = this;
		mAllSelected = true;
	}

	void OnDisable() { if (sSelected == this) sSelected = null; }

	// Each frame the selected field takes the characters typed (Input.inputString): Backspace
	// removes the last one, Return ends the selection. A change goes to the label through UpdateLabel.
	void Update() {
		if (sSelected != this) return;
		string before = text;
		foreach (char c in Input.inputString) {
			if (c == '\n' || c == '\r') { sSelected = null; break; }
			if (mAllSelected) mText = "";
			mAllSelected = false;
			if (c == '\b') { if (mText.Length > 0) mText = mText.Substring(0, mText.Length - 1); }
			else if (c >= ' ') mText += c;
		}
		if (mText != before) UpdateLabel();
	}

	// Shows the text on the label, or the label's first text while empty.
	protected virtual void UpdateLabel() { ShowText(); }

	void ShowText() {
		if (label == null) return;
		label.text = string.IsNullOrEmpty(mText) && mDefaultText != null ? mDefaultText : mText;
	}
}

// Keeps its text in PlayerPrefs under playerPrefsField.
public class UIInputSaved : UIInput {
	public string playerPrefsField;

	void Start() {
		Init();
		if (!string.IsNullOrEmpty(playerPrefsField) && PlayerPrefs.HasKey(playerPrefsField)) text = PlayerPrefs.GetString(playerPrefsField);
	}

	void OnApplicationQuit() {
		if (!string.IsNullOrEmpty(playerPrefsField)) PlayerPrefs.SetString(playerPrefsField, text);
	}
}
