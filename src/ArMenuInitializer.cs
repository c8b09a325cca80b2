using UnityEngine;

public class ArMenuInitializer : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Reaching the menu marks the tutorial as played.
        ArProgress.playedTutorial = true;
	}
}
