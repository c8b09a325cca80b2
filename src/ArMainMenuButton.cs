/*
 * Offers a yes/no popup, on click or on Escape, to leave for the main menu scene. Confirming
 * unpauses the menu pause source, loads the loadout and changes level through the loading scene.
 * Declining just hides the popup.
 */
using UnityEngine;

using System;

public class ArMainMenuButton : MonoBehaviour
{
    private Action[] _popupActions;

    private void Start()
    {
        // The confirm action comes first and the decline action second. The array is built once
        // and reused for every popup.
        _popupActions = new Action[] { ConfirmPopup, DeclinePopup };
    }

    private void OnClick()
    {
        MainMenuConfirmation();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            MainMenuConfirmation();
        }
    }

    private void MainMenuConfirmation()
    {
        ArManagerReferences.popupManager.CreatePopup("Would you like to return to the Ship?",
                                                                    ArTypes.Popup.Generic.YES_NO_STRINGS,
                                                                        _popupActions);
    }

    private void ConfirmPopup()
    {
        if (ArManagerReferences.pauseManager != null)
        {
            ArManagerReferences.pauseManager.Unpause(ArPauseManager.PauseSource.MENU, true);
        }

        ArLoadout.Load();

        ArApplication.LoadLevel("MainMenuScene", "LoadingScene");
    }

    private void DeclinePopup()
    {
        ArManagerReferences.popupManager.HidePopup();
    }
}
