/*
 * Plays a three-round raid scene through to its end. The constructor resets the shared whiteboard
 * state before each test. Each round then kills the arena's live enemies and reads the round
 * label. After the last wave, the test waits for the scrap, clicks the chest, and checks three
 * things: the reward lands in the module stash, the session is a won raid, and the results scene
 * is requested.
 */
using System.Collections.Generic;
using System.Linq;
using GameHost;
using UnityEngine;
using Xunit;

public class RaidTests : GameTest {
	public RaidTests() {
		// Clearing the raid reward and the module stash here means the null check before the chest
		// is opened and the stash check after it reflect only this test's run.
		ArProgress.Load();
		ArWhiteBoard.session = new Session();
		ArWhiteBoard.raidReward = null;
		ArWhiteBoard.moduleStash = new List<ArModule>();
		ArWhiteBoard.visitedMenu = true;
	}


	string RoundLabel() { return Label("HUD/Raid UI/Rounds MinMax"); }

	/// The live enemies of the arena, each killed through ArCharacter.Damage; then the frames
	/// their deaths take.
	List<ArEnemyController> KillWave() {
		// Enemies that are already dead are filtered out, so a wave killed earlier is not counted
		// again; the list is returned so the caller can check whether it held a miniboss.
		List<ArEnemyController> wave = Object.FindObjectsOfType<ArEnemyController>().Where(e => !e.character.isDead).ToList();
		// Damage one above maximum health kills an enemy even when it is at full health.
		foreach (ArEnemyController e in wave) e.character.Damage(e.character.maxHealth + 1f, Color.white);
		runner.Run(2f);
		return wave;
	}

	[Fact]
	public void RoundsOfWavesThenTheChestRewardThenResults() {
		ArWhiteBoard.raidRounds = 3;
		Start("RaidScene");
		runner.Run(1f);
		int depth = ArWhiteBoard.session.depth;
		// The label is read once before any kill and once after each wave, so there are four
		// entries; the last stays "3/3" because no fourth round follows.
		List<string> labels = new List<string> { RoundLabel() };
		List<bool> minibossWaves = new List<bool>();
		for (int i = 0; i < 3; i++) {
			minibossWaves.Add(KillWave().Any(e => e.isMiniBoss));
			labels.Add(RoundLabel());
		}
		Assert.Equal(new[] { "1/3", "2/3", "3/3", "3/3" }, labels);
		Assert.Equal(new[] { false, false, true }, minibossWaves);
		Assert.Equal(3, ArWhiteBoard.session.maxRaidRound);
		// the depth rises once, before round 3; the miniboss's module is not dropped in a raid
		Assert.Equal(depth + 1, ArWhiteBoard.session.depth);
		Assert.Empty(Object.FindObjectsOfType<ArDroppedEquipment>());

		ArRaidChest chest = Object.FindObjectOfType<ArRaidChest>();
		Assert.NotNull(chest);
		Assert.Null(ArWhiteBoard.raidReward);
		runner.Run(3f);	// the last wave's scrap flies in
		runner.Click(chest.name);
		runner.Run(4f);

		Assert.NotNull(ArWhiteBoard.raidReward);
		Assert.Contains(ArWhiteBoard.raidReward, ArWhiteBoard.moduleStash.Cast<ArEquipment>());
		Assert.True(ArWhiteBoard.session.victory);
		Assert.True(ArWhiteBoard.session.raidMode);
		Assert.True(AskedFor("ResultsScene"));
		Assert.Empty(Engine.Exceptions);
	}
}
