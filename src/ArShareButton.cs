/*
 * On click raises the Share event with this button's target; it does nothing when no handler is
 * subscribed.
 */
using Prime31;

public class ArShareButton : UnityEngine.MonoBehaviour {

    #region PUBLIC_MEMBERS
    public ArShare.Target target;
    #endregion PUBLIC_MEMBERS

    #region INPUT_CALLBACKS
    private void OnClick() {
        if(ArEventManager.Social.Share != null) {
            ArEventManager.Social.Share(target);
        }
    }
    #endregion      INPUT_CALLBACKS
}
