/*
 * Starts the game at its boot, loading and cutscene scenes and checks where each one leads. The
 * ResumeChecker cases cover a missing expansion file, a first run, a saved checkpoint and a
 * finished tutorial. The loading-screen cases check when the target level activates. The cutscene
 * cases check scene order, music volume and tap-to-skip. Each case arranges saved progress or
 * options before Start, then advances time with runner.Run or runner.Step.
 */
using System.Linq;
using GameHost;
using UnityEngine;
using Xunit;

public class BootTests : GameTest {
	// A fresh data folder: the progress the game would read on its first start.
	public BootTests() { ArProgress.Load(); }

	[Fact]
	public void WithoutExpansionFileTheRefusedDownloadLeavesTheScreenWaiting() {
		Start("ResumeChecker", obb: false);
		runner.Run(0.5f);
		Assert.Contains(GUI.DrawnThisFrame, d => d.Contains("Start Download"));

		// the button: x from 380 to 540, 250 to 310 down from the top of a 640 high screen
		runner.Tap(460, 640 - 280);
		runner.Run(3f);

		Assert.Contains(log, l => l.Contains("licence"));
		Assert.Equal("ResumeChecker", Application.loadedLevelName);
		Assert.Contains(GUI.DrawnThisFrame, d => d.Contains("Start Download"));
	}

	[Fact]
	public void FirstRunSavesTheStarterModulesAndPlaysTheIntro() {
		Start("ResumeChecker");
		runner.Run(0.5f);

		Assert.Equal("IntroCutscene", Application.loadedLevelName);
		// The loadout is emptied before Load, so the names checked below can only come from what
		// the first run saved.
		ArWhiteBoard.loadout = new ArModule[4];
		ArLoadout.Load();
		Assert.Equal(new[] { "EZ Kill Blaster", "My First Slasher", null, null }, ArWhiteBoard.loadout.Select(m => m == null ? null : m.name));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ASavedCheckpointResumesTheRunThroughTheLoadingScreen() {
		ArProgress.playedTutorial = true;
		ArWhiteBoard.session = new Session();
		ArWhiteBoard.session.depth = 6;
		ArCheckpoint.Save();
		// The session is replaced after saving, so a depth of 6 afterwards can only come from the
		// checkpoint being read back.
		ArWhiteBoard.session = new Session();

		Start("ResumeChecker");
		runner.Run(0.5f);

		Assert.True(AskedFor("LoadingScene"));
		Assert.True(AskedFor("GameplayScene"));
		Assert.Equal(6, ArWhiteBoard.session.depth);
		Assert.False(PlayerPrefs.HasKey(ArCheckpoint.CHECKPOINT_KEY));
	}

	[Fact]
	public void AfterTheTutorialWithNoCheckpointTheMenuLoads() {
		ArProgress.playedTutorial = true;
		Start("ResumeChecker");
		runner.Run(0.5f);

		Assert.True(AskedFor("MainMenuScene"));
		Assert.False(AskedFor("GameplayScene"));
	}

	// The bar follows the load; once it has faded a tap activates the level
	[Fact]
	public void TierLoadingScreenFillsTheBarAndATapActivatesTheLevel() {
		Start("EndingCutscene");
		ArApplication.LoadLevel("IntroCutscene", "CpuLoadingScene");
		// One frame is enough for the named loading screen to replace EndingCutscene while
		// IntroCutscene loads behind it.
		runner.Step();
		Assert.Equal("CpuLoadingScene", Application.loadedLevelName);
		UISlider bar = Object.FindObjectOfType<UISlider>();

		float last = 0f;
		// Over four frames the bar must never fall back and must reach 1.
		for (int i = 0; i < 4; i++) {
			runner.Step();
			Assert.True(bar.sliderValue >= last);
			last = bar.sliderValue;
		}
		Assert.Equal(1f, bar.sliderValue);
		// Two more seconds without a tap leave the loading screen up with its tap label fully
		// shown.
		runner.Run(2f);
		Assert.Equal("CpuLoadingScene", Application.loadedLevelName);
		Assert.Equal(1f, GameObject.Find("Loading Bar/Tap Label").GetComponent<UILabel>().alpha);

		runner.Tap(480, 320);
		runner.Step();
		Assert.Equal("IntroCutscene", Application.loadedLevelName);
	}

	[Fact]
	public void ATapBeforeTheBarHasFadedDoesNotActivate() {
		Start("EndingCutscene");
		ArApplication.LoadLevel("IntroCutscene", "SunsetLoadingScene");
		runner.Step();
		// At 0.2 s the bar has not faded yet, so this tap is ignored and the screen is still up 2
		// s later.
		runner.Run(0.2f);
		runner.Tap(480, 320);
		runner.Run(2f);

		Assert.Equal("SunsetLoadingScene", Application.loadedLevelName);
	}

	[Fact]
	public void ThePlainLoadingScreenActivatesTheLevelByItself() {
		Start("EndingCutscene");
		ArApplication.LoadLevel("IntroCutscene");
		runner.Run(0.5f);

		Assert.Equal("IntroCutscene", Application.loadedLevelName);
	}

	// Each scene ends on its trigger, the transition changes scene, then the loading screen; the
	// music plays at the options' volume
	[Fact]
	public void IntroPlaysItsScenesThenLoadsTheTutorial() {
		ArOptions.musicVolume = 0.4f;
		Start("IntroCutscene");
		runner.Run(1f);
		Assert.NotNull(GameObject.Find("Scene 1"));
		AudioSource music = GameObject.Find("Music").GetComponent<AudioSource>();
		Assert.True(music.isPlaying);
		Assert.Equal(0.4f, music.volume);
		ArOptions.musicVolume = 1f;
		// At 5.5 s in all, Scene 2 has replaced Scene 1; nine more seconds reach the loading
		// screen for the tutorial.
		runner.Run(4.5f);
		Assert.NotNull(GameObject.Find("Scene 2"));
		Assert.Null(GameObject.Find("Scene 1"));
		runner.Run(9f);

		Assert.True(AskedFor("LoadingScene"));
		Assert.True(AskedFor("TutorialScene"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheFirstTapOnlyWarnsAndTheSecondSkips() {
		Start("EndingCutscene");
		runner.Run(0.5f);
		runner.Tap(480, 320);
		runner.Run(1f);
		Assert.NotNull(GameObject.Find("Scene 1"));

		// This second tap skips to Scene 2, and the third one ends the cutscene and goes on to the
		// results.
		runner.Tap(480, 320);
		runner.Run(1f);
		Assert.NotNull(GameObject.Find("Scene 2"));
		runner.Tap(480, 320);
		runner.Run(1f);

		Assert.True(AskedFor("LoadingScene"));
		Assert.True(AskedFor("ResultsScene"));
	}
}
