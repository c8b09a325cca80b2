/*
 * A click or Escape fires the HUD OpenMap event, if anything listens, and blocks the debug menu.
 */
using UnityEngine;


public class ArMapButton : MonoBehaviour
{
    void OnClick()
    {
        OpenMenu();
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            OpenMenu();
        }
    }

    void OpenMenu()
    {
        //open map
        if(ArEventManager.HUD.OpenMap != null)
        {
            ArEventManager.HUD.OpenMap();
        }

        ArManagerReferences.hudManager.canOpenDebugMenu = false;
    }
}
