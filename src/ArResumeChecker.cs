/*
 * Start screen that checks for the Android expansion file before entering the game. Each OnGUI
 * pass draws the splash image and asks GooglePlayDownloader for the storage path. With storage and
 * the main expansion file both present, it loads the game once. Otherwise it shows a download
 * prompt whose button fetches the file and polls until it appears. LoadGame chooses the intro
 * cutscene for a player who has not played the tutorial, the gameplay scene when a checkpoint
 * loads, and the main menu otherwise.
 */
using UnityEngine;
using System.Collections;

public class ArResumeChecker : MonoBehaviour {
	public Texture downloadScreenImage;
	
	private string expPath;
	private bool checkedForFiles;
	
	//Assigned in editor
	
	void OnGUI() {
		GUI.skin.label.fontSize = 18;
		GUI.skin.label.alignment = TextAnchor.UpperCenter;
		GUI.skin.button.fontSize = 16;
		
		// Draw intro screen regardless (to ensure no flickering)
		GUI.DrawTexture(new Rect(Screen.width - 256, Screen.height - 270, 256, 256), downloadScreenImage);
		
		// Check for expPath. GooglePlayDownloader supposedly does this to ensure there is storage on the android device.
		expPath = GooglePlayDownloader.GetExpansionFilePath();
		if (expPath == null) {
			GUI.Label(new Rect(10, 10, Screen.width - 10, 200), "External storage is not available! Cannot download required game files.\nPlease check your storage and try again.");
		} else {
			// Check for OBB.
			string expansionPath = GooglePlayDownloader.GetMainOBBPath(expPath);
			if (!checkedForFiles) {
				// The flag lets the first file check trigger LoadGame at most once, while later
				// frames still draw the prompt if the file is missing.
				checkedForFiles = true;
				if (expansionPath != null) {
					LoadGame();
				}
			}
			
			if (expansionPath == null) {
				// Downloader:
				float centerX = Screen.width / 2;
				GUI.Label(new Rect(centerX - 250, 150, 500, 150), "The game needs to download 50MB of game content.\nIt's recommended that you do this over Wi-Fi.\nMobile data fees may apply.");
				if (GUI.Button(new Rect(centerX - 100, 250, 160, 60), "Start Download")) {
					GooglePlayDownloader.FetchOBB();
					StartCoroutine(WaitForDownload());
				}
			} 
		}
	}
		
	protected IEnumerator WaitForDownload() {
		string mainPath;
		do {
			// Polls twice a second until the main expansion file path is reported, then loads the
			// game.
			yield return new WaitForSeconds(.5f);
			mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
		} while (mainPath == null);
		LoadGame();
	}
	
	private void LoadGame() {
		if (!ArProgress.playedTutorial) {
			// The two starting modules are placed in the first two slots and saved before the
			// cutscene, so the first session begins with them equipped.
			GiveStartingWeapons();
			Application.LoadLevel("IntroCutscene");
		} else if (ArCheckpoint.Load()) {
			ArApplication.LoadLevel("GameplayScene", "LoadingScene");
		} else {
			Application.LoadLevel("MainMenuScene");
		}
	}
	
	private void GiveStartingWeapons() {
		ArWhiteBoard.loadout[0] = new ArModule(ArModule.Type.BULLET, 1, 70f, 3f, 6, "EZ Kill Blaster", null, 0, ArEquipment.Rarity.COMMON);
		ArWhiteBoard.loadout[1] = new ArModule(ArModule.Type.SLASH, 1, 90f, 2.5f, 4, "My First Slasher", null, 0, ArEquipment.Rarity.COMMON);
		ArLoadout.Save();
		ArInventory.UpdateModules(ArWhiteBoard.loadout);
	}
}
