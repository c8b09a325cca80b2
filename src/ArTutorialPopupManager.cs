/*
 * Runs the tutorial's text popups through ArManagerReferences.popupManager. Each step either opens
 * a new popup, which resets the _closed flag, or replaces the text of the open one. The action
 * array passed with the popup either chains to the next step or holds ClosePopup. ClosePopup hides
 * the popup, marks it closed, and turns on the help button the first time. Methods that open a new
 * popup record themselves in _LastPopup.
 */
using UnityEngine;
using System;

public class ArTutorialPopupManager : MonoBehaviour
{
    // Member Fields
    
    public GameObject     help;
    public GameObject     helpAnchor;
    
    /// <summary>
    /// An instance field, so the help button is turned on at the first close for each manager
    /// instance.
    /// </summary>
    private bool              seenFirstPopup;

    private bool                                  _closed;
    
    /// <summary>
    /// Only methods that open a new popup set this. After WelcomePopup chains to MovementPopup,
    /// LastPopup still returns WelcomePopup.
    /// </summary>
    private Action                             _LastPopup;
    
    
    // Unity Callbacks
    
    void Awake()
    {
        // Initialize Action Lists
        _okButton[0] = ClosePopup;

        // Assigned after _okButton is filled, so rooms that reach this manager through
        // ArManagerReferences get a working OK action.
        ArManagerReferences.tutorialPopups = this;
    }
    
    private void ClosePopup()
    {
        ArManagerReferences.popupManager.HidePopup();
        
        // All popups will call this method when they are closed.
        // It waits for a close and then opens up the tutorial character.
        _closed = true;
        if ( !seenFirstPopup )
        {
            ActivateHelpButton( );
            seenFirstPopup = true;
        }
    }
    
    /// <summary>
    /// False from CreateNotification until ClosePopup runs. UpdateNotification leaves it unchanged.
    /// </summary>
    public bool CurrentPopupClosed()
    {
        return _closed;
    }
    
    // Tutorial Popup Sequences

    private string _introText1 = "  Good morning, AR-521! Sensors show trouble down on the Onion. Let's make sure you're combat operational before you check it out.";
    private string _introText2 = "  I'm activating your movement systems now. Try tapping a location to move there.";
    private string _introText3 = "  Good! The Onion's many platforms are connected by bridges. Tap a bridge to cross to the next platform.";

    private string _dodgingText = "  Let's test your combat systems. You automatically perform evasive dashes when in combat. Try dodging five attacks now.";

    private string _teachModules = "  Some enemies will drop their weapon Modules when destroyed. Drag these Modules to your loadout at the top of screen to equip them.";
    private string _switchModules = " Developing an optimal loadout is critical to success. Tap a Module's icon to check its stats and compare it to your current loadout.";

    private string _teleporterText1 = "  Teleporters will take your deeper into the Onion, or you can use them to return to the this ship and save your Modules.";
    private string _teleporterText2 = "  You will lose any unsaved Modules if you are destroyed in battle. Remember to come back frequently to save what you've found!";
    
    // OK button action - Closes popup.
    private Action[]           _okButton = new Action[1];
    
    
    
    // Popup Sequences
    public void WelcomePopup()
    {
        // The array holds MovementPopup rather than ClosePopup, so this popup's action moves on to
        // the movement text.
        CreateNotification (_introText1, new Action[] { MovementPopup } );     
        _LastPopup = WelcomePopup;
    }
    
    public void MovementPopup()
    {
        UpdateNotification( _introText2, _okButton );
    }
    
    // Called from room
    public void BridgePopup()
    {
        CreateNotification( _introText3, _okButton );
        _LastPopup = BridgePopup;
    }
    
    // Called from room
    public void CombatIntroPopup()
    {
        CreateNotification( _dodgingText, _okButton );
        _LastPopup = CombatIntroPopup;
    }
    
    public void TeachModulesPopup()
    {
        CreateNotification( _teachModules, _okButton );
        _LastPopup = TeachModulesPopup;
    }
    
    public void TeachEquippingPopup()
    {
        CreateNotification( _switchModules, _okButton );
        _LastPopup = TeachEquippingPopup;
    }
    
    // Called from room
    public void IntroduceTeleporterPopup()
    {
        // This chains to MentionSavingModulesPopup in the same way the welcome popup chains to
        // MovementPopup.
        CreateNotification( _teleporterText1, new Action[] { MentionSavingModulesPopup } );
        _LastPopup = IntroduceTeleporterPopup;
    }
    
    public void MentionSavingModulesPopup()
    {
        // Raises OnRoomCleared for the current room before showing the second teleporter text. It
        // is invoked without a null check, so a handler must be attached.
        ArEventManager.Combat.OnRoomCleared( ArManagerReferences.floorManager.currRoom.gameRoom.combat );
        UpdateNotification( _teleporterText2, _okButton );
    }
    
    /// <summary>
    /// Clears only _closed. seenFirstPopup and _LastPopup keep their values.
    /// </summary>
    public void Reset()
    {
        _closed = false;
    }
    
    // Helper Methods
    
    public void CreateNotification ( string text, Action[] actions )
    {
        _closed = false;
        ArManagerReferences.popupManager.CreatePopup( text, ArTypes.Popup.Generic.OK_STRING, actions );
    }
    
    public void UpdateNotification ( string text, Action[] actions )
    {
        ArManagerReferences.popupManager.UpdatePopup( text, ArTypes.Popup.Generic.OK_STRING, actions );
    }
    
    public Action LastPopup
    {
        get
        {
            return _LastPopup;
        }
    }
    
    private void ActivateHelpButton()
    {
        // The anchor is switched on along with the button, and the button's help type is then set
        // to TUTORIAL.
        helpAnchor.SetActive( true );
        help.SetActive( true );
        ArHelpButton button = help.GetComponent<ArHelpButton>();
        button.helpType = ArHelpButton.HelpType.TUTORIAL;
    }
}
