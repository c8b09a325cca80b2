// The host: the console program that plays Unity's part for the game (Unity does not run here).
// It registers the scenes, feeds the input script and runs frames at the fixed step.
using System;
using System.Globalization;
using UnityEngine;

namespace GameHost {
	public static class Program {
		public static int Main(string[] args) {
			string scene = "ResumeChecker", inputFile = null, loadout = null;
			float seconds = float.PositiveInfinity;
			int seed = 1, depth = 0;
			bool obb = true;
			for (int i = 0; i < args.Length; i++) {
				switch (args[i]) {
					case "--scene": scene = args[++i]; break;
					case "--input": inputFile = args[++i]; break;
					case "--seconds": seconds = float.Parse(args[++i], CultureInfo.InvariantCulture); break;
					case "--seed": seed = int.Parse(args[++i], CultureInfo.InvariantCulture); break;
					case "--no-obb": obb = false; break;
					case "--depth": depth = int.Parse(args[++i], CultureInfo.InvariantCulture); break;
					case "--loadout": loadout = args[++i]; break;
					default:
						Console.Error.WriteLine("usage: Host [--scene NAME] [--input FILE] [--seconds T] [--seed N] [--no-obb] [--depth N] [--loadout TYPE,TYPE,...]");
						return 2;
				}
			}
			InputScript script = inputFile != null ? InputScript.Load(inputFile) : new InputScript();
			if (float.IsPositiveInfinity(seconds) && inputFile != null) seconds = script.EndTime + 1f;
			// the floor a run starts on, as the menu's tier choice sets it
			if (depth > 0) ArWhiteBoard.session.depth = depth;
			// the modules the run starts with (ArModule.Type names), as the menu's loadout hands them on
			if (loadout != null) Scenes.Loadout(loadout);
			Runner runner = Runner.Start(scene, seed, obb);
			runner.Play(script, seconds);
			return 0;
		}
	}
}
