/*
 * Keeps two child checkboxes, named "Tier 1" and "Tier 2", in step with ArOptions.highQuality.
 * Start checks the one matching the stored setting, and each box writes its value back when it
 * becomes checked.
 */
using UnityEngine;

/// <summary>
/// Controls the state of the checkmarks for Low, Medium and High quality settings in the options menu
/// </summary>
public class ArQualityButtons : MonoBehaviour
{
    private const string FIND_QUALITY_LOW = "Tier 1";
    private const string FIND_QUALITY_HIGH = "Tier 2";

    private UICheckbox[] _qualityOptions;

    private void Awake()
    {
        // Index 0 is the low setting and index 1 the high one.
        _qualityOptions = new UICheckbox[2];

        var trans = transform;
        _qualityOptions[0] = trans.Find( FIND_QUALITY_LOW ).GetComponent<UICheckbox>();
        _qualityOptions[1] = trans.Find( FIND_QUALITY_HIGH ).GetComponent<UICheckbox>();
    }

    private void Start()
    {
        // Exactly one box starts checked.
        if ( ArOptions.highQuality )
        {
            _qualityOptions[0].isChecked = false;
            _qualityOptions[1].isChecked = true;
        }
        else
        {
            _qualityOptions[0].isChecked = true;
            _qualityOptions[1].isChecked = false;
        }
    }

    private void OnEnable()
    {
        _qualityOptions[0].onStateChange += LowQualityOptions;
        _qualityOptions[1].onStateChange += HighQualityOptions;
    }

    private void OnDisable()
    {
        _qualityOptions[0].onStateChange -= LowQualityOptions;
        _qualityOptions[1].onStateChange -= HighQualityOptions;
    }

    private void LowQualityOptions( bool active )
    {
        // Only a change to checked writes; unchecking is ignored, so the setting follows whichever
        // box was checked last.
        if ( active )
        {
            ArOptions.highQuality = false;
        }
    }

    private void HighQualityOptions( bool active )
    {
        if ( active )
        {
            ArOptions.highQuality = true;
        }
    }
}
