using UnityEngine;

/// <summary>
/// For making sure everything is intialized correctly, and guarding against saving/loading errors.
/// </summary>
public class ArSceneInitializer : MonoBehaviour {

    public ArAttackPrefabs attackPrefabs;

	// Use this for initialization
	void Start () {
        // Returns early while LevelSerializer is restoring a saved scene.
        if (LevelSerializer.IsDeserializing) {
            return;
        }
    }
}
