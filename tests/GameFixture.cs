using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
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

	protected static ArCharacter Player { get { return GameObject.FindGameObjectWithTag("Player").GetComponent<ArCharacter>(); } }

	/// A run as the menu starts it: a fresh session at depth, a blaster and a slasher handed on
	/// (as --loadout BULLET,SLASH does) or else the loadout given, the player's health carried in
	/// from a floor before, and empty plugin slots but for the plugin given.
	protected void StartRun(int depth, int seed, ArModule.Type[] loadout = null, float playerHealth = int.MaxValue, ArPlugin plugin = null) {
		ArWhiteBoard.session = new Session();
		ArWhiteBoard.session.depth = depth;
		ArWhiteBoard.loadout = new ArModule[4];
		Scenes.Loadout(loadout ?? new[] { ArModule.Type.BULLET, ArModule.Type.SLASH });
		ArWhiteBoard.plugins = new ArPlugin[2];
		ArWhiteBoard.session.playerHealth = playerHealth;
		ArWhiteBoard.plugins[0] = plugin;
		runner = Runner.Start("GameplayScene", seed);
		runner.Run(1f);
	}

	protected static ArRoomData[] AllRooms() {
		List<ArRoomData> rooms = new List<ArRoomData>();
		Floor.floor.ApplyToRooms(rooms.Add);
		return rooms.ToArray();
	}

	protected const string Buttons = "HUD/Popups/Generic Pieces/Anchor (Buttons)";

	/// Closes the popup (low health, overheat) if one shows.
	protected void ClosePopup() {
		if (GameObject.Find(Buttons) != null) runner.Click(Buttons + "/Popup Button(Clone)");
	}

	/// Taps an enemy on the ground every 0.7 s (closing popups: low health, overheat) until done,
	/// 80 shots at most; leapers fly with their collider off and hoppers bounce.
	protected void ShootEnemiesUntil(Func<bool> done) {
		for (int shots = 0; shots < 80 && !done(); shots++) {
			ClosePopup();
			ArEnemyController enemy = System.Linq.Enumerable.FirstOrDefault(UnityEngine.Object.FindObjectsOfType<ArEnemyController>(), e => e.GetComponent<Collider>().enabled && e.transform.position.y < 0.5f);
			if (enemy != null) Tap(enemy.GetComponent<Collider>());
			runner.Run(0.7f);
		}
	}

	/// An enemy on the ground and on screen, to aim at (leapers and hoppers are waited for).
	protected static bool OnScreen(ArEnemyController e) {
		return e.GetComponent<Collider>().enabled && e.character.position.position.y < 0.5f && new Rect(40f, 40f, 880f, 560f).Contains(ScreenOf(e));
	}

	/// Where the object's collider shows, through the camera given or else the one that draws its
	/// layer (a dropped module is on the drag layer, which the HUD camera draws too).
	protected static Vector2 ScreenOf(Component c, Camera cam = null) {
		Vector3 at = (cam ?? Dump.CameraFor(c.gameObject)).WorldToScreenPoint(c.GetComponent<Collider>().bounds.center);
		return new Vector2(at.x, at.y);
	}

	protected void Tap(Collider target) {
		Vector2 at = ScreenOf(target);
		runner.Tap(at.x, at.y);
	}

	/// Taps the door on that side and walks through it.
	protected void WalkThrough(ArDirection dir) {
		Tap(Floor.doors[(int)dir].GetComponent<Collider>());
		runner.Run(3f);
	}

	/// A finger put down at a, held still for hold frames, moved to b over seconds (a flick when
	/// short) and lifted there.
	protected void Drag(Vector2 a, Vector2 b, float seconds, int hold = 1) {
		HostInput.Down(0, a.x, a.y);
		for (int i = 0; i < hold; i++) runner.Step();
		for (float t = Engine.FrameStep; t < seconds; t += Engine.FrameStep) {
			Vector2 p = Vector2.Lerp(a, b, t / seconds);
			HostInput.Move(0, p.x, p.y);
			runner.Step();
		}
		HostInput.Move(0, b.x, b.y);
		HostInput.Up(0);
		runner.Step();
	}

	protected static string Label(string path) { return GameObject.Find(path).GetComponent<UILabel>().text; }

	/// The options as a new process holds them before it reads the saved ones.
	protected static void FreshOptions() {
		FieldInfo options = typeof(ArOptions).GetField("_options", BindingFlags.NonPublic | BindingFlags.Static);
		options.SetValue(null, Activator.CreateInstance(options.FieldType));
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

/// A test that plays past the one-time popups (low health, overheat), which pause the game: they
/// were seen on an earlier run. The loadout and the popup flags are static: the next test starts
/// without them.
public abstract class PopupsSeenTest : GameTest {
	protected PopupsSeenTest() { ArProgress.seenHealthPopup = ArProgress.seenCooldownPopup = true; }

	public override void Dispose() {
		base.Dispose();
		ArWhiteBoard.loadout = new ArModule[4];
		ArProgress.seenHealthPopup = ArProgress.seenCooldownPopup = false;
	}
}
