/*
 * In Awake, sets the render queue of the sibling UITexture's material to queue, which is 3000
 * unless changed in the inspector.
 */
using UnityEngine;

public class UITextureQueue : MonoBehaviour {
    [SerializeField]
    public int queue = 3000;

    protected void Awake() {
        UITexture uiTexture = GetComponent<UITexture> ();

        uiTexture.material.renderQueue = queue;
    }
}
