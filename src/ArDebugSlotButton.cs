using UnityEngine;

/// <summary>
/// On click, builds a module from the editor fields into loadout slot index, then raises
/// Loadout.OnChanged.
/// </summary>
public class ArDebugSlotButton : MonoBehaviour {
  public int index;

  private void OnClick() {
    ArDebugEditor.ConstructModule(index);
    ArEventManager.Loadout.OnChanged();
  }
}
