using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BossTests : PopupsSeenTest {
	/// Walks room by room to the floor's last room (boss or exit), shooting each room clear.
	void WalkToTheLastRoom() {
		// The walk to the last room is not what these tests are about: the hero does not fall on it.
		Player.isInvincible = true;
		OneEnemyKind("Gun Turret");	// rooms and the boss's ambushes the same run to run
		ArRoomData last = AllRooms().Single(r => r.teleporter);
		for (int steps = 0; steps < 20 && Floor.currRoom != last; steps++) {
			ShootTheEnemiesDown();
			WalkThrough(StepToward(Floor.currRoom, last));
		}
		Assert.Same(last, Floor.currRoom);
	}

	static ArDirection StepToward(ArRoomData from, ArRoomData to) {
		Dictionary<ArRoomData, ArDirection> first = new Dictionary<ArRoomData, ArDirection>();
		Queue<ArRoomData> queue = new Queue<ArRoomData>();
		queue.Enqueue(from);
		first[from] = ArDirection.NONE;
		while (queue.Count > 0) {
			ArRoomData r = queue.Dequeue();
			if (r == to) return first[r];
			for (int i = 0; i < 4; i++) {
				if (r.doors[i] == null) continue;
				ArRoomData next = r.doors[i].rooms[i];
				if (next == null || first.ContainsKey(next)) continue;
				first[next] = r == from ? (ArDirection)i : first[r];
				queue.Enqueue(next);
			}
		}
		return ArDirection.NONE;
	}

	void ShootTheEnemiesDown() { ShootEnemiesUntil(() => Floor.currRoom.complete); }

	static ArWreckursionAI Boss { get { return Object.FindObjectOfType<ArWreckursionAI>(); } }
	static ArCharacter Body { get { return Object.FindObjectOfType<ArWreckursionBody>().GetComponent<ArCharacter>(); } }
	const string Bar = "HUD/Gameplay HUD/Boss HP Indicator/BOSS HPBAR";

	/// A player bullet at a part of the boss (the first tap walks the hero clear of the fists).
	void Shoot(GameObject part) {
		Tap(part.GetComponentsInChildren<Collider>().Single());
		runner.Run(3.5f);	// the blaster's cooldown
	}

	/// Taps at a part of the boss every 0.1 s until done (the four blasters fire 12 shots, then
	/// cool down for 3 s).
	void ShootUntil(GameObject part, System.Func<bool> done, int taps) {
		for (int i = 0; i < taps && !done(); i++) {
			Tap(part.GetComponentsInChildren<Collider>().Single());
			runner.Run(0.1f);
		}
	}

	void RunUntil(System.Func<bool> done, float seconds) {
		for (float t = 0f; t < seconds && !done(); t += 0.1f) runner.Run(0.1f);
	}

	void WalkTo(Vector3 world) {
		Vector3 at = Camera.main.WorldToScreenPoint(world);
		runner.Tap(at.x, at.y);
		runner.Run(1.5f);
	}

	[Fact]
	public void TheBossGoesThroughItsStagesThenDropsItsModuleAndTheTeleporterLights() {
		StartRun(5, 1, new[] { ArModule.Type.BULLET, ArModule.Type.BULLET, ArModule.Type.BULLET, ArModule.Type.BULLET });
		WalkToTheLastRoom();
		Assert.True(Floor.currRoom.boss);
		Assert.NotNull(GameObject.Find("HUD/Alerts/Alert"));
		Assert.Equal(400f, GameObject.Find(Bar).transform.localPosition.y, 1);
		RunUntil(() => GameObject.Find("HUD/Alerts/Boss Name") != null, 8f);
		Assert.Equal("WRECKURSION", Label("HUD/Alerts/Boss Name"));
		Assert.Equal("MANIACAL ROBOTIC GENERAL", Label("HUD/Alerts/Boss Subtitle"));
		AudioSource music = Object.FindObjectOfType<ArMusicManager>().GetComponent<AudioSource>();
		Assert.True(music.isPlaying && music.clip.name == "Song7", "the boss track plays");
		RunUntil(() => GameObject.Find(Bar).transform.localPosition.y == 260f, 8f);
		Assert.Equal(260f, GameObject.Find(Bar).transform.localPosition.y, 1);

		// Inside the mech the body takes no hit.
		WalkTo(new Vector3(12f, 0f, 8f));
		ArWreckursionBody body = Body.GetComponent<ArWreckursionBody>();
		ShootUntil(body.gameObject, () => false, 3);
		Assert.Equal(2000f, Body.health);

		// A destroyed fist brings the body out: it is hit down to its next floor, then withdraws.
		Boss.leftFist.GetComponent<ArCharacter>().Damage(5000f, Color.white);
		RunUntil(() => body.isOut, 10f);
		ShootUntil(body.gameObject, () => body.temporarilyDisabled, 40);
		Assert.Equal(1000f, Body.health);
		RunUntil(() => !body.isOut, 10f);
		runner.Run(3f);	// the bar slides down
		Assert.Equal(0.5f, GameObject.Find(Bar + "/Boss HP Bar").GetComponent<UISlider>().sliderValue, 3);

		// One fist flies on.
		Assert.True(Boss.rightFist.GetComponent<ArBossFist>().alive);
		Assert.False(Boss.leftFist.GetComponent<ArBossFist>().alive);

		// The last fist down: the body comes out in a rage, and waves of enemies come.
		Boss.rightFist.GetComponent<ArCharacter>().Damage(5000f, Color.white);
		RunUntil(() => body.isOut, 10f);
		List<GameObject> enemies = Floor.currRoom.gameRoom.combat.enemies;
		int before = enemies.Count;
		RunUntil(() => enemies.Count > before, 10f);
		Assert.True(enemies.Count > before);
		ArDroppedEquipment[] drops = Object.FindObjectsOfType<ArDroppedEquipment>();
		ShootUntil(body.gameObject, () => Body.health <= 0f, 40);
		runner.Run(1f);
		ArDroppedEquipment drop = Object.FindObjectsOfType<ArDroppedEquipment>().Except(drops).Single();
		Assert.True(drop.equipment.rarity >= ArEquipment.Rarity.LEGENDARY);
		RunUntil(() => Object.FindObjectOfType<ArEndOfTierTeleporter>().activated, 10f);

		Assert.Empty(Engine.Exceptions);
		Assert.True(Floor.currRoom.complete);
		Assert.True(Object.FindObjectOfType<ArEndOfTierTeleporter>().activated);
	}

	const string Teleporter = "HUD/Popups/Teleporter Pieces/Teleporter Button Grid";

	void DoubleTap(Component target) {
		Vector2 at = ScreenOf(target);
		runner.Tap(at.x, at.y);
		runner.Tap(at.x, at.y);
		runner.Run(0.5f);
	}

	[Fact]
	public void TheExitTeleporterOfAClearedRoomTakesTheHeroToTheNextFloor() {
		StartRun(1, 1);
		WalkToTheLastRoom();
		ArTeleporter teleporter = Object.FindObjectOfType<ArTeleporter>();
		DoubleTap(teleporter);
		Assert.Null(GameObject.Find(Teleporter));	// not before the room is cleared

		ShootTheEnemiesDown();
		Assert.True(Floor.currRoom.complete);
		DoubleTap(teleporter);
		runner.Click(Teleporter + "/Button 2/Continue Button (Sprite)");
		runner.Run(1.5f);

		Assert.Empty(Engine.Exceptions);
		Assert.Equal(2, ArWhiteBoard.session.depth);
		Assert.Equal("GameplayScene", ArWhiteBoard.levelToLoad);
		Assert.True(AskedFor("LoadingScene"));
	}

	[Fact]
	public void TheEndOfTierTeleporterRaisesTheFarthestTierAndSendsTheHeroHome() {
		StartRun(5, 1);
		WalkToTheLastRoom();
		runner.Run(8f);
		WalkTo(new Vector3(12f, 0f, 8f));
		ArWreckursionBody body = Body.GetComponent<ArWreckursionBody>();
		foreach (GameObject fist in new[] { Boss.leftFist, Boss.rightFist }) fist.GetComponent<ArCharacter>().Damage(5000f, Color.white);
		RunUntil(() => !Floor.currRoom.gameRoom.combat.enemies.Exists(e => e.GetComponent<ArBossFist>() != null), 10f);
		for (int shots = 0; shots < 5 && !body.temporarilyDisabled; shots++) Shoot(Body.gameObject);
		Body.Damage(5000f, Color.white);
		runner.Run(8f);
		Assert.True(Floor.currRoom.complete);
		Assert.Equal(1, ArProgress.farthestTeir);

		DoubleTap(Object.FindObjectOfType<ArEndOfTierTeleporter>());
		runner.Click("HUD/Popups/Teleporter Pieces/Wreckursion Button Grid/Button 1/Return Button (Sprite)");
		runner.Run(1.5f);

		Assert.Empty(Engine.Exceptions);
		Assert.Equal(2, ArProgress.farthestTeir);
		Assert.True(ArWhiteBoard.session.victory);
		Assert.Equal("ResultsScene", ArWhiteBoard.levelToLoad);
	}

	/// In the bullet volley of the last tier both guns fire shotgun pellets (the right one used a
	/// layer the boss's attack never spawns on).
	[Fact]
	public void AtTheLastTierBothGunsFire() {
		StartRun(15, 10);
		WalkToTheLastRoom();
		Engine.Seed(10);	// the boss picks its attacks from Unity's Random: this seed brings a bullet volley
		ArAttacker guns = Boss.GetComponent<ArAttacker>();
		HashSet<ArAttackDelivery> seen = new HashSet<ArAttackDelivery>();
		int left = 0, right = 0;
		for (int frame = 0; frame < 30 * 120 && (left < 5 || right < 5); frame++) {
			runner.Step();
			ClosePopup();
			foreach (ArAttackDelivery d in Object.FindObjectsOfType<ArAttackDelivery>()) {
				if (d.attacker != guns || d.module.moduleType != ArModule.Type.SHOTGUN || !seen.Add(d)) continue;
				if (d.transform.position.x < 0f) left++; else right++;
			}
			seen.RemoveWhere(d => d == null || !d.gameObject.activeInHierarchy);
		}
		Assert.True(left >= 5 && right >= 5, "left " + left + ", right " + right);
	}
}

