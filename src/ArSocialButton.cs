/*
 * Drives a checkbox that logs one service in or out. Checked means logged out and shows the
 * CONNECT label; unchecked means logged in and shows the LOGOUT label. A user toggle calls
 * ArSocial to log in or out. Login and logout events from ArSocial set the checkbox to match
 * without calling the service again. Handlers for the target's events are attached in OnEnable and
 * removed in OnDisable.
 */
using Prime31;

public class ArSocialButton : UnityEngine.MonoBehaviour {
    #region CONSTANTS
    private const string FACEBOOK_LOGOUT = "FACEBOOK LOGOUT";
    private const string FACEBOOK_LOGIN  = "FACEBOOK CONNECT";
    private const string TWITTER_LOGOUT  = "TWITTER LOGOUT";
    private const string TWITTER_LOGIN   = "TWITTER CONNECT";
    #endregion CONSTANTS

    #region PUBLIC_MEMBERS
    public ArShare.Target target;
    #endregion PUBLIC_MEMBERS
    #region PRIVATE_MEMBERS
    private ArSocial    _social;
    private UILabel     _label;
    private UICheckbox  _checkbox;
    /// <summary>
    /// While false, Toggle only changes the label. It stays false until the end of Start and around
    /// checkbox changes driven by events.
    /// </summary>
    private bool        _allowLogin;

    #endregion PRIVATE_MEMBERS

    #region UNITY_CALLBACKS
    private void Awake() {
        _social = ArSocial.instance;
        _checkbox = GetComponent<UICheckbox>();
        var trans = transform;
        _label = trans.Find("Label").GetComponent<UILabel>();
    }

    private void OnEnable() {
        _checkbox.onStateChange += Toggle;
        if(target == ArShare.Target.FACEBOOK) {
            ArEventManager.Social.LoginFacebook += OnLogin;
            ArEventManager.Social.LogoutFacebook += OnLogout;
        }
        else if(target == ArShare.Target.TWITTER) {
            ArEventManager.Social.LoginTwitter += OnLogin;
            ArEventManager.Social.LogoutTwitter += OnLogout;
        }
    }

    private void OnDisable() {
        _checkbox.onStateChange -= Toggle;
        if(target == ArShare.Target.FACEBOOK) {
            ArEventManager.Social.LoginFacebook -= OnLogin;
            ArEventManager.Social.LogoutFacebook -= OnLogout;
        }
        else if(target == ArShare.Target.TWITTER) {
            ArEventManager.Social.LoginTwitter -= OnLogin;
            ArEventManager.Social.LogoutTwitter -= OnLogout;
        }
    }

    /// <summary>
    /// Sets the first checkbox state from the current login. On the logged-out path Toggle is also
    /// called directly to set the label, and since _allowLogin is still false, no logout is
    /// attempted.
    /// </summary>
    private void Start() {
        if(IsLoggedIn()) {
            _checkbox.isChecked = false;
        }
        else {
            _checkbox.isChecked = true;
            Toggle(true);
        }
        _allowLogin = true;
    }
    #endregion 

    #region CALLBACKS
    private void OnLogin() {
        // _allowLogin is cleared around the assignment, so any Toggle it triggers only changes the
        // label.
        _allowLogin = false;
        _checkbox.isChecked = false;
        _allowLogin = true;
    }

    private void OnLogout() {
        _allowLogin = false;
        _checkbox.isChecked = true;
        _allowLogin = true;
    }

    /// <summary>
    /// loggingOut is the new checked state. True logs out if logged in and shows the connect label;
    /// false logs in if not logged in and shows the logout label. The label changes even when the
    /// service call is skipped.
    /// </summary>
    private void Toggle( bool loggingOut ) {
        if(loggingOut) {
            if(_allowLogin && IsLoggedIn()) {
                if(target == ArShare.Target.FACEBOOK) {
                    _social.LogoutFacebook();
                }
                else {
                    _social.LogoutTwitter();
                }
            }
            ShowLogin();
        }
        else {
            if(_allowLogin && IsLoggedIn() == false) {
                if(target == ArShare.Target.FACEBOOK) {
                    // No callback is passed; on success ArSocial raises the login event, which
                    // reaches OnLogin.
                    _social.LoginFacebook(null);
                }
                else {
                    _social.LoginTwitter(null);
                }
            }
            ShowLogout();
        }
    }
    #endregion CALLBACKS

    #region PRIVATE_METHODS
    private bool IsLoggedIn() {
        if(target == ArShare.Target.FACEBOOK) {
            return _social.FacebookIsLoggedIn();
        }
        else if(target == ArShare.Target.TWITTER) {
            return _social.TwitterIsLoggedIn();
        }

        // Any target other than the two handled counts as logged out.
        return false;
    }
    private void ShowLogin() {
        string message = string.Empty;
        if(target == ArShare.Target.FACEBOOK) {
            message = FACEBOOK_LOGIN;
        }
        else if(target == ArShare.Target.TWITTER) {
            message = TWITTER_LOGIN;
        }
        _label.text = message;
    }

    private void ShowLogout() {
        string message = string.Empty;
        if(target == ArShare.Target.FACEBOOK) {
            message = FACEBOOK_LOGOUT;
        }
        else if(target == ArShare.Target.TWITTER) {
            message = TWITTER_LOGOUT;
        }
        _label.text = message;
    }
    #endregion PRIVATE_METHODS
}
