/*
 * Checks the results screen on sessions that are built directly instead of played. FinishedRun
 * loads progress, sets the banked scrap, empties the loadout and plugins, builds the session,
 * publishes it on the whiteboard and saves a checkpoint. Each test then starts ResultsScene and
 * either lets it run or taps through the reveal, reading labels by scene path under Root. The
 * tests cover won and lost campaign runs, won and lost raids, and the metrics request, which is
 * read back from the host's request log as JSON.
 */
using System.IO;
using System.Linq;
using GameHost;
using UnityEngine;
using Xunit;

/// The results screen and the metrics post, on the session a finished run leaves.
public class ResultsTests : GameTest {
	const string Root = "Results/";

	/// What a run leaves behind: the session (ended at depth), the loadout carried, the checkpoint
	/// and the scrap banked before.
	static Session FinishedRun(bool victory, bool raid, int scrap, int globalScrap, int depth = 1) {
		ArProgress.Load();
		ArProgress.globalScrap = globalScrap;
		ArWhiteBoard.loadout = new ArModule[4];
		ArWhiteBoard.plugins = new ArPlugin[2];
		ArWhiteBoard.raidReward = null;
		Session session = new Session();
		session.victory = victory;
		session.raidMode = raid;
		session.currentScrap = scrap;
		session.depth = depth;
		ArWhiteBoard.session = session;
		// The checkpoint is saved last, so it holds the fully set session; the won campaign test
		// checks that it exists before the scene starts and is gone afterwards.
		ArCheckpoint.Save();
		return session;
	}

	void TapThrough(int taps) {
		// Every tap lands on the same point, (100, 600); the lost campaign test taps twelve times
		// instead of waiting out the reveal.
		for (int i = 0; i < taps; i++) runner.Tap(100, 600);
	}

	[Fact]
	public void WonCampaignRunRevealsItselfBanksTheBonusesAndReturnsToTheShip() {
		Session session = FinishedRun(true, false, 100, 1000, 3);
		session.bestCombo = 12;
		// 3725 seconds is 1 hour, 2 minutes and 5 seconds, which the screen shows as "01:02:05".
		session.timePlayed = 3725f;
		session.enemiesBeaten = 42;
		ArModule found = ArModuleGen.GenerateModule(3, ArEquipment.Rarity.RARE);
		ArModule brought = ArModuleGen.GenerateModule(1, ArEquipment.Rarity.COMMON);
		// Because this module is marked as brought from the stash, the loot grid shows only the
		// found module, so there is no "Loot 2".
		brought.stashed = true;
		ArWhiteBoard.loadout[0] = found;
		ArWhiteBoard.loadout[1] = brought;
		session.favoriteModule = found.ToConfig();

		Assert.NotNull(ArData.Load<Session>(ArCheckpoint.CHECKPOINT_KEY));

		Start("ResultsScene");
		runner.Run(20f);

		Assert.Equal("01:02:05", Label(Root + "GENERAL OBJECTS/TIME (Right Anchor)/Time Value (Label)"));
		Assert.Equal("x12", Label(Root + "GENERAL OBJECTS/COMBO (Right Anchor)/Combo Value (Label)"));
		Assert.Equal("42", Label(Root + "GENERAL OBJECTS/HEADER (Right Anchor)/Enemies Killed Value (Label)"));
		Assert.Equal("Sunset Falls, Floor 3", Label(Root + "GENERAL OBJECTS/HEADER (Right Anchor)/Floor Finish (Label)"));
		Assert.Equal(found.name.ToUpper(), Label(Root + "CAMPAIGN OBJECTS/TOP THING (Right Anchor)/TOP MODULE (WIN)/Top Weapon Name"));
		Assert.Equal("LOOT FOUND", Label(Root + "CAMPAIGN OBJECTS/LOOT (BotLeft Anchor)/Loot Label"));
		// the loot found is shown, what was brought from the stash is not
		GameObject loot = GameObject.Find(Root + "CAMPAIGN OBJECTS/LOOT (BotLeft Anchor)/Loot Grid/Loot 1");
		Assert.Same(found, loot.GetComponent<ArEquipmentHolder>().equipment);
		Assert.Null(GameObject.Find(Root + "CAMPAIGN OBJECTS/LOOT (BotLeft Anchor)/Loot Grid/Loot 2"));
		// (100 found + 12 x 10 combo bonus) x floor 3, on top of the 1000 banked
		Assert.Equal("120", Label(Root + "CAMPAIGN OBJECTS/SCRAP (Left Anchor)/BONUSES/1 Combo Bonus/Bonus Value 1"));
		// Worked through: 100 + 12 x 10 = 220, times floor 3 is 660, and adding the banked 1000
		// gives 1660.
		Assert.Equal("1660", Label(Root + "CAMPAIGN OBJECTS/SCRAP (Left Anchor)/TOTAL/Scrap Total Value"));
		Assert.Equal(1660, ArProgress.globalScrap);
		// Once the results are banked, the checkpoint is removed.
		Assert.Null(ArData.Load<Session>(ArCheckpoint.CHECKPOINT_KEY));
		Assert.True(GameObject.Find("Results Music/VictorySong").GetComponent<AudioSource>().isPlaying);

		runner.Click(Root + "ToShip (Button)");
		runner.Run(0.2f);
		// The ship button sets the main menu as the level to load and passes through LoadingScene,
		// which shows up in the log.
		Assert.Equal("MainMenuScene", ArWhiteBoard.levelToLoad);
		Assert.Contains(log, l => l.Contains("LoadingScene"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void MetricsPostTheSessionAsJsonToTheServer() {
		Session session = FinishedRun(true, false, 55, 0);
		session.enemiesBeaten = 9;
		ArModule favourite = ArModuleGen.GenerateModule(2, ArEquipment.Rarity.UNCOMMON);
		// Favour is keyed by module id, and the JSON body keys it by the id's string form, which
		// is why the lookup below uses ToString.
		session.weaponFavor[favourite.id] = 2.5f;
		session.favoriteCount = 2.5f;
		session.favoriteModule = favourite.ToConfig();

		Start("ResultsScene");
		runner.Run(0.2f);

		// Single makes the test fail unless exactly one request was logged during the 0.2 seconds.
		string request = File.ReadAllLines(Path.Combine(Engine.DataFolder, "www-requests.log")).Single();
		Newtonsoft.Json.Linq.JObject entry = Newtonsoft.Json.Linq.JObject.Parse(request);
		Assert.Equal("POST", (string)entry["method"]);
		Assert.EndsWith("/api/session", (string)entry["url"]);
		Assert.Equal("application/json", (string)entry["headers"]["Content-Type"]);
		Assert.StartsWith("Basic ", (string)entry["headers"]["Authorization"]);
		// The body is a string inside the log entry, so it is parsed a second time with LitJson.
		LitJson.JsonData body = LitJson.JsonMapper.ToObject((string)entry["body"]);
		Assert.Equal(ArData.uniqueId.ToString(), (string)body["uniqueId"]);
		Assert.Equal(55, (int)body["currentScrap"]);
		Assert.Equal(9, (int)body["enemiesBeaten"]);
		Assert.True((bool)body["victory"]);
		Assert.Equal(favourite.name, (string)body["favoriteModule"]["name"]);
		Assert.Equal(2.5, (double)body["weaponFavor"][favourite.id.ToString()]);
	}

	/// An enemy prefab as the gameplay scene holds one: a gun body on hover legs.
	static ArEnemyController EnemyPrefab(string resultsName) {
		return Scenes.CombatEnemy(resultsName, Scenes.CombatPart<ArGunBody>(resultsName + " Body", true), Scenes.CombatPart<ArHoverLegs>(resultsName + " Legs", false), 40f).GetComponent<ArEnemyController>();
	}

	[Fact]
	public void LostCampaignRunTakesTheDeathPenaltyAsTapsSkipTheReveal() {
		FinishedRun(false, false, 250, 1000);
		Start("ResultsScene");
		// the prefabs of the run's enemies outlive its scene, as prefabs do
		Engine.Build(() => {
			// Gunner is given the larger value, 35 against Hoverer's 20, and Gunner is the enemy
			// the screen names as the top one.
			SessionStatics.enemyFavorDict.Add(1, new SessionStatics.EnemyDefinition(EnemyPrefab("Hoverer"), null, 20f));
			SessionStatics.enemyFavorDict.Add(2, new SessionStatics.EnemyDefinition(EnemyPrefab("Gunner"), null, 35f));
		});
		TapThrough(12);

		Assert.Equal("LOOT LOST", Label(Root + "CAMPAIGN OBJECTS/LOOT (BotLeft Anchor)/Loot Label"));
		// the enemy that dealt the most damage, shown in the holder
		Assert.Equal("GUNNER", Label(Root + "CAMPAIGN OBJECTS/TOP THING (Right Anchor)/TOP ENEMY (LOSE)/Top Enemy Name"));
		// and on the screen, which draws it
		Assert.True(new Rect(0f, 0f, Screen.width, Screen.height).Contains(Dump.ScreenPointOf(Root + "CAMPAIGN OBJECTS/TOP THING (Right Anchor)/TOP ENEMY (LOSE)/Top Enemy Holder/Gunner(Clone)")));
		// A lost run shows no combo bonus row.
		Assert.Null(GameObject.Find(Root + "CAMPAIGN OBJECTS/SCRAP (Left Anchor)/BONUSES/1 Combo Bonus"));
		// a quarter of the 250 found, truncated, is lost: 1000 + 250 - 62
		Assert.Equal("62", Label(Root + "CAMPAIGN OBJECTS/SCRAP (Left Anchor)/BONUSES/3 Death Penalty/Bonus Value 3"));
		Assert.Equal("1188", Label(Root + "CAMPAIGN OBJECTS/SCRAP (Left Anchor)/TOTAL/Scrap Total Value"));
		Assert.Equal(1188, ArProgress.globalScrap);
		Assert.False(GameObject.Find(Root + "global_collider").GetComponent<Collider>().enabled);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void WonRaidBanksItsScrapAndShowsTheTreasure() {
		Session session = FinishedRun(true, true, 300, 1000, 4);
		ArModule treasure = ArModuleGen.GenerateModule(4, ArEquipment.Rarity.RARE);
		treasure.stashed = true;
		ArWhiteBoard.raidReward = treasure;

		Start("ResultsScene");
		runner.Run(20f);

		Assert.Equal("Combat VR-Room", Label(Root + "GENERAL OBJECTS/HEADER (Right Anchor)/Floor Finish (Label)"));
		// A won raid banks the scrap it found with no floor multiplier, even at depth 4: 1000 +
		// 300 = 1300.
		Assert.Equal("300", Label(Root + "RAID OBJECTS/MINISCRAP (Bottom Anchor)/miniScrap_win"));
		Assert.Equal(1300, ArProgress.globalScrap);
		Assert.Equal(treasure.name.ToUpper(), Label(Root + "RAID OBJECTS/TREASURE (Left Anchor)/SUCCESS/treasure_name"));
		Assert.Same(treasure, GameObject.Find(Root + "RAID OBJECTS/TREASURE (Left Anchor)/SUCCESS/Treasure").GetComponent<ArEquipmentHolder>().equipment);
		Assert.Empty(Engine.Exceptions);
		Assert.False(GameObject.Find(Root + "global_collider").GetComponent<Collider>().enabled);
	}

	[Fact]
	public void LostRaidBanksNothing() {
		FinishedRun(false, true, 300, 1000);

		Start("ResultsScene");
		runner.Run(10f);

		Assert.Empty(Engine.Exceptions);
		Assert.False(GameObject.Find(Root + "global_collider").GetComponent<Collider>().enabled);
		// A lost raid adds none of its 300 scrap and takes no penalty, so the banked 1000 stays
		// unchanged.
		Assert.Equal(1000, ArProgress.globalScrap);
	}
}
