/// <summary>
/// Pauses the game by setting Time.timeScale to 0 while any pause source is active. Sources are
/// tracked as bit flags, so overlapping pauses from menu, tooltip, popup and debug must each be
/// released. The first source saves the current time scale and raises OnGamePaused. Clearing the
/// last source restores that scale, unpauses audio and raises OnGameUnpaused.
/// </summary>
public class ArPauseManager : UnityEngine.MonoBehaviour {
    [System.FlagsAttribute]
    public enum PauseSource {
        NONE    = 0,
        MENU    = 1 << 0,
        TOOLTIP = 1 << 1,
        POPUP   = 1 << 2,
        DEBUG   = 1 << 3
    }

    private const float TIMESCALE_PAUSE = 0.0f;


    private PauseSource _pauseMask;
    private float _gameTimeScale;

    public bool paused {
        get { return _pauseMask != PauseSource.NONE; }
    }

    private void Awake() {
        ArManagerReferences.pauseManager = this;
    }

    private void OnDisable() {
        UnityEngine.AudioListener.pause = false;
    }

    public void Pause(PauseSource source) {
        // Only the move from no sources saves the scale; otherwise a second source would store 0
        // as the game scale.
        if(_pauseMask == PauseSource.NONE) {
            _gameTimeScale = UnityEngine.Time.timeScale;
            UnityEngine.Time.timeScale = TIMESCALE_PAUSE;
            if(ArEventManager.Game.OnGamePaused != null) ArEventManager.Game.OnGamePaused();
        }

        _pauseMask |= source;
    }

    public void Unpause(PauseSource source, bool forceUnpauseAll = false) {
        bool wasPaused = paused;
        if(forceUnpauseAll == false) {
            // Clears one flag: MENU|POPUP (5) minus MENU leaves POPUP (4), so the game stays
            // paused.
            _pauseMask &= ~source;
        }
        else {
            _pauseMask = PauseSource.NONE;
        }

        if(_pauseMask == PauseSource.NONE) {
            // The saved scale is restored only if something was paused. An Unpause with no active
            // source still unpauses audio and raises OnGameUnpaused.
            if(wasPaused) UnityEngine.Time.timeScale = _gameTimeScale;
            UnityEngine.AudioListener.pause = false;
            if(ArEventManager.Game.OnGameUnpaused != null) ArEventManager.Game.OnGameUnpaused();
        }
    }
}
