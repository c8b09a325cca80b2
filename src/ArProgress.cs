/*
 * Holds the player's persistent progress: scrap, the furthest tier reached, unlocked module types,
 * and flags for tutorial popups already seen. It is saved through ArData under PROGRESS_KEY. The
 * static constructor loads on first access. Each property setter stores its value and saves the
 * whole Progress object at once, so any change is written immediately.
 */
using System;
using System.Collections.Generic;

public static class ArProgress
{
    class Progress
    {
        /// <summary>
        /// globalScrap starts at 0 and farthestTeir at 1 until a saved copy replaces them.
        /// </summary>
        public int globalScrap = 0;
        public int farthestTeir = 1;
        public Dictionary<ArModule.Type, bool> unlockedModuleTypes = new Dictionary<ArModule.Type, bool>();
        public bool playedTutorial = false;
        public bool seenHealthPopup = false;
        public bool seenHyperFilledPopup = false;
        public bool seenHyperUsedPopup = false;
        public bool seenPluginPopup = false;
        public bool seenCooldownPopup = false;
    }

    static Progress _progress;

    public static int globalScrap
    {
        // Reads return the in-memory value; nothing is read back from ArData.
        get
        {
            return _progress.globalScrap;
        }
        set
        {
            // An update like globalScrap += 10 reads the value, writes the sum and then saves
            // once.
            _progress.globalScrap = value;
            Save();
        }
    }

    public static int farthestTeir
    {
        get
        {
            return _progress.farthestTeir;
        }
        set
        {
            _progress.farthestTeir = value;
            Save();
        }
    }

    /// <summary>
    /// The getter returns the live dictionary. Adding or changing entries through it does not save,
    /// so call Save() afterwards or assign the property, which does save.
    /// </summary>
    public static Dictionary<ArModule.Type, bool> unlockedModuleTypes
    {
        get
        {
            return _progress.unlockedModuleTypes;
        }
        set
        {
            _progress.unlockedModuleTypes = value;
            Save();
        }
    }
    
    public static bool playedTutorial
    {
        get
        {
            return _progress.playedTutorial;
        }
        set
        {
            _progress.playedTutorial = value;
            Save();
        }
    }

    public static bool seenHealthPopup
    {
        get
        {
            return _progress.seenHealthPopup;
        }
        set
        {
            _progress.seenHealthPopup = value;
            Save();
        }
    }

    public static bool seenPluginPopup
    {
        get
        {
            return _progress.seenPluginPopup;
        }
        set
        {
            _progress.seenPluginPopup = value;
            Save();
        }
    }

    public static bool seenHyperFilledPopup
    {
        get
        {
            return _progress.seenHyperFilledPopup;
        }
        set
        {
            _progress.seenHyperFilledPopup = value;
            Save();
        }
    }

    public static bool seenHyperUsedPopup
    {
        get
        {
            return _progress.seenHyperUsedPopup;
        }
        set
        {
            _progress.seenHyperUsedPopup = value;
            Save();
        }
    }

    public static bool seenCooldownPopup
    {
        get
        {
            return _progress.seenCooldownPopup;
        }
        set
        {
            _progress.seenCooldownPopup = value;
            Save();
        }
    }

    public const string PROGRESS_KEY = "__AR_PROGRESS__";

    /// <summary>
    /// Public so that callers who change the dictionary in place can persist it.
    /// </summary>
    public static void Save()
    {
        ArData.Save( PROGRESS_KEY, _progress );
    }

    /// <summary>
    /// Unlike ArOptions.Load, this resets to a fresh Progress when nothing is stored, so calling it
    /// discards the in-memory values in that case.
    /// </summary>
    public static void Load()
    {
        Progress savedProgress = ArData.Load<Progress>( PROGRESS_KEY );

        if( savedProgress != null )
        {
            _progress = savedProgress;
        }
        else
        {
            _progress = new Progress();
        }
    }

    static ArProgress()
    {
        // A default object is created first so the fields are never null, even though Load
        // replaces it in both branches.
        _progress = new Progress();
        Load();
    }
}
