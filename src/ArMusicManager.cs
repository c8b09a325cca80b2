/*
 * Switches the gameplay music between an exploratory track and a combat track, resuming each from
 * where it last stopped. Room events from ArEventManager call StartCombatOrExploratory, which
 * starts WaitForNextMeasure. That coroutine waits for a measure boundary of the playing track,
 * then fades out or cuts, swaps the clip and fades back in through FadeIn. These coroutines share
 * currSong, nextSong, _inCombat and the saved play times. Start picks the track indices in
 * myPlaylist from the scene and the dungeon depth.
 */
using UnityEngine;
using System.Collections;


public class ArMusicManager : MonoBehaviour
{
    public AudioClip[] myPlaylist;
    private AudioSource _source;

    public ClipInfo[] playlistInfo;

    public int nextSong;
    public int currSong;

    private float _expCurrTime;
    private float _combatCurrTime;

	public int exploratorySong;
	public int combatSong = 1;
	public int combatSongHolder = 1;

    private bool _inCombat = false;
    private float _timeInCombat = 10;

    public float currVolume;

    private int _firstSong = 0;
    private int _secondSong = 1;
    private int _thirdSong = 2;
    private int _fourthSong = 3;
    private int _fifthSong = 4;

    private bool _lockMusic = false;

    /// <summary>
    /// Timing of one track, given in beats per second and seconds. For the first track, 95/60 ≈
    /// 1.583 bps over 126 s gives about 199.5 beats, a 0.632 s beat and a 2.53 s four-beat measure.
    /// </summary>
    public struct ClipInfo
    {
        public float bps;
        public float totalTime;
        public float timeSignature;
        public float totalBeats;
        public float beatLength;
        public float measureLength;

        public ClipInfo(float bps, float totalTime, float timeSignature)
        {
            this.bps = bps;
            this.totalTime = totalTime;
            this.timeSignature = timeSignature;

            this.totalBeats = this.bps * this.totalTime;
            this.beatLength = this.totalTime / totalBeats;
            this.measureLength = this.beatLength * timeSignature;
        }
    }

    void Awake()
    {
        ArManagerReferences.musicManager = this;

        _source = GetComponent<AudioSource>();
        _source.ignoreListenerPause = true;

        // myPlaylist needs at least five clips, since indices 0 to 4 are filled below.
        playlistInfo = new ClipInfo[myPlaylist.Length];

        playlistInfo[_firstSong] = new ClipInfo(95f / 60, 126, 4);
        playlistInfo[_secondSong] = new ClipInfo(1.9275f, 34, 4);
        playlistInfo[_thirdSong] = new ClipInfo(121f / 60, 16, 4);
        playlistInfo[_fourthSong] = new ClipInfo(121f / 60, 10, 8);
        playlistInfo[_fifthSong] = new ClipInfo(121f / 60, 33, 4);
    }

    void Start()
    {
        // Tutorial and raid scenes lock the music, so room events never change the track there.
        if (Application.loadedLevelName == "TutorialScene")
        {
            _lockMusic = true;
            exploratorySong = 6;
            combatSong = 6;
            _source.clip = myPlaylist[exploratorySong];
        }
        else if (Application.loadedLevelName == "RaidScene")
        {
            _source.clip = myPlaylist[combatSong];
            _lockMusic = true;
        }
        else
        {
            // Depth up to 5 keeps tracks 0 and 1, depth above 5 up to 10 uses 2 and 3, and depth
            // above 10 uses 4 and 5.
            if (ArWhiteBoard.session.depth > 5 && ArWhiteBoard.session.depth <= 10)
            {
	            exploratorySong = 2;
	            combatSong = 3;
	            combatSongHolder = 3;
            }
            if (ArWhiteBoard.session.depth > 10)
            {
	            exploratorySong = 4;
	            combatSong = 5;
	            combatSongHolder = 5;
            }
            _source.clip = myPlaylist[exploratorySong];
        }

        _source.loop = true;
        _source.Play();
        currVolume = _source.volume;
    }

	// Use this for initialization
	void OnEnable ()
    {
        if (ArOptions.musicVolume == 0.0f)
        {
            _source.mute = true;
        }
        _source.volume = ArOptions.musicVolume;

        if (Application.loadedLevelName == "GameplayScene")
        {
            ArEventManager.Combat.OnRoomCleared += OnRoomCleared;
            ArEventManager.Dungeon.OnRoomEntered += OnRoomEntered;
        }
	}

    void OnDisable()
    {
        // Writes the mute back as a zero volume, so the next OnEnable mutes again.
        if (_source.mute)
        {
            ArOptions.musicVolume = 0.0f;
        }

        if (Application.loadedLevelName == "GameplayScene")
        {
            ArEventManager.Combat.OnRoomCleared -= OnRoomCleared;
            ArEventManager.Dungeon.OnRoomEntered -= OnRoomEntered;
        }
    }

    void OnRoomCleared(ArCombatRoom room)
    {
        combatSong = combatSongHolder; // after dying and moving on to the next floor this makes sure you don't get stuck with the boss's music

		if (_inCombat)
        {
            _inCombat = false;
            StartCoroutine(WaitForNextMeasure(exploratorySong));
        }
    }

    void OnRoomEntered(ArRoomData room)
    {
        if (room.boss)
        {
            // The normal combat track is kept in combatSongHolder for OnRoomCleared to restore.
            // Stopping the source lets the following WaitForNextMeasure skip its wait for a
            // measure boundary.
            combatSongHolder = combatSong;

            combatSong = 7;
            _source.Stop();
        }
        StartCombatOrExploratory (room);
    }

    public void StartCombatOrExploratory(ArRoomData room)
    {
		if(!_lockMusic && !room.complete)// If a song is supposed to be locked don't do anything in this method
		{
            if(room.gameRoom.combat != null)
            {
                // A combat room entered while already in combat starts no second transition or
                // timer.
                if(_inCombat == false)
                { 
                    _inCombat = true;
                    StartCoroutine(CountTimeInCombat());
                    StartCoroutine(WaitForNextMeasure(combatSong));
                }
            }
            else
            {
                StartCoroutine(WaitForNextMeasure(exploratorySong));
            }
		}
    }

    void Update ()
    {
    }

    public IEnumerator WaitForNextMeasure (int transitionNum)
    {
        float curValue = 0f;
        float nextValue = 0f;

        // Stops waiting when the position within the measure drops below the previous frame's
        // value, i.e. at a measure boundary, or when playback ends.
        while(curValue <= nextValue && _source.isPlaying)
        {
            curValue = nextValue;
            nextValue = _source.time % playlistInfo[nextSong].measureLength;

            yield return 0;
        }

        currSong = nextSong; // finish the song that is currently playing
        nextSong = transitionNum; // transition to the new song

        float t = currVolume;

        if (!_inCombat)
        {
            // Each frame the fade-out step is (deltaTime + 10) / _timeInCombat. At the starting
            // value of 10 it is about 1, so the track cuts within a frame. After 490 frames of
            // combat it is about 0.02, so a volume of 1 takes some 50 frames to fade.
            while(t > 0)
            {
                t -= (Time.deltaTime + 10) / _timeInCombat;
                _source.volume = t;

                // If combat starts mid-fade, the switch is cancelled and the track fades back in
                // from its current level.
                if(_inCombat)
                {
                    StartCoroutine(FadeIn(t));

                    nextSong = currSong;
                    break;
                }

                yield return 0;
            }

            if(nextSong != currSong)
            {
				// Saves the outgoing track's position and restores the incoming one's, so each
				// track resumes where it was left.
				if(currSong == exploratorySong)
				{
					_expCurrTime = _source.time;
				}
				else
				{
					_combatCurrTime = _source.time;
				}

                _source.clip = myPlaylist[nextSong]; // transition music changes after song has finished

				if(nextSong == exploratorySong)
				{
					_source.time = _expCurrTime;
				}
				else if(nextSong == combatSong)
				{
					_source.time = _combatCurrTime;
				}

                _source.Play();

                StartCoroutine(FadeIn(0));
            }
            else if(!_inCombat)
            {
                StartCoroutine(FadeIn(0));
            }
        }
        else if(nextSong != currSong)
        {
			// In combat the track is cut without fading out, with the same save-and-restore of
			// positions.
			if(currSong == exploratorySong)
			{
				_expCurrTime = audio.time;
			}
			else if(currSong == combatSong)
			{
				_combatCurrTime = _source.time;
			}

            _source.clip = myPlaylist[nextSong];
            _source.Play();

			if(nextSong == exploratorySong)
			{
				_source.time = _expCurrTime;
			}
			else if(nextSong == combatSong)
			{
				_source.time = _combatCurrTime;
			}

            StartCoroutine(FadeIn(0));
        }
    }

    public void Play()
    {
        _source.Play();
    }

    public IEnumerator FadeIn(float t = 0)
    {
        // Fades from t up to currVolume, the level read in Start; from 0 to 1 this takes two
        // seconds.
        while(t < currVolume)
        {
            t += Time.deltaTime / 2; // halved so the fade in takes twice as long
            audio.volume = t;

            yield return 0;
        }
    }

    public IEnumerator CountTimeInCombat()
    {
        // Counts frames, not seconds, and only ever adds, so longer combat slows later fade-outs.
        while(_inCombat)
        {
            _timeInCombat++;

            yield return 0;
        }
    }

    public void SetMute(bool mute)
    {
        if (_source.mute != mute)
        {
            _source.mute = mute;
        }

        if (ArOptions.musicVolume == 0.0f && !mute)
        {
            ArOptions.musicVolume = 1.0f;
        }

        // Unmuting also pushes the stored option volume to the source.
        if (!mute)
        {
            SetVolume(ArOptions.musicVolume);
        }
    }

    public void SetVolume(float volume)
    {
        _source.volume = volume;
    }

    public void SetPitch(float pitch)
    {
        if (_source.pitch != pitch)
        {
            _source.pitch = pitch;
        }
    }
}
