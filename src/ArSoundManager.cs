/*
 * Plays sound effects through three shared AudioSources, and through one dedicated AudioSource per
 * SoundClip for sounds that must not overlap. PlayOneShot routes a random variation to the menu,
 * high-priority or low-priority source. PlaySingletonSound and StopSingletonSound share a source
 * created on first use and keep it playing while any calling object still holds it. Every source
 * goes into _sources, so SetVolume, SetMute, SetPitch, Pause and Unpause reach both the fixed
 * sources and the lazily added ones. Update checks ArOptions.soundVolume every frame, and game
 * pause events pause the sources that do not ignore listener pause.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArSoundManager : MonoBehaviour
{
    /// <summary>
    /// Pairs a singleton sound's source with the instance IDs of the objects holding it. It uses a
    /// set, so one object holding the sound twice counts once.
    /// </summary>
    private class RefCountedSource
    {
        public AudioSource source;
        public HashSet<int> playerIds;

        public RefCountedSource()
        {
            source = null;
            playerIds = new HashSet<int>();
        }

        public void ClearIds()
        {
            playerIds.Clear();
        }
    }

    [System.Serializable]
    public class SoundClip
    {
        /// <summary>
        /// Variations of one sound; a random one is picked on each play.
        /// </summary>
        public AudioClip[] clip = new AudioClip[1];
        public bool highPriority = false;
        /// <summary>
        /// When both flags are set, menuSound wins in PlayOneShot, while GetRefSource still copies
        /// the high priority.
        /// </summary>
        public bool menuSound = false;
    }

    [System.Serializable]
    public class Player
    {
        public SoundClip playerHurt;
        public SoundClip playerDeath;
        public SoundClip hyperIn;
        public SoundClip hyperOut;
        public SoundClip hyperReady;
    }

    [System.Serializable]
    public class Attacks
    {
        public SoundClip slash;
        public SoundClip meteorIncoming;
        public SoundClip uppercut;
        public SoundClip bullet;
        public SoundClip shotgun;
        public SoundClip laser;
        public SoundClip dash;
        public SoundClip mineExplosion;
        public SoundClip closeBurst;
        public SoundClip downwardsSmash;
        public SoundClip straightStab;
        public SoundClip meteor;
        public SoundClip boomerang;
        public SoundClip boomerangCatch;
    }

    [System.Serializable]
    public class Effects
    {
        public SoundClip poison;
        public SoundClip frost;
        public SoundClip confusion;
        public SoundClip gravity;        
        public SoundClip thunderZap;
        public SoundClip thunderArc;
        public SoundClip electricPanelReady;
        public SoundClip electricPanelOn;
        public SoundClip gravityOnGround;
        public SoundClip Fire;
        public SoundClip Explosion;
    }

    [System.Serializable]
    public class Enemies
    {
        public SoundClip enemyHurt;
        public SoundClip enemyDeath;
        public SoundClip genericAttack;
        public SoundClip bladeEnemySwings;
        public SoundClip leapingLegsJump;
        public SoundClip leapingLegsLand;
        public SoundClip hoppingLegs;
    }

    [System.Serializable]
    public class Utility
    {
        public SoundClip selectOption;
        public SoundClip teleporterAmbient;
        public SoundClip teleporterActivate;
        public SoundClip teleporterDown;
        public SoundClip teleporterUp;
        public SoundClip chestOpen;
        public SoundClip reward;
        public SoundClip unlockingBridge;
        public SoundClip bridgesExtendLong;
        public SoundClip bridgesExtendShort;
        public SoundClip bridgesRetract;
        public SoundClip modulePickup;
        public SoundClip moduleDrop;
        public SoundClip healthPickup;
        public SoundClip scrapPickup;
        public SoundClip errorSound;
        public SoundClip cooldownRelease;
        public SoundClip itemDropdown;
        public SoundClip itemPullUp;
    }

    [System.Serializable]
    public class Menu
    {
        public SoundClip menuButtonSlideIn;
        public SoundClip menuButtonSlideOut;
        public SoundClip menuGridSlideIn;
        public SoundClip menuGridSlideOut;
        public SoundClip titleScreenShutters;
        public SoundClip Select;
        public SoundClip Return;
        public SoundClip Respin;
        public SoundClip genericSlide;
        public SoundClip mechanicalSlideIn;
        public SoundClip mechanicalSlideOut;
        public SoundClip inventoryDropDown;
        public SoundClip inventoryPullUp;
        public SoundClip computerBeeps;
    }

    [System.Serializable]
    public class SpecialRoom
    {
        public SoundClip timeWhaleTimer;
        public SoundClip timeWhaleDefeat;
        public SoundClip timeWhaleVictory;
    }

    [System.Serializable]
    public class Boss
    {
        public SoundClip bossLaugh;
        public SoundClip bossDiddy;
        public SoundClip alarmSound;
        public SoundClip fistHit;
        public SoundClip fistRaise;
        public SoundClip fistAttack;
        public SoundClip wreckursionHit;
        public SoundClip mortarAttack;
        public SoundClip mortarRetreat;
        public SoundClip gunsExtend;
        public SoundClip gunsRetract;
        public SoundClip fistExploding;
        public SoundClip mechExploding;
        public SoundClip fallingOutOfMech;
        public SoundClip retreatingInToMech;
        public SoundClip summonMinions;
    }

    public Player playerClips;
    public Attacks attackClips;
    public Effects effectClips;
    public Enemies enemyClips;
    public Utility utilityClips;
    public SpecialRoom specialRoomClips;
    public Boss bossClips;
    public Menu menuClips;

    public AudioSource lowPrioritySource;
    public AudioSource hiPrioritySource;
    public AudioSource menuSource;

    /// <summary>
    /// Every source that volume, mute, pitch and pause changes apply to; the list grows with each
    /// new singleton source.
    /// </summary>
    private List<AudioSource> _sources;

    /// <summary>
    /// Cached settings; the setters skip all sources when a value equals its cache.
    /// </summary>
    private float _currVolume;
    private float _currPitch;
    private bool _currMute;

    /// <summary>
    /// Keyed by SoundClip reference, so each inspector entry gets its own source.
    /// </summary>
    private Dictionary<SoundClip, RefCountedSource> _sourceDict = new Dictionary<SoundClip, RefCountedSource>();

	private void Awake ()
    {
        ArManagerReferences.soundManager = this;

        _sources = new List<AudioSource>();
        _sources.Add(lowPrioritySource);
        _sources.Add(hiPrioritySource);
        _sources.Add(menuSource);

        // Menu sounds keep playing during pause, and Pause and Unpause skip sources flagged this
        // way.
        menuSource.ignoreListenerPause = true;

        _currMute = false;
        _currVolume = 1;
        _currPitch = 1;
    }

    void OnEnable()
    {
        ArEventManager.Game.OnGamePaused += Pause;
        ArEventManager.Game.OnGameUnpaused += Unpause;

        // A zero sound volume is kept as mute, and OnDisable writes the mute back as zero.
        if (ArOptions.soundVolume == 0.0f)
        {
            SetMute(true);
        }
        SetVolume(ArOptions.soundVolume);
    }

    void OnDisable()
    {
        ArEventManager.Game.OnGamePaused -= Pause;
        ArEventManager.Game.OnGameUnpaused -= Unpause;

        if (_currMute)
        {
            ArOptions.soundVolume = 0.0f;
        }
    }

    void Update()
    {
        if (_currVolume != ArOptions.soundVolume)
        {
            SetVolume(ArOptions.soundVolume);
        }
    }
                                        
	public void PlayOneShot (SoundClip clip)
    {
        // Random.Range with ints excludes the upper bound, so any index of the array can come up;
        // an empty array has no valid index.
        int index = Random.Range(0, clip.clip.Length);
        AudioSource source;

        if (clip.menuSound)
        {
            source = menuSource;
        }
        else if(clip.highPriority)
        {
            source = hiPrioritySource;
        }
        else
        {
            source = lowPrioritySource;
        }

        source.PlayOneShot (clip.clip [index]);
    }

    private RefCountedSource GetRefSource (SoundClip sound)
    {
        RefCountedSource refSource = null;
        // The first request for a sound adds a new AudioSource on this GameObject, with the
        // current volume and mute and the priority of the matching fixed source.
        if(!_sourceDict.TryGetValue(sound, out refSource))
        {
            refSource = new RefCountedSource();

            refSource.source = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
            refSource.source.clip = sound.clip[0];
            refSource.source.playOnAwake = false;
            refSource.source.volume = _currVolume;
            refSource.source.mute = _currMute;

            if (sound.menuSound)
            {
                refSource.source.ignoreListenerPause = true;
            }
            // Registering here lets later volume, mute, pitch and pause changes reach this source.
            _sources.Add(refSource.source);

            if (sound.highPriority)
            {
                refSource.source.priority = hiPrioritySource.priority;
            }
            else
            {
                refSource.source.priority = lowPrioritySource.priority;
            }

            _sourceDict.Add(sound, refSource);
        }
        else if(refSource.source != null && !refSource.source.isPlaying)
        {
            // A source that has stopped, for example because its clip ended, drops its holders.
            // Otherwise stale IDs would keep a later play from being stopped.
            refSource.ClearIds();
        }

        return refSource;
    }

    /// <summary>
    /// Gives callers the dedicated source without starting it, creating it on first use.
    /// </summary>
    public AudioSource GetSingletonSource (SoundClip sound)
    {
        return GetRefSource(sound).source;
    }

    public AudioSource PlaySingletonSound (SoundClip sound, UnityEngine.Object callingObject, bool restart = false, bool loop = false, int priority = -1)
    {
        RefCountedSource refSource = GetRefSource(sound);
        AudioSource source = refSource.source;

        if (source != null)
        {
            // Without restart, a playing sound is left as it is and the caller is not added. With
            // restart, it is stopped and started again.
            if (source.isPlaying && restart)
            {
                source.Stop();
            }

            if (!source.isPlaying)
            {
                if (sound.clip.Length > 1)
                {
                    int index = Random.Range(0, sound.clip.Length);
                    if (source.clip != sound.clip[index])
                    {
                        source.clip = sound.clip[index];
                    }
                }

                // A negative priority keeps the source's current priority.
                if (priority >= 0)
                {
                    source.priority = priority;
                }

                // For example, A starts the sound and it ends, then B starts it. The lookup has
                // cleared A, so only B is held: A's stop leaves the sound playing, and B's stop
                // ends it.
                refSource.playerIds.Add(callingObject.GetInstanceID());
                source.loop = loop;
                source.Play();
            }
        }
        return source;
    }

    public AudioSource StopSingletonSound(SoundClip sound, UnityEngine.Object callingObject, bool force = false)
    {
        RefCountedSource refSource = GetRefSource(sound);
        AudioSource source = refSource.source;

        // Acting only while playing pairs with GetRefSource, which has already cleared the holders
        // of a stopped source.
        if (source != null && source.isPlaying)
        {
            // force clears every holder, so the sound stops whatever other objects still hold it.
            if (force)
            {
                refSource.ClearIds();
            }
            else
            {
                refSource.playerIds.Remove(callingObject.GetInstanceID());
            }

            if(refSource.playerIds.Count == 0)
            {
                source.Stop();
            }
        }

        return source;
    }

    public void SetMute (bool mute)
    {
        if(_currMute != mute)
        {
            _currMute = mute;
            foreach (AudioSource s in _sources)
            {
                s.mute = mute;
            }
        }

        // Unmuting at a zero option volume sets it to 1 before it is applied, so the sounds become
        // audible.
        if (ArOptions.soundVolume == 0.0f && !mute)
        {
            ArOptions.soundVolume = 1.0f;
        }

        if (!mute)
        {
            SetVolume(ArOptions.soundVolume);
        }
    }

    public void SetVolume (float volume)
    {
        // Compares against the cache, so the per-frame check in Update writes only when the option
        // changes.
        if (_currVolume != volume)
        {
            _currVolume = volume;
            foreach (AudioSource s in _sources)
            {
                s.volume = volume;
            }
        }
    }

    public void SetPitch(float pitch)
    {
        if (_currPitch != pitch)
        {
            _currPitch = pitch;
            foreach (AudioSource s in _sources)
            {
                // Only the shared menuSource keeps its pitch; singleton sources made for menu
                // sounds are in the list and are changed.
                if(s != menuSource)
                {
                    s.pitch = pitch;
                }
            }
        }
    }

    private void Pause()
    {
        foreach (AudioSource s in _sources)
        {
            // Unpause resumes sources whose time is above zero, which includes those paused here.
            if (s.clip != null && !s.ignoreListenerPause && s.isPlaying)
            {
                s.Pause();
            }
        }
    }

    private void Unpause()
    {
        foreach (AudioSource s in _sources)
        {
            if (s.clip != null && !s.ignoreListenerPause && s.time > 0)
            {
                s.Play();
            }
        }
    }
}
