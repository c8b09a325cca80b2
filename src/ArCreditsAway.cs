using UnityEngine;

/// <summary>
/// Closes the credits when anywhere on the screen is clicked
/// </summary>
public class ArCreditsAway : MonoBehaviour
{
    /// <summary>
    /// Parent gameobject ot the whole BG for empathis.
    /// </summary>
    private GameObject _creditsObj;

    private void Start()
    {
        // The credits root is this object's parent, so hiding it hides this click catcher too.
        _creditsObj = transform.parent.gameObject;
    }

    private void OnClick()
    {
        _creditsObj.SetActive( false );
    }
}
