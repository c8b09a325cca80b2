using System.Linq;
using UnityEngine;
using Xunit;

public class PickupsTests : GameTest {

	[Fact]
	public void TheNurseHealsAHurtPlayerAndLeaves() {
		StartRun(1, 20, playerHealth: 40);	// the special room lies south
		Assert.Equal(40f, Player.health);
		WalkThrough(ArDirection.SOUTH);
		ArNurse nurse = Object.FindObjectOfType<ArNurse>();

		Tap(nurse.GetComponent<Collider>());
		runner.Run(3f);

		Assert.Empty(Engine.Exceptions);
		Assert.Equal(Player.maxHealth, Player.health);
		Assert.Null(Object.FindObjectOfType<ArNurse>());
	}

	[Fact]
	public void TheBonusChestGivesAModuleThatIsDraggedIntoTheLoadout() {
		StartRun(1, 12);	// the special room lies south
		WalkThrough(ArDirection.SOUTH);
		ArBonusChest chest = Object.FindObjectOfType<ArBonusChest>();
		Tap(chest.GetComponent<Collider>());
		runner.Run(3f);

		ArDroppedEquipment drop = Object.FindObjectOfType<ArDroppedEquipment>();
		Assert.NotNull(drop);
		ArModule module = (ArModule)drop.equipment;
		Drag(ScreenOf(drop, Camera.main), ScreenOf(GameObject.Find("HUD/Gameplay HUD/Loadout/Weapon Button 2").transform), 1f);
		runner.Run(0.5f);

		runner.Click("HUD/Popups/Progression Pieces/Progression Button");	// the new module type's popup
		Assert.Empty(Engine.Exceptions);
		Assert.Same(module, ArWhiteBoard.loadout[2]);
		Assert.Null(Object.FindObjectOfType<ArDroppedEquipment>());
	}

	[Fact]
	public void ADoubleTapOnTheTerminalRevealsTheWholeFloor() {
		StartRun(1, 13);	// the special room lies west
		WalkThrough(ArDirection.WEST);
		Assert.Contains(AllRooms(), r => !r.discovered);
		Vector2 at = ScreenOf(Object.FindObjectOfType<ArTerminal>());

		runner.Tap(at.x, at.y);
		runner.Run(0.1f);
		runner.Tap(at.x, at.y);
		runner.Run(0.5f);

		Assert.Empty(Engine.Exceptions);
		Assert.All(AllRooms(), r => Assert.True(r.discovered));
		Assert.Null(Object.FindObjectOfType<ArTerminal>());
	}

	/// A tap on an enemy shoots it (one on the ground and on screen: leapers and hoppers are
	/// waited for); popups (low health, overheat) are closed.
	void ShootTheEnemiesDown() {
		for (int shots = 0; shots < 160 && Object.FindObjectsOfType<ArEnemyController>().Length > 0; shots++) {
			ClosePopup();
			ArEnemyController target = Object.FindObjectsOfType<ArEnemyController>().FirstOrDefault(OnScreen);
			if (target != null) Tap(target.GetComponent<Collider>());
			runner.Run(0.5f);
		}
	}

	[Fact]
	public void KillingTheMinibossDropsItsModuleReadyToDrag() {
		StartRun(6, 78);	// the miniboss room lies east
		OneEnemyKind("Blade Scuttler");
		WalkThrough(ArDirection.EAST);
		float fightCooldown = Object.FindObjectsOfType<ArEnemyController>().Single(e => e.isMiniBoss).enemyBody.weapon.cooldown;
		ShootTheEnemiesDown();
		runner.Run(1f);

		Assert.Empty(Engine.Exceptions);
		Assert.True(Floor.currRoom.complete);
		ArDroppedEquipment drop = Object.FindObjectOfType<ArDroppedEquipment>();
		Assert.NotNull(drop);
		Assert.Equal(Vector3.one, drop.transform.localScale);
		Assert.True(drop.GetComponent<ArDragSource>().canSpawnDraggables);
		Assert.Equal(fightCooldown / 0.4f, ((ArModule)drop.equipment).cooldown, 3);	// the module as generated, not as the miniboss fought with it
	}

	/// Beaten below its first tier, the time whale pays a scrap puff and calls an ambush.
	[Fact]
	public void TheTimeWhalePaysTheTierItIsBeatenDownTo() {
		StartRun(1, 35);	// the special room lies north
		WalkThrough(ArDirection.NORTH);
		ArPunchingBag bag = Object.FindObjectOfType<ArPunchingBag>();
		ArDestructible cage = bag.GetComponent<ArDestructible>();
		for (int shots = 0; shots < 60 && cage.health >= bag.healthTiers[0]; shots++) {
			ClosePopup();
			Tap(bag.GetComponent<Collider>());
			runner.Run(0.5f);
		}
		RunClosingPopups(5f);

		Assert.Empty(Engine.Exceptions);
		Assert.InRange(ArWhiteBoard.session.currentScrap, 23, 32);	// three pieces knocked off, and the puff of 20 to 29
		Assert.NotEmpty(Object.FindObjectsOfType<ArEnemyController>());	// the ambush
		Assert.False(Floor.currRoom.complete);
	}

	/// Only the first hit makes the whale's room a fight (closing the bridges) and lists the whale.
	[Fact]
	public void OnlyTheFirstHitOnTheTimeWhaleStartsTheFight() {
		StartRun(1, 35);
		WalkThrough(ArDirection.NORTH);
		ArPunchingBag bag = Object.FindObjectOfType<ArPunchingBag>();
		int closes = 0;
		System.Action count = () => closes++;
		ArEventManager.Dungeon.CloseDoors += count;
		for (int shots = 0; shots < 3; shots++) {
			Tap(bag.GetComponent<Collider>());
			runner.Run(0.5f);
		}
		ArEventManager.Dungeon.CloseDoors -= count;

		Assert.True(bag.GetComponent<ArDestructible>().health < bag.GetComponent<ArDestructible>().maxHealth - 100f, "hit more than once");
		Assert.Equal(1, closes);
		Assert.Single(Floor.currRoom.gameRoom.combat.enemies, e => e == bag.gameObject);
	}

	[Fact]
	public void ScrapFliesToThePlayerAndHealthIsPickedUpByWalkingOverIt() {
		StartRun(6, 360, playerHealth: 40);	// the terminal room, with a scrap pile and health spawner, lies south
		WalkThrough(ArDirection.SOUTH);
		runner.Run(3f);
		Assert.Equal(10, ArWhiteBoard.session.currentScrap);
		Assert.Equal(10, Player.transform.Cast<Transform>().Count(t => t.name == "Pickup Particles(Clone)"));
		Assert.DoesNotContain(Object.FindObjectsOfType<ParticleSystem>(), p => p.name == "Pickup Particles(Clone)" && p.transform.parent == null);	// one effect a piece, on the player

		ArHealthCollectible health = Object.FindObjectOfType<ArHealthCollectible>();
		Tap(health.GetComponent<Collider>());
		runner.Run(2f);

		Assert.Empty(Engine.Exceptions);
		Assert.Equal(40f + 350f, Player.health);
		Assert.False(health.gameObject.activeInHierarchy);
	}

	[Fact]
	public void AnAmbushChestBlowsUpAndFillsTheRoomWithEnemies() {
		StartRun(1, 12);
		WalkThrough(ArDirection.SOUTH);
		ArBonusChest chest = Object.FindObjectOfType<ArBonusChest>();
		chest.ambushChance = 1f;
		Tap(chest.GetComponent<Collider>());
		runner.Run(3f);

		Assert.Empty(Engine.Exceptions);
		Assert.True(chest == null, "the chest blew up");
		Assert.Null(Object.FindObjectOfType<ArDroppedEquipment>());
		Assert.NotEmpty(Object.FindObjectsOfType<ArEnemyController>());
		Assert.False(Floor.currRoom.complete);
		Assert.All(Floor.doors.Where(d => d.gameObject.activeSelf), d => Assert.False(d.open));
	}

	/// Taps the door and runs until the next room is entered.
	void EnterThrough(ArDirection dir) {
		ArRoomData from = Floor.currRoom;
		Tap(Floor.doors[(int)dir].GetComponent<Collider>());
		for (int i = 0; i < 150 && Floor.currRoom == from; i++) runner.Step();
	}

	/// Runs the given seconds, closing the low-health popup whenever it shows.
	void RunClosingPopups(float seconds) {
		for (float t = 0f; t < seconds - 1e-4f; t += 0.1f) {
			ClosePopup();
			runner.Run(0.1f);
		}
	}

	[Fact]
	public void HazardsDamageWhatTheyHitOnTheirSchedules() {
		StartRun(6, 6);	// the hazard room lies south
		EnterThrough(ArDirection.SOUTH);
		ArDestructible crate = Object.FindObjectsOfType<ArDestructible>().Single(d => !(d is ArExplodingBarrel));
		ArExplodingBarrel barrel = Object.FindObjectOfType<ArExplodingBarrel>();

		RunClosingPopups(1.9f);	// the panel under the crate is off, then ready
		Assert.Equal(3f, crate.health);
		RunClosingPopups(1f);	// it is on
		Assert.True(crate == null, "the lightning panel broke the crate");
		Assert.Equal(3f, barrel.health);
		RunClosingPopups(2f);	// the laser sweeps over the barrel, which blows up

		Assert.Empty(Engine.Exceptions);
		Assert.True(barrel.isDead);
	}

	[Fact]
	public void ABlownUpBarrelPaysItsScrap() {
		StartRun(6, 6);
		EnterThrough(ArDirection.SOUTH);
		ArExplodingBarrel barrel = Object.FindObjectOfType<ArExplodingBarrel>();
		runner.Run(0.1f);
		Assert.True(barrel.scrapDeathPool > 0);

		RunClosingPopups(5f);

		Assert.True(barrel == null, "the barrel blew up");
		Assert.Equal(0, barrel.scrapDeathPool + barrel.scrapOnHitPool);
	}

	const string HyperMeter = "HUD/Gameplay HUD/Hyper Meter";

	/// Shoots the sturdiest enemy until the hyper meter asks to be pressed, in a room still
	/// fighting; a room cleared first is left for the next unvisited one (the meter keeps).
	void FillTheHyperMeter() {
		for (int shots = 0; shots < 200; shots++) {
			ClosePopup();
			ArEnemyController[] enemies = Object.FindObjectsOfType<ArEnemyController>();
			if (enemies.Length == 0) {
				runner.Run(1f);
				ArGameDoor next = Floor.doors.First(d => d.gameObject.activeSelf && !Floor.currRoom.doors[(int)d.dir].rooms[(int)d.dir].visited);
				EnterThrough(next.dir);
				runner.Run(1f);
				continue;
			}
			if (GameObject.Find(HyperMeter + "/Press Text") != null) break;
			Tap(enemies.OrderByDescending(e => e.character.health).First().GetComponent<Collider>());
			runner.Run(0.5f);
		}
		ClosePopup();	// "fills the Hyper bar"
	}

	[Fact]
	public void ComboFillsTheHyperMeterAndAClickStartsSlowMotionUntilItsTimeRunsOut() {
		StartRun(6, 78);	// a miniboss room lies east
		OneEnemyKind("Blade Scuttler");
		EnterThrough(ArDirection.EAST);
		FillTheHyperMeter();
		Assert.NotNull(GameObject.Find(HyperMeter + "/Press Text"));
		Assert.Equal(1f, Time.timeScale);

		runner.Click(HyperMeter);
		runner.Run(1f);
		Assert.True(Player.GetComponent<ArPlayerController>().hyperActive);
		Assert.Equal(0.25f, Time.timeScale);
		Assert.True(Object.FindObjectOfType<ArHyperMeter>().hyperFillSprite.fillAmount < 1f, "the meter drains");
		Assert.Null(GameObject.Find(HyperMeter + "/Press Text"));
		RunClosingPopups(6f);

		Assert.Empty(Engine.Exceptions);
		Assert.False(Player.GetComponent<ArPlayerController>().hyperActive);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0f, Object.FindObjectOfType<ArComboTracker>().meter);
	}

	[Fact]
	public void ADronePluginBringsADroneThatFollowsThePlayerAndShootsEnemies() {
		StartRun(1, 1, plugin: ArPluginGen.GeneratePlugin(1, true, ArPlugin.Type.DRONE));
		Assert.NotNull(Object.FindObjectOfType<ArDroneController>());
		EnterThrough(ArDirection.EAST);
		runner.Run(1f);
		ArDroneController drone = Object.FindObjectOfType<ArDroneController>();	// rebuilt in each room
		Assert.True(Vector3.Distance(drone.transform.position, Player.transform.position) < 8f, "it came along");

		ArCharacter[] enemies = Object.FindObjectsOfType<ArEnemyController>().Select(e => e.GetComponent<ArCharacter>()).ToArray();
		RunClosingPopups(8f);	// the player never shoots

		Assert.Empty(Engine.Exceptions);
		Assert.Contains(enemies, e => e == null || e.health < e.maxHealth);
	}

	/// Out of uses, the drone flies back to the player until its weapon has cooled down.
	[Fact]
	public void ADroneCoolingDownStaysWithThePlayer() {
		StartRun(1, 1, plugin: ArPluginGen.GeneratePlugin(1, true, ArPlugin.Type.DRONE));
		EnterThrough(ArDirection.EAST);
		ArDroneController drone = Object.FindObjectOfType<ArDroneController>();
		int coolingFrames = 0, awayFrames = 0;
		for (int i = 0; i < 300; i++) {
			ClosePopup();
			runner.Step();
			ArModule weapon = drone.droneBody.weapon;
			if (weapon.usesRemaining > 0 || weapon.currCooldown <= 0f || drone.target == null) continue;
			coolingFrames++;
			if (drone.target != drone.playerPos) awayFrames++;
		}

		Assert.True(coolingFrames > 0);
		Assert.Equal(0, awayFrames);
	}
}
