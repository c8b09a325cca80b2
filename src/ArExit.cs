/*
 * Quits the application when the Escape key is pressed.
 */
using UnityEngine;

public class ArExit : MonoBehaviour {

  void Update() {
    if (Input.GetKeyDown(KeyCode.Escape)) {
      Application.Quit();
    }
  }
}
