// The host's frame loop: starts a scene on a clean engine and runs frames while it plays an input script.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameHost {
	public class Runner {
		/// Resets the engine, registers the scenes, installs the expansion file unless told not to,
		/// and loads the start scene.
		public static Runner Start(string scene, int seed = 1, bool obb = true) {
			Engine.Reset();
			Engine.Seed(seed);
			Settings.Apply();
			Scenes.RegisterAll();
			if (obb) GooglePlayDownloader.InstallOBBForHost();
			Engine.LoadScene(scene);
			return new Runner();
		}

		public float Time { get { return frame * Engine.FrameStep; } }
		private int frame;

		/// Plays the script for the given seconds from now (or until the game quits).
		public void Play(InputScript script, float seconds) {
			float end = Time + seconds;
			while (!Engine.QuitRequested && Time < end - 1e-4f) {
				script.Feed(this);
				Step();
			}
		}

		public void Step() {
			Engine.Step();
			frame++;
		}

		/// Runs frames for the given game seconds (or until quit).
		public void Run(float seconds) {
			float end = Time + seconds;
			while (!Engine.QuitRequested && Time < end - 1e-4f) Step();
		}

		/// A tap: one finger down this frame, up the next.
		public void Tap(float x, float y) {
			HostInput.Down(0, x, y);
			Step();
			HostInput.Up(0);
			Step();
		}

		/// A finger on the collider of the object at path, as a real touch there would be.
		public void Click(string path) {
			Vector2 p = Dump.ScreenPointOf(path);
			Tap(p.x, p.y);
		}
	}
}
