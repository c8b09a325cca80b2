using UnityEngine;

/// <summary>
/// Executes an equipment holder's corresponding event on button press.
/// </summary>
[RequireComponent( typeof( ArEquipmentHolder ) )]
public class ArHolderButton : MonoBehaviour
{
    private ArEquipmentHolder _holder;

    private void Awake()
    {
        _holder = GetComponent<ArEquipmentHolder>();
    }

    /// <summary>
    /// NGUI sends OnClick to this object. RequireComponent guarantees the holder exists.
    /// </summary>
    private void OnClick()
    {
        _holder.Interact();
    }
}
