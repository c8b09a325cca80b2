using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameHost;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Starts the host on a fresh data folder and keeps what the game logged.
public abstract class GameTest : IDisposable {
	protected readonly List<string> log = new List<string>();
	protected Runner runner;

	protected GameTest() {
		Engine.DataFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Engine.DataFolder);
		Engine.Log = line => log.Add(line);
	}

	protected void Start(string scene, bool obb = true) {
		runner = Runner.Start(scene, 7, obb);
	}

	protected static ArFloorManager Floor { get { return ArManagerReferences.floorManager; } }

	/// A run as the menu starts it: a fresh session at depth, a blaster and a slasher handed on
	/// (as --loadout BULLET,SLASH does) and empty plugin slots.
	protected static void NewSession(int depth) {
		ArWhiteBoard.session = new Session();
		ArWhiteBoard.session.depth = depth;
		ArWhiteBoard.loadout = new ArModule[4];
		Scenes.Loadout(ArModule.Type.BULLET, ArModule.Type.SLASH);
		ArWhiteBoard.plugins = new ArPlugin[2];
	}

	/// Taps an enemy on the ground every 0.7 s (closing popups: low health, overheat) until done,
	/// 80 shots at most; leapers fly with their collider off and hoppers bounce.
	protected void ShootEnemiesUntil(Func<bool> done) {
		const string buttons = "HUD/Popups/Generic Pieces/Anchor (Buttons)";
		for (int shots = 0; shots < 80 && !done(); shots++) {
			if (GameObject.Find(buttons) != null) runner.Click(buttons + "/Popup Button(Clone)");
			ArEnemyController enemy = System.Linq.Enumerable.FirstOrDefault(UnityEngine.Object.FindObjectsOfType<ArEnemyController>(), e => e.GetComponent<Collider>().enabled && e.transform.position.y < 0.5f);
			if (enemy != null) Tap(enemy.GetComponent<Collider>());
			runner.Run(0.7f);
		}
	}

	protected void Tap(Collider target) {
		Vector3 at = Dump.CameraFor(target.gameObject).WorldToScreenPoint(target.bounds.center);
		runner.Tap(at.x, at.y);
	}

	/// The game asked for this scene: it was loaded, or its load was refused as unbuilt.
	protected bool AskedFor(string scene) {
		return log.Exists(l => l == "Loaded scene " + scene || (l.Contains("'" + scene + "'") && l.Contains("couldn't be loaded")));
	}

	/// The game draws room enemies, minibosses and ambushes with unseeded System.Randoms (kinds
	/// and group sizes), so a test that needs a set outcome puts one kind (by prefab name) in
	/// every slot of the enemy pools (all the ArCombatPrefabs arrays are one array in the host's
	/// build) with a single group size, and has the floor's pools drawn again. Call it before
	/// entering a fighting room.
	protected static void OneEnemyKind(string name) {
		ArCombatPrefabs pools = ArManagerReferences.combatPrefabs;
		GameObject kind = pools.enemiesFloor1.First(e => e.name == name);
		for (int i = 0; i < pools.enemiesFloor1.Length; i++) pools.enemiesFloor1[i] = kind;
		// and one group size (the upper bound of the draw is exclusive)
		ArPopulatable pop = kind.GetComponent<ArPopulatable>();
		pop.maxSpawnNumber = pop.minSpawnNumber + 1;
		Assert.Same(pools.enemiesFloor1, pools.wreckursionEnemies1);
		if (pools.allEnemies.Count > 0) pools.SetFloor(ArWhiteBoard.session.depth);
	}

	public virtual void Dispose() {
		Engine.Reset();
		Engine.Log = Console.WriteLine;
		try { Directory.Delete(Engine.DataFolder, true); } catch (IOException) { }
		Engine.DataFolder = null;
	}
}
