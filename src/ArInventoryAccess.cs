using UnityEngine;

/// <summary>
/// Toggles the inventory tween when a mouse click has been observed on the sprite
/// </summary>
public class ArInventoryAccess : MonoBehaviour 
{
    private const string TAP_TO_OPEN = "TAP TO OPEN";
    private const string TAP_TO_CLOSE = "TAP TO CLOSE";

    /// <summary>
    /// The inventory tween to trigger
    /// </summary>
	public TweenPosition _inventoryTween;

    /// <summary>
    /// Check if inventory is already out
    /// </summary>
    private bool _isTriggered;

    public UILabel tapToOpenLabel;

    /// <summary>
    /// Starts on the open prompt, which matches _isTriggered starting false.
    /// </summary>
    private void Awake()
    {
        if (tapToOpenLabel != null)
        {
            tapToOpenLabel.text = TAP_TO_OPEN;
        }
    }

    private void OnClick()
    {
        // Reads the flag before flipping it, so opening plays the tween in reverse and closing
        // plays it forward.
        _inventoryTween.Play( _isTriggered );

        if ( !_isTriggered )
        {
            _isTriggered = true;

            // The drop-down sound only plays when something listens to Opened. The flag and label
            // flip either way.
            if ( ArEventManager.Inventory.Opened != null )
            {
                ArManagerReferences.soundManager.PlayOneShot( ArManagerReferences.soundManager.menuClips.inventoryDropDown );
                ArEventManager.Inventory.Opened();
            }

            if (tapToOpenLabel != null)
            {
                tapToOpenLabel.text = TAP_TO_CLOSE;
            }
        }
        else
        {
            _isTriggered = false;

            // The pull-up sound only plays when something listens to Closed.
            if ( ArEventManager.Inventory.Closed != null )
            {
                ArManagerReferences.soundManager.PlayOneShot( ArManagerReferences.soundManager.menuClips.inventoryPullUp );
                ArEventManager.Inventory.Closed();
            }

            if (tapToOpenLabel != null)
            {
                tapToOpenLabel.text = TAP_TO_OPEN;
            }
        }
    }
}
