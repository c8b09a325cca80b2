using UnityEngine;

namespace BelviVex {
	// shows the one-time progression popups when features are first encountered
	public static class ArUnlocker {
		/// <summary>
		/// Raises the loadout equipped event.
		/// </summary>
		/// <param name="equipment">Equipment.</param>
		public static void LoadoutEquipped(ArEquipment equipment) {
			// Null equipment does nothing. The cast only runs after equipmentType reads MODULE.
			if(equipment != null && equipment.equipmentType == ArEquipment.EquipmentType.MODULE) {
				ArModule module = (ArModule)equipment;
				// If the Module hasn't been seen yet...
				if(!ArProgress.unlockedModuleTypes.ContainsKey(module.moduleType)) {
					// Show the Module tutorial popup
					ArProgress.unlockedModuleTypes[module.moduleType] = true; // Since we are calling this publically, we need to set this here
					// This is saved before the popup opens, so the module type stays marked as
					// seen even if the game closes while the popup is up.
					ArProgress.Save();
					ArManagerReferences.popupManager.CreateProgressionPopup(module);
				}
			} else if(equipment != null && equipment.equipmentType == ArEquipment.EquipmentType.PLUGIN && !ArProgress.seenPluginPopup) {
				// Show plugin tutorial
				ArProgress.seenPluginPopup = true;
				ArManagerReferences.popupManager.CreateProgressionPopup(equipment);
			}
		}
		
		/// <summary>
		/// Raises the hyper filled event.
		/// </summary>
		public static void OnHyperFilled() {
			// The flag flips before the popup is created, so a repeat call while the popup is up
			// opens no second one.
			if(!ArProgress.seenHyperFilledPopup) {
				ArProgress.seenHyperFilledPopup = true;
				ArManagerReferences.popupManager.CreatePopup(ArTypes.Popup.Progression.HYPER_FILLED_TEXT, ArTypes.Popup.Generic.OK_STRING, ArTypes.Popup.Generic.OK_ACTION);
			}
		}
		
		/// <summary>
		/// Raises the hyper end event.
		/// </summary>
		public static void OnHyperEnd() {
			if(!ArProgress.seenHyperUsedPopup) {
				ArProgress.seenHyperUsedPopup = true;
				ArManagerReferences.popupManager.CreatePopup(ArTypes.Popup.Progression.HYPER_USED_TEXT, ArTypes.Popup.Generic.OK_STRING, ArTypes.Popup.Generic.OK_ACTION);
			}	
		}
		
		/// <summary>
		/// Raises the player hit event.
		/// </summary>
		/// <param name="playerCharacter">Player character.</param>
		public static void OnPlayerHit(ArCharacter playerCharacter) {
			// The comparison is strict: 499 health shows the popup, but exactly 500 does not.
			if(!ArProgress.seenHealthPopup && playerCharacter.health < ArTypes.Popup.Progression.HEALTH_LOW_THRESHOLD) {
				if(Application.loadedLevelName == ArTypes.Scenes.TUTORIAL_SCENE) {
					ArManagerReferences.popupManager.CreatePopup(ArTypes.Popup.Progression.HEALTH_LOW_TEXT + ArTypes.Popup.Progression.HEALTH_LOW_TUTORIAL_TEXT, ArTypes.Popup.Generic.OK_STRING, ArTypes.Popup.Generic.OK_ACTION);
				} else {
					ArManagerReferences.popupManager.CreatePopup(ArTypes.Popup.Progression.HEALTH_LOW_TEXT, ArTypes.Popup.Generic.OK_STRING, ArTypes.Popup.Generic.OK_ACTION);
				}
				// The flag is set after either branch has opened its popup, so tutorial and normal
				// hits share a single one-time flag.
				ArProgress.seenHealthPopup = true;
			}
		}
	}
}
