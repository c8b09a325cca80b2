using UnityEngine;

/// <summary>
/// Pulls up the credits menu when the bottom left corner of the screen is clicked.
/// </summary>
public class ArCreditsButton : MonoBehaviour
{
    private const string FIND_CREDITS_OBJECT = "CREDITS";

    private GameObject _creditsObj;

    private void Start()
    {
        // Expects a direct child named "CREDITS" under the popup manager. Transform.Find also
        // finds inactive children, so the credits can start hidden.
        _creditsObj = ArManagerReferences.popupManager.transform.Find( FIND_CREDITS_OBJECT ).gameObject;
    }

    private void OnClick()
    {
        _creditsObj.SetActive( true );
    }
}
