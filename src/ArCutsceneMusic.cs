using UnityEngine;

/// <summary>
/// Config for music to play over cutscenes. Add to any object in scene.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class ArCutsceneMusic : MonoBehaviour {
    AudioSource _source;

    void Awake() {
        _source = GetComponent<AudioSource>();
        // Volume is read once here, so later option changes don't reach this source.
        _source.volume = ArOptions.musicVolume;
        _source.Play();
    }
}
