/*
 * On click, saves the current loadout through ArLoadout.
 */
using UnityEngine;

public class ArDebugSaveButton : MonoBehaviour {
  private void OnClick() {
    ArLoadout.Save();
  }
}
