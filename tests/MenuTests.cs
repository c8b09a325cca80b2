/*
 * Plays the main menu scene by clicking object paths under the menu camera. It checks the menu's
 * navigation, options, data purge, inventory drag-and-drop and trash, the store and its respin
 * pricing, tooltips in the menu and in a run, raid setup, help popups and the social share and
 * login buttons. Paths are built from constants rooted at Cam, and ToMainMenu, Choose, ToStore,
 * ToRaid, Drag, ClickPopup and Holders make up the navigation. The constructor resets the game's
 * statics, and Dispose destroys every root object before the engine resets. Persistence tests
 * save, end the scene and come back in to compare.
 */
using System;
using System.Linq;
using GameHost;
using UnityEngine;
using Xunit;
using BelviVex;

/// The main menu (MainMenuScene).
public class MenuTests : GameTest, IDisposable {
	const string Cam = "Menu/Menu Camera/";
	/// <summary>
	/// The grid's numbered buttons change meaning with the menu level: Button 1 reads PLAY at the
	/// top, and after Choose(1) the buttons are tiers.
	/// </summary>
	const string Grid = Cam + "Main Panel/Anchor (Left)/Button Grid/";
	const string Options = Cam + "Background Panel/OPTIONS ROOM/";

	public MenuTests() { FreshStatics(); }

	/// The game keeps its state in statics that outlive a scene; each test starts as a new install would.
	static void FreshStatics() {
		ArWhiteBoard.session = new Session();
		ArWhiteBoard.firstTimeInGame = true;
		ArWhiteBoard.visitedGame = false;
		ArWhiteBoard.levelToLoad = string.Empty;
		ArWhiteBoard.raidRounds = 0;
		// Array.Clear empties the loadout and plugin arrays in place, keeping the same array
		// objects.
		Array.Clear(ArWhiteBoard.loadout, 0, ArWhiteBoard.loadout.Length);
		Array.Clear(ArWhiteBoard.plugins, 0, ArWhiteBoard.plugins.Length);
		ArWhiteBoard.moduleStash.Clear();
		ArWhiteBoard.pluginStash.Clear();
		ArProgress.Load();
		FreshOptions();
	}

	/// Ends the scene as Unity would (OnDisable unhooks the static events) before the engine resets.
	public new void Dispose() {
		// Because the class re-lists IDisposable, the interface maps to this method rather than
		// GameTest's virtual Dispose. The scene ends first, then the base cleanup runs.
		EndScene();
		base.Dispose();
	}

	static void EndScene() {
		// Only root objects are destroyed, which takes their children with them. The null check
		// skips objects already destroyed earlier in the loop.
		foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
			if (go != null && go.transform.parent == null) UnityEngine.Object.DestroyImmediate(go);
	}

	/// Loads the menu and taps through the title to the main grid.
	void ToMainMenu() {
		Start("MainMenuScene");
		runner.Run(0.5f);
		// Tapping the title, then 2.5 s for the move to the button grid.
		runner.Click(Cam + "Background Panel/BLASTSHIELDS");
		runner.Run(2.5f);
	}

	void Choose(int button) {
		// The click goes to the SCREEN child of button N; 1.5 s lets the grid relabel.
		runner.Click(Grid + "Button " + button + "/SCREEN");
		runner.Run(1.5f);
	}

	/// Taps the popup button with this label.
	void ClickPopup(string label) {
		GameObject button = UnityEngine.Object.FindObjectsOfType<ArPopupButtons>()
			.Select(b => b.gameObject).First(b => b.transform.Find("Label").GetComponent<UILabel>().text == label);
		Tap(button.GetComponent<Collider>());
	}

	/// Press and hold on from (so the drag starts where the finger is), move to to, let go.
	void Drag(GameObject from, GameObject to) {
		// Holding 20 frames before moving makes the drag start on the source object; ScreenOf
		// needs a Collider on both ends.
		Drag(ScreenOf(from.transform), ScreenOf(to.transform), 0.5f, 20);
		runner.Run(0.5f);
	}

	const string Inventory = Cam + "Inventory Panel/";
	const string Slots = Cam + "Overhead Panel/OVERHEAD TWEEN/Loadout/";

	/// The stash holders shown in the grid, in grid order.
	static GameObject[] Holders() {
		Transform grid = GameObject.Find(Inventory + "Scroll Panel/Grid").transform;
		// Only active children count, in child order, so hidden holders are not part of the list.
		return Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).gameObject).Where(g => g.activeSelf).ToArray();
	}

	/// A first boot saves the two starter modules, equipped in slots 1 and 2; then the menu.
	void FirstBootThenMenu(bool openInventory = true) {
		// ResumeChecker runs the first-boot path, and its scene is ended before the menu loads.
		Start("ResumeChecker");
		runner.Run(0.5f);
		EndScene();
		ToMainMenu();
		if (!openInventory) return;
		runner.Click(Inventory + "Inventory Tab");
		runner.Run(0.5f);
	}

	static ArModule Module(ArModule.Type type, string name, ArEquipment.Rarity rarity = ArEquipment.Rarity.COMMON) {
		return new ArModule(type, 1, 50f, 2f, 3, name, null, 0, rarity);
	}

	static string PopupText() { return Label(Cam + "Popup Manager/Generic Pieces/Popup Text"); }

	void NoExceptions() { Assert.Empty(Engine.Exceptions); }

	// ---- menu state machine

	[Fact]
	public void CampaignTierOneLoadsGameplayAtDepthOneAndALockedTierRefuses() {
		ToMainMenu();
		// Choosing a LOCKED tier must leave the level unchanged and ask for no scene load.
		Assert.Equal("PLAY", Label(Grid + "Button 1/SCREEN/Label"));

		Choose(1);
		Assert.Equal("SUNSET FALLS", Label(Grid + "Button 1/SCREEN/Label"));
		Assert.Equal("LOCKED", Label(Grid + "Button 2/SCREEN/Label"));

		Choose(2);
		Assert.Equal("SUNSET FALLS", Label(Grid + "Button 1/SCREEN/Label"));
		Assert.DoesNotContain(log, l => l.Contains("couldn't be loaded"));

		Choose(1);
		Assert.True(AskedFor("SunsetLoadingScene"));
		Assert.Equal("GameplayScene", ArWhiteBoard.levelToLoad);
		Assert.Equal(1, ArWhiteBoard.session.depth);
		NoExceptions();
	}

	[Fact]
	public void TheFarthestTierUnlocksCpuAtDepthEleven() {
		// Reaching tier 3 unlocks button 3. Depth follows (tier-1)*5+1, so tier 3 starts at depth
		// 11 and tier 2 at 6, as the raid test also expects.
		ArProgress.farthestTeir = 3;
		ToMainMenu();
		Choose(1);
		Assert.Equal("C.P.U.", Label(Grid + "Button 3/SCREEN/Label"));
		Choose(3);
		Assert.True(AskedFor("CpuLoadingScene"));
		Assert.Equal(11, ArWhiteBoard.session.depth);
	}

	[Fact]
	public void EscapeQuitsTheGame() {
		ToMainMenu();
		// One frame with Escape pressed.
		HostInput.PressKey(KeyCode.Escape);
		runner.Step();
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void TutorialLoadsTheIntroCutscene() {
		ToMainMenu();
		Choose(4);
		Assert.True(AskedFor("LoadingScene"));
		Assert.Equal("IntroCutscene", ArWhiteBoard.levelToLoad);
	}

	// ---- options

	[Fact]
	public void OptionsAreSavedAndShownOnTheNextRun() {
		ToMainMenu();
		Choose(3);
		runner.Run(1f);
		// a quarter along the sound slider (300 wide, centred at x 580)
		runner.Tap(580 - 150 + 75, 470);
		runner.Click(Options + "Music Mute");
		runner.Click(Options + "Quality/Tier 1");
		runner.Click(Options + "Error Feedback");
		Assert.Equal(0.25f, ArOptions.soundVolume, 2);
		Assert.True(GameObject.Find("Menu/Menu Music").GetComponent<AudioSource>().mute);
		Assert.False(ArOptions.highQuality);
		Assert.Equal("ERROR FEEDBACK: OFF", Label(Options + "Error Feedback/Label"));
		NoExceptions();

		// the next run reads them back from the saved data
		EndScene();
		FreshOptions();
		ArOptions.Load();
		ToMainMenu();
		Choose(3);
		Assert.Equal(0.25f, GameObject.Find(Options + "Sound Slider").GetComponent<UISlider>().sliderValue, 2);
		Assert.True(GameObject.Find(Options + "Quality/Tier 1").GetComponent<UICheckbox>().isChecked);
		Assert.Equal("ERROR FEEDBACK: OFF", Label(Options + "Error Feedback/Label"));
	}

	[Fact]
	public void CreditsOpenSwapAndClose() {
		ToMainMenu();
		Choose(3);
		runner.Click(Options + "Credits (Button)");
		UITexture texture = GameObject.Find(Cam + "Popup Manager/CREDITS/Credits (Texture)").GetComponent<UITexture>();
		// Clicking the texture swaps it to the contact image; the tap at (480, 60) then closes the
		// credits.
		runner.Click(Cam + "Popup Manager/CREDITS/Credits (Texture)");
		Assert.Equal("Credits Contact", texture.mainTexture.name);
		runner.Tap(480, 60);
		Assert.Null(GameObject.Find(Cam + "Popup Manager/CREDITS"));
	}

	// ---- purge

	[Fact]
	public void PurgeAsksAndYesWipesTheSavesButKeepsTheDeviceId() {
		ToMainMenu();
		Choose(3);
		// The device id is captured before the purge; Yes must remove the progress and store keys,
		// keep Unique_ID and queue ResumeChecker.
		string id = ArData.uniqueId.ToString();
		runner.Click(Cam + "Popup Manager");
		Assert.Equal("Are you sure you want to delete your stored game data?", PopupText());
		ClickPopup("Yes");
		runner.Run(0.2f);
		Assert.False(PlayerPrefs.HasKey(ArProgress.PROGRESS_KEY));
		Assert.False(PlayerPrefs.HasKey("__AR_STORE__"));
		Assert.Equal(id, PlayerPrefs.GetString("Unique_ID"));
		Assert.Equal("ResumeChecker", ArWhiteBoard.levelToLoad);
		NoExceptions();
	}

	[Fact]
	public void PurgeNoKeepsEverything() {
		ToMainMenu();
		Choose(3);
		runner.Click(Cam + "Popup Manager");
		ClickPopup("No");
		runner.Run(0.2f);
		// No must leave both keys, close the popup and queue no scene.
		Assert.True(PlayerPrefs.HasKey(ArProgress.PROGRESS_KEY));
		Assert.True(PlayerPrefs.HasKey("__AR_STORE__"));
		Assert.Null(GameObject.Find(Cam + "Popup Manager/Generic Pieces"));
		Assert.Equal(string.Empty, ArWhiteBoard.levelToLoad);
	}

	// ---- inventory

	[Fact]
	public void DraggingOffTheLoadoutUnequipsAndOntoASlotEquipsAndBothAreSaved() {
		FirstBootThenMenu();
		Assert.Equal(2, Holders().Length);

		// Dropping slot 2 onto the inventory manager unequips it.
		Drag(GameObject.Find(Slots + "Module Slot 2"), GameObject.Find(Inventory + "Inventory Manager"));
		Assert.Null(ArWhiteBoard.loadout[1]);

		// My First Slasher sorts after EZ Kill Blaster (same rank and rarity, type name)
		Drag(Holders()[1], GameObject.Find(Slots + "Module Slot 3"));
		Assert.Equal("My First Slasher", ArWhiteBoard.loadout[2].name);
		NoExceptions();

		// The loadout is cleared in memory and read back from the saved data, so the assertion
		// proves both changes were saved.
		Array.Clear(ArWhiteBoard.loadout, 0, 4);
		ArLoadout.Load();
		Assert.Equal(new[] { "EZ Kill Blaster", null, "My First Slasher", null }, ArWhiteBoard.loadout.Select(m => m == null ? null : m.name));
	}

	[Fact]
	public void TrashDeletesAfterYesButRefusesTheLastModule() {
		FirstBootThenMenu();
		Drag(GameObject.Find(Slots + "Module Slot 2"), GameObject.Find(Inventory + "Inventory Manager"));
		GameObject trashTab = GameObject.Find(Inventory + "Inventory Tab");

		// While dragging, the Inventory Tab serves as the trash target.
		Drag(Holders()[1], trashTab);
		Assert.Equal("Delete My First Slasher from your inventory? This cannot be undone.", PopupText());
		ClickPopup("Yes");
		Assert.Equal(new[] { "EZ Kill Blaster" }, ArWhiteBoard.moduleStash.Select(m => m.name));
		// The stash is reloaded from the saved data to prove the deletion was written.
		ArWhiteBoard.moduleStash.Clear();
		ArInventory.Load(ArWhiteBoard.moduleStash);
		Assert.Single(ArWhiteBoard.moduleStash);

		// Unequipping slot 1 puts the blaster, now the only module, in the grid; trashing it must
		// be refused with an OK popup.
		Drag(GameObject.Find(Slots + "Module Slot 1"), GameObject.Find(Inventory + "Inventory Manager"));
		Drag(Holders()[0], trashTab);
		Assert.Equal("EZ Kill Blaster is your last Module! You'll need it to defeat Wreckursion.", PopupText());
		ClickPopup("OK");
		Assert.Single(ArWhiteBoard.moduleStash);
		NoExceptions();
	}

	[Fact]
	public void TrashRefusesAUniqueItem() {
		// Two modules are saved straight to the inventory without any boot; the unique one is
		// expected first in the grid.
		ArInventory.SaveModules(new System.Collections.Generic.List<ArModule> { Module(ArModule.Type.BULLET, "One Of A Kind", ArEquipment.Rarity.UNIQUE), Module(ArModule.Type.SLASH, "Plain") });
		ToMainMenu();
		runner.Click(Inventory + "Inventory Tab");
		runner.Run(0.5f);
		Drag(Holders()[0], GameObject.Find(Inventory + "Inventory Tab"));
		Assert.Equal("One Of A Kind is the only one of its kind in the galaxy! You cannot delete it.", PopupText());
		ClickPopup("OK");
		Assert.Equal(2, ArWhiteBoard.moduleStash.Count);
	}

	[Fact]
	public void TheTypeFilterShowsOnlyThatType() {
		FirstBootThenMenu();
		// One click sets the filter to Slash. The single holder's slotId must equal the slasher's
		// index in moduleStash, so holders refer to stash positions, not grid positions.
		runner.Click(Inventory + "Type Options");
		Assert.Equal("Slash", Label(Inventory + "Type Options/Label"));
		Assert.Single(Holders());
		Assert.Equal(ArWhiteBoard.moduleStash.IndexOf(ArWhiteBoard.moduleStash.First(m => m.moduleType == ArModule.Type.SLASH)), Holders()[0].GetComponent<ArEquipmentHolder>().slotId);
	}

	[Theory]
	[InlineData(24, "1/1")]
	[InlineData(25, "1/2")]
	public void PagesHoldTwentyFourItems(int count, string pages) {
		// 24 items fit on one page, and the 25th opens a second. Next on a single page stays at
		// 1/1.
		ArInventory.SaveModules(Enumerable.Range(0, count).Select(i => Module(ArModule.Type.BULLET, "M" + i)).ToList());
		ToMainMenu();
		runner.Click(Inventory + "Inventory Tab");
		runner.Run(0.5f);
		Assert.Equal(pages, Label(Inventory + "Page (Label)"));
		runner.Click(Inventory + "Next");
		runner.Run(0.5f);
		Assert.Equal(pages == "1/1" ? "1/1" : "2/2", Label(Inventory + "Page (Label)"));
	}

	// ---- store

	const string Store = Cam + "Background Panel/STORE ROOM/Store/";

	/// <summary>
	/// Items are numbered from 1, while GetPrice takes a 0-based index, so item 1 is GetPrice(0).
	/// </summary>
	static ArEquipmentHolder StoreItem(int i) { return GameObject.Find(Store + "ITEMS/Item Grid/Item " + i).GetComponent<ArEquipmentHolder>(); }

	void ToStore() {
		ToMainMenu();
		Choose(2);
		runner.Run(0.5f);
	}

	void Respin() {
		runner.Click(Store + "RE-SPIN");
		runner.Run(1.5f);
	}

	[Fact]
	public void DraggingAStoreItemToTheLoadoutBuysIt() {
		ArProgress.globalScrap = 100000;
		ToStore();
		// Item 1 is expected to be a module and item 4 a plugin.
		Assert.Equal(ArEquipment.EquipmentType.MODULE, StoreItem(1).equipment.equipmentType);
		Assert.Equal(ArEquipment.EquipmentType.PLUGIN, StoreItem(4).equipment.equipmentType);
		ArEquipment item = StoreItem(1).equipment;
		int price = UnityEngine.Object.FindObjectOfType<ArStoreManager>().GetPrice(0);

		Drag(StoreItem(1).gameObject, GameObject.Find(Slots + "Module Slot 3"));
		runner.Run(1.5f);
		Assert.Equal(item, ArWhiteBoard.loadout[2]);
		Assert.Contains(item, ArWhiteBoard.moduleStash.Cast<ArEquipment>());
		Assert.Equal(100000 - price, ArProgress.globalScrap);
		// The "{0:#,###0}" format adds group separators under the current culture, for example
		// 99300 as "99,300", and still prints "0" for zero.
		Assert.Equal(string.Format("{0:#,###0}", 100000 - price), Label(Cam + "Overhead Panel/OVERHEAD TWEEN/Scrap (Label)"));
		// A bought slot shows "XXXXXX" as its price.
		Assert.Equal("XXXXXX", Label(Store + "ITEMS/Price Grid/Price 1"));
		NoExceptions();

		// the day's stock is saved without the bought item
		EndScene();
		ToStore();
		// Coming back in, the bought slot stays empty, read from the saved stock.
		Assert.Null(StoreItem(1).equipment);
	}

	[Fact]
	public void RespinCostsFollowTheFibonacciNumbersTimesAHundred() {
		ArProgress.globalScrap = 10000;
		ToStore();
		int spent = 0;
		// From 300 on, each cost is the sum of the two before: 200+300=500 and 300+500=800. The
		// running total reaches 1900 after five respins.
		foreach (int cost in new[] { 100, 200, 300, 500, 800 }) {
			Assert.Equal(string.Format("{0:#,###0}", cost), Label(Store + "RE-SPIN/reSpin_price"));
			Respin();
			spent += cost;
			Assert.Equal(10000 - spent, ArProgress.globalScrap);
		}
	}

	[Fact]
	public void AReloadedStoreKeepsItsStockAndGoesOnWithTheRespinCosts() {
		ArProgress.globalScrap = 10000;
		ToStore();
		// The same item must be in slot 2 after leaving and reloading. The first respin in the new
		// visit charges 100 (10000 to 9900) and the price then reads 200.
		ArEquipment item = StoreItem(2).equipment;
		EndScene();
		ToStore();
		Assert.Equal(item, StoreItem(2).equipment);
		Respin();
		Assert.Equal(9900, ArProgress.globalScrap);
		Assert.Equal("200", Label(Store + "RE-SPIN/reSpin_price"));
	}

	[Fact]
	public void NotEnoughScrapRefusesARespinAndAPurchase() {
		// No scrap is set, so the respin and the drag purchase must both be refused, leaving the
		// stock, the empty slot and 0 scrap.
		ToStore();
		ArEquipment item = StoreItem(1).equipment;
		runner.Click(Store + "RE-SPIN");
		Assert.Equal("You do not have enough scrap to purchase a respin", PopupText());
		ClickPopup("OK");
		Drag(StoreItem(1).gameObject, GameObject.Find(Slots + "Module Slot 3"));
		Assert.Equal("You do not have enough scrap to purchase this module", PopupText());
		ClickPopup("OK");
		runner.Run(1f);
		Assert.Null(ArWhiteBoard.loadout[2]);
		Assert.Equal(item, StoreItem(1).equipment);
		Assert.Equal(0, ArProgress.globalScrap);
	}

	[Fact]
	public void SpendingTheLastScrapShowsZero() {
		// Spending exactly 100 on one respin must leave 0, shown as "0".
		ArProgress.globalScrap = 100;
		ToStore();
		Respin();
		Assert.Equal(0, ArProgress.globalScrap);
		Assert.Equal("0", Label(Cam + "Overhead Panel/OVERHEAD TWEEN/Scrap (Label)"));
	}

	// ---- tooltips

	const string DropDown = Cam + "Drop Down Panel/Tooltip Anchor (Drop Down)/Tooltip(Clone)/";

	[Fact]
	public void ClickingEquipmentShowsItsNameAndStats() {
		// false keeps the inventory closed so the loadout slots can be clicked.
		FirstBootThenMenu(false);
		runner.Click(Slots + "Module Slot 1");
		runner.Run(0.5f);
		Assert.Equal("EZ KILL BLASTER", Label(DropDown + "Module Pieces/Module/Module Name (Label)"));
		Assert.Equal("70", Label(DropDown + "Module Pieces/Points/Stats Grid/Stat 1/Damage Value (Label)"));
		Assert.Equal("6", Label(DropDown + "Module Pieces/Points/Stats Grid/Stat 2/Charges Value (Label)"));
		Assert.Equal("3", Label(DropDown + "Module Pieces/Points/Stats Grid/Stat 3/Cooldown Value (Label)"));

		// Clicking the tooltip itself closes it.
		runner.Click(DropDown.TrimEnd('/'));
		runner.Run(0.5f);
		Assert.Null(GameObject.Find(DropDown + "Module Pieces"));

		// in a run the HUD loadout opens it too, and play waits while it is open
		Choose(1);
		Choose(1);
		runner.Run(1f);
		runner.Tap(480, 320);	// through the loading screen
		runner.Run(2f);
		const string Pieces = "HUD/Tooltip Manager/Drop Down Anchor/Tooltip(Clone)/Module Pieces";
		runner.Click("HUD/Gameplay HUD/Loadout/Weapon Button 0");
		runner.Run(0.5f);
		Assert.Equal("EZ KILL BLASTER", Label(Pieces + "/Module/Module Name (Label)"));
		Assert.Equal("70", Label(Pieces + "/Points/Stats Grid/Stat 1/Damage Value (Label)"));
		// While the tooltip is open the time scale is 0, and the tap at (850, 300) must not move
		// the hero.
		Assert.Equal(0f, Time.timeScale);
		Transform hero = Player.transform;
		Vector3 at = hero.position;
		runner.Tap(850, 300);
		runner.Run(0.5f);
		Assert.Equal(at, hero.position);

		runner.Click("HUD/Tooltip Manager/Drop Down Anchor/Tooltip(Clone)");
		runner.Run(0.5f);
		Assert.Null(GameObject.Find(Pieces));
		// Once the tooltip is closed, the same tap moves the hero.
		runner.Tap(850, 300);
		runner.Run(0.5f);
		Assert.NotEqual(at, hero.position);
		// Weapon Button 3 has no module, so no tooltip may open.
		runner.Click("HUD/Gameplay HUD/Loadout/Weapon Button 3");	// empty
		runner.Run(0.5f);
		Assert.Null(GameObject.Find(Pieces));
		NoExceptions();
	}

	[Fact]
	public void WithTheInventoryOpenTheTooltipCoversTheGrid() {
		FirstBootThenMenu();
		Tap(Holders()[1].GetComponent<Collider>());
		string tooltip = Inventory + "Tooltip Anchor (Inventory)/Tooltip(Clone)/";
		Assert.Equal("MY FIRST SLASHER", Label(tooltip + "Module Pieces/Module/Module Name (Label)"));
		// The inventory tooltip hides the scroll panel until it closes.
		Assert.Null(GameObject.Find(Inventory + "Scroll Panel"));

		runner.Click(tooltip.TrimEnd('/'));
		Assert.NotNull(GameObject.Find(Inventory + "Scroll Panel"));
	}

	[Fact]
	public void AModuleTooltipAfterADroneTooltipShowsItsGesture() {
		ArWhiteBoard.loadout[0] = Module(ArModule.Type.BULLET, "Blaster");
		// Saved before the menu loads, so the slots show the blaster and the drone plugin.
		ArWhiteBoard.plugins[0] = ArPluginGen.GeneratePlugin(1, true, ArPlugin.Type.DRONE, ArEquipment.Rarity.COMMON, false);
		ArLoadout.Save();
		ToMainMenu();
		runner.Click(Slots + "Plugin Slot 1");
		runner.Run(0.5f);
		Assert.Equal("DRONE", Label(DropDown + "Module Pieces/Type/Type Type (Label)"));
		runner.Click(DropDown.TrimEnd('/'));
		runner.Run(0.5f);

		runner.Click(Slots + "Module Slot 1");
		runner.Run(0.5f);
		Assert.Equal("BULLET", Label(DropDown + "Module Pieces/Type/Type Type (Label)"));
		// After the drone tooltip, a module tooltip must again show its type and gesture sprite.
		Assert.NotNull(GameObject.Find(DropDown + "Module Pieces/Gesture Sprite (Animated)"));
	}

	[Fact]
	public void AnOpenPluginTooltipKeepsItsSlotSelectedWhenTheLoadoutChanges() {
		ArWhiteBoard.loadout[0] = Module(ArModule.Type.BULLET, "Blaster");
		ArWhiteBoard.loadout[1] = Module(ArModule.Type.SLASH, "Slasher");
		ArWhiteBoard.plugins[0] = ArPluginGen.GeneratePlugin(1, true, ArPlugin.Type.OFFENSIVE, ArEquipment.Rarity.COMMON, false);
		ArLoadout.Save();
		ToMainMenu();
		UISlicedSprite overlay = GameObject.Find(Slots + "Plugin Slot 1").GetComponent<ArEquipmentHolder>().icon.overlaySprite;
		runner.Click(Slots + "Plugin Slot 1");
		runner.Run(0.5f);
		Assert.Equal(ArTypes.Colors.TRANSPARENT, overlay.color);

		// Dragging slot 1 onto slot 2 swaps the two modules while the plugin tooltip is still
		// open.
		Drag(GameObject.Find(Slots + "Module Slot 1"), GameObject.Find(Slots + "Module Slot 2"));
		Assert.Equal("Slasher", ArWhiteBoard.loadout[0].name);
		Assert.Equal(ArTypes.Colors.TRANSPARENT, overlay.color);
	}

	// ---- raid setup

	const string Raid = Cam + "Raid Panel/RAID/";

	void ToRaid() {
		ToMainMenu();
		Choose(1);
		// PLAY, then button 4 opens the raid panel.
		Choose(4);
	}

	[Fact]
	public void TheRoundSliderSetsTheRaidRounds() {
		ToRaid();
		Assert.Equal(1, ArWhiteBoard.raidRounds);
		Assert.Equal("1", Label(Raid + "Raid Options/Round Number (Raid)"));
		// the right end of the slider (300 wide, centred at x 630)
		runner.Tap(779, 220);
		Assert.Equal(10, ArWhiteBoard.raidRounds);
		Assert.Equal("10", Label(Raid + "Raid Options/Round Number (Raid)"));
		runner.Click(Raid + "Raid Engage (Button)");
		runner.Run(0.5f);
		Assert.Equal("RaidScene", ArWhiteBoard.levelToLoad);
		Assert.Equal(1, ArWhiteBoard.session.depth);
		NoExceptions();
	}

	[Fact]
	public void ALockedRaidTierRefusesAndAReachedOneSetsItsDepth() {
		ArProgress.farthestTeir = 2;
		ToRaid();
		string tiers = Raid + "Raid Options/Tier Radio Buttons (Raid)/";
		Assert.Equal("LOCKED", Label(tiers + "Tier 3/Label"));
		// The locked tier 3 leaves the depth at 1; tier 2 sets depth 6 and unchecks tier 1.
		runner.Click(tiers + "Tier 3");
		Assert.Equal(1, ArWhiteBoard.session.depth);
		runner.Click(tiers + "Tier 2");
		Assert.Equal(6, ArWhiteBoard.session.depth);
		Assert.False(GameObject.Find(tiers + "Tier 1").GetComponent<UICheckbox>().isChecked);
	}

	// ---- help buttons

	[Fact]
	public void AHelpButtonShowsItsTextInAPopup() {
		ToMainMenu();
		runner.Click(Cam + "Overhead Panel/Anchor (Help Button)/Help Button (Menu)");
		Assert.StartsWith("Welcome to your ship!", PopupText());
		ClickPopup("OK");
		Assert.Null(GameObject.Find(Cam + "Popup Manager/Generic Pieces"));
		NoExceptions();
	}

	/// The tutorial's help button (TutorialScene holds it; its popups go through the same popup
	/// manager): after the first tutorial popup closes it becomes the TUTORIAL help, which replays
	/// the last tutorial popup.
	[Fact]
	public void TheTutorialHelpButtonReplaysTheLastTutorialPopup() {
		ToMainMenu();
		GameObject help = GameObject.Find(Cam + "Overhead Panel/Anchor (Help Button)/Help Button (Menu)");
		// A tutorial popup manager is built at run time and wired to the menu's help button and
		// its anchor; its first popup then goes through the menu's popup manager.
		ArTutorialPopupManager tutorial = new GameObject("Tutorial Popups").AddComponent<ArTutorialPopupManager>();
		tutorial.help = help;
		tutorial.helpAnchor = help.transform.parent.gameObject;
		tutorial.CombatIntroPopup();
		string text = PopupText();
		ClickPopup("OK");
		Assert.Equal(ArHelpButton.HelpType.TUTORIAL, help.GetComponent<ArHelpButton>().helpType);

		Tap(help.GetComponent<Collider>());
		Assert.Equal(text, PopupText());
		NoExceptions();
	}

	// ---- sharing

	static string[] Posts() {
		// Each post is a tab-separated line in social-posts.log in the data folder; no file means
		// no posts yet.
		string log = System.IO.Path.Combine(Engine.DataFolder, "social-posts.log");
		return System.IO.File.Exists(log) ? System.IO.File.ReadAllLines(log) : new string[0];
	}

	[Fact]
	public void AModuleIsSharedToFacebookFromItsTooltip() {
		FirstBootThenMenu(false);
		runner.Click(Slots + "Module Slot 1");
		runner.Run(0.5f);
		runner.Click(DropDown + "Module Pieces/Share Facebook (Button)");
		Assert.Equal("Do you want to share this module to Facebook?", PopupText());
		ClickPopup("Yes");
		runner.Run(0.5f);
		Assert.Equal("Success!", PopupText());
		string post = Assert.Single(Posts());
		// The line starts with a post id, the network and the saved image's file name, and that
		// image must exist in the data folder.
		Assert.StartsWith("facebook-1\tfacebook\tsocial-post-1.png", post);
		Assert.True(System.IO.File.Exists(System.IO.Path.Combine(Engine.DataFolder, "social-post-1.png")));
		// Sharing logs in as a side effect, so the options label switches to LOGOUT.
		Assert.Equal("FACEBOOK LOGOUT", Label(Options + "Facebook (Login)/Label"));
		ClickPopup("OK");
		Assert.Null(GameObject.Find(Cam + "Popup Manager/Generic Pieces"));
		NoExceptions();
	}

	[Fact]
	public void TheLoginButtonLogsInAndOutAndSwitchesItsLabel() {
		ToMainMenu();
		Choose(3);
		Assert.Equal("TWITTER CONNECT", Label(Options + "Twitter (Login)/Label"));
		runner.Click(Options + "Twitter (Login)");
		// Each click toggles the login state, and the label follows it.
		Assert.True(Prime31.TwitterAndroid.isLoggedIn());
		Assert.Equal("TWITTER LOGOUT", Label(Options + "Twitter (Login)/Label"));
		runner.Click(Options + "Twitter (Login)");
		Assert.False(Prime31.TwitterAndroid.isLoggedIn());
		Assert.Equal("TWITTER CONNECT", Label(Options + "Twitter (Login)/Label"));
	}

	[Fact]
	public void TheTweetAndWallPostButtonsPostWhatIsTyped() {
		ToMainMenu();
		Choose(3);
		runner.Click(Options + "Twitter (Button)");
		Assert.Equal("Log in, then tap here to type your tweet", PopupText());
		ClickPopup("Log In");
		Assert.True(Prime31.TwitterAndroid.isLoggedIn());
		// Clicking the popup text makes it take typed input; the typed text ends up as the last
		// tab-separated field of the post.
		runner.Click(Cam + "Popup Manager/Generic Pieces/Popup Text");
		HostInput.Type("Boss down!");
		runner.Step();
		ClickPopup("Tweet");
		Assert.EndsWith("\tBoss down!", Assert.Single(Posts()));

		ClickPopup("Return");
		runner.Click(Options + "Facebook (Login)");
		runner.Click(Options + "Facebook (Button)");
		runner.Click(Cam + "Popup Manager/Generic Pieces/Popup Text");
		HostInput.Type("Tier one cleared");
		runner.Step();
		ClickPopup("Post to Wall");
		// The wall post is the second line, after the tweet.
		Assert.EndsWith("\tTier one cleared", Posts()[1]);
		NoExceptions();
	}
}
