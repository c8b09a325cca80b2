/// <summary>
/// Keeps a health ring under a character and resizes and recolours it to match. OnEnable moves the
/// ring under the panel tagged RingHealthPanel and resets its scale. It then starts Initialize,
/// which reads the character's max health at the end of that frame. After that, each Update places
/// the ring at the character's position with y forced to 0, sets the meter fill to health over max
/// health, and picks a band colour from colors.
/// </summary>
public class ArHealthRing : UnityEngine.MonoBehaviour {
    #region PUBLIC_MEMBERS
    public UnityEngine.Color[]  colors;
    public ArCharacter          character;
    #endregion PUBLIC_MEMBERS

    #region PRIVATE_MEMBERS
    private UnityEngine.Transform _transform;
    private UnityEngine.Transform _panelTransform;
    private float _maxHealth;
    /// <summary>
    /// Width of one colour band as a fraction of full health; with 4 colors it is 0.25.
    /// </summary>
    private float _colorStep;
    private UIFilledSprite      _meter;
    private UnityEngine.Vector3 _baseScale;

    private float _size = 1.0f;

    #endregion PRIVATE_MEMBERS

    #region PROPERTIES
    public float size {
        get { return _size; }
        set {
            _size = value;
            // Scale is always computed from the scale captured in Awake, so repeated sets don't
            // compound.
            _transform.localScale = _baseScale * _size;
        }
    }
    #endregion PROPERTIES

    #region UNITY_CALLBACKS
    private void Awake() {
        _transform = gameObject.transform;
        _meter = GetComponent<UIFilledSprite>();
        _panelTransform = UnityEngine.GameObject.FindGameObjectWithTag("RingHealthPanel").transform;
        _baseScale = _transform.localScale;
    }

    private void OnEnable() {
        _transform.parent = _panelTransform;
        _transform.localScale = _baseScale;
        StartCoroutine(Initialize());
    }

    private System.Collections.IEnumerator Initialize() {
        // _maxHealth and _colorStep keep their previous values until this wait ends at the end of
        // the enabling frame.
        yield return new UnityEngine.WaitForEndOfFrame();
        _maxHealth = character.maxHealth;
        _colorStep = 1.0f / colors.Length;
    }

    private void Update() {
        if(character != null) {

            UnityEngine.Vector3 position = character.position.position;
            position.y = 0.0f;
            _transform.position = position;


            float healthPercent = character.health / _maxHealth;
            _meter.fillAmount = healthPercent;

            // Bands count from the bottom. With 4 colors, 60% health gives 0.6 / 0.25 = 2.4, ceil
            // 3, index 2. Health of exactly 0 gives -1, which the check below skips, so the colour
            // stays. Above 100% is clamped to the last colour.
            int colorIndex = (int) UnityEngine.Mathf.Ceil(healthPercent / _colorStep) - 1;
            if(colorIndex >= colors.Length) {
                colorIndex = colors.Length - 1;
            }

            if(colorIndex >= 0) {
                _meter.color = colors[colorIndex];
            }
        }
    }
    #endregion UNITY_CALLBACKS
}
