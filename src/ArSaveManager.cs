/*
 * While enabled, saves the loadout under the default key whenever the loadout-changed event fires.
 */
using UnityEngine;

public class ArSaveManager : MonoBehaviour {
	void OnEnable() {
		ArEventManager.Loadout.OnChanged += OnLoadoutChanged;
	}
	
	void OnDisable() {
		ArEventManager.Loadout.OnChanged -= OnLoadoutChanged;
	}

	void OnLoadoutChanged() {
		ArLoadout.Save();
	}
}
