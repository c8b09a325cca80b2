/*
 * Drives the gameplay scene with simulated taps, drags and flicks, then checks what combat
 * produced. It checks which attack deliveries go active, how module uses and cooldowns change,
 * enemy health and stun, the combo counter, room clearing and scrap, player damage up to the
 * results scene, and that each enemy kind moves and strikes. Most tests call StartRun and often
 * EnterCombatRoom, then advance the host frame by frame with runner.Run or runner.Step and inspect
 * live objects found by type or name. Target, Tap and Active turn enemies into screen points and
 * deliveries into a yes/no check.
 */
using System.Linq;
using GameHost;
using UnityEngine;
using Xunit;

public class CombatTests : PopupsSeenTest {
	/// <summary>
	/// Queried again on every access, so the array holds only the enemies alive in the current
	/// frame; killed ones drop out between reads.
	/// </summary>
	static ArEnemyController[] Enemies { get { return Object.FindObjectsOfType<ArEnemyController>(); } }

	/// An enemy on the ground and on screen, to aim a gesture at: the nearest, so that no other
	/// enemy stands in the line of fire.
	ArEnemyController Target() {
		// Sorts every enemy by distance to the player, then takes the first that passes OnScreen;
		// LINQ's First throws InvalidOperationException when no enemy passes.
		return Enemies.OrderBy(e => Vector3.Distance(e.transform.position, Player.transform.position)).First(OnScreen);
	}

	void EnterCombatRoom() {
		// The door is clicked by its clone name, then three seconds of play let the player walk
		// through it into the next room.
		runner.Click("Door(Clone)");
		runner.Run(3f);
	}

	void Tap(Vector2 at) { runner.Tap(at.x, at.y); }

	static bool Active(string deliveryPrefab) {
		// Matches the instantiated name (prefab name plus "(Clone)") and also requires the object
		// to be active in the hierarchy, so an inactive delivery of that kind does not count.
		return Object.FindObjectsOfType<ArAttackDelivery>().Any(d => d.name == deliveryPrefab + "(Clone)" && d.gameObject.activeInHierarchy);
	}

	[Fact]
	public void GesturesMoveAndFireTheModulesOfTheirKind() {
		// Each gesture below is expected to fire one of these three kinds: a tap on the player for
		// close burst, a drag from the player for boomerang, a finger held still for meteor.
		StartRun(1, 1, new[] { ArModule.Type.CLOSEBURST, ArModule.Type.BOOMERANG, ArModule.Type.METEOR });
		Vector3 start = Player.transform.position;

		Vector2 self = ScreenOf(Player);
		Tap(self);
		runner.Run(0.1f);
		Assert.True(Active("closeBurstDeliveryPrefab"));
		// the tap cursor shows where the finger was
		Assert.True((Dump.ScreenPointOf("TapCursor(Clone)") - self).magnitude < 2f);
		// A second of play separates gestures so the next one starts from a settled state.
		runner.Run(1f);

		self = ScreenOf(Player);
		// A 200-pixel rightward drag over 0.2 s, starting on the player's own screen point.
		Drag(self, self + new Vector2(200f, 0f), 0.2f);
		runner.Run(0.1f);
		Assert.True(Active("boomerangDeliveryPrefab"));
		runner.Run(2.5f);

		// Start and end are the same point, so the finger stays still for 0.7 s; the hold, not a
		// movement, is what the meteor check relies on.
		Drag(new Vector2(300f, 200f), new Vector2(300f, 200f), 0.7f);
		runner.Run(0.1f);
		Assert.True(Active("meteorDeliveryPrefab"));
		runner.Run(1f);

		Tap(new Vector2(300f, 200f));
		runner.Run(1f);
		// After one second, the tap away from the player must have carried it more than 5 units
		// from where the run began.
		Assert.True((Player.transform.position - start).magnitude > 5f);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void InACombatRoomATapDashesAndATapOnAnEnemyShootsIt() {
		StartRun(1, 1);
		EnterCombatRoom();
		ArPlayerController player = Player.GetComponent<ArPlayerController>();
		ArModule blaster = ArWhiteBoard.loadout[0];

		// Four points 8 units off diagonally from the player. Each is scored by its nearest enemy,
		// and the one whose nearest enemy is farthest wins, since sorting by the negated minimum
		// puts the largest first. For example, if a point's closest enemy is 3 away and another
		// point's is 10 away, the second sorts first (-10 < -3). That keeps the tap on open floor.
		Vector3 clear = new[] { new Vector3(8f, 0f, -6f), new Vector3(-8f, 0f, -6f), new Vector3(8f, 0f, 6f), new Vector3(-8f, 0f, 6f) }
			.Select(o => Player.transform.position + o).OrderBy(p => -Enemies.Min(e => (e.transform.position - p).magnitude)).First();
		Vector3 at = Camera.main.WorldToScreenPoint(clear);
		runner.Tap(at.x, at.y);
		// Reads the private moveState field by reflection straight after the tap, before any
		// further play.
		Assert.Equal("DASH", typeof(ArPlayerController).GetField("moveState", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(player).ToString());
		Assert.True(Player.isDodging);
		runner.Run(1f);

		Tap(ScreenOf(Target()));
		runner.Run(0.1f);
		// A single shot costs exactly one use of the slot-0 blaster.
		Assert.Equal(blaster.uses - 1, blaster.usesRemaining);
		Assert.True(Active("bulletDeliveryPrefab"));
		Assert.Empty(Engine.Exceptions);
	}

	[Theory]
	[InlineData(0f, 1f, "uppercutDeliveryPrefab")]
	[InlineData(0f, -1f, "downSmashDeliveryPrefab")]
	[InlineData(1f, 0f, "slashDeliveryPrefab")]
	public void AFlickAcrossAnEnemyStrikesWithTheModuleOfItsDirection(float dx, float dy, string delivery) {
		StartRun(1, 1, new[] { ArModule.Type.UPPERCUT, ArModule.Type.DOWNSLAM, ArModule.Type.SLASH });
		EnterCombatRoom();

		// dir is 60 pixels along the flick direction, so the drag runs 120 pixels across the
		// enemy's screen point. For example, (0, 1) goes from 60 below it to 60 above it, and the
		// test expects an uppercut.
		Vector2 at = ScreenOf(Target()), dir = new Vector2(dx, dy) * 60f;
		Drag(at - dir, at + dir, 0.15f);
		// Steps up to 60 frames, stopping as soon as the delivery shows.
		for (int i = 0; i < 60 && !Active(delivery); i++) runner.Step();

		Assert.True(Active(delivery));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AFlickOverNoEnemyShowsTheCrossAndAModuleOutOfUsesTheClock() {
		StartRun(1, 1, new[] { ArModule.Type.CLOSEBURST, ArModule.Type.UPPERCUT });
		// No combat room was entered and the drag is a 250-pixel vertical flick over empty screen,
		// so the gesture has no target and the cross marker is expected.
		Drag(new Vector2(300f, 150f), new Vector2(300f, 400f), 0.2f);
		Assert.NotNull(GameObject.Find("ErrorCross(Clone)"));

		// Four taps on the player, one second apart. The close burst's uses run out, and the last
		// tap is expected to show the clock marker while slot 0 cools down.
		for (int i = 0; i < 4; i++) {
			runner.Run(1f);
			Tap(ScreenOf(Player));
		}
		Assert.NotNull(GameObject.Find("ErrorClock(Clone)"));
		Assert.True(ArWhiteBoard.loadout[0].currCooldown > 0f);
	}

	/// Taps on an enemy until none is left (or the shots run out); the highest combo the HUD's
	/// combo counter showed.
	int ShootTheEnemiesDown(int shots) {
		UILabel combo = GameObject.Find("HUD/Gameplay HUD/Combo Indicator").GetComponent<UILabel>();
		int best = 0;
		for (int i = 0; i < shots && Enemies.Length > 0; i++) {
			// FirstOrDefault yields null when no enemy is on screen; then no tap is made, but the
			// frames still run, so enemies can come back into view.
			ArEnemyController target = Enemies.FirstOrDefault(OnScreen);
			if (target != null) Tap(ScreenOf(target));
			// Reads the combo label on each of 15 frames after a tap and keeps the highest. Empty
			// text counts as 0, and int.Parse throws on any other non-numeric text.
			for (int f = 0; f < 15; f++) { runner.Step(); best = Mathf.Max(best, combo.text == "" ? 0 : int.Parse(combo.text)); }
		}
		return best;
	}

	[Fact]
	public void ADoubleTapUsesTheInteractibleThatASingleTapOnlyWalksTo() {
		StartRun(1, 1);
		// Builds a terminal at run time on the interactible layer with a 3-unit box collider, 10
		// units right and 5 forward of the player. The Step after placing lets it take part in a
		// frame before its screen point is read.
		GameObject terminal = new GameObject("Terminal");
		terminal.layer = BelviVex.ArTypes.Layers.INTERACTIBLE;
		terminal.AddComponent<ArPosition>();
		terminal.AddComponent<BoxCollider>().size = new Vector3(3f, 3f, 3f);
		terminal.AddComponent<ArTerminal>();
		terminal.transform.position = Player.transform.position + new Vector3(10f, 1.5f, 5f);
		runner.Step();
		Vector2 at = ScreenOf(terminal.GetComponent<ArTerminal>());

		// A single tap, then half a second of play: the terminal must still exist, so a single tap
		// does not use it.
		Tap(at);
		runner.Run(0.5f);
		Assert.NotNull(terminal.GetComponent<ArTerminal>());
		// Two taps one frame apart make the double tap. The later terminal == null check uses
		// Unity's overloaded equality, which is true once the object is destroyed.
		Tap(at);
		runner.Step();
		Tap(at);
		runner.Step();

		Assert.True(terminal == null);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ShotsKillTheEnemiesRaiseTheComboAndTheClearedRoomDropsScrapAndOpensItsDoors() {
		StartRun(1, 1);
		// Fixes the enemy kind and group size so that every run meets the same room.
		OneEnemyKind("Blade Scuttler");	// three of them, the same run to run
		EnterCombatRoom();
		// Only doors active in the scene are checked; all of them must start closed.
		ArGameDoor[] doors = Floor.doors.Where(d => d.gameObject.activeSelf).ToArray();
		Assert.All(doors, d => Assert.False(d.open));
		int scrap = 0;
		// The handler records how many scrap objects exist at the moment the room reports it is
		// cleared; 0 means the event never fired or nothing dropped.
		ArEventManager.Combat.OnRoomCleared += room => scrap = Object.FindObjectsOfType<ArScrap>().Length;

		// Up to 120 taps; the loop ends earlier once no enemy is left.
		int combo = ShootTheEnemiesDown(120);

		Assert.Empty(Enemies);
		Assert.True(combo > 1);
		Assert.True(Floor.currRoom.complete);
		Assert.All(doors, d => Assert.True(d.open));
		Assert.True(scrap > 0);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AStunningShotTakesItsDamageOffTheEnemyAndStunsIt() {
		StartRun(1, 1);
		OneEnemyKind("Gun Turret");
		// Replaces slot 0 with a bullet module whose 30 damage matches the 30 expected below and
		// whose first modifier is STUN. ResetUsesAndCooldown is called so the new module starts
		// ready to fire.
		ArWhiteBoard.loadout[0] = new ArModule(ArModule.Type.BULLET, 1, 30f, 3f, 6, "Stunner", new[] { new ArModifier(ArModifier.Type.STUN), null, null, null });
		ArWhiteBoard.loadout[0].ResetUsesAndCooldown();
		EnterCombatRoom();
		ArEnemyController target = Target();
		float health = target.character.health;

		Tap(ScreenOf(target));
		// Waits up to 30 frames for the first change in health.
		for (int i = 0; i < 30 && target.character.health == health; i++) runner.Step();

		// Compared to 3 decimal places.
		Assert.Equal(health - 30f, target.character.health, 3);
		Assert.True(target.character.isStunned);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AModuleOutOfUsesCoolsDownAndThenGetsItsUsesBack() {
		StartRun(1, 1, new[] { ArModule.Type.CLOSEBURST });
		ArModule burst = ArWhiteBoard.loadout[0];
		for (int i = 0; i < 3; i++) {
			Tap(ScreenOf(Player));
			runner.Run(0.8f);
		}
		Assert.Equal(0f, burst.usesRemaining);
		Assert.InRange(burst.currCooldown, 1.5f, 2.5f);

		runner.Run(2.5f);
		Assert.Equal(0f, burst.currCooldown);
		Assert.Equal(3f, burst.usesRemaining);
	}

	[Fact]
	public void TheEnemiesHurtThePlayerOnTheHPBarUntilItDiesAndTheRunEndsInTheResults() {
		StartRun(1, 1, new[] { ArModule.Type.CLOSEBURST });
		EnterCombatRoom();
		// an enemy's health ring stands at its feet on the screen
		ArCharacter enemy = Target().character;
		// The enemy's position with y zeroed gives the ground point under it. The ring is
		// projected through the camera that draws it and must sit within 10 pixels of that point.
		Vector3 feet = enemy.position.position;
		feet.y = 0f;
		Assert.True((Dump.CameraFor(enemy.healthRing.gameObject).WorldToScreenPoint(enemy.healthRing.transform.position) - Camera.main.WorldToScreenPoint(feet)).magnitude < 10f);
		Transform mask = GameObject.Find("HUD/Gameplay HUD/HP Bar/mask").transform;
		ArCharacter player = Player;
		// The mask's x scale is 1 minus the health fraction: 0 at full health and, for example,
		// 0.25 at 75 of 100.
		Assert.Equal(0f, mask.localScale.x);

		// Up to 30 seconds in half-second steps until the first hit; the extra half second lets
		// the HUD update before the bar is compared.
		for (int i = 0; i < 60 && player.health == player.maxHealth; i++) runner.Run(0.5f);
		runner.Run(0.5f);
		Assert.True(player.health < player.maxHealth);
		Assert.Equal(1f - player.health / player.maxHealth, mask.localScale.x, 3);

		// Up to 60 seconds of play for the defeat to ask for the results scene.
		for (int i = 0; i < 120 && !AskedFor("ResultsScene"); i++) runner.Run(0.5f);
		// The player object may already be destroyed (Unity null) or only flagged dead.
		Assert.True(player == null || player.isDead);
		Assert.True(AskedFor("ResultsScene"));
		Assert.False(ArWhiteBoard.session.victory);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void EveryLegKindMovesAndEveryBodyKindStrikesOnItsAttackTag() {
		StartRun(1, 1, new[] { ArModule.Type.CLOSEBURST });
		EnterCombatRoom();
		// Invincible so this long run is not cut short by the player's death.
		Player.isInvincible = true;
		GameObject[] kinds = ArManagerReferences.combatPrefabs.allEnemies.ToArray();
		ArEnemyController[] spawned = new ArEnemyController[kinds.Length];
		Vector3[] from = new Vector3[kinds.Length];
		for (int i = 0; i < kinds.Length; i++) {
			spawned[i] = ArEnemyController.InstantiateEnemy(kinds[i]);
			// Each kind gets its own pair of placement values, growing by 0.1 and 0.05 per index:
			// 0.2/0.3 for the first, 0.3/0.35 for the second.
			ArPlacer.Place(spawned[i].GetComponent<ArPosition>(), Floor.roomMesh, 0.2f + 0.1f * i, 0.3f + 0.05f * i);
		}
		runner.Step();
		bool[] moved = new bool[kinds.Length], struck = new bool[kinds.Length];
		for (int i = 0; i < kinds.Length; i++) from[i] = spawned[i].transform.position;

		// 450 frames; each flag latches true once seen.
		for (int f = 0; f < 30 * 15; f++) {
			runner.Step();
			ArAttackDelivery[] deliveries = Object.FindObjectsOfType<ArAttackDelivery>();
			for (int i = 0; i < kinds.Length; i++) {
				// Destroyed enemies, or ones without a body, are skipped, and their earlier flags
				// stay.
				if (spawned[i] == null || spawned[i].enemyBody == null) continue;
				moved[i] |= (spawned[i].transform.position - from[i]).magnitude > 2f;
				ArAttacker attacker = spawned[i].enemyBody.GetComponent<ArAttacker>();
				// Struck means some active delivery names this enemy body's ArAttacker as its
				// attacker.
				struck[i] |= deliveries.Any(d => d.attacker == attacker && d.gameObject.activeInHierarchy);
			}
		}

		for (int i = 0; i < kinds.Length; i++) {
			// Turret legs must stay put; every other leg kind must have travelled more than 2
			// units.
			Assert.True(moved[i] == !(spawned[i].enemyLegs is ArTurretLegs), kinds[i].name + " moved: " + moved[i]);
			Assert.True(struck[i], kinds[i].name + " struck");
			// a plain enemy's parts are tinted orange (minibosses by their weapon)
			if (spawned[i] != null) Assert.Equal(new Color(1f, 0.5f, 0f), spawned[i].enemyBody.GetComponent<SmoothMoves.BoneAnimation>().GetBoneColor("Body"));
		}
		Assert.Empty(Engine.Exceptions);
	}
}
