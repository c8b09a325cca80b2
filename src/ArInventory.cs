/*
 * Persists the module and plugin stashes as config arrays through ArData and reconciles them after
 * a play session. Start, optionally a frame later, runs HandleSessionResults. It fills empty
 * stashes from saved data, then either stashes the loadout carried back from a won session or
 * reloads the loadout through ArLoadout, and raises the change events and replaces the session.
 * UpdateModules and UpdatePlugins save the whole stash each time, so saved data mirrors the
 * in-memory list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArInventory : MonoBehaviour {

  public const string MODULE_INVENTORY_KEY = "__AR_MODULE_INVENTORY__";
  public const string PLUGIN_INVENTORY_KEY = "__AR_PLUGIN_INVENTORY__";

  public bool waitFrameBeforeStashing = false;

  public static void SaveModules(List<ArModule> modules) {    
    ArModule.Config[] configs = new ArModule.Config[modules.Count];
    for (int i = 0; i < modules.Count; i++) {
      configs[i] = modules[i].ToConfig();
    }

    ArData.Save(MODULE_INVENTORY_KEY, configs);
  }

  public static void SavePlugins(List<ArPlugin> plugins) {
    ArPlugin.Config[] configs = new ArPlugin.Config[plugins.Count];
    for (int i = 0; i < plugins.Count; i++) {
      configs[i] = plugins[i].ToConfig();
    }

    ArData.Save(PLUGIN_INVENTORY_KEY, configs);
  }

  /// <summary>
  /// Appends to the given list without clearing it; nothing is added when the key is missing or
  /// fails to deserialize.
  /// </summary>
  public static void Load(List<ArModule> modules) {
    ArModule.Config[] configs = ArData.Load<ArModule.Config[]>(MODULE_INVENTORY_KEY);
    if (configs != null) {
      foreach (ArModule.Config cfg in configs) {
        modules.Add(new ArModule(cfg, false));
      }
    }
  }

  public static void LoadPlugins(List<ArPlugin> modules) {
    ArPlugin.Config[] configs = ArData.Load<ArPlugin.Config[]>(PLUGIN_INVENTORY_KEY);
    if (configs != null) {
      foreach (ArPlugin.Config cfg in configs) {
        modules.Add(new ArPlugin(cfg, true));
      }
    }
  }

  void Start() {
    ArWhiteBoard.visitedMenu = true;

    if (waitFrameBeforeStashing)
      StartCoroutine(WaitToHandleSessionResults());
    else
      HandleSessionResults();
  }

  IEnumerator WaitToHandleSessionResults() {
    // Yielding null resumes the coroutine on the next frame.
    yield return null;
    HandleSessionResults();
  }

  void HandleSessionResults() {
    // Only loaded when empty, since Load appends and would otherwise duplicate modules already
    // held.
    if (ArWhiteBoard.moduleStash.Count == 0) {
      Load(ArWhiteBoard.moduleStash);
    }
    if (ArWhiteBoard.pluginStash.Count == 0) {
      LoadPlugins(ArWhiteBoard.pluginStash);
    }

    if (ArWhiteBoard.visitedGame) {
      // Our goal here is to stash the remaining non-destroyed modules
      if (!ArWhiteBoard.session.victory) {
        // Note: logic here is if we DIDN'T win, don't trust the White
        // board loadout values, but load the modules from the ArLoadout
        // destination
        ArLoadout.Load();
      } else {
        UpdateModules(ArWhiteBoard.loadout);
        UpdatePlugins(ArWhiteBoard.plugins);
      }
    } else {
      ArLoadout.Load();
    }
    
    if (ArEventManager.Loadout.OnChanged != null) {
      ArEventManager.Loadout.OnChanged();
    }
    if (ArEventManager.Inventory.OnChanged != null) {
      ArEventManager.Inventory.OnChanged();
    }

    // A fresh session keeps a later menu visit from handling these results again.
    ArWhiteBoard.session = new Session();
  }

  public static void UpdateModules(ArModule[] loadout) {
    if (loadout != null) {
      foreach (ArModule module in loadout) {
        // The stashed flag keeps a module from being added twice across calls; null slots are
        // skipped.
        if (module != null && !module.stashed) {
          ArWhiteBoard.moduleStash.Add(module);
          module.stashed = true;
        }
      }

      SaveModules(ArWhiteBoard.moduleStash);
      ArLoadout.Save();
      if (ArEventManager.Loadout.OnChanged != null)
        ArEventManager.Loadout.OnChanged();
    }
  }

  public static void UpdatePlugins(ArPlugin[] plugins) {
    if (plugins != null) {
      foreach (ArPlugin plugin in plugins) {
        if (plugin != null && !plugin.stashed) {
          ArWhiteBoard.pluginStash.Add(plugin);
          plugin.stashed = true;
        }
      }
      // Unlike UpdateModules, no change event is raised here.
      SavePlugins(ArWhiteBoard.pluginStash);
      ArLoadout.Save();
    }
  }
}
