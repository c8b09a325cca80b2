/*
 * Opens a popup that offers Twitter or Facebook on click. Choosing one opens a second popup whose
 * buttons depend on whether the user is logged in to that service at that moment. Start builds
 * each label array with an action array matched by position. The login state read when a service
 * popup opens is cached, and the Twitter login and logout actions check that cached value. Posting
 * sends fixed text, and the Facebook result is logged through completionHandler.
 */
using Prime31;

public class ArOldShareButton : UnityEngine.MonoBehaviour {
    #region CONSTANTS
    private const string CONSUMER_KEY      = "YOUR_TWITTER_CONSUMER_KEY";
    private const string CONSUMER_SECRET   = "YOUR_TWITTER_CONSUMER_SECRET";
    #endregion CONSTANTS

    #region MEMBERS
    private System.Action[] _sharePopupActions;
    private string[]        _sharePopupButtonLabels;

    private System.Action[] _twitterNotLoggedInActions;
    private string[]        _twitterNotLoggedInButtons;

    private System.Action[] _twitterLoggedInActions;
    private string[]        _twitterLoggedInButtons;

    private System.Action[] _facebookNotLoggedInActions;
    private string[]        _facebookNotLoggedInButtons;

    private System.Action[] _facebookLoggedInActions;
    private string[]        _facebookLoggedInButtons;

    private bool            _loggedIntoTwitter;
    private bool            _loggedIntoFacebook;

    #endregion MEMBERS

    #region UNITY_CALLBACKS
    private void Start() {
        UnityEngine.Debug.Log("this happened");
        
        // Each action array lines up by index with the label array built after it, e.g. "Twitter"
        // with OpenShareToTwitter and "Return" with DoNothing. Reordering one without the other
        // pairs labels with the wrong actions.
        _sharePopupActions = new System.Action[] { OpenShareToTwitter,
                                                   OpenShareToFacebook,
                                                   ArTypes.Popup.Generic.DoNothing };
        
        _sharePopupButtonLabels = new string [] { "Twitter", "Facebook", "Return" };

        _twitterNotLoggedInActions = new System.Action[] { TwitterLogIn,
                                                           ArTypes.Popup.Generic.DoNothing };

        _twitterNotLoggedInButtons = new string [] { "Login to Twitter", "Return" };

        _twitterLoggedInActions = new System.Action[] { TwitterPostImage, 
                                                        TwitterLogOut,
                                                        ArTypes.Popup.Generic.DoNothing };

        _twitterLoggedInButtons = new string [] { "Post Module", "Logout", "Return" };

        _facebookNotLoggedInActions = new System.Action[] { FacebookLogIn, 
                                                            ArTypes.Popup.Generic.DoNothing };

        _facebookNotLoggedInButtons = new string [] { "Login to Facebook", "Return" };
        
        _facebookLoggedInActions = new System.Action[] { FacebookPostImage,
                                                         FacebookLogOut,
                                                         ArTypes.Popup.Generic.DoNothing };

        _facebookLoggedInButtons = new string[] { "Post Module", "Logout", "Return" };
    }
    #endregion  UNITY_CALLBACKS

    #region INPUT_CALLBACKS
    private void OnClick() {
        ArManagerReferences.popupManager.CreatePopup("Share to Facebook or Twitter?", _sharePopupButtonLabels, _sharePopupActions);
    }
    #endregion  INPUT_CALLBACKS

    #region PRIVATE_METHODS
    private void OpenShareToTwitter() {
        // The cached state is what TwitterLogIn and TwitterLogOut check later, not a fresh query.
        _loggedIntoTwitter = TwitterAndroid.isLoggedIn();

        if(_loggedIntoTwitter == true) {
            ArManagerReferences.popupManager.CreatePopup("Post this Module to Twitter?", _twitterLoggedInButtons, _twitterLoggedInActions);
        }
        else {
            ArManagerReferences.popupManager.CreatePopup("Login to post Module to Twitter", _twitterNotLoggedInButtons, _twitterNotLoggedInActions);
            // The Twitter client is initialised on the not-logged-in path only, right after the
            // login popup is created.
            TwitterAndroid.init(CONSUMER_KEY, CONSUMER_SECRET);
        }
    }

    private void OpenShareToFacebook() {
        _loggedIntoFacebook = FacebookAndroid.isSessionValid();

        if(_loggedIntoFacebook == true) {
            ArManagerReferences.popupManager.CreatePopup("Post Module to Facebook?", _facebookLoggedInButtons, _facebookLoggedInActions);
        }
        else {
            // Facebook is initialised on the not-logged-in path only, before its login popup is
            // shown.
            FacebookAndroid.init(true);
            ArManagerReferences.popupManager.CreatePopup("Post Module to Facebook?", _facebookNotLoggedInButtons, _facebookNotLoggedInActions);
        }
    }

    #region TWITTER
    private void TwitterLogIn() {
        // Relies on the state cached when the Twitter popup opened.
        if(_loggedIntoTwitter == false) {
            TwitterAndroid.showLoginDialog();
        }
    }

    private void TwitterLogOut() {
        if(_loggedIntoTwitter == true) {
            TwitterAndroid.logout();
        }
    }

    private void TwitterPostImage() {
        TwitterAndroid.postUpdate("Testing in-game Twitter updates!");
    }
    #endregion TWITTER

    #region FACEBOOK
    private void FacebookLogIn() {
        // Logs in asking only for the email read permission.
        FacebookAndroid.loginWithReadPermissions(new string[]{ "email" });
    }

    private void FacebookLogOut() {
        FacebookAndroid.logout();
    }

    private void FacebookPostImage() {
        // Publish permission is requested first, then the message is posted. The outcome goes to
        // completionHandler.
        FacebookAndroid.reauthorizeWithPublishPermissions(new string[]{ "publish_actions" }, FacebookSessionDefaultAudience.Everyone);
        Facebook.instance.postMessage("Testing in-game posting to Facebook!", completionHandler);
    }

    /// <summary>
    /// Logs the error if one is given, otherwise logs the result object.
    /// </summary>
    private void completionHandler(string error, object result) {
        if(error != null) {
            UnityEngine.Debug.LogError(error);
        }
        else {
            Prime31.Utils.logObject(result);
        }
    }
    #endregion FACEBOOK
    #endregion PRIVATE_METHODS
}
