/*
 * Plays the menu music on this object's AudioSource and keeps its volume matched to
 * ArOptions.musicVolume, which it checks every frame. Awake caches the source and registers the
 * instance in ArManagerReferences, and it must run before Play can be called. Play starts the clip
 * with a short fade-in, while Stop and SetMute act on the same source.
 */
using UnityEngine;
using System.Collections;

public class ArMenuMusicManager : MonoBehaviour
{
    private const float FADE_IN_TIME = 2.0f;
    private const float START_VOLUME = 0.5f;

    private AudioSource _source;
    private float _volume;

	private void Awake()
    {
        _source = GetComponent<AudioSource>();

        _volume = ArOptions.musicVolume;
        _source.volume = _volume;

        ArManagerReferences.menuMusicManager = this;
	}

    private void Update()
    {
        // Writes only when the option changes, so a running fade-in is not overwritten every
        // frame; a change during a fade also moves the fade's target.
        if (_volume != ArOptions.musicVolume)
        {
            _volume = ArOptions.musicVolume;
            _source.volume = _volume;
        }
    }

    public void Play()
    {
        if (!_source.isPlaying)
        {
            StartCoroutine(RunFadeIn());
        }
    }

    IEnumerator RunFadeIn()
    {
        _source.Play();

        // Only volumes above 0.5 fade in. At a target of 1.0 the volume is 0.75 after one second
        // and 1.0 after two.
        if (_volume > START_VOLUME)
        {
            _source.volume = START_VOLUME;

            float t = 0;

            while (t < FADE_IN_TIME)
            {
                yield return null;

                t += Time.deltaTime;
                float ratio = t / FADE_IN_TIME;
                _source.volume = Mathf.Lerp(START_VOLUME, _volume, ratio);
            }
        }

        _source.volume = _volume;
    }

    public void Stop()
    {
        _source.Stop();
    }

    /// <summary>
    /// As ArMusicManager.SetMute: unmuting at zero volume restores full volume.
    /// </summary>
    public void SetMute(bool mute)
    {
        _source.mute = mute;

        if (ArOptions.musicVolume == 0.0f && !mute)
        {
            ArOptions.musicVolume = 1.0f;
        }
    }
}
