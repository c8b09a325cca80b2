/*
 * Shows a yes/no popup before wiping saved data. Purging also empties the in-memory loadout, the
 * plugin slots and both stashes. Progress and options are then reloaded, the popup is hidden and
 * the resume-check scene is loaded.
 */
using UnityEngine;
using static BelviVex.ArTypes;

/// <summary>
/// when clicked will display a warning to confirm the purging of data
/// </summary>
[RequireComponent( typeof( ArPopupManager ) )]
public class ArPurgeDataButton : MonoBehaviour
{
    private System.Action[] _purgeWarningActions;

    private void Start()
    {
        _purgeWarningActions = new System.Action[2] { PurgeData, Popup.Generic.DoNothing };
    }

    private void OnClick()
    {
        ArManagerReferences.popupManager.CreatePopup(
            "Are you sure you want to delete your stored game data?",
            Popup.Generic.YES_NO_STRINGS,
            _purgeWarningActions );
    }

    private void PurgeData()
    {
        Debug.Log( "Purging Data..." );

        ArData.Purge();

        //Flushing out all local data
        System.Array.Clear( ArWhiteBoard.loadout, 0, ArWhiteBoard.loadout.Length );
        System.Array.Clear( ArWhiteBoard.plugins, 0, ArWhiteBoard.plugins.Length );

        ArWhiteBoard.moduleStash.Clear();
        ArWhiteBoard.pluginStash.Clear();
        // Progress and options are reloaded from the purged store instead of being reset by hand.
        ArProgress.Load();
        ArOptions.Load();

        ArManagerReferences.popupManager.HidePopup();

        ArApplication.LoadLevel( "ResumeChecker", "LoadingScene" );
    }
}
