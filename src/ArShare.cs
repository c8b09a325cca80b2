/*
 * Shares an image of the module shown in a tooltip to Facebook or Twitter. A Share event makes
 * OnShare ask for confirmation. Capture then reactivates this object, shows an animated waiting
 * popup, loads the module into shareTooltip and renders renderCamera to a 480x320 image. The image
 * bytes go to ArSocial for the stored target. The result callback stops the waiting animation and
 * shows a message whose OK button runs Finished, which hides the popup and deactivates the object
 * again.
 */
using Prime31;

public class ArShare : UnityEngine.MonoBehaviour {

    public enum Target {
        FACEBOOK,
        TWITTER
    }

    #region CONSTANTS
    private const int   WIDTH = 480;
    private const int   HEIGHT = 320;
    public const string CONSUMER_KEY = "YOUR_TWITTER_CONSUMER_KEY";
    public const string CONSUMER_SECRET = "YOUR_TWITTER_CONSUMER_SECRET";
    #endregion CONSTANTS

    #region PUBLIC_MEMBERS
    public UnityEngine.Camera   renderCamera;
    public ArTooltip            shareTooltip;
    public ArTooltipManager     tooltipManager;
    #endregion PUBLIC_MEMBERS

    #region PRIVATE_MEMBERS
    private Target              _target;
    /// <summary>
    /// One-element action array, filled in Start, used as the OK button's action on result popups.
    /// </summary>
    private System.Action[]     _finished = new System.Action[1];
    #endregion PRIVATE_MEMBERS

    #region UNITY_CALLBACKS
    private void Awake() {
    }

    private void Start() {
        _finished[0] = Finished;
        TwitterAndroid.init(CONSUMER_KEY, CONSUMER_SECRET);
        FacebookAndroid.init(true);
        // After initialising both services, the object deactivates itself; only Capture turns it
        // back on.
        StartCoroutine(DisableLater());
    }
    private System.Collections.IEnumerator DisableLater() {
        // Two frames pass before deactivation.
        yield return null;
        yield return null;
        gameObject.SetActive(false);
    }
    private void OnEnable() {
        // Removing before adding keeps a single subscription across repeated enables. The handler
        // is never removed on disable, so OnShare still runs while the object is inactive.
        ArEventManager.Social.Share -= OnShare;
        ArEventManager.Social.Share += OnShare;
    }
    #endregion UNITY_CALLBACKS

    #region PRIVATE_METHODS
    private void OnShare( Target target ) {
        // If any of the three references is unassigned, the request is ignored and no popup
        // appears.
        if(renderCamera == null ||
           shareTooltip == null ||
           tooltipManager == null) {
            return;
        }

        // Stored for ShareImage, which runs later, once the rendered image is ready.
        _target = target;

        string targetText = target == Target.FACEBOOK ? "Facebook" : "Twitter";
        ArManagerReferences.popupManager.CreatePopup("Do you want to share this module to " + targetText + "?",
                                                     ArTypes.Popup.Generic.YES_NO_STRINGS,
                                                     new System.Action[]{ Capture, ArTypes.Popup.Generic.DoNothing });
    }

    private void Capture() {
        gameObject.SetActive(true);

        StartCoroutine(WaitingPopup());

        ArModule module;
        ArEquipment equipment = tooltipManager.equipment;
        // A plugin is shared through the module in its DroneSlot; any equipment not of type MODULE
        // is cast to ArPlugin.
        if(equipment.equipmentType == ArEquipment.EquipmentType.MODULE) {
            module = (ArModule)equipment;
        }
        else {
            var plugin = (ArPlugin)equipment;
            module = plugin.DroneSlot;
        }

        shareTooltip.SetModule(module);
        // Rendering runs as a coroutine that passes the image bytes to ShareImage when done.
        StartCoroutine(ArImageUtil.RenderTextureToImage(renderCamera, WIDTH, HEIGHT, ShareImage));
    }

    private System.Collections.IEnumerator WaitingPopup() {
        int dots = 0;
        bool waiting = true;
        // Clearing waiting ends the loop on its next pass; the popup is hidden at once.
        System.Action CancelAction = () => {
            waiting = false;
            ArManagerReferences.popupManager.HidePopup();
        };

        System.Action[] actions = new System.Action[] { CancelAction };
        string[] labels = new string[] { "Cancel" };

        while(waiting) {
            string message = "Waiting";
            for(int i = 0; i < dots; ++i) {
                // Each dot adds one point on both sides: 0 gives "Waiting", 3 gives
                // "...Waiting...". Dots then wraps back to 0, one step per second.
                message = "." + message + ".";
            }

            ArManagerReferences.popupManager.UpdatePopup(message, labels, actions);

            dots = (dots + 1) % 4;
            yield return new UnityEngine.WaitForSeconds(1f);
        }
    }

    protected void ShareImage( byte[] data ) {
        System.Action<ArSocial.Result> callback = (result) => {
            string message = string.Empty;
            // Maps each result to a message. GenericFinished closes the share through Finished and
            // leaves the message empty.
            switch(result) {
                case(ArSocial.Result.Success) :
                    message = "Success!";
                break;

                case(ArSocial.Result.FailLogin) :
                    message = "Login Failed, please check your credentials";
                break;

                case(ArSocial.Result.FailPost) :
                    message = "Failed to post, unknown error";
                break;

                case(ArSocial.Result.NoConnection) :
                    message = "Could not connect to the internet, please check your connection";
                break;

                case(ArSocial.Result.NeedsOSUpdate) :
                    message = "Please update your device's operating system to share this Module.";
                break;

                case(ArSocial.Result.NeedsOSLogin) :
                    message = "Please log in through your device's settings to share this Module.";
                break;

                case(ArSocial.Result.GenericFinished) :
                    Finished();
                break;

            }

            // Stops WaitingPopup, along with any other coroutine on this component, before the
            // result replaces the popup.
            StopAllCoroutines();
            ArManagerReferences.popupManager.UpdatePopup(message, ArTypes.Popup.Generic.OK_STRING, _finished);
        };

        switch(_target) {
        case(Target.FACEBOOK) :
            ArSocial.instance.ShareImageFacebook(data, callback);
        break;

        case(Target.TWITTER) :
            ArSocial.instance.ShareImageTwitter(data, callback);
        break;
        }
    }

    protected void SaveFile( byte[] data) {
        System.IO.File.WriteAllBytes(UnityEngine.Application.dataPath + "/../Builds/screenshot.png", data);
        StopAllCoroutines();
        ArManagerReferences.popupManager.UpdatePopup("Success!", ArTypes.Popup.Generic.OK_STRING, _finished);
    }

    private void Finished() {
        // Deactivating here puts the object back in the state DisableLater left it in, ready for
        // the next Capture.
        gameObject.SetActive(false);
        ArManagerReferences.popupManager.HidePopup();
    }
    #endregion PRIVATE_METHODS
}
