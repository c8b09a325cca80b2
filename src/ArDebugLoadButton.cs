/*
 * On click, loads the loadout through ArLoadout, then raises Loadout.OnChanged so listeners
 * redraw.
 */
using UnityEngine;

public class ArDebugLoadButton : MonoBehaviour {
  private void OnClick() {
    ArLoadout.Load();
    ArEventManager.Loadout.OnChanged();
  }
}
