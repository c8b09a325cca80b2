/*
 * On click, reads an integer from the "Random Rank" field and passes it to
 * ArModuleGen.GenerateLoadout. Text that is not a number makes int.Parse throw.
 */
using UnityEngine;

public class ArRandomLoadout : MonoBehaviour {
  private void OnClick() {
    int rank = int.Parse(GameObject.Find("Random Rank").GetComponent<UINumberInput>().text);

    ArModuleGen.GenerateLoadout(rank);
  }
}
