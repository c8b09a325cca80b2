/*
 * Help button that shows an explanatory popup for the screen it sits on. The text is chosen by
 * casting helpType to an index into _displayTexts, so the enum order and the array order must stay
 * aligned. TUTORIAL is handled differently: it replays the tutorial manager's last popup instead
 * of showing text.
 */
using UnityEngine;

public class ArHelpButton : MonoBehaviour {
  /// <summary>
  /// Values are used as array indices. Adding or reordering a member requires the same change in
  /// _displayTexts.
  /// </summary>
  public enum HelpType {
    OPTIONS,
    STORE,
    INVENTORY,
    RAID,
    TOOLTIP_MODULE,
    TOOLTIP_PLUGIN,
    HUD,
    MENU,
    TUTORIAL
  }

  public HelpType helpType;
	/// <summary>
	/// Nine entries, one per HelpType member, in declaration order.
	/// </summary>
	private readonly string[] _displayTexts = new string[] {
	  // OPTIONS
	  "This is the Options menu.\nYou may change your sound and quality settings here.",
    
    // STORE
	  "Welcome to ScrapCo! You may purchase newly generated equipment every day.\n" +
	  "Or force a re-roll for a small fee!",
    
    // INVENTORY
	  "This is the Inventory! You can manage all the Module and Plugin blueprints you've collected here.",
    
    // RAID
	  "This is Quick Play! Choose an enemy difficulty and number of waves to face. The harder the challenge, " +
    "the better the reward.",
    
    // TOOLTIP_MODULE
	  "This is a MODULE!\nModules provide AR-521 with weaponry.\nHere you can see their stats and effects!",
    
    // TOOLTIP_PLUGIN
	  "This is a PLUGIN!\n Plugins upgrade AR-521 with bonuses to damage, defense, " +
    "special effects, and more!",
    
    // HUD
	  "The top of the screen is your HUD. It displays your Module loadout, health, map, and more.",
    
    // MENU
    "Welcome to your ship! Here you can start a game, change the options, " +
    "and buy and manage your Modules and Plugins.",
    
    // TUTORIAL
    "ERROR: _displayTexts[(int)TUTORIAL] should never be displayed. ArTutorialPopupManager should be handling this."
	};

	/// <summary>
	/// The TUTORIAL entry is never shown, because that case is diverted. It re-invokes LastPopup if
	/// one is set, and otherwise does nothing.
	/// </summary>
	private void OnClick () {
    // make popup to explain whatever we need to know
	  if (helpType != HelpType.TUTORIAL) {
	    // Each popup offers only the generic OK button and its action.
	    ArManagerReferences.popupManager.CreatePopup(_displayTexts[(int)helpType], 
        ArTypes.Popup.Generic.OK_STRING, ArTypes.Popup.Generic.OK_ACTION);
    } else if (ArManagerReferences.tutorialPopups.LastPopup != null) {
      ArManagerReferences.tutorialPopups.LastPopup();
    }
	}
}
