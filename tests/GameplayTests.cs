using System;
using System.Linq;
using GameHost;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class GameplayScratch : GameTest {
	readonly ITestOutputHelper output;
	public GameplayScratch(ITestOutputHelper output) { this.output = output; }

	[Fact]
	public void Explore() {
		for (int seed = 1; seed < 12; seed++) {
			Engine.Reset();
			ArWhiteBoard.session = new Session();
			runner = Runner.Start("GameplayScene", seed);
			runner.Run(1f);
			ArFloorManager fm = ArManagerReferences.floorManager;
			string doors = string.Join(",", fm.doors.Where(d => d.gameObject.activeSelf).Select(d => d.dir + "@" + Dump.ScreenPointOf(PathOf(d.transform))));
			output.WriteLine("seed " + seed + " start (" + fm.currRoom.floorX + "," + fm.currRoom.floorY + ") doors " + doors + " exc " + string.Join("|", Engine.Exceptions.Select(e => e.ToString().Substring(0, Math.Min(600, e.ToString().Length)))));
		}
	}

	static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }
}
