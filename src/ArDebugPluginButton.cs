/*
 * On click, builds a plugin from the editor fields into plugin slot index, copies the plugin array
 * into the inventory, then raises the loadout and inventory change events if either has
 * subscribers.
 */
using UnityEngine;

public class ArDebugPluginButton : MonoBehaviour {
  public int index;
  
  private void OnClick() {
    ArDebugEditor.ConstructPlugin(index);
    ArInventory.UpdatePlugins(ArWhiteBoard.plugins);
    
    if (ArEventManager.Loadout.OnChanged != null) {
      ArEventManager.Loadout.OnChanged();
    }
    
    if (ArEventManager.Inventory.OnChanged != null) {
      ArEventManager.Inventory.OnChanged();
    }
  }
}
