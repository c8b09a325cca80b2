/// <summary>
/// When created, sets the NGUI root's manual height to the screen's height in pixels.
/// </summary>
public class ArShareUI : UnityEngine.MonoBehaviour {
    private void Awake() {
        var root = gameObject.GetComponent<UIRoot>();
        root.manualHeight = UnityEngine.Screen.height;
    }

    public static void SetupShare(UnityEngine.Transform parent, ArModule module) {
    }
}
