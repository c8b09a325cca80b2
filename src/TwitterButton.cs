/*
 * On click, shows an input popup for writing a tweet. When the user isn't logged in to Twitter,
 * Log In and Log Out buttons are added. The login state is read in Awake and again on each click
 * and each post. The login and logout actions rely on the value from the most recent read. Posting
 * sends the text typed into the popup, and only if the user is still logged in at that moment.
 */
using Prime31;

public class TwitterButton : UnityEngine.MonoBehaviour {
    #region CONSTANTS
    private const string CONSUMER_KEY      = "YOUR_TWITTER_CONSUMER_KEY";
    private const string CONSUMER_SECRET   = "YOUR_TWITTER_CONSUMER_SECRET";
    #endregion CONSTANTS


    #region PRIVATE_MEMBERS
    private string _tweet;
    private System.Action[] _TwitterPopUpActions;
    private string[] _TwitterPopUpStrings;
    private System.Action[] _LoggedInTwitterActions;
    private string[] _LoggedInTwitterStrings;

    private bool _alreadyLoggedIn;

    #endregion      PRIVATE_MEMBERS

    #region UNITY_CALLBACKS

    private void Awake() {
        // Label and action arrays line up by index, e.g. "Tweet" with PostUpdate and "Return" with
        // DoNothing.
        _TwitterPopUpActions = new System.Action[] { ConfirmLogIn, PostUpdate, LogOut, ArTypes.Popup.Generic.DoNothing };
        _TwitterPopUpStrings = new string[] { "Log In", "Tweet", "Log Out", "Return" };

        _LoggedInTwitterActions = new System.Action[] { PostUpdate, LogOut, ArTypes.Popup.Generic.DoNothing };
        _LoggedInTwitterStrings = new string[] { "Tweet", "Log Out", "Return" };

        _alreadyLoggedIn = TwitterAndroid.isLoggedIn();
    }

    private void Start() {
        TwitterAndroid.init(CONSUMER_KEY, CONSUMER_SECRET);
    }

    #endregion      UNITY_CALLBACKS

    #region INPUT_CALLBACKS
    private void OnClick() {
        _alreadyLoggedIn = TwitterAndroid.isLoggedIn();
        // The plugin is initialised on every click as well as in Start.
        TwitterAndroid.init(CONSUMER_KEY, CONSUMER_SECRET);
        if(_alreadyLoggedIn == false) {
            ArManagerReferences.popupManager.CreateInputPopup("Log in, then tap here to type your tweet",
                                                              _TwitterPopUpStrings,
                                                              _TwitterPopUpActions);
        }
        else {
            ArManagerReferences.popupManager.CreateInputPopup("Tap here to type your tweet",
                                                              _LoggedInTwitterStrings,
                                                              _LoggedInTwitterActions);
        }
    }
    #endregion      INPUT_CALLBACKS

    #region PRIVATE_CALLBACKS
    private void ConfirmLogIn() {
        // Checks the state cached at the last click or post, not a fresh query.
        if(_alreadyLoggedIn == false) {
            TwitterAndroid.showLoginDialog();
        }
    }

    private void LogOut() {
        if(_alreadyLoggedIn == true) {
            TwitterAndroid.logout();
        }
    }

    private void PostUpdate() {
        // A fresh read, so a login completed from this same popup counts. If not logged in,
        // nothing is posted and the typed text is dropped.
        _alreadyLoggedIn = TwitterAndroid.isLoggedIn();
        if(_alreadyLoggedIn == true) {
            _tweet = ArManagerReferences.popupManager.ReturnPopupInput();
            UnityEngine.Debug.Log("tweeted: " + _tweet);
            TwitterAndroid.postUpdate(_tweet);
        }
    }
    #endregion
}
