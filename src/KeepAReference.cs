using UnityEngine;

// keeps a reference to another gameobject if a texture is created by this gameobject (attached to this component).
// see CreateTexture
[AddComponentMenu("Storage/Tests/KeepAReference")]
public class KeepAReference : MonoBehaviour {
    // these should all work only if there is some sort of reference counting occuring.
    // See "Deserializer.cs" line 330-ish for implemenation details.
    public GameObject reference;
    /// <summary>
    /// Plain public references; seeing them restored after a load is the point of this test.
    /// </summary>
    public CreateTexture createTextureTest;
}
