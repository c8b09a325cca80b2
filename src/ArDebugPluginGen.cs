/*
 * Debug MonoBehaviour that, on Q, W, E or R, generates a plugin at level 1, 5, 10 or 15 with the
 * flag false and replaces the GUIText with its ToString output.
 */
using UnityEngine;

public class ArDebugPluginGen : MonoBehaviour {

    public GUIText debugDisplay;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Each key is checked separately, so if several are pressed in one frame the last one
        // checked sets the text.
        if (Input.GetKeyDown(KeyCode.Q))
        {
            debugDisplay.text = ArPluginGen.GeneratePlugin(1, false).ToString();
        }

        if (Input.GetKeyDown(KeyCode.W))
        {
            debugDisplay.text = ArPluginGen.GeneratePlugin(5, false).ToString();
        }

        if (Input.GetKeyDown(KeyCode.E))
        {
            debugDisplay.text = ArPluginGen.GeneratePlugin(10, false).ToString();
        }

        if (Input.GetKeyDown(KeyCode.R))
        {
            debugDisplay.text = ArPluginGen.GeneratePlugin(15, false).ToString();
        }
    }
}
