/*
 * Manages the player's loadout: the module and plugin arrays kept on ArWhiteBoard. It saves them
 * to ArData as config arrays and restores them from it, ticks module cooldowns each frame, and
 * answers queries for usable modules and combined passive ranks. Start loads the saved loadout
 * only when every module slot is empty, then raises the loadout-changed event. Clearing a combat
 * room refills every module's uses and cooldown. Static helpers remove, clear, back up and restore
 * slots, and several of them raise the changed event so listeners can refresh.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ArLoadout : MonoBehaviour {
	// These are the values that are saved in SessionData
	
	public static string LOADOUT_KEY = "__AR_LOADOUT__";
	
	public static void Save () {
		Save(LOADOUT_KEY);
	}
	
	public static void Save(string loadoutKey) {
		LoadoutData data = new LoadoutData();
		
		// Remap the arrays that has the null values so they can be serialized
		// Write
		ArModule[] modules = ArWhiteBoard.loadout;
		// The config array keeps the slot layout: an empty slot stays a null entry at the same
		// index, so Load puts each module back in its original slot.
		ArModule.Config[] moduleConfigs = new ArModule.Config[modules.Length];
		
		for (int i = 0; i < modules.Length; i++) {
			if (modules[i] != null) {
				moduleConfigs[i] = modules[i].ToConfig();
			}
		}
		
		data.modules = moduleConfigs;
		
		ArPlugin[] plugins = ArWhiteBoard.plugins;
		ArPlugin.Config[] pluginConfigs = new ArPlugin.Config[plugins.Length];
		
		for (int i = 0; i < plugins.Length; i++) {
			if (plugins[i] != null) {
				ArPlugin plugin = plugins[i];
				pluginConfigs[i] = plugin.ToConfig();
			}
		}
		
		data.plugins = pluginConfigs;
		
		// Store
		
		ArData.Save(loadoutKey, data);
	}
	
	public static void Load() {
		Load(LOADOUT_KEY);
	}

	public static void Load(string loadoutKey) {
		LoadoutData loadoutData = ArData.Load<LoadoutData>(loadoutKey);
		
		// we need to initialize it
		if (loadoutData == null) {
			// With no saved data, the current loadout is left untouched.
			return;
		}
		
		ArModule.Config[] savedModules = loadoutData.modules;
		ArModule[] modules = ArWhiteBoard.loadout;
		
		if (savedModules != null) {
			// A null saved entry clears that slot rather than keeping whatever was there before.
			for (int i = 0; i < savedModules.Length; i++) {
				ArModule.Config moduleConfig = savedModules[i];
				ArModule module = null;
				
				if (moduleConfig != null) {
					module = new ArModule(moduleConfig, false);
					module.ResetUsesAndCooldown();
				}
				
				modules[i] = module;
			}
		}
		
		ArPlugin[] plugins = ArWhiteBoard.plugins;
		ArPlugin.Config[] savedPlugins = loadoutData.plugins;
		
		if (savedPlugins != null) {
			for (int i = 0; i < savedPlugins.Length; i++) {
				ArPlugin.Config pluginConfig = savedPlugins[i];
				ArPlugin plugin = null;
				
				if (pluginConfig != null) {
					plugin = new ArPlugin(pluginConfig, true);
				}
				
				plugins[i] = plugin;
			}
		}
	}

	void Awake() {
		ArManagerReferences.loadout = this;
		ArWhiteBoard.visitedGame = true;
	}

	void Start() {
		// Loading only into an empty module loadout keeps modules already in place this session
		// from being replaced by the saved copy.
		if (IsEmpty()) {
			Load();
		}

		// Raised even when nothing was loaded, so listeners refresh from the current arrays.
		ArEventManager.Loadout.OnChanged();
	}

	void OnEnable() {
		ArEventManager.Combat.OnRoomCleared += ClearAllCooldown;
		ArEventManager.Player.OnDeath += OnPlayerDeath;
	}
	
	void OnDisable() {
		ArEventManager.Combat.OnRoomCleared -= ClearAllCooldown;
		ArEventManager.Player.OnDeath -= OnPlayerDeath;
	}

	void Update() {
		foreach (ArModule module in ArWhiteBoard.loadout) {
			if (module == null) {
				continue;
			}
			
			// Cooldown counts down in real-time seconds and only while the game is not paused.
			// When a module with no uses left reaches zero or below, its uses and cooldown are
			// refilled. For example, currCooldown 0.1 with deltaRealTime 0.15 drops to -0.05, and
			// if usesRemaining is 0 it resets that same frame.
			if (module.currCooldown > 0) {
				if(Time.timeScale > 0f) {//Only do this during real time
					module.currCooldown -= ArTimeManager.deltaRealTime;
				}
				
				if (module.usesRemaining <= 0 && (module.currCooldown <= 0)) {
					module.ResetUsesAndCooldown();
				}
			}
			else {
				// Any leftover negative cooldown is clamped to 0 on the next frame.
				module.currCooldown = 0;
			}
		}
	}
	
	public bool IsEmpty() {
		foreach (ArModule module in ArWhiteBoard.loadout) {
			if (module != null) {
				return false;
			}
		}
		
		return true;
	}

	public ArPassive GetAvailablePassive(ArPassive.Type type) {
		int passiveRank = 0;
		ArPassive passive = null;
		ArPassive passiveInstance = null;
		bool foundOne = false;
		
		foreach (ArPlugin plugin in ArWhiteBoard.plugins) {
			if (plugin != null) {
				passive = plugin.GetPassiveofType(type);
				
				if (passive != null) {
					passiveInstance = passive;
					// For a multi-tier passive type, ranks from later plugins are added to the
					// first nonzero rank. For other types, each later plugin with a nonzero rank
					// replaces the total. For example, ranks 1 then 2 give 3 for a multi-tier type
					// and 2 otherwise.
					if (foundOne && ArModuleData.PassiveData.isMultiTier(type)) {
						passiveRank += passive.rank;
					}
					else if (passive.rank > 0) {
						passiveRank = passive.rank;
						foundOne = true;
					}
				}
			}
		}
		if(passiveInstance != null) {
			// A new ArPassive carrying the combined rank is returned, not any plugin's own
			// instance. If matches existed but all had rank 0, it still comes back with rank 0.
			passiveInstance = new ArPassive(type, passiveRank);
		}
		
		return passiveInstance; //will be null if nothing found above
	}

	/// <summary>
	/// Each GetUsableModule call refills this list, in slot order, with matching modules that are
	/// on cooldown, up to the first usable match.
	/// </summary>
	public static List<ArModule> usableModulesOnCooldown = new List<ArModule>(4);

	// Returns first a module of the given type that can be activated.
	public ArModule GetUsableModule(params ArModule.Type[] types) {
		usableModulesOnCooldown.Clear();

		foreach (ArModule module in ArWhiteBoard.loadout) {
			if (module == null) {
				continue;
			}
			
			ArModule.Type otherType = module.moduleType;

			foreach (ArModule.Type currType in types) {
				if (currType == otherType) {
					// A match on cooldown is recorded and the scan moves to the next slot. A
					// usable match returns at once, so modules after it are not collected.
					if (module.OnCooldown()) {
						usableModulesOnCooldown.Add(module);
						break;
					}
					return module;
				}
			}
		}

		return null;
	}
	public static List<ArModule> GetAvailableModules() {
		List<ArModule> availableModules = new List<ArModule>();

		foreach (ArModule module in ArWhiteBoard.loadout) {
			if (module == null) {
				continue;
			}
			
			// Available here means the cooldown has finished and at least one use is left.
			// GetUsableModule decides by OnCooldown instead.
			if (module.currCooldown <= 0 && module.usesRemaining > 0) {
				availableModules.Add(module);
			}
		}
		
		return availableModules;
	}
	
	//Used in ArModuleDropPositioning to check how many modules are active
	public static int GetModuleCount() {
		int count = 0;
		
		foreach (ArModule module in ArWhiteBoard.loadout) {
			if (module != null) {
				count++;
			}
		}
		
		return count;
	}
	
	// Test is an equipment is on the loadout
	public static bool LoadoutContains(ArEquipment equipment) {
		bool contains = false;
		
		switch (equipment.equipmentType) {
		case ArEquipment.EquipmentType.MODULE:
			// Equipment whose type is neither MODULE nor PLUGIN is never reported as contained.
			contains = Array.IndexOf(ArWhiteBoard.loadout, equipment) != -1;
			break;
		case ArEquipment.EquipmentType.PLUGIN:
			contains = Array.IndexOf(ArWhiteBoard.plugins, equipment) != -1;
			break;
		}
		
		return contains;
	}
	
	// Remove is an equipment is in the loadout
	public static bool Remove(ArEquipment equipment) {
		bool removed = false;
		
		switch (equipment.equipmentType) {
		case ArEquipment.EquipmentType.MODULE:
			for (int i = 0; i < ArWhiteBoard.loadout.Length; i++) {
				// Only the first matching slot is cleared. The changed event fires only when
				// something was actually removed.
				if (ArWhiteBoard.loadout[i] == equipment) {
					ArWhiteBoard.loadout[i] = null;
					removed = true;
					break;
				}
			}
			break;
		case ArEquipment.EquipmentType.PLUGIN:
			for (int i = 0; i < ArWhiteBoard.plugins.Length; i++) {
				if (ArWhiteBoard.plugins[i] == equipment) {
					ArWhiteBoard.plugins[i] = null;
					removed = true;
					break;
				}
			}
			break;
		}
		
		if (removed && ArEventManager.Loadout.OnChanged != null) {
			ArEventManager.Loadout.OnChanged();
		}
		
		return removed;
	}
	
	public ArAttackDelivery SetDeliveryModule(ArAttackDelivery toSet, ArModule module) {
		// The delivery keeps the new module only when its current module has the same type;
		// otherwise its module is set to null. toSet.module must be non-null because its type is
		// read here.
		if(toSet.module.moduleType == module.moduleType){
			toSet.module = module; //Change this module to the proper type
		}else{
			toSet.module = null; //Clear this module of the proper type, cannot be applied by this module type
		}
		return toSet;		
	}

	void ClearAllCooldown(ArCombatRoom room) {
		foreach (ArModule module in ArWhiteBoard.loadout) {
			if (module == null) {
				continue;
			}
			
			module.ResetUsesAndCooldown();

			// OnAttack is raised once for each module, after that module's reset.
			if(ArEventManager.Combat.OnAttack != null) {
				ArEventManager.Combat.OnAttack(module);
			}
		}
	}

	void OnPlayerDeath(GameObject player) {
	}
	
	//Loadout drop powerups
	public static void ClearModules(bool changeHUD = true) {
		for (int i = 0; i < ArWhiteBoard.loadout.Length; i++) {
			ArWhiteBoard.loadout[i] = null;
		}
		if(changeHUD) ArEventManager.Loadout.OnChanged();
	}
	
	public static void ClearPlugins(bool changeHUD = true) {
		for (int i = 0; i < ArWhiteBoard.plugins.Length; i++) {
			ArWhiteBoard.plugins[i] = null;
		}
		if(changeHUD) ArEventManager.Loadout.OnChanged();
	}
	
	/// <summary>
	/// Backup and Restore copy index by index over the live arrays' length, so the live arrays must
	/// hold at most four slots. The backups hold the same module objects, so changes made to a
	/// module after the backup still show after a restore.
	/// </summary>
	static ArModule[] backupModules = new ArModule[4];
	static ArPlugin[] backupPlugins = new ArPlugin[4];
	
	public static void BackupModules() {
		for (int i = 0; i < ArWhiteBoard.loadout.Length; i++) {
			backupModules[i] = ArWhiteBoard.loadout[i];
		}
	}
	
	public static void BackupPlugins() {
		for (int i = 0; i < ArWhiteBoard.plugins.Length; i++) {
			backupPlugins[i] = ArWhiteBoard.plugins[i];
		}
	}
	
	/// <summary>
	/// Restoring before any backup fills every slot with null from these freshly created arrays.
	/// </summary>
	public static void RestoreModules(bool changeHUD = true) {
		for (int i = 0; i < ArWhiteBoard.loadout.Length; i++) {
			ArWhiteBoard.loadout[i] = backupModules[i];
		}
		if(changeHUD) ArEventManager.Loadout.OnChanged();
	}
	
	public static void RestorePlugins(bool changeHUD = true) {
		for (int i = 0; i < ArWhiteBoard.plugins.Length; i++) {
			ArWhiteBoard.plugins[i] = backupPlugins[i];
		}
		if(changeHUD) ArEventManager.Loadout.OnChanged();
	}
	
	// These are the values that are saved in SessionData
	private class LoadoutData {
		public ArModule.Config[] modules;
		public ArPlugin.Config[] plugins;
	}
}
