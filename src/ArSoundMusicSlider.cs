using UnityEngine;

/// <summary>
/// Attached to the sound and music buttons
/// </summary>
public class ArSoundMusicSlider : MonoBehaviour
{
    /// <summary>
    /// The UISlider this is attached to
    /// </summary>
    private UISlider _slider;

    /// <summary>
    /// The type of sound being adjusted with this
    /// </summary>
    public ArTypes.MainMenu.SoundType soundType;

    private void Start()
    {
        // The value is set before subscribing, so loading the saved volume does not write it back.
        _slider = GetComponent<UISlider>();

        // Any other soundType leaves the slider at its own value and ignores changes.
        if ( soundType == ArTypes.MainMenu.SoundType.SOUND )
        {
            // NGUI sliderValue is 0 to 1, so stored volumes share that range.
            _slider.sliderValue = ArOptions.soundVolume;
        }
        else if( soundType == ArTypes.MainMenu.SoundType.MUSIC )
        {
            _slider.sliderValue = ArOptions.musicVolume;
        }

        _slider.onValueChange += OnValueChange;
    }

    /// <summary>
    /// When slider is changed, change the volume
    /// </summary>
    /// <param name='value'>
    /// Value.
    /// </param>
    private void OnValueChange( float value )
    {
        if ( soundType == ArTypes.MainMenu.SoundType.SOUND )
        {
            ArOptions.soundVolume = value;
        }
        if( soundType == ArTypes.MainMenu.SoundType.MUSIC )
        {
            ArOptions.musicVolume = value;
        }
    }
}
