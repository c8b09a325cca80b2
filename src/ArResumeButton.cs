/*
 * A click raises the HUD CloseMap event when it has listeners.
 */
using UnityEngine;


public class ArResumeButton : MonoBehaviour
{
    public ArTooltip tooltip;

    private void OnClick()
    {
        if(ArEventManager.HUD.CloseMap != null)
        {
            ArEventManager.HUD.CloseMap();
        }
    }
}
