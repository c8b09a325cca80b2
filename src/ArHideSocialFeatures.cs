/// <summary>
/// Stores a share target and a login-button flag set in the inspector; it has no behaviour of its
/// own.
/// </summary>
public class ArHideSocialFeatures : UnityEngine.MonoBehaviour {
    public ArShare.Target target;
    public bool loginButton;
}
