/*
 * On click, calls ArLoadout.ClearModules with true.
 */
using UnityEngine;

public class ArDebugClearButton : MonoBehaviour {
  private void OnClick() {
    ArLoadout.ClearModules(true);
  }
}
