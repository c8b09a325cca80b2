/*
 * Turns a button click into opening or closing a debug panel, with a matching pause or unpause
 * under the DEBUG source.
 */
using UnityEngine;

public class ArDebugButtons : MonoBehaviour 
{	
	public TweenPosition DEBUGTween;
	
	private int _id = -1;
	
	void Awake()
	{
		// The role comes from the GameObject's name. Any other name keeps the id at -1, so a click
		// takes the closing branch.
		switch (name)
		{
		case "Debug (Button)":
			_id = 0;
			break;
			
		case "Return (Button)":
			_id = 1;
			break;
		};
	}
	
	void OnClick()
	{
		if (_id == 0)
		{
			DEBUGTween.Play(true);

			if (ArManagerReferences.pauseManager != null)
				ArManagerReferences.pauseManager.Pause(ArPauseManager.PauseSource.DEBUG);
		}
		else
		{
			DEBUGTween.Play(false);

			if (ArManagerReferences.pauseManager != null)
				ArManagerReferences.pauseManager.Unpause(ArPauseManager.PauseSource.DEBUG, false);
		}
	}
}
