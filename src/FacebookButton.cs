/*
 * On click, checks whether the Facebook session is valid. If it isn't, a popup offers login; if it
 * is, an input popup opens whose first button posts the typed text to the user's wall. Start
 * initialises the plugin and builds label arrays with action arrays matched by position. Each post
 * asks for publish permission first and logs the outcome.
 */
using Prime31;

public class FacebookButton : UnityEngine.MonoBehaviour {
    #region PRIVATE_MEMBERS
    private System.Action[] _facebookActions;
    private string[] _facebookButtonStrings;
    private System.Action[] _facebookActionsLoggedIn;
    private string[] _facebookButtonStringsLoggedIn;

    private bool _isLoggedIn;

    #endregion      PRIVATE_MEMBERS

    #region UNITY_CALLBACKS
    private void Start() {
        FacebookAndroid.init(true);
        _facebookActions = new System.Action[] { FacebookLogIn, ArTypes.Popup.Generic.DoNothing };
        // Labels line up by index with _facebookActions: "Log In" runs FacebookLogIn, "Return"
        // runs DoNothing.
        _facebookButtonStrings = new string[] { "Log In", "Return" };

        _facebookActionsLoggedIn = new System.Action[] { PostToWall, FacebookLogOut, ArTypes.Popup.Generic.DoNothing };
        _facebookButtonStringsLoggedIn = new string[] { "Post to Wall", "Log Out", "Return" };
    }
    #endregion      UNITY_CALLBACKS

    #region INPUT_CALLBACKS
    private void OnClick() {
        // The state is read fresh on every click, so logging in or out elsewhere changes which
        // popup appears.
        _isLoggedIn = FacebookAndroid.isSessionValid();
        UnityEngine.Debug.Log("_isLoggedIn: " + FacebookAndroid.isSessionValid());

        if(_isLoggedIn == false) {
            ArManagerReferences.popupManager.CreatePopup("Log in to post to your Wall",
                                                         _facebookButtonStrings,
                                                         _facebookActions);
        }
        else {
            // An input popup is used so PostToWall can read the typed text.
            ArManagerReferences.popupManager.CreateInputPopup("Tap here to type your wall post",
                                                              _facebookButtonStringsLoggedIn,
                                                              _facebookActionsLoggedIn);

        }
    }
    #endregion      INPUT_CALLBACKS


    private void completionHandler(string error, object result) {
        if(error != null) {
            UnityEngine.Debug.LogError(error);
        }
		else {
			Prime31.Utils.logObject(result);
		}
    }

    private void FacebookLogIn() {
        FacebookAndroid.loginWithReadPermissions(new string[]{ "email" });
    }

    private void FacebookLogOut() {
        FacebookAndroid.logout();
    }

    private void PostToWall() {
        // Reads whatever text is in the current input popup when the button runs.
        string _fbpost = ArManagerReferences.popupManager.ReturnPopupInput();
        UnityEngine.Debug.Log("wallpost: " + _fbpost);
        // Publish permission is requested before every post; the error or response is logged by
        // completionHandler.
        FacebookAndroid.reauthorizeWithPublishPermissions(new string[]{ "publish_actions" }, FacebookSessionDefaultAudience.Everyone);
        Facebook.instance.postMessage(_fbpost, completionHandler);
    }
}
