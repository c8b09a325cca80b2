/*
 * Plays the victory or defeat music on the results screen, chosen in Start from
 * ArWhiteBoard.session.victory; with no session nothing plays. Each outcome starts a looping song
 * and a one-time intro together, both at ArOptions.musicVolume.
 */
using UnityEngine;

public class ArResultsMusicManager : MonoBehaviour
{
    public AudioSource VictorySong;
    public AudioSource VictoryIntro;
    public AudioSource DefeatSong;
    public AudioSource DefeatIntro;
	
	void Awake ()
    {
        ArManagerReferences.resultMusicManager = this;
    }

	// Use this for initialization
	void Start ()
    {
	    if(ArWhiteBoard.session != null)
	    {
	        if (ArWhiteBoard.session.victory)
	        {
	            PlayVictory();
	        }
	        else
	        {
	            PlayDefeat();
	        }
	    }
	}
	
	/// <summary>
	/// The song and intro start in the same frame, so the intro plays over the start of the loop.
	/// </summary>
	public void PlayVictory ()
    {
        VictorySong.volume = ArOptions.musicVolume;

        VictorySong.Play();
        VictorySong.loop = true;

        VictoryIntro.volume = ArOptions.musicVolume;
                                
        VictoryIntro.Play();
        VictoryIntro.loop = false;
    }

    public void PlayDefeat ()
    {
        DefeatSong.volume = ArOptions.musicVolume;

        DefeatSong.Play();
        DefeatSong.loop = true;

        DefeatIntro.volume = ArOptions.musicVolume;

        DefeatIntro.Play();
        DefeatIntro.loop = false;
    }
}
