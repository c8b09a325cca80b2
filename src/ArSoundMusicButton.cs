/*
 * A checkbox where checked means muted. Start checks it when the matching stored volume is already
 * zero. It subscribes only afterwards, so that initial check does not reach OnStateChange. Later
 * toggles mute either the sound manager or the menu music manager, depending on soundType.
 */
using UnityEngine;

public class ArSoundMusicButton : MonoBehaviour
{
    public ArTypes.MainMenu.SoundType soundType;

    private UICheckbox _myCheckbox;

    void Awake()
    {
        _myCheckbox = GetComponent<UICheckbox>();
    }

    void OnEnable()
    {

    }

    void Start()
    {
        if(soundType == ArTypes.MainMenu.SoundType.SOUND)
        {
            if (ArOptions.soundVolume == 0f)
            {
                _myCheckbox.isChecked = true;
            }
        }
        else if (soundType == ArTypes.MainMenu.SoundType.MUSIC)
        {
            if (ArOptions.musicVolume == 0f)
            {
                _myCheckbox.isChecked = true;
            }
        }

        _myCheckbox.onStateChange += OnStateChange;
    }

    void OnStateChange(bool mute)
    {
        if (soundType == ArTypes.MainMenu.SoundType.SOUND)
        {
            ArManagerReferences.soundManager.SetMute(mute);
        }
        else if (soundType == ArTypes.MainMenu.SoundType.MUSIC)
        {
            ArManagerReferences.menuMusicManager.SetMute(mute);
        }
    }
}
