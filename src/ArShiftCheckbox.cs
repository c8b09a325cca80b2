/*
 * Holds a tooltip reference, and both of its handlers are empty.
 */
using UnityEngine;


public class ArShiftCheckbox : MonoBehaviour
{
    public ArTooltip tooltip;

    void Awake()
    {
    }

    private void OnClick()
    {
    }
}
