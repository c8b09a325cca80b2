/*
 * Runs the main menu as a state machine of title, main, campaign, options, store, raid and game
 * states, whose enter and exit callbacks drive tweens, sounds and input masking. Awake caches
 * scene objects by hierarchy path and builds the states. Start needs the button grid found in the
 * scene: it wires the transitions, whose conditions poll button triggers, and makes the title
 * state the initial one. Exit callbacks and transition actions return ArPromise objects that
 * resolve from tween onFinished handlers, and each handler clears its tween's onFinished. While a
 * tween runs, the camera's event mask is swapped for an empty one, so no button can be pressed
 * mid-animation. The chosen play type is kept in a field that GameEnter reads to pick the scene to
 * load.
 */
using UnityEngine;

/// <summary>
/// The main menu contains a complex flow of mutually exclusive states that govern
/// a bunch of related behaviors.  Here we isolate the mechanics of running the 
/// behavior of the main menu.
/// </summary>
public class ArMenuStateManager : MonoBehaviour {
	/// <summary>
	/// Prefix for the eight blast shield paths. Awake appends 1 through 8, so index 0 holds
	/// blastShield_1 and index 7 holds blastShield_8.
	/// </summary>
	private const string FIND_BLASTSHIELD							= "Menu Camera/Background Panel/BLASTSHIELDS/blastShield_";
	private const string FIND_TAPTOPLAY								= "Menu Camera/Background Panel/TAPTOPLAY";
	private const string FIND_CAMPAIGN_RETURN						= "Menu Camera/Main Panel/Anchor (Left)/Return (Button)";
	private const string FIND_OPTIONS_BUTTON						= "Menu Camera/Options Panel/OPTIONS/TOP/Return (Button)";
	private const string FIND_STORE_BUTTON							= "Menu Camera/Store Panel/STORE/Return (Button)";
    private const string FIND_RAID_RETURN_BUTTON                    = "Menu Camera/Raid Panel/RAID/Return (Button)";
    private const string FIND_RAID_BUTTON                           = "Menu Camera/Raid Panel/RAID/Raid Engage (Button)";
	private const string FIND_MAIN_HELP_TWEEN						= "Menu Camera/Overhead Panel/Anchor (Help Button)/Help Button (Menu)";
	private const string FIND_HUD_TWEEN								= "Menu Camera/Overhead Panel/OVERHEAD TWEEN";
	private const string FIND_BACKGROUND_TWEEN						= "Menu Camera/Background Panel";
	/// <summary>
	/// A child name looked up under a grid button, not from the menu root, to reach that button's
	/// background sprite.
	/// </summary>
	private const string FIND_CAMPAIGN_BUTTON_BACKGROUND			= "Screen_bg";
    private const string FIND_CHEAT_BUTTONS                         = "Menu Camera/!DEBUG Panel/Anchor (Unlocks)";

    /// <summary>
    /// Slide-in targets assigned to each grid button's positionTween.to. Campaign buttons travel to
    /// x 670 and main buttons to x 500, and the label is moved to match.
    /// </summary>
    private static readonly Vector3     CAMPAIGN_BUTTON_SIZE        = new Vector3(670.0f, 0.0f, 0.0f);
    private static readonly Vector3     MAIN_BUTTON_SIZE            = new Vector3(500.0f, 0.0f, 0.0f);
    private static readonly Vector3     MAIN_TEXT_POSITION          = new Vector3(340.0f, 5.0f, -5.0f);
    private static readonly Vector3     CAMPAIGN_TEXT_POSITION      = new Vector3(420.0f, 5.0f, -5.0f);

    /// <summary>
    /// The HUD first drops from y 850 to 700 with a bounce. After that intro, HUDEnter swaps in the
    /// ready values (65 to 700, eased) for later plays of the same tween.
    /// </summary>
    private static readonly Vector3     HUD_INTRO_TWEEN_FROM        = new Vector3(0.0f, 850.0f, 0.0f);
    private static readonly Vector3     HUD_INTRO_TWEEN_TO          = new Vector3(0.0f, 700.0f, 0.0f);
    private static readonly Vector3     HUD_READY_TWEEN_FROM        = new Vector3(0.0f, 65.0f, 0.0f);
    private static readonly Vector3     HUD_READY_TWEEN_TO          = new Vector3(0.0f, 700.0f, 0.0f);
    /// <summary>
    /// Background tint for grid button 3 in the campaign menu. Entering the main menu copies button
    /// 0's tint back onto it.
    /// </summary>
    private static readonly Color       RAID_CAMPAIGN_BUTTON_COLOR  = new Color(0.4f, 0.0f, 0.0f);

    enum Background
    {
        MAIN,
        SCRAPCO,
        OPTIONS
    }

    enum PlayType
    {
        SUNSETCRUST,
        GLITCHLIGHT,
        CPU,
        RAID,
        TUTORIAL
    }

    private GameObject          _cheatButtons;
    /// <summary>
    /// Set by the Select methods from transition actions and read by GameEnter. Until one of them
    /// runs it holds SUNSETCRUST, the enum's first member.
    /// </summary>
    private PlayType            _playType;


	public UICamera             menuCamera;
    private ArMenuButtonGrid    _buttonGrid;

    private ArMenuButton        _titleButton;
    private ArMenuButton        _campaignReturn;
    private ArMenuButton        _optionsButton;
    private ArMenuButton        _storeButton;
    private ArMenuButton        _raidReturnButton;
    private ArMenuButton        _raidButton;

    private TweenAlpha          _mainHelpTween;
    private TweenPosition       _HUDTween;
    private TweenPosition       _backgroundTween;
    /// <summary>
    /// Ordered by shield number. TitleExit plays them from the last index down to index 0.
    /// </summary>
    private TweenPosition[]     _blastShields;
    private TweenAlpha          _tapToPlay;


    private ArStateMachine      _menuStateMachine;
    private ArState             _titleMenu;
    private ArState             _mainMenu;
    private ArState             _campaignMenu;
    private ArState             _optionsMenu;
    private ArState             _storeMenu;
    private ArState             _raidMenu;
    private ArState             _game;

    private ArTransition        _fromTitleToMain;
    private ArTransition        _fromMainToCampaign;
    private ArTransition        _fromMainToStore;
    private ArTransition        _fromMainToOptions;
    private ArTransition        _fromMainToTutorial;
    private ArTransition        _fromCampaignToGAME1;
    private ArTransition        _fromCampaignToGAME2;
    private ArTransition        _fromCampaignToGAME3;
    private ArTransition        _fromCampaignToRaid;
    private ArTransition        _fromCampaignToMain;
    private ArTransition        _fromOptionsToMain;
    private ArTransition        _fromStoreToMain;
    private ArTransition        _fromRaidToCampaign;
    private ArTransition        _fromRaidToGame;
    /// <summary>
    /// _eventMask keeps the camera's receiver mask from Awake. _emptyMask is 0 and matches no
    /// layer, so assigning it stops the camera from delivering input while tweens run.
    /// </summary>
    private LayerMask           _eventMask, _emptyMask = 0;
    /// <summary>
    /// True after TransitGridForward and false after TransitGridReverse. It only decides whether
    /// the slide-in sound plays.
    /// </summary>
    private bool                _gridPosition = false;

    void Awake() {
        // Captured before anything swaps in the empty mask, so every later restore returns to the
        // scene's configured mask.
        _eventMask = menuCamera.eventReceiverMask;

        _blastShields = new TweenPosition[8];
        Transform menu = transform;
        for (int i = 0; i < _blastShields.Length; i++) {
            // Each of the eight paths must resolve to an object carrying a TweenPosition before
            // the later lookups run.
            _blastShields[i] = menu.Find(FIND_BLASTSHIELD + (i + 1).ToString()).GetComponent<TweenPosition>();
        }

        _tapToPlay = menu.Find(FIND_TAPTOPLAY).GetComponent<TweenAlpha>();
        // The title button is the parent of the first shield, so deactivating it in TitleExit also
        // hides that shield, which is never deactivated on its own.
        _titleButton = _blastShields[0].transform.parent.GetComponent<ArMenuButton>();
        _campaignReturn = menu.Find(FIND_CAMPAIGN_RETURN).GetComponent<ArMenuButton>();
        _optionsButton = menu.Find(FIND_OPTIONS_BUTTON).GetComponent<ArMenuButton>();
        _storeButton = menu.Find(FIND_STORE_BUTTON).GetComponent<ArMenuButton>();
        _raidReturnButton = menu.Find(FIND_RAID_RETURN_BUTTON).GetComponent<ArMenuButton>();
        _raidButton = menu.Find(FIND_RAID_BUTTON).GetComponent<ArMenuButton>();
        _mainHelpTween = menu.Find(FIND_MAIN_HELP_TWEEN).GetComponent<TweenAlpha>();
        _HUDTween = menu.Find(FIND_HUD_TWEEN).GetComponent<TweenPosition>();
        _backgroundTween = menu.Find(FIND_BACKGROUND_TWEEN).GetComponent<TweenPosition>();

        // Each state pairs an enter callback and an exit callback that return ArPromise. The
        // transitions linking the states are added in Start, once the button grid has been found.
        _titleMenu = new ArState(TitleEnter, null, TitleExit);
        _mainMenu = new ArState(MainEnter, null, MainExit);
        _campaignMenu = new ArState(CampaignEnter, null, CampaignExit);
        _optionsMenu = new ArState(OptionsEnter, null, OptionsExit);
        _storeMenu = new ArState(StoreEnter, null, StoreExit);
        _raidMenu = new ArState(RaidEnter, null, RaidExit);
        _game = new ArState(GameEnter, null, null);

        // Optional debug unlock panel. CampaignEnter and CampaignExit toggle it only when it was
        // found.
        if (menu.Find(FIND_CHEAT_BUTTONS).gameObject != null)
        {
            _cheatButtons = menu.Find(FIND_CHEAT_BUTTONS).gameObject;
        }
    }

    // Use this for initialization
    void Start() {
        // Finds the button grid in the scene
        _buttonGrid = (ArMenuButtonGrid)FindObjectOfType(typeof(ArMenuButtonGrid));

        // Every transition below reads _buttonGrid.menuButtons, so this wiring must follow the
        // grid lookup. The transition's action is TransitGridForward here, which slides the grid
        // in.
        _fromTitleToMain = new ArTransition(
            new ArDelegateCondition(_titleButton.Triggered),
            _mainMenu,
            TransitGridForward);

        // Main-menu meaning of the four grid buttons: 0 opens the campaign, 1 the store, 2 the
        // options, and 3 starts the tutorial.
        _fromMainToCampaign = new ArTransition(
            new ArDelegateCondition(_buttonGrid.menuButtons[0].Triggered),
            _campaignMenu,
            TransitGridForward);

        _fromMainToStore = new ArTransition(
            new ArDelegateCondition(_buttonGrid.menuButtons[1].Triggered),
            _storeMenu,
            TransitGridReverse);
        // Store and options also slide the background. The grid slide-out is the constructor
        // action, and the background tween is added through updateActions.
        _fromMainToStore.updateActions += TweenBackgroundScrapco;

        _fromMainToOptions = new ArTransition(
            new ArDelegateCondition(_buttonGrid.menuButtons[2].Triggered),
            _optionsMenu,
            TransitGridReverse);
        _fromMainToOptions.updateActions += TweenBackgroundOptions;

        _fromMainToTutorial = new ArTransition(
            new ArDelegateCondition(_buttonGrid.menuButtons[3].Triggered),
            _game,
            TransitGridReverse);
        _fromMainToTutorial.updateActions += SelectTUTORIAL;

        // Campaign-menu meaning of the same four buttons: 0 to 2 start a game at a tier and 3
        // opens the raid menu. Each adds a Select action that records the play type GameEnter
        // reads.
        _fromCampaignToGAME1 = new ArTransition(
            new ArDelegateCondition(_buttonGrid.menuButtons[0].Triggered),
            _game,
            TransitGridReverse);
        _fromCampaignToGAME1.updateActions += SelectGAME1;

        _fromCampaignToGAME2 = new ArTransition(
            new ArDelegateCondition(_buttonGrid.menuButtons[1].Triggered),
            _game,
            TransitGridReverse);
        _fromCampaignToGAME2.updateActions += SelectGAME2;

        _fromCampaignToGAME3 = new ArTransition(
            new ArDelegateCondition(_buttonGrid.menuButtons[2].Triggered),
            _game,
            TransitGridReverse);
        _fromCampaignToGAME3.updateActions += SelectGAME3;

        _fromCampaignToRaid = new ArTransition(
            new ArDelegateCondition(_buttonGrid.menuButtons[3].Triggered),
            _raidMenu,
            TransitGridReverse);
        // The raid type is recorded as the raid menu opens, before the later raid-to-game
        // transition.
        _fromCampaignToRaid.updateActions += SelectRAID;

        _fromCampaignToMain = new ArTransition(
            new ArDelegateCondition(_campaignReturn.Triggered),
            _mainMenu,
            TransitGridForward);

        // Returning from options or store runs both the background return tween and the grid
        // slide-in.
        _fromOptionsToMain = new ArTransition(
            new ArDelegateCondition(_optionsButton.Triggered),
            _mainMenu,
            TweenBackgroundMain);
        _fromOptionsToMain.updateActions += TransitGridForward;

        _fromStoreToMain = new ArTransition(
            new ArDelegateCondition(_storeButton.Triggered),
            _mainMenu,
            TweenBackgroundMain);
        _fromStoreToMain.updateActions += TransitGridForward;

        _fromRaidToCampaign = new ArTransition(
            new ArDelegateCondition(_raidReturnButton.Triggered),
            _campaignMenu,
            TransitGridForward);

        // This transition has no action of its own. _playType already holds RAID from SelectRAID,
        // so GameEnter loads the raid scene.
        _fromRaidToGame = new ArTransition(
            new ArDelegateCondition(_raidButton.Triggered),
            _game,
            null);

        // Each state owns only its outgoing transitions. Grid button 0 leads to the campaign only
        // while main is active, and to a game only while campaign is active.
        _titleMenu.transitions.Add(_fromTitleToMain);
        _mainMenu.transitions.Add(_fromMainToCampaign);
        _mainMenu.transitions.Add(_fromMainToStore);
        _mainMenu.transitions.Add(_fromMainToOptions);
        _mainMenu.transitions.Add(_fromMainToTutorial);

        _campaignMenu.transitions.Add(_fromCampaignToGAME1);
        _campaignMenu.transitions.Add(_fromCampaignToGAME2);
        _campaignMenu.transitions.Add(_fromCampaignToGAME3);
        _campaignMenu.transitions.Add(_fromCampaignToRaid);
        _campaignMenu.transitions.Add(_fromCampaignToMain);

        _optionsMenu.transitions.Add(_fromOptionsToMain);

        _storeMenu.transitions.Add(_fromStoreToMain);

        _raidMenu.transitions.Add(_fromRaidToCampaign);
        _raidMenu.transitions.Add(_fromRaidToGame);

        _menuStateMachine = new ArStateMachine();
        _menuStateMachine.initialState = _titleMenu;
    }

    // Update is called once per frame
    void Update() {
        ArPromise.Seq(_menuStateMachine.Update());
    }

    ArPromise TitleEnter() {
        // Players past their first run, with no session or a non-tutorial session, skip
        // tap-to-play. The title button is clicked for them, and its Triggered condition drives
        // _fromTitleToMain.
        if (!ArWhiteBoard.firstTimeInGame) {
            if (ArWhiteBoard.session == null || !ArWhiteBoard.session.tutorial)
            {
                _titleButton.OnClick();
            }
        }

        return null;
    }

    ArPromise TitleExit() {
        ArPromise completed = new ArPromise();

        ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.menuClips.titleScreenShutters);
        if (ArManagerReferences.menuMusicManager != null) {
            ArManagerReferences.menuMusicManager.Play();
        }

        // The tap-to-play prompt is stopped and made invisible on both paths below.
        _tapToPlay.enabled = false;
        _tapToPlay.alpha = 0.0f;
        // Same test as TitleEnter. The auto-click path hides every shield at once and starts the
        // HUD intro, then returns null instead of the already-resolved promise.
        if (!ArWhiteBoard.firstTimeInGame) {
            if (ArWhiteBoard.session == null || !ArWhiteBoard.session.tutorial)
            {
                for (int i = 0; i < _blastShields.Length; ++i) {
                    _blastShields[i].gameObject.SetActive(false);
                }

                HUDEnter();
                _titleButton.gameObject.SetActive(false);


                completed.Resolve();
                return null;
            }
        }

        // Otherwise the shields open one by one, each finished tween hiding its shield and playing
        // the next lower index, from 7 down to 0. Each handler first sets onFinished to null, so
        // it fires once.
        _blastShields[7].Play(true);
        _blastShields[7].onFinished += (tween) => {
            tween.onFinished = null;
            _blastShields[7].gameObject.SetActive(false);
            _blastShields[6].Play(true);
        };
        _blastShields[6].onFinished += (tween) => {
            tween.onFinished = null;
            _blastShields[6].gameObject.SetActive(false);
            _blastShields[5].Play(true);
        };
        _blastShields[5].onFinished += (tween) => {
            tween.onFinished = null;
            _blastShields[5].gameObject.SetActive(false);
            _blastShields[4].Play(true);
        };
        _blastShields[4].onFinished += (tween) => {
            tween.onFinished = null;
            _blastShields[4].gameObject.SetActive(false);
            _blastShields[3].Play(true);
        };
        _blastShields[3].onFinished += (tween) => {
            tween.onFinished = null;
            _blastShields[3].gameObject.SetActive(false);
            _blastShields[2].Play(true);
        };
        _blastShields[2].onFinished += (tween) => {
            tween.onFinished = null;
            _blastShields[2].gameObject.SetActive(false);
            _blastShields[1].Play(true);
        };
        _blastShields[1].onFinished += (tween) => {
            tween.onFinished = null;
            _blastShields[1].gameObject.SetActive(false);
            _blastShields[0].Play(true);
        };
        // The last link brings in the HUD and hides the title button, and completed resolves only
        // after the whole cascade has run.
        _blastShields[0].onFinished += (tween) => {
            tween.onFinished = null;
            HUDEnter();
            _titleButton.gameObject.SetActive(false);

            completed.Resolve();
        };
        return completed;
    }

    ArPromise MainEnter() {
        // Starts the recursive slide-in of every grid button from index 0, with main-menu labels.
        ButtonEnter(0, true);

        return null;
    }

    ArPromise MainExit() {
        ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.menuClips.Select);

        // Colliders are disabled so no grid button can fire another transition while the buttons
        // fade and slide out. ButtonEnter re-enables the usable ones.
        for (int i = 0; i < _buttonGrid.menuButtons.Length; i++) {
            _buttonGrid.menuButtons[i].collider.enabled = false;
        }
        return ButtonExit();
    }

    ArPromise CampaignEnter() {
        // Campaign labels go onto the same grid buttons, and which of them accept presses depends
        // on progress.
        ButtonEnter(0, false);
        _campaignReturn.positionTween.Play(true);

        if (_cheatButtons != null)
        {
            _cheatButtons.SetActive(true);
        }

        return null;
    }

    ArPromise CampaignExit() {
        ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.menuClips.Select);

        for (int i = 0; i < _buttonGrid.menuButtons.Length; i++) {
            _buttonGrid.menuButtons[i].collider.enabled = false;
        }

        // The return button slides back out together with the grid buttons.
        _campaignReturn.positionTween.Play(false);

        if (_cheatButtons != null)
        {
            _cheatButtons.SetActive(false);
        }

        return ButtonExit();
    }

    ArPromise OptionsEnter() {
        ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.menuClips.mechanicalSlideIn);
        _optionsButton.positionTween.Play(true);
        return null;
    }

    ArPromise OptionsExit() {
        ArPromise completed = new ArPromise();
        ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.menuClips.Return);
        // completed resolves when the options panel's reverse slide finishes. The handler clears
        // onFinished, so a later play does not resolve this promise again.
        _optionsButton.positionTween.Play(false);

        ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.menuClips.mechanicalSlideOut);
        _optionsButton.positionTween.onFinished += (UITweener tweenPos) => {
            _optionsButton.positionTween.onFinished = null;
            completed.Resolve();
        };
        ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.menuClips.genericSlide);

        return completed;
    }

    ArPromise StoreEnter() {
        ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.menuClips.mechanicalSlideIn);
        _storeButton.positionTween.Play(true);
        return null;
    }

    ArPromise StoreExit() {
        ArPromise completed = new ArPromise();

        ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.menuClips.Return);
        _storeButton.positionTween.Play(false);
        ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.menuClips.mechanicalSlideOut);
        // Same pattern as OptionsExit: resolve on the store panel's reverse slide, then clear the
        // handler.
        _storeButton.positionTween.onFinished += (UITweener tweenPos) => {
            _storeButton.positionTween.onFinished = null;
            completed.Resolve();
        };
        ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.menuClips.genericSlide);

        return completed;
    }

    ArPromise RaidEnter() {
        ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.menuClips.mechanicalSlideIn);
        _raidReturnButton.positionTween.Play(true);
        return null;
    }

    ArPromise RaidExit() {
        ArPromise completed = new ArPromise();
        _raidReturnButton.positionTween.Play(false);
        ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.menuClips.Return);
        ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.menuClips.mechanicalSlideOut);
        // Resolves once the raid return button has slid back out. Leaving the raid menu does not
        // touch the grid colliders.
        _raidReturnButton.positionTween.onFinished += (UITweener tweenPos) => {
            _raidReturnButton.positionTween.onFinished = null;
            completed.Resolve();
        };

        return completed;
    }

    ArPromise GameEnter() {
        // Every launch sets playerHealth to int.MaxValue. The three campaign types also set a
        // starting depth of 1, 6 or 11, and only the branch matching _playType runs.
        ArWhiteBoard.session.playerHealth = int.MaxValue;
        if (_playType == PlayType.SUNSETCRUST) {
            ArWhiteBoard.session.depth = 1;
            ArApplication.LoadLevel("GameplayScene", "SunsetLoadingScene");
        }
        if (_playType == PlayType.GLITCHLIGHT) {
            ArWhiteBoard.session.depth = 6;
            ArApplication.LoadLevel("GameplayScene", "GlitchlightLoadingScene");
        }
        if (_playType == PlayType.CPU) {
            ArWhiteBoard.session.depth = 11;
            ArApplication.LoadLevel("GameplayScene", "CpuLoadingScene");
        }
        // Raid and tutorial loads leave depth unchanged and use the generic loading scene.
        if (_playType == PlayType.RAID)
        {
            ArApplication.LoadLevel("RaidScene", "LoadingScene");
        }
        if (_playType == PlayType.TUTORIAL) {
            ArApplication.LoadLevel("IntroCutscene", "LoadingScene");
        }
        return null;
    }

    ArPromise TransitGridForward() {
        // Input stays blocked until the grid finishes sliding forward, and the handler then
        // restores _eventMask.
        menuCamera.eventReceiverMask = _emptyMask;

        // The sound plays only if the grid was last sent back. Raid to campaign plays it, because
        // the raid menu was entered with TransitGridReverse. Campaign to main does not, because
        // the grid was already forward.
        if (!_gridPosition) {
            ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.menuClips.menuGridSlideIn);
        }

        ArPromise completed = new ArPromise();

        _buttonGrid.gridTween.Play(true);
        _buttonGrid.gridTween.onFinished += (UITweener gridTween) => {
            _buttonGrid.gridTween.onFinished = null;
            menuCamera.eventReceiverMask = _eventMask;
            completed.Resolve();
        };
        // The help button fades in with the grid, and TransitGridReverse fades it out.
        _mainHelpTween.Play(true);

        _gridPosition = true;
        return completed;
    }

    ArPromise TransitGridReverse() {
        ArPromise completed = new ArPromise();

        ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.menuClips.menuGridSlideOut);
        menuCamera.eventReceiverMask = _emptyMask;

        // The slide-out sound plays at the start, and a generic slide sound plays once the grid
        // has finished.
        _buttonGrid.gridTween.Play(false);
        _buttonGrid.gridTween.onFinished += (UITweener gridTween) => {
            ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.menuClips.genericSlide);
            _buttonGrid.gridTween.onFinished = null;
            menuCamera.eventReceiverMask = _eventMask;
            completed.Resolve();
        };
        _mainHelpTween.Play(false);

        _gridPosition = false;
        return completed;
    }

    /// <summary>
    /// The Select methods only record _playType for GameEnter.
    /// </summary>
    ArPromise SelectGAME1() {
        _playType = PlayType.SUNSETCRUST;
        return null;
    }

    ArPromise SelectGAME2() {
        _playType = PlayType.GLITCHLIGHT;
        return null;
    }

    ArPromise SelectGAME3() {
        _playType = PlayType.CPU;
        return null;
    }
    ArPromise SelectRAID()
    {
        _playType = PlayType.RAID;
        return null;
    }
    ArPromise SelectTUTORIAL() {
        _playType = PlayType.TUTORIAL;
        return null;
    }

    /// <summary>
    /// Sets up button i, then calls itself with i + 1, so one call from index 0 covers the whole
    /// grid and every slide-in starts in the same frame. With main true it uses main-menu labels
    /// and targets, and with false it uses campaign ones.
    /// </summary>
    void ButtonEnter(int i, bool main) {
        ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.menuClips.menuButtonSlideIn);
        if (main) {
            _buttonGrid.menuButtons[i].textName.text = ArTypes.MainMenu.ButtonNames.MAIN[i];
            _buttonGrid.menuButtons[i].collider.enabled = true;
            _buttonGrid.menuButtons[i].positionTween.to = MAIN_BUTTON_SIZE;
            _buttonGrid.menuButtons[i].textPosition.localPosition = MAIN_TEXT_POSITION;
            // In main mode, button 3 copies button 0's background colour, which undoes the raid
            // tint that campaign mode applies.
            if (i == 3) {
                UISlicedSprite button = _buttonGrid.menuButtons[i].transform.FindChild(FIND_CAMPAIGN_BUTTON_BACKGROUND).GetComponent<UISlicedSprite>();
                button.color = _buttonGrid.menuButtons[0].transform.FindChild(FIND_CAMPAIGN_BUTTON_BACKGROUND).GetComponent<UISlicedSprite>().color;
            }
        }
        else {
            // The fallback label is set first. With farthestTeir 2, progress - 1 is 1, so buttons
            // 0 and 1 get their own names and colliders. Button 2 keeps CAMPAIGN[4] and stays
            // unpressable, because MainExit or CampaignExit turned its collider off.
            _buttonGrid.menuButtons[i].textName.text = ArTypes.MainMenu.ButtonNames.CAMPAIGN[4];
            int progress = ArProgress.farthestTeir;
            if (progress - 1 >= i) {
                _buttonGrid.menuButtons[i].textName.text = ArTypes.MainMenu.ButtonNames.CAMPAIGN[i];
                _buttonGrid.menuButtons[i].collider.enabled = true;
            }

            // In campaign mode, button 3 always gets its own label, the raid tint and an enabled
            // collider, whatever the progress.
            if (i == 3)
            {
                _buttonGrid.menuButtons[i].textName.text = ArTypes.MainMenu.ButtonNames.CAMPAIGN[i];
                UISlicedSprite button = _buttonGrid.menuButtons[i].transform.FindChild(FIND_CAMPAIGN_BUTTON_BACKGROUND).GetComponent<UISlicedSprite>();
                button.color = RAID_CAMPAIGN_BUTTON_COLOR;
                _buttonGrid.menuButtons[i].collider.enabled = true;
            }

            _buttonGrid.menuButtons[i].positionTween.to = CAMPAIGN_BUTTON_SIZE;
            _buttonGrid.menuButtons[i].textPosition.localPosition = CAMPAIGN_TEXT_POSITION;
        }
        // The mask is emptied for every button, and only the last button's slide-in handler
        // restores it.
        menuCamera.eventReceiverMask = _emptyMask;

        _buttonGrid.menuButtons[i].positionTween.Play(true);
        // The lambda captures this call's own parameter i, so each handler fades in its own button
        // and then clears its onFinished.
        _buttonGrid.menuButtons[i].positionTween.onFinished += (UITweener tweenPos) => {
            _buttonGrid.menuButtons[i].alphaTween.Play(true);
            _buttonGrid.menuButtons[i].positionTween.onFinished = null;

            // Input returns when the button at the last index finishes sliding in.
            if (i == _buttonGrid.menuButtons.Length - 1) {
                menuCamera.eventReceiverMask = _eventMask;
            }
        };

        int next = i + 1;
        if (next < _buttonGrid.menuButtons.Length) {
            ButtonEnter(next, main);
        }
    }

    /// <summary>
    /// Works in two phases: all buttons fade out together, then all slide out once button 0's fade
    /// ends. The promise resolves and input returns when the last button's slide ends.
    /// </summary>
    ArPromise ButtonExit() {
        ArPromise completed = new ArPromise();

        for (int i = 0; i < _buttonGrid.menuButtons.Length; i++) {
            _buttonGrid.menuButtons[i].alphaTween.Play(false);
        }

        menuCamera.eventReceiverMask = _emptyMask;

        _buttonGrid.menuButtons[0].alphaTween.onFinished += (tween) => {
            for (int button = 0; button < _buttonGrid.menuButtons.Length; button++) {
                _buttonGrid.menuButtons[button].positionTween.Play(false);
                ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.menuClips.menuButtonSlideOut);

                if (button == _buttonGrid.menuButtons.Length - 1) {
                    // The loop variable is copied so the handler keeps indexing the last button
                    // rather than whatever the loop variable holds later.
                    int idx = button;
                    _buttonGrid.menuButtons[idx].positionTween.onFinished += (UITweener tweenPos) => {
                        menuCamera.eventReceiverMask = _eventMask;
                        _buttonGrid.menuButtons[idx].positionTween.onFinished = null;
                        completed.Resolve();
                    };
                }
            }

            // Cleared after the slides are scheduled, so the next ButtonExit attaches to a fresh
            // handler list.
            _buttonGrid.menuButtons[0].alphaTween.onFinished = null;
        };
        return completed;
    }

    void HUDEnter() {
        // The intro settings are applied on each call, overwriting the ready values left by an
        // earlier intro.
        _HUDTween.to = HUD_INTRO_TWEEN_TO;
        _HUDTween.from = HUD_INTRO_TWEEN_FROM;
        _HUDTween.method = UITweener.Method.BounceIn;
        _HUDTween.Play(true);
        // After the intro, the tween keeps the ready values with easing, and the handler removes
        // itself.
        _HUDTween.onFinished += (HUDTween) => {
            _HUDTween.from = HUD_READY_TWEEN_FROM;
            _HUDTween.to = HUD_READY_TWEEN_TO;
            _HUDTween.method = UITweener.Method.EaseInOut;
            _HUDTween.onFinished = null;
        };
    }

    // main slides the background right 
    ArPromise TweenBackgroundMain() {
        ArPromise completed = new ArPromise();
        menuCamera.eventReceiverMask = _emptyMask;
        // Playing backwards runs from the current to back to this origin. The background returns
        // to x 0 from -1368 after options or from 1368 after the store.
        _backgroundTween.from = new Vector3(0.0f, 0.0f, 500.0f);
        _backgroundTween.Play(false);
        _backgroundTween.onFinished += (bgTween) => {
            menuCamera.eventReceiverMask = _eventMask;
            _backgroundTween.onFinished = null;
            completed.Resolve();
        };
        return completed;
    }

    // options slides the background to the left
    ArPromise TweenBackgroundOptions() {
        ArPromise completed = new ArPromise();
        menuCamera.eventReceiverMask = _emptyMask;
        // Only to is changed before playing forward. The slide starts at from, which is the origin
        // once TweenBackgroundMain has run.
        _backgroundTween.to = new Vector3(-1368.0f, 0.0f, 500.0f);
        _backgroundTween.Play(true);
        _backgroundTween.onFinished += (bgTween) => {
            menuCamera.eventReceiverMask = _eventMask;
            _backgroundTween.onFinished = null;
            completed.Resolve();
        };
        return completed;
    }

    // store slides the background to the right
    ArPromise TweenBackgroundScrapco() {
        ArPromise completed = new ArPromise();
        menuCamera.eventReceiverMask = _emptyMask;
        // Mirror of TweenBackgroundOptions, with x +1368 instead of -1368.
        _backgroundTween.to = new Vector3(1368.0f, 0.0f, 500.0f);
        _backgroundTween.Play(true);
        _backgroundTween.onFinished += (bgTween) => {
            menuCamera.eventReceiverMask = _eventMask;
            _backgroundTween.onFinished = null;
            completed.Resolve();
        };
        return completed;
    }
}
