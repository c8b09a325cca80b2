// The loading screens and the cutscenes, built from the game's own components with blank
// placeholder art: only the objects, inspector values and clips their code looks up.
using SmoothMoves;
using UnityEngine;

namespace GameHost {
	public static partial class Scenes {
		/// The plain loading screen (resume, cutscene ends, results, menu): loads on its own.
		[Scene]
		public static void LoadingScene() { LoadingScreen(false); }

		/// The tier loading screens: the bar fades when loaded and a tap goes on.
		[Scene]
		public static void SunsetLoadingScene() { LoadingScreen(true); }

		[Scene]
		public static void GlitchlightLoadingScene() { LoadingScreen(true); }

		[Scene]
		public static void CpuLoadingScene() { LoadingScreen(true); }

		/// The intro, then the tutorial.
		[Scene]
		public static void IntroCutscene() { Cutscene("TutorialScene", 3); }

		/// The ending, then the results.
		[Scene]
		public static void EndingCutscene() { Cutscene("ResultsScene", 2); }

		// ArLoadingBar on the UISlider; with tapToContinue its three fading pieces and the tap label.
		static void LoadingScreen(bool tapToContinue) {
			MakeCamera("Main Camera", true);

			GameObject bar = new GameObject("Loading Bar");
			UISlider slider = bar.AddComponent<UISlider>();
			GameObject background = Child(bar, "Background");
			background.AddComponent<UISprite>();
			GameObject foreground = Child(bar, "Foreground");
			foreground.AddComponent<UISprite>();
			slider.foreground = foreground.transform;
			slider.fullSize = new Vector2(400f, 20f);
			slider.sliderValue = 0f;
			GameObject text = Child(bar, "Loading Label");
			text.AddComponent<UILabel>().text = "Loading";

			ArLoadingBar loading = bar.AddComponent<ArLoadingBar>();
			loading.tapToContinue = tapToContinue;
			if (tapToContinue) {
				loading.progressBarTween = new[] { Fade(background, 1f, 0f), Fade(foreground, 1f, 0f), Fade(text, 1f, 0f) };
				GameObject tap = Child(bar, "Tap Label");
				UILabel tapLabel = tap.AddComponent<UILabel>();
				tapLabel.text = "Tap to continue";
				tapLabel.alpha = 0f;
				loading.tapContinueTween = Fade(tap, 0f, 1f);
			}

			// ArLoadingRun keeps the player's run clip (index 2) going
			GameObject runner = new GameObject("Runner");
			BoneAnimation run = runner.AddComponent<BoneAnimation>();
			run.AddClip("Idle", 1f, true);
			run.AddClip("Dead", 1f, false);
			run.AddClip("Run", 0.6f, false);
			runner.AddComponent<ArBoneAnimation>();
			runner.AddComponent<ArLoadingRun>();
			StaticBackground();
		}

		// ArCutsceneManager with its scene animations (clip 0 ends on "SceneEndTag"), the transition
		// (clip 5, east, changes scene on "RoomChangeTag"), the skip warning and the music.
		static void Cutscene(string sceneToLoad, int scenes) {
			MakeCamera("Main Camera", true);

			GameObject transition = new GameObject("Transition");
			BoneAnimation wipe = transition.AddComponent<BoneAnimation>();
			wipe.AddClip("Blank", 0.1f, false);
			wipe.AddClip("FadeIn", 0.5f, false);
			wipe.AddClip("FadeOut", 0.5f, false);
			foreach (string dir in new[] { "North", "South", "East", "West" })
				wipe.AddClip(dir, 1f, false, (0.5f, "RoomChangeTag"));

			ArBoneAnimation[] sceneAnims = new ArBoneAnimation[scenes];
			for (int i = 0; i < scenes; i++) {
				GameObject scene = new GameObject("Scene " + (i + 1));
				scene.AddComponent<BoneAnimation>().AddClip("Scene", 4f, false, (4f, "SceneEndTag"));
				sceneAnims[i] = scene.AddComponent<ArBoneAnimation>();
				scene.AddComponent<ArPlayAnimation>().animations = new[] { 0 };
			}

			GameObject warning = new GameObject("Tap To Skip");
			UILabel warningLabel = warning.AddComponent<UILabel>();
			warningLabel.text = "Tap again to skip";
			warningLabel.alpha = 0f;

			GameObject manager = new GameObject("Cutscene Manager");
			ArCutsceneManager cutscene = manager.AddComponent<ArCutsceneManager>();
			cutscene.sceneToLoad = sceneToLoad;
			cutscene.transitionAnim = transition.AddComponent<ArBoneAnimation>();
			cutscene.sceneAnims = sceneAnims;
			cutscene.tapToSkipWarning = Fade(warning, 0f, 1f);

			GameObject music = new GameObject("Music");
			music.AddComponent<AudioSource>().clip = AudioClip.Create("Cutscene Theme", 44100 * 60, 2, 44100, false, true);
			music.AddComponent<ArCutsceneMusic>();
		}

		static GameObject Child(GameObject parent, string name) {
			GameObject go = new GameObject(name);
			go.transform.parent = parent.transform;
			return go;
		}

		// A fade that waits for the game to play it.
		static TweenAlpha Fade(GameObject go, float from, float to) {
			TweenAlpha tween = go.AddComponent<TweenAlpha>();
			tween.from = from;
			tween.to = to;
			tween.duration = 0.5f;
			tween.enabled = false;
			return tween;
		}
	}
}
