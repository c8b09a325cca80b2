/*
 * Stores the player's audio and graphics settings and persists them with ArData under OPTIONS_KEY.
 * The static constructor builds defaults and then loads any saved copy over them. Each property
 * setter writes its one field and saves the whole Options object straight away. Depth shaders also
 * take effect at once through Shader.globalMaximumLOD, both when the setting changes and after a
 * successful load. highQuality is a combined view over the two graphics flags.
 */
using UnityEngine;

public static class ArOptions
{
    class Options
    {
        public float musicVolume = 1f;
        public float soundVolume = 1f;
        public bool postProcessing = true;
        public bool depthShaders = true;
        public bool showGestureErrors = true;
    }

    private static Options _options;

    /// <summary>
    /// Runs on the first access to any ArOptions member. If nothing is saved, the defaults stay in
    /// place and globalMaximumLOD is left as it was.
    /// </summary>
    static ArOptions( )
    {
        _options = new Options( );
        Load();
    }

    public static float musicVolume
    {
        get { return _options.musicVolume; }
        set
        {
            _options.musicVolume = value;
            Save();
        }
    }

    public static float soundVolume
    {
        get { return _options.soundVolume; }
        set
        {
            _options.soundVolume = value;
            Save();
        }
    }

    public static bool postProcessing
    {
        get { return _options.postProcessing; }
        set
        {
            _options.postProcessing = value;
            Save();
        }
    }

    public static bool depthShaders
    {
        get { return _options.depthShaders; }
        set
        {
            _options.depthShaders = value;
            SetDepthShaders();
            Save();
        }
    }

    public static bool highQuality
    {
        get
        {
            // True when either flag is on. For example, postProcessing true with depthShaders
            // false reads as true.
            return postProcessing || depthShaders;
        }
        set
        {
            // Writes both flags through their setters, so one assignment saves twice and also
            // applies the LOD limit.
            postProcessing = value;
            depthShaders = value;
        }
    }

    public static bool showGestureErrors
    {
        get { return _options.showGestureErrors; }
        set
        {
            _options.showGestureErrors = value;
            Save( );
        }
    }

    /// <summary>
    /// Unity skips subshaders whose LOD is above Shader.globalMaximumLOD. Dropping the limit from
    /// 2000 to 900 therefore turns off every subshader tagged between 901 and 2000.
    /// </summary>
    private const int SHADER_DEPTH_MAX_LOD = 2000;
    private const int SHADER_NO_DEPTH_MAX_LOD = 900;
    // Might not be compatible with current scene.
    private const int ANTIALIASING_LEVEL = 4;

    /// <summary>
    /// Changing this key means previously saved options are no longer found, and everyone returns
    /// to the defaults.
    /// </summary>
    public const string OPTIONS_KEY = "__AR_OPTIONS__";

    private static void Save()
    {
        ArData.Save(OPTIONS_KEY, _options);
    }

    public static void Load()
    {
        Options savedOptions = ArData.Load<Options>( OPTIONS_KEY );
        // A null result means nothing was stored, and the current values are kept.
        if( savedOptions != null )
        {
            _options = savedOptions;
            SetDepthShaders();
        }
    }

    private static void SetDepthShaders( )
    {
        if( _options.depthShaders )
        {
            Shader.globalMaximumLOD = SHADER_DEPTH_MAX_LOD;
        }
        else
        {
            Shader.globalMaximumLOD = SHADER_NO_DEPTH_MAX_LOD;
        }
    }
}
