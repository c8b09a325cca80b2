/*
 * On click, copies the current loadout modules into the inventory, then raises Inventory.OnChanged
 * if it has subscribers.
 */
using UnityEngine;

public class ArDebugStashButton : MonoBehaviour {
  private void OnClick() {
    ArInventory.UpdateModules(ArWhiteBoard.loadout);

    if (ArEventManager.Inventory.OnChanged != null) {
      ArEventManager.Inventory.OnChanged();
    }
  }
}
