/*
 * Latches clicks for polling: Triggered returns and clears the flag, so each click is reported
 * once.
 */
using UnityEngine;

public class ArResultsButton : MonoBehaviour {

	[HideInInspector]
	public bool triggerFlag = false;
	public void OnClick()
	{
		if(this.name == "ToShip (Button)")
			ArApplication.LoadLevel("MainMenuScene", "LoadingScene");

		triggerFlag = true;
	}

	public bool Triggered()
	{
		bool temp = triggerFlag;
		triggerFlag = false;
		return temp;
	}
}
