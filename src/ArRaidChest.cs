using System;
using UnityEngine;

public class ArRaidChest: ArBonusChest {
	const float LEVEL_MINUS_ONE_MOD = 11f;
	const float LEVEL_PLUS_ONE_MOD = 4.0f;
	const float LEVEL_PLUS_TWO_MOD = 1.0f;
	const float COMMON_MOD = 7.5f;
	const float UNCOMMON_MOD = 4.0f;
	const float LEGENDARY_MOD = 4.0f;
	const float DROP_IMPULSE = -5f;
	//properties
	public float levelMinusOneChance {
		// Falls as rounds grow. At 3 rounds this is 1 - 3/11, about 0.73.
		get { return 1f - _rounds/LEVEL_MINUS_ONE_MOD; }
	}
	
	public float levelPlusOneChance {
		// 4 percent per round, so 3 rounds gives 0.12.
		get{ return ((float)_rounds*LEVEL_PLUS_ONE_MOD)/100f; }
	}
	
	public float levelPlusTwoChance {
		get{ return ((float)_rounds*LEVEL_PLUS_TWO_MOD)/100f; }
	}
	
	public float commonChance {
		// At 3 rounds this is (10-3)*7.5/100 = 0.525. It drops below zero past 10 rounds.
		get { return ((10f-(float)_rounds)*COMMON_MOD)/100f; }
	}
	
	public float uncommonChance {
		// At 3 rounds this is min(0.475, 0.58) = 0.475, so common plus uncommon cover the whole
		// unlucky roll range.
		get { return Mathf.Min(1f - commonChance, 0.7f - ((float)_rounds * UNCOMMON_MOD)/100f); }
	}

	public float legendaryChance {
		get { return ((float)_rounds * 4f)/100f - EXPLODE_DAMAGE; }
	}
	private int _rounds = 0;
	private float modChance = .70f;
	
	/// <summary>
	/// Drops the chest with a downward impulse.
	/// </summary>
	public override void Start() {
		// DROP_IMPULSE is negative, so the impulse points downward.
		base.GetComponent<ArBouncy>().StartBounce(DROP_IMPULSE * Vector3.up);
		base.Start();
	}
	
	/// <summary>
	/// Sets the stats for the amount of rounds and the site/level across from the chest.
	/// </summary>
	/// <param name='level'>
	/// 	The level across from the chest.
	/// </param>
	/// <param name='rounds'>
	/// 	The amount of rounds/Raid XP of the player.
	/// </param>
	public void SetStats(int level, int rounds) {
		_rounds = rounds;
	}
	
	/// <summary>
	/// Makes the contents of the Raid Session chest based on player rounds.
	/// </summary>
	public override void MakeContents() {
		var acc = UnityEngine.Random.value;
		// Positive luck is added on top of the roll, so acc can exceed 1, which favours higher
		// levels and skips common outcomes.
		if (ArWhiteBoard.currentLuck > 0) {
			acc = acc + ArWhiteBoard.currentLuck;
		}
		var level = ArWhiteBoard.session.depth;
		// The level-minus-one test comes first, so it wins wherever it overlaps the level-plus
		// ranges.
		if(acc < levelMinusOneChance) {
			// Depth never drops below 1.
			level = Mathf.Max(1, ArWhiteBoard.session.depth - 1);
		} else if(acc > (1-levelPlusOneChance)) {
			++level;
			// Only reachable within the plus-one branch, so plus two always implies plus one.
			if(acc > (1-levelPlusTwoChance)) {
				++level;
			}
		}
		
		var rarity = ArEquipment.Rarity.RARE;
		acc = UnityEngine.Random.value;
		if (ArWhiteBoard.currentLuck > 0) {
			acc = acc + ArWhiteBoard.currentLuck;
		}
		// The rarity tests are cumulative bands from the bottom of the roll. RARE is kept when no
		// band matches.
		if(acc < commonChance) {
			rarity = ArEquipment.Rarity.COMMON;
		}else if(acc < uncommonChance + commonChance) {
			rarity = ArEquipment.Rarity.UNCOMMON;
		}else if(acc > 1f - legendaryChance) {
			rarity = ArEquipment.Rarity.LEGENDARY;
		}
		
		// Depths below 6 always give a module. Deeper runs give a module 70 percent of the time
		// and a plugin otherwise.
		if(ArWhiteBoard.session.depth < 6 || (UnityEngine.Random.value < modChance)) {
			var module = ArModuleGen.GenerateModule(level, rarity) as ArModule;
			ArWhiteBoard.raidReward = module;
			ArWhiteBoard.moduleStash.Add(module);
			module.stashed = true;
		} else {
			var plugin = ArPluginGen.GeneratePlugin(level, rarity) as ArPlugin;
			ArWhiteBoard.raidReward = plugin;
			ArWhiteBoard.pluginStash.Add(plugin);
			plugin.stashed = true;
		}
		// Raised after raidReward is set and stashed, so listeners see the new reward.
		ArEventManager.Raid.OnRaidEnd();
	}
}
