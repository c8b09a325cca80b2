using UnityEngine;

/// <summary>
/// Handles the state of the error feedback checkbox
/// </summary>
public class ArErrorFeedbackButton : MonoBehaviour
{
    private const string ERROR_ON = "ERROR FEEDBACK: ON";
    private const string ERROR_OFF = "ERROR FEEDBACK: OFF";
    private const string FIND_ERROR_FEEDBACK_LABEL = "Label";

    /// <summary>
    /// The UICheckbox this is on
    /// </summary>
    private UICheckbox _errorFeedback;

    /// <summary>
    /// UILabel to display on button
    /// </summary>
    private UILabel _errorFeedbackLabel;

    /// <summary>
    /// To make ToggleFeedback get ready to toggle error feedback when active from start
    /// </summary>
    private bool _readyToggle;

    private void Awake()
    {
        _errorFeedback = GetComponent<UICheckbox>();
        // Expects a direct child named "Label" holding a UILabel.
        _errorFeedbackLabel = transform.Find( FIND_ERROR_FEEDBACK_LABEL )
            .GetComponent<UILabel>();
    }

    private void Start()
    {
        _readyToggle = true;

        // Runs after _readyToggle is set, so any state change this fires writes back the same
        // saved value.
        _errorFeedback.isChecked = ArOptions.showGestureErrors;

        if ( ArOptions.showGestureErrors )
        {
            _errorFeedbackLabel.text = ERROR_ON;
        }
        else
        {
            _errorFeedbackLabel.text = ERROR_OFF;
        }
    }

    private void OnEnable()
    {
        _errorFeedback.onStateChange += ToggleFeedback;
    }

    private void OnDisable()
    {
        _errorFeedback.onStateChange -= ToggleFeedback;
    }

    /// <summary>
    /// Toggles the Show Gesture Errors bool and changes the label accordingly
    /// </summary>
    /// <param name='active'>
    /// Active.
    /// </param>
    private void ToggleFeedback( bool active )
    {
        if ( !_readyToggle )
        {
            return;
        }

        ArOptions.showGestureErrors = active;

        if ( active )
        {
            _errorFeedbackLabel.text = ERROR_ON;
        }
        else
        {
            _errorFeedbackLabel.text = ERROR_OFF;
        }
    }
}
