/*
 * Each test starts from freshly loaded progress, a new session, an empty four-slot loadout and
 * cleared plugins. The long test plays a recorded input script through the tutorial scene one
 * frame at a time. Each frame it records which popup steps and rooms appear, whether the loadout
 * was emptied, and the session and loadout the results scene received. It then checks their order
 * and the return to the menu.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using GameHost;
using UnityEngine;
using Xunit;

public class TutorialTests : GameTest {
	const string OK = Buttons + "/Popup Button(Clone)";

	/// <summary>
	/// xUnit builds a new instance per test, so this reset runs before every test and no state
	/// leaks between them.
	/// </summary>
	public TutorialTests() {
		ArProgress.Load();
		ArWhiteBoard.session = new Session();
		ArWhiteBoard.loadout = new ArModule[4];
		ArWhiteBoard.plugins = new ArPlugin[ArWhiteBoard.plugins.Length];
	}

	/// <summary>
	/// CallerFilePath yields this source file's path, so the inputs folder is found beside it
	/// whatever the working directory.
	/// </summary>
	static string Here([CallerFilePath] string file = "") { return Path.GetDirectoryName(file); }


	static string PopupText() {
		GameObject text = GameObject.Find("HUD/Popups/Generic Pieces/Popup Text");
		// Null when no generic popup is showing.
		return text == null ? null : text.GetComponent<UILabel>().text;
	}

	// The host's input script for the tutorial (tests/Inputs/tutorial.txt), played as
	// `--scene TutorialScene --seed 7` plays it, through the results back to the ship.
	[Fact]
	public void FourRoomsWithTheirPopupsThenResultsWithTheLoadoutGivenBack() {
		ArModule saved = new ArModule(ArModule.Type.SHOTGUN, 3, 50f, 2f, 4, "Saved Shotgun", null, 0, ArEquipment.Rarity.RARE);
		ArWhiteBoard.loadout[0] = saved;
		// Each entry is a substring of one popup; a popup is logged under the first entry it
		// contains, in order of first appearance.
		string[] steps = { "Good morning", "movement systems", "bridges", "dodging five", "Drag these Modules", "optimal loadout", "Teleporters will", "come back frequently" };
		List<string> popups = new List<string>(), rooms = new List<string>();
		bool wiped = false;
		Session results = null;
		ArModule[] loadoutAtResults = null;

		Start("TutorialScene");
		InputScript script = InputScript.Load(Path.Combine(Here(), "Inputs", "tutorial.txt"));
		// The extra second lets what follows the last input still play out.
		while (runner.Time < script.EndTime + 1f) {
			script.Feed(runner);
			runner.Step();
			string text = PopupText();
			string step = text == null ? null : steps.FirstOrDefault(s => text.Contains(s));
			// A popup seen over many frames, or shown again, is logged once.
			if (step != null && !popups.Contains(step)) popups.Add(step);
			ArRoomData room = ArManagerReferences.floorManager == null ? null : ArManagerReferences.floorManager.currRoom;
			if (room != null && room.gameRoom != null && !rooms.Contains(room.gameRoom.name)) rooms.Add(room.gameRoom.name);
			if (rooms.Count == 1 && runner.Time > 1f && ArLoadout.GetModuleCount() == 0) wiped = true;
			// the run as the results screen gets it (the menu starts a new session)
			if (results == null && Application.loadedLevelName == "ResultsScene") {
				results = ArWhiteBoard.session;
				// Array.Clone is shallow, keeping the same module objects that Assert.Same
				// compares.
				loadoutAtResults = (ArModule[])ArWhiteBoard.loadout.Clone();
			}
		}

		Assert.Equal(new[] { "Tutorial Intro Room(Clone)", "Learn Bullet Room(Clone)", "Learn Blade Room(Clone)", "Tutorial Teleporter Room(Clone)" }, rooms);
		Assert.Equal(steps, popups);
		Assert.True(wiped);
		Assert.NotNull(results);
		Assert.True(results.tutorial);
		Assert.True(results.victory);
		Assert.Same(saved, loadoutAtResults[0]);
		// Only the saved shotgun remains.
		Assert.Single(loadoutAtResults, m => m != null);
		// the results' way back to the ship: the menu marks the tutorial played
		Assert.Equal("MainMenuScene", Application.loadedLevelName);
		Assert.True(ArProgress.playedTutorial);
		Assert.Empty(Engine.Exceptions);
	}

	// The first popup closed shows the help button; it replays the last tutorial popup started.
	[Fact]
	public void TheHelpButtonAppearsOnTheFirstCloseAndReplaysTheLastPopup() {
		Start("TutorialScene");
		// Before any popup is closed, the help button must not exist.
		runner.Run(2.5f);
		Assert.Null(GameObject.Find("HUD/Help Anchor/Help Button"));
		runner.Click(OK);
		Assert.Contains("movement systems", PopupText());
		runner.Click(OK);
		runner.Run(0.5f);
		Assert.Null(PopupText());

		runner.Click("HUD/Help Anchor/Help Button");
		Assert.Contains("Good morning", PopupText());
		Assert.Empty(Engine.Exceptions);
	}
}
