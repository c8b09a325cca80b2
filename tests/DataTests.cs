/*
 * Checks saving and generation through the host. It covers loadout, stash, options and store
 * surviving a restart, corrupt saves, respin pricing, remembered unique drops, the limits of
 * generated modules and plugins, the debug panel and debug log, and the demo scene components.
 * Restart stands in for a new process: it ends the game, clears the engine and the game's static
 * state, reloads options and progress from the prefs, and starts a scene. A typical test captures
 * values, quits, calls Restart and compares what comes back.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// Saves, equipment generation, the debug tools and the demo components.
public class DataTests : GameTest, IDisposable {
	/// A restart of the host: the game quits (its objects go, unhooking their events), the engine
	/// forgets its prefs, and the game's static state is what a new process starts with (the
	/// options and progress read from the prefs).
	void Restart(string scene) {
		// Quitting before the reset lets the running objects tear down first; the three events are
		// then cleared too, so no handler left from the old game runs in the new one.
		Engine.Quit();
		Engine.Reset();
		ArEventManager.Loadout.OnChanged = null;
		ArEventManager.Inventory.OnChanged = null;
		ArEventManager.Store.RespinPurchased = null;
		ArWhiteBoard.loadout = new ArModule[4];
		ArWhiteBoard.plugins = new ArPlugin[2];
		ArWhiteBoard.moduleStash.Clear();
		ArWhiteBoard.pluginStash.Clear();
		// The chained assignment sets both flags to false.
		ArWhiteBoard.visitedGame = ArWhiteBoard.visitedMenu = false;
		ArWhiteBoard.currentLuck = 0f;
		ArWhiteBoard.session = new Session();
		// The options are replaced with a default instance before Load, so whatever Load cannot
		// read stays at its default.
		FreshOptions();
		ArOptions.Load();
		ArProgress.Load();
		Start(scene);
		// A short run lets the scene's start-up code execute before the test inspects it.
		runner.Run(0.3f);
	}

	/// Each test ends with the game quitting, so no event keeps a handler of its objects.
	void IDisposable.Dispose() {
		Engine.Quit();
		// Because this is an explicit interface implementation, Dispose() here binds to GameTest's
		// public virtual Dispose rather than calling itself.
		Dispose();
	}

	static string[] Names(System.Collections.Generic.IEnumerable<ArEquipment> items) {
		// Null slots become "-" and the others "name/rank", so two captures can be compared by
		// value.
		return items.Select(e => e == null ? "-" : e.name + "/" + e.rank).ToArray();
	}

	/// <summary>
	/// The four store price labels, Price 1 to Price 4 in order.
	/// </summary>
	static string[] Prices() { return Enumerable.Range(1, 4).Select(i => Label("STORE/ITEMS/Price Grid/Price " + i)).ToArray(); }

	[Fact]
	public void GearOptionsProgressStoreAndStashSurviveARestart() {
		Restart("SaveScene");
		// Turns gesture error feedback off, opens the debug panel, rolls a random loadout and
		// stashes it, and then captures everything the restart must bring back.
		runner.Click("Error Feedback");
		runner.Click("Debug (Button)");
		runner.Run(0.5f);
		runner.Click("DEBUG/Random Loadout");
		runner.Click("DEBUG/Stash");
		string[] loadout = Names(ArWhiteBoard.loadout), stash = Names(ArWhiteBoard.moduleStash), prices = Prices();
		Engine.Quit();

		Restart("SaveScene");
		Assert.Equal(loadout, Names(ArWhiteBoard.loadout));
		Assert.Equal(stash, Names(ArWhiteBoard.moduleStash));
		Assert.Equal(prices, Prices());
		Assert.Equal("ERROR FEEDBACK: OFF", Label("Error Feedback/Label"));
		Assert.False(ArOptions.showGestureErrors);
		Assert.True(ArProgress.playedTutorial);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ACorruptSaveReadsAsMissing() {
		Restart("SaveScene");
		Engine.Quit();
		// Five save keys get bad data, chosen by key length: even-length keys get text that is not
		// base64, odd-length keys get valid base64 of three arbitrary bytes. Both kinds must read
		// as if no save existed.
		foreach (string key in new[] { ArLoadout.LOADOUT_KEY, ArInventory.MODULE_INVENTORY_KEY, ArOptions.OPTIONS_KEY, ArProgress.PROGRESS_KEY, "__AR_STORE__" })
			PlayerPrefs.SetString(key, key.Length % 2 == 0 ? "not base64 at all" : Convert.ToBase64String(new byte[] { 1, 2, 3 }));
		PlayerPrefs.Save();

		Restart("SaveScene");
		// Defaults expected: empty loadout and stash, gesture errors shown, farthest tier 1.
		Assert.All(ArWhiteBoard.loadout, m => Assert.Null(m));
		Assert.Empty(ArWhiteBoard.moduleStash);
		Assert.True(ArOptions.showGestureErrors);
		Assert.Equal(1, ArProgress.farthestTeir);
		// the store rolls a fresh day
		Assert.All(Prices(), p => Assert.NotEqual("XXXXXX", p));
		Assert.Equal("100", Label("STORE/RE-SPIN/reSpin_price"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheRespinPriceGoesOnFromWhereItWasAfterARestart() {
		Restart("SaveScene");
		// The scrap is set before quitting and must survive the restart. After it, the first
		// respin charges 100 (1000 to 900) and the label steps to 200 and then 300.
		ArProgress.globalScrap = 1000;
		Assert.Equal("100", Label("STORE/RE-SPIN/reSpin_price"));
		Engine.Quit();

		Restart("SaveScene");
		runner.Click("STORE/RE-SPIN");
		Assert.Equal(900, ArProgress.globalScrap);
		Assert.Equal("200", Label("STORE/RE-SPIN/reSpin_price"));
		runner.Click("STORE/RE-SPIN");
		Assert.Equal("300", Label("STORE/RE-SPIN/reSpin_price"));
	}

	[Fact]
	public void ADroppedUniqueStaysDroppedAfterARestart() {
		Restart("SaveScene");
		ArWhiteBoard.session.depth = 1;
		// Three picks at depth 1 with three distinct names.
		string[] uniques = Enumerable.Range(0, 3).Select(i => ArUniqueDropTable.PickModule().name).ToArray();
		Assert.Equal(3, uniques.Distinct().Count());
		Engine.Quit();

		Restart("SaveScene");
		ArWhiteBoard.session.depth = 1;
		// After the restart, the next pick at depth 1 must be neither of UNIQUE rarity nor one of
		// the three names already dropped.
		ArEquipment next = ArUniqueDropTable.PickModule();
		Assert.NotEqual(ArEquipment.Rarity.UNIQUE, next.rarity);
		Assert.DoesNotContain(next.name, uniques);
	}

	[Fact]
	public void GeneratedEquipmentKeepsTheRulesOfItsTierRankRarityAndLuck() {
		Restart("DebugScene");
		for (int floor = 1; floor <= 20; floor++) {
			// Floors 1–5 are tier 1, 6–10 tier 2, 11–15 tier 3 and 16–20 tier 4; for example,
			// floor 12 is tier 3.
			int tier = floor <= 5 ? 1 : floor <= 10 ? 2 : floor <= 15 ? 3 : 4;
			foreach (ArEquipment.Rarity min in new[] { ArEquipment.Rarity.COMMON, ArEquipment.Rarity.RARE }) {
				ArModule m = ArModuleGen.GenerateModule(floor, true, min);
				Assert.Equal(tier, m.tier);
				Assert.Equal(floor, m.rank);
				Assert.True(m.rarity >= min);
				Assert.True(ArModuleData.ModuleStats.getImplemented(m.moduleType) && ArModuleData.ModuleStats.getFirstFloor(m.moduleType) <= floor, m.moduleType + " on floor " + floor);
				// The modifier limit rises with rarity: index 0 allows 1, up to index 3 allowing
				// 4.
				int limit = new[] { 1, 2, 3, 4 }[(int)m.rarity];
				Assert.InRange(m.modifiers.Count(x => x != null), 0, limit);
				Assert.All(m.modifiers.Where(x => x != null), x => Assert.InRange(x.rank, 1, 3));
				Assert.False(string.IsNullOrEmpty(m.name));
				Assert.True(m.damage > 0 && m.uses >= 1 && m.cooldown >= 1.5f);

				ArPlugin p = ArPluginGen.GeneratePlugin(floor, true, ArPlugin.Type.NONE, min);
				Assert.Equal(tier, p.tier);
				// Plugin rank stays within one of the floor, clamped to the tier's band
				// (tier-1)*5+1 to tier*5. Floor 6 (tier 2) gives max(5,6)=6 to min(7,10)=7; floor
				// 5 (tier 1) gives 4 to 5.
				Assert.InRange(p.rank, Math.Max(floor - 1, (tier - 1) * 5 + 1), Math.Min(floor + 1, tier * 5));
				Assert.True(p.rarity >= min);
				// At least one passive, and no more than the tier, capped at 3.
				Assert.InRange(p.passiveCount, 1, Math.Min(tier, 3));
				// The name prefix is picked by the plugin type's numeric value.
				Assert.StartsWith(new[] { "Offensive Plugin", "Defensive Addon", "Utility Drive", "Drone Chip" }[(int)p.pluginType], p.name);
				// Drone plugins must carry a drone module; every other kind's first passiveCount
				// passives must belong to the plugin's class.
				if (p.pluginType == ArPlugin.Type.DRONE) Assert.Equal(ArModule.Type.DRONE, p.DroneSlot.moduleType);
				else Assert.All(p.passives.Take(p.passiveCount), x => Assert.True(ArModuleData.PassiveData.isClass(x.type, p.pluginType)));
			}
		}
		// With luck at 1, a floor-3 module must come out LEGENDARY.
		ArWhiteBoard.currentLuck = 1f;
		Assert.Equal(ArEquipment.Rarity.LEGENDARY, ArModuleGen.GenerateModule(3).rarity);
	}

	[Fact]
	public void SpeedAndDamageShareAnEvenModuleTypesBudgetEvenly() {
		Restart("DebugScene");
		// the blade favours damage and speed alike (.35 each)
		float damage = 0f, speed = 0f;
		// A thousand floor-3 SLASH modules; the summed damage and speed favours must stay within
		// 10% of each other.
		for (int i = 0; i < 1000; i++) {
			ArModule m = ArModuleGen.GenerateModule(3, true, ArEquipment.Rarity.COMMON, ArModule.Type.SLASH);
			damage += m.damageFavor;
			speed += m.speedFavor;
		}
		Assert.InRange(damage / speed, 0.9f, 1.1f);
	}

	[Fact]
	public void AFloorNoModuleTypeIsOpenOnFallsBackToAnImplementedType() {
		Restart("DebugScene");
		runner.Click("Debug (Button)");
		runner.Run(0.5f);
		// Rank 0 is typed into the random-rank field; every slot the random loadout then fills
		// must still hold an implemented type.
		GameObject.Find("Random Rank").GetComponent<UINumberInput>().text = "0";
		runner.Click("DEBUG/Random Loadout");
		Assert.All(ArWhiteBoard.loadout, m => Assert.True(ArModuleData.ModuleStats.getImplemented(m.moduleType), m.name));
	}

	[Fact]
	public void ATierFourPluginHoldsAtMostThreePassives() {
		Restart("DebugScene");
		for (int i = 0; i < 50; i++) {
			// Fifty draws at floor 20 and LEGENDARY rarity.
			ArPlugin p = ArPluginGen.GeneratePlugin(20, ArEquipment.Rarity.LEGENDARY);
			Assert.InRange(p.passiveCount, 1, 3);
		}
	}

	[Fact]
	public void TheDebugPanelEditsSavesStashesGeneratesAndStartsATier() {
		Restart("DebugScene");
		runner.Click("Debug (Button)");
		runner.Run(0.5f);
		// The open panel sits at its local origin; after Return it has moved away.
		Assert.Equal(Vector3.zero, GameObject.Find("DEBUG").transform.localPosition);

		// One click each on Module Type and Modifier List 1 gives the BULLET type and KNOCKBACK
		// modifier checked below.
		runner.Click("DEBUG/Module Type");
		runner.Click("DEBUG/Modifier List 1");
		runner.Click("DEBUG/Damage Value");
		HostInput.Type("250");
		runner.Step();
		runner.Click("DEBUG/Cooldown Value");
		// "1." and "5" are typed in separate frames, so the half-typed "1." has to be accepted on
		// the way to 1.5.
		HostInput.Type("1.");
		runner.Step();
		HostInput.Type("5");
		runner.Step();
		// letters revert to the last valid value
		runner.Click("DEBUG/Damage Value");
		HostInput.Type("2x");
		runner.Step();
		Assert.Equal("250", Label("DEBUG/Damage Value"));
		// Slot 2 writes into loadout index 1; uses keep their default 3.
		runner.Click("DEBUG/Slot 2");
		ArModule built = ArWhiteBoard.loadout[1];
		Assert.Equal(ArModule.Type.BULLET, built.moduleType);
		Assert.Equal(ArModifier.Type.KNOCKBACK, built.modifiers[0].type);
		Assert.Equal(new[] { 250f, 1.5f, 3f }, new[] { built.damage, built.cooldown, built.uses });
		runner.Click("DEBUG/PLUGINS/Plugin Type");
		// Filling a plugin slot also adds the plugin to the stash.
		runner.Click("DEBUG/PLUGINS/Plugin Slot 1");
		Assert.Equal(ArPlugin.Type.DEFENSIVE, ArWhiteBoard.plugins[0].pluginType);
		Assert.Contains(ArWhiteBoard.plugins[0], ArWhiteBoard.pluginStash);
		runner.Click("DEBUG/Stash");
		Assert.Contains(built, ArWhiteBoard.moduleStash);
		// Save, blank the slot in memory, then Load: the module must come back by name from the
		// saved data.
		runner.Click("DEBUG/Save");
		ArWhiteBoard.loadout[1] = null;
		runner.Click("DEBUG/Load");
		Assert.Equal(built.name, ArWhiteBoard.loadout[1].name);
		runner.Click("DEBUG/Clear");
		Assert.All(ArWhiteBoard.loadout, m => Assert.Null(m));
		runner.Click("DEBUG/Random Loadout");
		Assert.All(ArWhiteBoard.loadout, m => Assert.Equal(1, m.rank));

		// Q fills the generator texts; D and B then move Mover along +x and push the Door along
		// +z.
		HostInput.PressKey(KeyCode.Q);
		runner.Step();
		Assert.Contains("Rank: 1", GameObject.Find("Module Gen").GetComponent<GUIText>().text);
		Assert.Contains("Class: ", GameObject.Find("Plugin Gen").GetComponent<GUIText>().text);
		float x = GameObject.Find("Mover").transform.position.x;
		HostInput.PressKey(KeyCode.D);
		HostInput.PressKey(KeyCode.B);
		runner.Run(0.2f);
		Assert.True(GameObject.Find("Mover").transform.position.x > x);
		Assert.True(GameObject.Find("Door").GetComponent<Rigidbody>().velocity.z > 0f);

		runner.Click("DEBUG/Return (Button)");
		runner.Run(0.5f);
		Assert.NotEqual(Vector3.zero, GameObject.Find("DEBUG").transform.localPosition);
		runner.Click("Debug (Button)");
		runner.Run(0.5f);
		// Cpu is expected to give a tier-3 loadout, depth 11, and queue the gameplay scene.
		runner.Click("DEBUG/Cpu");
		Assert.All(ArWhiteBoard.loadout, m => Assert.Equal(3, m.tier));
		Assert.Equal(11, ArWhiteBoard.session.depth);
		Assert.Equal("GameplayScene", ArWhiteBoard.levelToLoad);
	}

	[Fact]
	public void ArDebugLogsAndWatchesAValue() {
		Restart("DebugScene");
		ArDebug.Log("hello from the debug log");
		Assert.Contains(log, l => l.Contains("hello from the debug log"));
		ArWhiteBoard.session.bestCombo = 12;
		ArDebug.Watch(ArWhiteBoard.session, "bestCombo", "combo");
		// The watch text is read after 0.6 s of play, through reflection on the private
		// _watchedString of the ArDebug in the scene.
		runner.Run(0.6f);
		FieldInfo watched = typeof(ArDebug).GetField("_watchedString", BindingFlags.NonPublic | BindingFlags.Instance);
		Assert.Contains("combo.bestCombo: 12", (string)watched.GetValue(UnityEngine.Object.FindObjectOfType<ArDebug>()));
		ArDebug.Unwatch(ArWhiteBoard.session, "bestCombo");
	}

	/// <summary>
	/// GameObject.Find returns null for a missing path, so this throws NullReferenceException
	/// rather than returning null.
	/// </summary>
	static T On<T>(string path) where T : Component { return GameObject.Find(path).GetComponent<T>(); }

	[Fact]
	public void EachDemoComponentDoesItsOneThing() {
		Restart("DemoScene");
		runner.Run(0.7f);
		Assert.NotEqual(Vector3.zero, On<Rigidbody>("Spinner").angularVelocity);
		Assert.Equal("Spinner Child", On<AddSomeForce>("Spinner").aChild.name);
		Assert.NotNull(On<AdditionalDataStorage>("Storage Cube").data);
		Assert.Equal(Color.red, On<ArrayOfPrefabs>("Prefab Array").style.normal.textColor);
		Assert.Contains("Label Hello", GUI.DrawnThisFrame);
		Assert.Equal(new Vector3(1f, 2f, 0f), GameObject.Find("Pointer").transform.position);
		Color colour = On<Renderer>("Colour Cube").material.color;
		Assert.True(colour.r < 1f && colour.b == 1f);
		// At least one of Sphere Maker 1 to 5 must hold exactly one child.
		Assert.Contains(Enumerable.Range(1, 5), i => GameObject.Find("Sphere Maker " + i).transform.childCount == 1);
		Assert.NotNull(On<Renderer>("Texture Maker").material.mainTexture);
		Assert.Same(GameObject.Find("Texture Maker"), On<KeepAReference>("Keeper").reference);
		// A destroyed component compares equal to null under Unity's equality, which is what
		// Assert.Null sees here.
		Assert.Null(On<DeletedComponent>("Deleter"));
		Assert.Contains("False", log);
		Assert.Contains("Start False", log);
		// The hit event is raised directly on the statue, without an attack.
		ArEventManager.Player.OnHit(On<ArCharacter>("Demo Statue"));
		Assert.Contains("I've been hit", log);
		Assert.True(On<TestInteractible>("Test Interactible").Interact());
		Assert.True(On<TestInteractible>("Test Interactible").DoubleTap());
		ArEquipmentHolder holder = On<ArEquipmentHolder>("Holder Flipper");
		// Within 0.1 s the holder's type must flip, and its equipment must match the new type.
		ArEquipment.EquipmentType was = holder.type;
		runner.Run(0.1f);
		Assert.NotEqual(was, holder.type);
		Assert.Equal(holder.type, holder.equipment.equipmentType);

		// the fist punches on its clip's AttackTag (about 5.5 s), the statue escapes after its exit
		runner.Run(4.6f);
		// With the earlier runs, play has reached about 5.7 s. A punch that targets the player
		// with 5 damage must exist, and three seconds later the statue must be gone.
		ArAttackDelivery punch = UnityEngine.Object.FindObjectOfType<ArAttackDelivery>();
		Assert.Equal(BelviVex.ArTypes.Layers.ATTACK_TARGET_PLAYER, punch.gameObject.layer);
		Assert.Equal(5f, punch.attackDamage);
		runner.Run(3f);
		Assert.Null(GameObject.Find("Demo Statue"));
		Assert.Empty(Engine.Exceptions);
	}
}
