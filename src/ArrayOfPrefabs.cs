using UnityEngine;

// demonstrates serialization with GUIStyle and prefab arrays.
public class ArrayOfPrefabs : MonoBehaviour {
	public GUIStyle style;
	public Transform[] prefabs;
	// ensuring that TextAssets are serialized
	public TextAsset aTextAsset;
	
	void Start () {
		// Don't change things if we're deserializing or the test will not pass
        if ( LevelSerializer.IsDeserializing )
            return;
		
		// Runs only on a fresh start, so a red label after a load shows the style was restored.
		style.normal.textColor = Color.red;
	}
	
	void OnGUI() {
		GUILayout.FlexibleSpace();
		
		// if serialization isn't working, this will be white
		GUILayout.Label("Hello", style);
		
		GUILayout.FlexibleSpace();
	}
}
