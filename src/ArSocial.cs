/*
 * Reached through instance, which creates a GameObject holding this component on first use. It
 * logs in to Facebook and Twitter and posts images through Prime31's Android plugins, reporting a
 * Result to a callback. Each login or post attaches a pair of handlers to the plugin's success and
 * failure events; whichever fires first removes both. On failure it pings a host: if the ping
 * completes within two seconds it reports the specific failure, otherwise NoConnection. Login and
 * logout also raise the matching ArEventManager.Social events.
 */
using System.Collections;
using Prime31;

public class ArSocial : UnityEngine.MonoBehaviour {

    public enum Result {
        Success,
        FailLogin,
        FailPost,
        NoConnection,
        NeedsOSUpdate,
        NeedsOSLogin,
        GenericFinished
    };

    private const float MAX_TIME = 2.0f;
    private const string POST_TEXT = "Check out this Module I found in Asterogue!";
    private const string POST_LINK = "http://www.game.example";

    private static ArSocial _instance;
    /// <summary>
    /// Unity's null check is also true for a destroyed component, so a new "Social Manager" object
    /// is then built.
    /// </summary>
    public static ArSocial instance {
        get {
            if(_instance == null) {
                _instance = new UnityEngine.GameObject("Social Manager").AddComponent<ArSocial>();
            }

            return _instance;
        }
    }
    private void OnApplicationQuit() {
        _instance = null;
    }

    /// <summary>
    /// Works out whether a failure was a connection problem. With no callback it ends at once
    /// without pinging.
    /// </summary>
    private IEnumerator CheckConnection(Result connectedResult, System.Action<Result> callback) {
        if(callback == null) {
            yield break;
        }

        var ping = new UnityEngine.Ping("google.com");
        float timeTaken = 0.0f;
        bool isConnected = true;

        // Time accumulates from ArTimeManager.deltaRealTime each frame. Past 2 seconds with no
        // reply, the host counts as unreachable. A ping that completes in time reports
        // connectedResult, e.g. FailPost.
        while(ping.isDone == false && isConnected == true) {
            timeTaken += ArTimeManager.deltaRealTime;
            if(timeTaken > MAX_TIME) {
                isConnected = false;
            }
            yield return null;
        }

        if(isConnected == true) {
            callback(connectedResult);
        }
        else {
            callback(Result.NoConnection);
        }
    }

    #region PUBLIC_METHODS
    #region FACEBOOK
    public void ShareImageFacebook(byte[] data, System.Action<Result> callback) {
        // Posting happens only after LoginFacebook reports Success; any other login result goes
        // straight to the callback.
        LoginFacebook((result) => {
            if(result != Result.Success) {
                if(callback != null) {
                    callback(result);
                }
                return;
            }

            System.Action<string, object> completionHandler = (error, obj) => {
                if(error != null) {
                    // A post error is reported as FailPost, or as NoConnection if the ping times
                    // out.
                    StartCoroutine(CheckConnection(Result.FailPost, callback));
                }
                else if(callback != null) {
                    callback(Result.Success);
                }
            };

            Facebook.instance.postImage(data, POST_TEXT + " " + POST_LINK, completionHandler);
        });
    }
    #endregion FACEBOOK

    #region TWITTER
    public bool TwitterIsLoggedIn() {
        return TwitterAndroid.isLoggedIn();
    }

    public void LogoutTwitter() {
        TwitterAndroid.logout();
        if(ArEventManager.Social.LogoutTwitter != null) {
            ArEventManager.Social.LogoutTwitter();
        }
    }

    public void LoginTwitter(System.Action<Result> callback) {
        // Already logged in: reports Success at once, with no dialog and no LoginTwitter event.
        if(TwitterAndroid.isLoggedIn()) {
            if(callback != null) {
                callback(Result.Success);
            }
            return;
        }

        // Declared as null first so each lambda can refer to the other and remove both, so at most
        // one of them runs per attempt.
        System.Action<string> OnLogin = null;
        System.Action<string> OnLoginFail = null;

        OnLogin = (username) => {
            TwitterAndroidManager.loginDidSucceedEvent -= OnLogin;
            TwitterAndroidManager.loginDidFailEvent -= OnLoginFail;
            if(ArEventManager.Social.LoginTwitter != null) {
                ArEventManager.Social.LoginTwitter();
            }
            if(callback != null) {
                callback(Result.Success);
            }
        };

        OnLoginFail = (error) => {
            TwitterAndroidManager.loginDidSucceedEvent -= OnLogin;
            TwitterAndroidManager.loginDidFailEvent -= OnLoginFail;
            StartCoroutine(CheckConnection(Result.FailLogin, callback));
        };

        TwitterAndroidManager.loginDidSucceedEvent += OnLogin;
        TwitterAndroidManager.loginDidFailEvent += OnLoginFail;
        TwitterAndroid.showLoginDialog();
    }

    public void ShareImageTwitter(byte[] imageData, System.Action<Result> callback) {
        string postContents = POST_TEXT + " " + POST_LINK;
        // This path calls the callback without a null check, so callers must pass one.
        LoginTwitter((result) => {
            if(result != Result.Success) {
                callback(result);
                return;
            }

            System.Action<object> OnPost = null;
            System.Action<string> OnPostFail = null;

            OnPost = (response) => {
                // These are general request events, so the first success or failure the plugin
                // raises after subscribing ends this attempt.
                TwitterAndroidManager.requestSucceededEvent -= OnPost;
                TwitterAndroidManager.requestFailedEvent -= OnPostFail;
                callback(Result.Success);
            };

            OnPostFail = (error) => {
                TwitterAndroidManager.requestSucceededEvent -= OnPost;
                TwitterAndroidManager.requestFailedEvent -= OnPostFail;
                StartCoroutine(CheckConnection(Result.FailPost, callback));
            };

            TwitterAndroidManager.requestSucceededEvent += OnPost;
            TwitterAndroidManager.requestFailedEvent += OnPostFail;
            TwitterAndroid.postUpdateWithImage(postContents, imageData);
        });
    }
    #endregion TWITTER

    #region FACEBOOK
    public bool FacebookIsLoggedIn() {
        return FacebookAndroid.isSessionValid();
    }

    public void LogoutFacebook() {
        FacebookAndroid.logout();
        if(ArEventManager.Social.LogoutFacebook != null) {
            ArEventManager.Social.LogoutFacebook();
        }
    }

    public void LoginFacebook(System.Action<Result> callback) {
        // A valid session short-circuits to Success without requesting publish permission.
        if(FacebookAndroid.isSessionValid()) {
            if(callback != null) {
                callback(Result.Success);
            }
            return;
        }

        System.Action OnLogin = null;
        System.Action<string> OnLoginFail = null;

        OnLogin = () => {
            FacebookManager.sessionOpenedEvent -= OnLogin;
            FacebookManager.loginFailedEvent -= OnLoginFail;
            // After a new session opens, publish permission is requested, then LoginFacebook is
            // raised and Success reported.
            FacebookAndroid.reauthorizeWithPublishPermissions(new string[]{ "publish_actions" }, FacebookSessionDefaultAudience.Everyone);
            if(ArEventManager.Social.LoginFacebook != null) {
                ArEventManager.Social.LoginFacebook();
            }
            if(callback != null) {
                callback(Result.Success);
            }
        };

        OnLoginFail = (error) =>
        {
            FacebookManager.sessionOpenedEvent -= OnLogin;
            FacebookManager.loginFailedEvent -= OnLoginFail;
            StartCoroutine(CheckConnection(Result.FailLogin, callback));
        };

        FacebookManager.sessionOpenedEvent += OnLogin;
        FacebookManager.loginFailedEvent += OnLoginFail;

        FacebookAndroid.login();
    }
    #endregion FACEBOOK

    #endregion PUBLIC_METHODS
}
