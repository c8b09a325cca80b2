using UnityEngine;
using System;

/// <summary>
/// Class for generating plugin objects that are saved in the StorageCloset
/// </summary>
public static class ArPluginGen {
    //Rarity Constants
    const int COMMON_RARITY = 700;
    const int UNCOMMON_RARITY = 380;
    const int RARE_RARITY = 17;
    const int LEGENDARY_RARITY = 3;

    /// <summary>
    /// The candidate pool is ArPassive.Type values 0–15, in enum order.
    /// </summary>
    public const int GENERAL_PASSIVE_COUNT = 16;

    //General Constants
    const int TIER_ONE_CAP = 5;
    const int TIER_TWO_CAP = 10;
    const int TIER_THREE_CAP = 15;
    const int TIER_FOUR_CAP = 20;

    /// <summary>
    /// Both act as a one-floor spread below and above floorFound when values are not locked.
    /// </summary>
    const int FLOOR_FOUND_MAX = 1;
    const int FLOOR_FOUND_MIN = 1;

    const int TIER_IMPACT = 1;
    const int RARITY_IMPACT = 2;

    const int RANKS_PER_TIER = 5;
    const int TOTAL_MAX_PASSIVES = 3;
    /// <summary>
    /// Integer Random.Range excludes its max, so rolls are 0–3, covering OFFENSIVE through DRONE.
    /// </summary>
    const int PLUGIN_TYPE_MAX = 4; //Phoenix Drives are not rolled via this logic path.

    //Passive Constants
    const float PASSIVE_UTILITY_MAX_RANGE = 100f;
    const float UPGRADE_PASSIVE_CHANCE = 70f;

    public static ArPlugin GeneratePlugin(int floor, ArEquipment.Rarity rarity) {
        // With lockValues, floor becomes the exact rank and rarity becomes the exact rarity, with
        // no roll.
        return GeneratePlugin(floor, true, ArPlugin.Type.NONE, rarity, true);
    }

    public static ArPlugin GeneratePlugin(int floorFound,
                                                      bool implementedOnly = false,
                                                      ArPlugin.Type setType = ArPlugin.Type.NONE,
                                                      ArEquipment.Rarity minRarity = ArEquipment.Rarity.COMMON,
                                                      bool lockValues = false) {

        float randPercent = 0;

        int addTier;
        int passiveImpact;
        ArPassive tempPassive;

        int loopCount; //To avoid memory allocation in for loops.

        // A fresh pool is built each call because isBuyable flags are changed on these objects
        // further down.
        ArPassive[] allPassives = new ArPassive[GENERAL_PASSIVE_COUNT];  //to contain every possible passive. pulled from when selecting one.
        for(int i = 0; i < GENERAL_PASSIVE_COUNT; i++) {
            allPassives[i] = new ArPassive();
            allPassives[i].Init((ArPassive.Type)i, 1);
            allPassives[i].isBuyable = true;
        }

        loopCount = 0;

        ArPlugin tempPlugin = new ArPlugin();

        //Setup Rank Values
        int rangeTop, rangeBottom;
        // Floors 1–5 are tier 1, 6–10 tier 2, 11–15 tier 3, and anything higher tier 4. Floors of
        // 0 or below also land in tier 1.
        if (floorFound <= TIER_ONE_CAP) {
            addTier = 1;
            rangeTop = TIER_ONE_CAP;
            rangeBottom = FLOOR_FOUND_MIN;
        }
        else if (floorFound <= TIER_TWO_CAP) {
            addTier = 2;
            rangeTop = TIER_TWO_CAP;
            rangeBottom = TIER_ONE_CAP + 1;
        }
        else if (floorFound <= TIER_THREE_CAP) {
            addTier = 3;
            rangeTop = TIER_THREE_CAP;
            rangeBottom = TIER_TWO_CAP + 1;
        }
        else {
            addTier = 4;
            rangeTop = TIER_FOUR_CAP;
            rangeBottom = TIER_THREE_CAP + 1;
        }

        int floorValue;
        // The rank is drawn from floorFound ± 1, clipped to the tier's floor band. For floor 5 the
        // band is 4 to min(6, 5) = 5, so Range(4, 6) returns 4 or 5.
        if (!lockValues) {
            floorValue = floorFound - FLOOR_FOUND_MAX;
            if (floorValue < rangeBottom) {
                floorValue = rangeBottom;
            }
            rangeBottom = floorValue;

            floorValue = floorFound + FLOOR_FOUND_MIN;
            if (floorValue > rangeTop) {
                floorValue = rangeTop;
            }
            rangeTop = floorValue;

            floorValue = UnityEngine.Random.Range(rangeBottom, rangeTop + 1);
        }
        else { //for generating known values.
		    floorValue = floorFound;
        }
        // The budget starts as the rank within its tier. For floor 8 in tier 2 that is 8 − 5 = 3.
        // It never drops below 0.
        passiveImpact = floorValue - (addTier - 1) * RANKS_PER_TIER;  //get rank bonus
        if (passiveImpact < 0) {
            passiveImpact = 0;
        }

        //Setup Rarity
        ArEquipment.Rarity temp;
        if (!lockValues) {
            // Rolls 0–1099 against running totals: up to 700 is common, 1080 uncommon, 1097 rare,
            // and 1100 legendary. A roll in a band below minRarity moves up to minRarity. These
            // comparisons assume the Rarity values rise from COMMON to LEGENDARY.
            int rarityRand = UnityEngine.Random.Range(0, COMMON_RARITY + UNCOMMON_RARITY + RARE_RARITY + LEGENDARY_RARITY);
            if (rarityRand <= COMMON_RARITY && (int)minRarity <= (int)ArEquipment.Rarity.COMMON) {
                temp = ArEquipment.Rarity.COMMON;
            }
            else if (rarityRand <= COMMON_RARITY + UNCOMMON_RARITY && (int)minRarity <= (int)ArEquipment.Rarity.UNCOMMON) {
                temp = ArEquipment.Rarity.UNCOMMON;
            }
            else if (rarityRand <= COMMON_RARITY + UNCOMMON_RARITY + RARE_RARITY && (int)minRarity <= (int)ArEquipment.Rarity.RARE) {
                temp = ArEquipment.Rarity.RARE;
            }
            else if (rarityRand <= COMMON_RARITY + UNCOMMON_RARITY + RARE_RARITY + LEGENDARY_RARITY && (int)minRarity <= (int)ArEquipment.Rarity.LEGENDARY) {
                temp = ArEquipment.Rarity.LEGENDARY;
            }
            else {
                temp = ArEquipment.Rarity.COMMON; //to ensure a valid return in the unlikely pocket that no rarity fits (preferring common)
            }
        }
        else {
          	temp = minRarity;
        }

        // Adds 1 per tier above the first and 2 per step of rarity value. For floor 8 at rarity
        // value r: 3 + 1 + 2r.
        passiveImpact += (addTier - 1) * TIER_IMPACT;  //add tier bonus
        passiveImpact += (int)temp * RARITY_IMPACT; //add rarity bonus

        // The passive cap equals the tier (the list holds at most TOTAL_MAX_PASSIVES).
        int passiveCount = addTier;
        tempPlugin.tier = addTier;
        tempPlugin.rank = floorValue;
        tempPlugin.rarity = temp;

        ArPassive[] tempPassiveList = new ArPassive[TOTAL_MAX_PASSIVES];

        // Stored before the drone and single-use overrides, and before the upgrade loop lowers it.
        tempPlugin.powerValue = passiveImpact;

        int pluginTypeValue = UnityEngine.Random.Range(0, PLUGIN_TYPE_MAX);

        ArPlugin.Type pluginType;
        pluginType = (ArPlugin.Type)pluginTypeValue;

        if (setType != ArPlugin.Type.NONE) {
            pluginType = setType;
        }

        // A zero budget means no rolled passives. Power comes from the generated drone module
        // instead.
        if (pluginType == ArPlugin.Type.DRONE) {
            passiveImpact = 0;
            tempPlugin.DroneSlot = ArModuleGen.GenerateModule(floorValue, true, ArEquipment.Rarity.COMMON, ArModule.Type.DRONE, false);
            tempPlugin.powerValue = tempPlugin.DroneSlot.powerValue;
            tempPassiveList[0] = new ArPassive(ArPassive.Type.BULLET_DRONE, 1);
        }
        if (pluginType == ArPlugin.Type.SINGLEUSE) {
            passiveImpact = 0;
            tempPassiveList[0] = new ArPassive(ArPassive.Type.PHOENIX_DRIVE, 1);
            tempPlugin.rarity = ArEquipment.Rarity.COMMON;
            tempPlugin.powerValue = 1;
            tempPlugin.rank = 1;
        }

        tempPlugin.pluginType = pluginType;  //set here so it can't be overriden by drone path.

        // A passive must match the plugin class. With implementedOnly, one whose tier value is at
        // or below the plugin tier must also be implemented. Higher-tier passives are checked only
        // against the class.
        if (passiveImpact > 0) {
            for (int i = 0; i < allPassives.Length; i++) {
                allPassives[i].isBuyable = ArModuleData.PassiveData.isClass(allPassives[i].type, pluginType);
                if (allPassives[i].isBuyable && implementedOnly && ArModuleData.PassiveData.getTiervalue(allPassives[i].type ) <= addTier) {
                    allPassives[i].isBuyable = ArModuleData.PassiveData.isImplemented(allPassives[i].type); //don't override if already false.
                }
            }
        }

        // Shuffles in place, so returnList and allPassives are the same array.
        ArPassive[] returnList = Shuffle(allPassives, GENERAL_PASSIVE_COUNT);

        if (passiveImpact > 0) {
            passiveCount = 0;
            randPercent = 0;
            for (int i = 0; i < returnList.Length; i ++) {    //not a foreach for perf reasons.
                tempPassive = returnList[i];

                if (tempPassive == null || !tempPassive.isBuyable) {
                    continue;
                }

                // Each eligible passive is taken with its own percent chance and then costs its
                // tier value from the budget. Picking stops once there are as many passives as the
                // tier, and at most TOTAL_MAX_PASSIVES.
                randPercent = UnityEngine.Random.Range(0f, PASSIVE_UTILITY_MAX_RANGE); // % chance to get that passive.
                if (randPercent >= ArModuleData.PassiveData.getPassiveRarity(tempPassive.type)) {
                    continue;
                }

                loopCount = ArModuleData.PassiveData.getTiervalue(tempPassive.type);
                if ( passiveImpact >= loopCount) { //enough budgept to add the passive.
                    passiveImpact -= loopCount;
                    returnList[i].isBuyable = false; //to avoid later random
                    tempPassive.isBuyable = false; //to get rid of shuffle allocation
                    tempPassiveList[passiveCount] = tempPassive;
                    passiveCount++;
                }

                if (passiveCount >= addTier || passiveCount >= TOTAL_MAX_PASSIVES) {
                    break; //we have all the passives we can have.
                }
            }
	
			// If nothing was picked, the first eligible passive in shuffled order is taken
			// whatever its chance or cost. The budget may go negative, which skips the upgrade
			// loop.
			if(passiveCount <= 0){
				for (int i = 0; i < returnList.Length; i ++) {    //not a foreach for perf reasons.
	                tempPassive = returnList[i];

	                if (tempPassive == null || !tempPassive.isBuyable) {
	                    continue;
	                }

					loopCount = ArModuleData.PassiveData.getTiervalue(tempPassive.type);
					passiveImpact -= loopCount;
					returnList[i].isBuyable = false; //to avoid later random
                    tempPassive.isBuyable = false; //to get rid of shuffle allocation
                    tempPassiveList[passiveCount] = tempPassive;
                    passiveCount++;
                    if(passiveCount > 0) {
	                    break; //no more...!
	                }
				}
			}
        }

        // On each pass, every multi-tier passive that is affordable and below the tier in rank has
        // a 70% chance to rank up and pay its cost. The budget then drops by 1 anyway, so the loop
        // runs at most as many passes as the starting budget.
        while (passiveImpact > 0) {   //if there is still impact points because we don't have that many passives, level up the passives we have.
            for (int i = 0; i < tempPassiveList.Length; i++) {
                if (tempPassiveList[i] != null &&
                    ArModuleData.PassiveData.isMultiTier( tempPassiveList[i].type ) && 
                    ArModuleData.PassiveData.getTiervalue( tempPassiveList[i].type ) <= passiveImpact &&  
                    tempPassiveList[i].rank < addTier) {

                    //grant a chance for a reroll.
                    randPercent = UnityEngine.Random.Range(0f, PASSIVE_UTILITY_MAX_RANGE);

                    if (randPercent < UPGRADE_PASSIVE_CHANCE) {
                        passiveImpact -= ArModuleData.PassiveData.getTiervalue(tempPassiveList[i].type);
                        tempPassiveList[i].rankUp();
                    }
                }
            }
		        
            passiveImpact--; //can't boost past max level anyhow, so this should be fine.

			// Power drops 1 per pass, so the final power value is lower than the starting budget
			// recorded above.
			tempPlugin.powerValue--;
        }

        tempPlugin.SetPassives(tempPassiveList);

        tempPlugin.name = tempPlugin.GenerateName();

        return tempPlugin;
    }

    /// <summary>
    /// Fisher–Yates over the first shuffleIndex entries. Range(0, n + 1) can return n because the
    /// integer max is exclusive.
    /// </summary>
    private static ArPassive[] Shuffle(ArPassive[] toShuffle, int shuffleIndex) {

        int n = shuffleIndex;
        int k;
        while (n > 1) {
            n--;
            k = UnityEngine.Random.Range(0, n + 1);
            ArPassive value = toShuffle[k];
            toShuffle[k] = toShuffle[n];
            toShuffle[n] = value;
        }
        return toShuffle;
    }
}
