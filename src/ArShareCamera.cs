/// <summary>
/// Gives the attached camera a new screen-sized render texture with no depth buffer, so it renders
/// offscreen.
/// </summary>
public class ArShareCamera : UnityEngine.MonoBehaviour {
    private void Awake() {
        UnityEngine.Camera camera = this.camera;
        camera.targetTexture = new UnityEngine.RenderTexture(UnityEngine.Screen.width, UnityEngine.Screen.height, 0);
    }
}
