using System;
using UnityEngine;
using System.Linq;

/// <summary>
/// Builds random ArModule instances from a floor number. Tier and rank come from the floor, rarity
/// from a roll plus luck, and a power-point budget is split between base stats and modifiers. All
/// rolls use UnityEngine.Random's shared global state.
/// </summary>
public static class ArModuleGen
{
/************************CONSTANTS******************************/

    public const int TIER_ONE_CAP = 5;
    /// <summary>
    /// The caps are inclusive. Floors up to 5 are tier 1, up to 10 tier 2, up to 15 tier 3, and
    /// anything higher is tier 4.
    /// </summary>
    public const int TIER_TWO_CAP = 10;
    public const int TIER_THREE_CAP = 15;

    //How many rolls the player makes on their base stats at floor 0.
    //The more rolls, the more and greater point swings, which means
    //better or worse weapon rolls early on.
    //Commented is the formula for the odds of change given the number
    //of rolls.
    //1 - (cooldownChance * usesChance)^rolls
    //(cool=.6 uses=.4; 10 rolls) == 98.85%
    //(cool=.6 uses=.4; 15 rolls) == 99.95%
    public const int STAT_ROLL_COUNT = 10;

    private const int MOD_MIN_RANK = 1;

    //Rarity Cumulative Probabilities
    private const float COMMON_RARITY = .65f;     //.65
    /// <summary>
    /// These are band widths, summed in order into cut-offs of .65, .95 and .997. Anything above
    /// .997 is legendary, so the four should keep summing to 1.
    /// </summary>
    private const float UNCOMMON_RARITY = .30f;   //.95
    private const float RARE_RARITY = .047f;  //.997
    private const float LEGENDARY_RARITY = .003f; //1

    private const int MODULE_TYPE_MIN = 0;
    /// <summary>
    /// This is the exclusive upper bound of Random.Range(int, int), so rolls give types 0 to 9.
    /// </summary>
    public const int MODULE_TYPE_MAX = 10; //UGLY NUMBER ALERT!!!

    private const int GENERAL_MODIFIER_CHANCE = 100;

    //UPGRADE MODIFIERS
    private const int UPGRADE_MODIFIER_CHANCE = 60;
    private const int UPGRADE_MODIFIER_RANGE = 100;

    //Module Rarity Impact
    private const int QUALITY_IMPACT = 15;
    private const int TIER_IMPACT = 90;
    private const int RANK_IMPACT = 10; //the information of floors is lost

    //Modifier Points
    private const int GENERAL_MOD_COUNT = 14;
    private const int MAX_MODS = 14;
    private const int COMMON_MOD_LIMIT = 1;
    private const int UNCOMMON_MOD_LIMIT = 2;
    private const int RARE_MOD_LIMIT = 3;
    private const int LEGENDARY_MOD_LIMIT = 4;


    private const int COMMON_QUALITY = 1;
    private const int UNCOMMON_QUALITY = 2;
    private const int RARE_QUALITY = 5;
    private const int LEGENDARY_QUALITY = 9;

    /// <summary>
    /// Modifier buying only starts, and only continues, while more than 30 points remain.
    /// </summary>
    private const int MIN_POWER_GATE = 30;
    private const int DAMAGE_COST = 5;
    private const int COOLDOWN_COST = 10;
    private const float MIN_COOLDOWN = 1.5f;
    private const float MAX_COOLDOWN = 5f;
    private const int USES_COST = 15;
    private const float MAX_BASESTAT_UTILITY = .4f;
    private const float MIN_BASESTAT_UTILITY = .1f;
    /// <summary>
    /// This is the number of type rerolls allowed before giving up.
    /// </summary>
    private const int TRIES_CAP = 50;
    private const int DAMAGE_PER_PURCHASE = 5;
    /// <summary>
    /// modFavor is pushed down to at most this, so base stats always take roughly 40% or more of
    /// the budget.
    /// </summary>
    private const float MAX_MODIFIER_PERCENTAGE = .6f;
    private const float COOLDOWN_CHANCE = .6f;
    private const float USES_CHANCE = .4f;
    private const float HEAVY_DAMAGE_CHANCE = .05f;
    private const float MED_DAMAGE_CHANCE = .1f;
    private const float DAMAGE_CHANCE = .85f;
    private const float COOLDOWN_SHIFT_PER_PICK = .5f;

    //Internal Values
    private const float MODIFIER_UTILITY_IMPACT = .04f;
    /// <summary>
    /// Every module starts with 30 points before tier, rank and quality add to it.
    /// </summary>
    private const int MODULE_BASE_POWERPOINTS = 30;
  


    /************************GENERATION METHODS********************************/

    public static ArModule GenerateModule(int rank, ArEquipment.Rarity rarity) 
    {
        // Passes lockValues as true, so the given rarity is used exactly rather than as a minimum.
        return ArModuleGen.GenerateModule(rank, true, rarity, ArModule.Type.NONE, true);
    }


    //Standard Spec: 
    //A. Power points at 90*tier.
    //B. Damage points at chanceMod*5. 20% either.
    //C. Speed points at leftover / 10 * rank. 80% either.
    //D. Rarity modifies shit. Rarity modifier on rolling 

    //For requesting of an AR Forms module without specifying Module Type or Rarity
    public static ArModule GenerateModule(int floorFound, bool implementedOnly = true, ArEquipment.Rarity minRarity = ArEquipment.Rarity.COMMON,
                                          ArModule.Type setType = ArModule.Type.NONE, bool lockValues = false)
    {
        // One entry per modifier type 0 to 13, each at rank 1. The cast assumes the first
        // GENERAL_MOD_COUNT enum values are the general modifiers.
        ArModifier[] toAttempt = new ArModifier[GENERAL_MOD_COUNT];
        for (int i = 0; i < GENERAL_MOD_COUNT; i++)
        {
            toAttempt[i] = new ArModifier();
            toAttempt[i].Init((ArModifier.Type) i, MOD_MIN_RANK);
            toAttempt[i].isBuyable = true;
        }

        // This is the same array, not a second one. Shuffle below reorders toAttempt in place, and
        // generalAttempts is reassigned to it.
        ArModifier[] generalAttempts = toAttempt;

        int modCount = 0;

        //Where module things are done
        ArModule toGen = new ArModule(true);

        //A Module's quality is determined by its floor and rarity. 
        //Module Points, Tier and Rank have to be calculated. 
        //Base Stat and Modifier modification determined by module type and rarity.
        toGen = FloorAndTier(floorFound, toGen);

        //Let's estimate module Tier now that we know the floor. 
        //Based on this, let's set the module type and table indices.
        //for later calculations.

        //Rarity Calculation
        float sample = UnityEngine.Random.value;
        // Luck only ever raises the sample. It can push it above 1, which always lands in the
        // legendary branch.
        if (ArWhiteBoard.currentLuck > 0)
        {
            sample += ArWhiteBoard.currentLuck;
        }
        ArEquipment.Rarity rarity;
        int modLimit;
        int qualityMod;
        // Each band also needs minRarity to be no higher than it. A roll below the minimum falls
        // through to the next band up, so minRarity never lowers a roll.
        if (sample <= COMMON_RARITY && minRarity <= ArEquipment.Rarity.COMMON)
        {
            rarity = ArEquipment.Rarity.COMMON;
            modLimit = COMMON_MOD_LIMIT;
            qualityMod = COMMON_QUALITY;
        }
        else if (sample <= (COMMON_RARITY + UNCOMMON_RARITY) && minRarity <= ArEquipment.Rarity.UNCOMMON)
        {
            rarity = ArEquipment.Rarity.UNCOMMON;
            modLimit = UNCOMMON_MOD_LIMIT;
            qualityMod = UNCOMMON_QUALITY;
        }
        else if (sample <= (COMMON_RARITY + UNCOMMON_RARITY + RARE_RARITY) && minRarity <= ArEquipment.Rarity.RARE)
        {
            rarity = ArEquipment.Rarity.RARE;
            modLimit = RARE_MOD_LIMIT;
            qualityMod = RARE_QUALITY;
        }
        else
        {
            rarity = ArEquipment.Rarity.LEGENDARY;
            modLimit = LEGENDARY_MOD_LIMIT;
            qualityMod = LEGENDARY_QUALITY;
        }

        // The rolled rarity is discarded here, but the roll above has still used a random value.
        // For a minRarity outside these four cases, the rolled limits stay.
        if (lockValues)
        {
            rarity = minRarity;
            switch (rarity)
            {
                case ArEquipment.Rarity.COMMON:
                    modLimit = COMMON_MOD_LIMIT;
                    qualityMod = COMMON_QUALITY;
                    break;

                case ArEquipment.Rarity.UNCOMMON:
                    modLimit = UNCOMMON_MOD_LIMIT;
                    qualityMod = UNCOMMON_QUALITY;
                    break;

                case ArEquipment.Rarity.RARE:
                    modLimit = RARE_MOD_LIMIT;
                    qualityMod = RARE_QUALITY;
                    break;

                case ArEquipment.Rarity.LEGENDARY:
                    modLimit = LEGENDARY_MOD_LIMIT;
                    qualityMod = LEGENDARY_QUALITY;
                    break;

            }
        }


        // The int Range excludes its upper bound. Rare adds 0 to tier-1 quality and legendary adds
        // 0 to 2*tier-1, so a tier 1 rare adds nothing.
        if (rarity == ArEquipment.Rarity.RARE)
        {
            sample = UnityEngine.Random.Range(0, toGen.tier);
            qualityMod += (int)sample;
        }
        else if (rarity == ArEquipment.Rarity.LEGENDARY)
        {
            sample = UnityEngine.Random.Range(0, toGen.tier*2);
            qualityMod += (int)sample;
        }
        toGen.rarity = rarity;

        //This is where modifiers are stored (pending finish and application)
        ArModifier[] modifiersOnWeapon = new ArModifier[4];

        //Initialize powerpoints to spend during generation based on tier and rank
        int powerPointsToSpend = MODULE_BASE_POWERPOINTS + ((toGen.tier - 1) * TIER_IMPACT) + (toGen.rank * RANK_IMPACT) + (QUALITY_IMPACT * qualityMod);

        // Example: floor 3 gives tier 1 and rank 3, and common quality is 1, so the budget is 30 +
        // 0 + 30 + 15 = 75. powerValue records the whole budget before any spending.
        toGen.powerValue = powerPointsToSpend;

        //Choose module type and cache metric  

        //Number generation
        //Complex to explain. Buckle up.

        //We only want implemented weapons if this bool is set
        //We don't loop through TIERS so we don't ensure only native tier weapons spawn.
        //I'm unsure if that is preferred or not, especially with uncommon modifiers and 
        //legendary weapons.

        ArModule.Type generatedModuleType;

        //The only way this is true is if we call the method with a setType
        bool typeChosen = false;

        //How we store the number. We initialize it here for two reasons, setType alternative
        //and need to be able to check that we didn't brick the machine
        int tries = 0;

        //Low hanging initialization so we can do a * / calc without an extra RNG call.
        int moduleType = UnityEngine.Random.Range(MODULE_TYPE_MIN, MODULE_TYPE_MAX);
        // Without implementedOnly, the first roll is kept even if that type isn't implemented or
        // starts on a later floor.
        if (implementedOnly)
        {
            //If a type is chosen, we can just do an extra if
            while (!typeChosen)
            {
                // After 51 rejected rolls the loop stops instead of spinning forever.
                if (tries > TRIES_CAP)
                {
                    Debug.Log("Choose Module Type Overflow");
                    //if we somehow didn't generate a single implemented weapon, shit has gone
                    //wrong somewhere in the filtering. Let's just drop back to our original
                    //functionality.
                    for (int i = 0; i < MODULE_TYPE_MAX; i++)
                    {
                        if (ArModuleData.ModuleStats.getImplemented((ArModule.Type)i))
                        {
                            moduleType = i;
                            typeChosen = true;
                            break;
                        }
                    }

                    typeChosen = true;

                    //Yeah, it's a break.....
                    break;
                }
                else
                {   // There are weapons in AR Forms that are implemented on later floors for pacing reasons.
                    // Clear out weapons that aren't appearing on this floor.
                    if (!ArModuleData.ModuleStats.getImplemented((ArModule.Type)moduleType) || ArModuleData.ModuleStats.getFirstFloor((ArModule.Type)moduleType) > floorFound)
                    {
                        // The type was rejected, either because it isn't implemented or because
                        // its first floor is above floorFound, so reroll and count the try.
                        moduleType = UnityEngine.Random.Range(MODULE_TYPE_MIN, MODULE_TYPE_MAX);
                        tries++;
                    }
                    else
                    {
                        typeChosen = true;
                    }
                    
                }

            }
        }

        ArModule.Type moduleTypeToGen = (ArModule.Type)moduleType;

        // setType overrides the roll, but the roll and its retries have still run and used random
        // values.
        if (setType != ArModule.Type.NONE)
        {
            moduleTypeToGen = setType;
        }

        toGen.moduleType = moduleTypeToGen;
        // Rank is the raw floor, so per-rank damage keeps growing inside a tier. For example, base
        // 100 with 10 per rank at floor 12 gives 220.
        toGen.damage = ArModuleData.ModuleStats.getDamage(moduleTypeToGen) + (ArModuleData.ModuleStats.getDamagePerRank(moduleTypeToGen) * toGen.rank);
        toGen.cooldown = ArModuleData.ModuleStats.getCooldown(moduleTypeToGen);
        toGen.uses = ArModuleData.ModuleStats.getUses(moduleTypeToGen);
        

        //Modifier Generation Phase 

        //Here we want to check if the chosen type disables certain modifiers
        //We want to check the disable mask of the module and the implemented? if that hint doesn't work
        for (int j = 0; j < generalAttempts.Length; j++)
        {
            // First pass: bullet-only modifiers are closed, and the others stay open only if
            // implemented (when implementedOnly is set).
            generalAttempts[j].isBuyable = !ArModuleData.ModifierData.getBulletOnly(generalAttempts[j].type);
            if (generalAttempts[j].isBuyable && implementedOnly)
                generalAttempts[j].isBuyable = ArModuleData.ModifierData.getImplemented(generalAttempts[j].type);
        }

        //enable bullet exclusive modifiers for bullets and shockwaves
        if (toGen.IsBullet() || toGen.moduleType == ArModule.Type.SHOCKWAVE)
        {
            // Bullets and shockwaves reopen the bullet-only modifiers, still subject to
            // implementedOnly.
            for (int j = 0; j < generalAttempts.Length; j++)
            {
                if (ArModuleData.ModifierData.getBulletOnly(generalAttempts[j].type))
                {
                    generalAttempts[j].isBuyable = true;
                    if (generalAttempts[j].isBuyable && implementedOnly)
                        generalAttempts[j].isBuyable = ArModuleData.ModifierData.getImplemented(generalAttempts[j].type);
                }

            }
        }

        //randomize the modifier list order
        generalAttempts = ArModuleGen.Shuffle(toAttempt, GENERAL_MOD_COUNT);

        //We're going to build the rolls on the base stats based on what favor the module type carries.
        //By the end of these rounds of rolling, we will have a damage and speed favor for the module
        //that will guide the distribution of base stat points. Alternatively, the modifiers will
        //be worked out earlier in anticipation of low rolls in the other distributions.
        //ex Uppercut, often can work without exclusive modifiers, therefore,
        //we don't care about a roll even if it's less than the damageFavor.

        float damageFavor = ArModuleData.ModuleStats.getDamageFavor(toGen.moduleType);
        float speedFavor = ArModuleData.ModuleStats.getSpeedFavor(toGen.moduleType);
        float modFavor = 1;
        float tempDamage = 0;
        float tempSpeed = 0;
        float roll;

        // Each of the ten rolls that hits damageFavor or speedFavor moves .1 from modFavor into
        // that stat. The hit favor rises by .04 and the other falls, while a miss lowers both.
        // Decreases only happen above .14, so a favor stays above .1.
        for (int i = 0; i < STAT_ROLL_COUNT; i++)
        {
            roll = UnityEngine.Random.value;
            if (roll < damageFavor)
            {
                modFavor -= MIN_BASESTAT_UTILITY;
                tempDamage += MIN_BASESTAT_UTILITY;
                if (speedFavor > (MIN_BASESTAT_UTILITY + MODIFIER_UTILITY_IMPACT))
                {
                    speedFavor -= MODIFIER_UTILITY_IMPACT;
                }
                if (damageFavor < (MAX_BASESTAT_UTILITY - MODIFIER_UTILITY_IMPACT))
                {
                    damageFavor += MODIFIER_UTILITY_IMPACT;
                }
            }
            else if (roll < (damageFavor + speedFavor))
            {
                modFavor -= MIN_BASESTAT_UTILITY;
                tempSpeed += MIN_BASESTAT_UTILITY;
                if (damageFavor > (MIN_BASESTAT_UTILITY + MODIFIER_UTILITY_IMPACT))
                {
                    damageFavor -= MODIFIER_UTILITY_IMPACT;
                }
                if (speedFavor < (MAX_BASESTAT_UTILITY - MODIFIER_UTILITY_IMPACT))
                {
                    speedFavor += MODIFIER_UTILITY_IMPACT;
                }
            }
            else
            {
                if (damageFavor > (MIN_BASESTAT_UTILITY + MODIFIER_UTILITY_IMPACT))
                {
                    damageFavor -= MODIFIER_UTILITY_IMPACT;
                }
                if (speedFavor > (MIN_BASESTAT_UTILITY + MODIFIER_UTILITY_IMPACT))
                {
                    speedFavor -= MODIFIER_UTILITY_IMPACT;
                }
            }
        }

        //If all go well, we should have tempDamage + tempSpeed near 0.4 or 0.8 at settle.
        //If tempDamage + tempSpeed is still significantly greater than 40, then we want
        //to correct the favors a bit so mods can do their thing.

        while (modFavor > MAX_MODIFIER_PERCENTAGE)
        {
            // This runs until modFavor is at most .6, giving each .1 to speed or damage at even
            // odds. For example, 2 hits in 10 rolls leaves .8, so two more ticks are handed out.
            roll = UnityEngine.Random.value;
            if (roll < .5f)
            {
                modFavor -= MIN_BASESTAT_UTILITY;
                tempSpeed += MIN_BASESTAT_UTILITY;
            }
            else
            {
                modFavor -= MIN_BASESTAT_UTILITY;
                tempDamage += MIN_BASESTAT_UTILITY;
            }
        }

        // The shares are stored before being scaled into points.
        toGen.damageFavor = tempDamage;
        toGen.speedFavor = tempSpeed;
        toGen.modFavor = modFavor;

        // Example: a budget of 75 with shares .3 and .1 truncates to 22 damage points and 7 speed
        // points, leaving 46 for modifiers.
        tempDamage *= powerPointsToSpend;
        tempSpeed *= powerPointsToSpend;
        powerPointsToSpend -= (int)tempDamage;
        powerPointsToSpend -= (int)tempSpeed;

        //Word from the future is that we need to return suited modifiers

        int minPointsNeeded;

        ArModifier tempModHolder;

        //Now we distribute base stat points
        toGen = DistributeDamagePoints((int)tempDamage, toGen);
        // This runs after damage, which may already have raised the cooldown or traded away a use.
        // Speed points work from those values.
        toGen = DistributeSpeedPoints((int)tempSpeed, toGen);

        //Now we'll make shit up for our modifiers a bit more. 
        //We know modCount is 0 because we just started this generator.

        modCount = 0;

        //for Modifier Assignment
        int modRankRef = toGen.tier;
        // Modifier ranks start at the tier, capped at 3, so tier 4 modules also start at rank 3.
        if (modRankRef > 3) 
        { 
            modRankRef = 3; 
        }

        // Uppercut always gets LAUNCH before any rolled modifier, ignoring isBuyable and the
        // disabled mask. The cost is charged without a budget check, so the budget can go
        // negative. It also counts toward modLimit, so a common uppercut (limit 1) gets nothing
        // else.
        if (toGen.moduleType == ArModule.Type.UPPERCUT)
        {
            for (int i = 0; i < generalAttempts.Length; i++)
            {
                tempModHolder = generalAttempts[i];
                if (tempModHolder != null && tempModHolder.type == ArModifier.Type.LAUNCH)
                {
                    //We build the module as we go because modifierCount will be needed later 
                    //for deciding whether or not to reroll for higher ranks.
                    modifiersOnWeapon[modCount] = tempModHolder;
                    generalAttempts[i].isBuyable = false;
                    tempModHolder.isBuyable = false;
                    tempModHolder.rank = modRankRef;
                    powerPointsToSpend -= tempModHolder.getCost(modRankRef);
                    modCount++;
                }
            }
        }

        // The same forced rule as above applies to downslam with STUN.
        if (toGen.moduleType == ArModule.Type.DOWNSLAM)
        {
            for (int i = 0; i < generalAttempts.Length; i++)
            {
                tempModHolder = generalAttempts[i];
                if (tempModHolder != null && tempModHolder.type == ArModifier.Type.STUN)
                {
                    //We build the module as we go because modifierCount will be needed later 
                    //for deciding whether or not to reroll for higher ranks.
                    modifiersOnWeapon[modCount] = tempModHolder;
                    generalAttempts[i].isBuyable = false;
                    tempModHolder.isBuyable = false;
                    tempModHolder.rank = modRankRef;
                    powerPointsToSpend -= tempModHolder.getCost(modRankRef);
                    modCount++;
                }
            }
        }

        // Rolling needs more than 30 points, a free slot and a rank above 0. modCount can't pass 4
        // because the largest limit is 4, matching the array size.
        if (powerPointsToSpend > MIN_POWER_GATE && modLimit > modCount && modRankRef > 0) //Must leave the cooldown and damage values
        {
            for (int i = 0; i < generalAttempts.Length; i++)
            {
                //Now we need to check whether the currently rolling mod is 
                //compatible with the module type or same module.
                tempModHolder = generalAttempts[i];
                if (tempModHolder != null)
                {
                    if (!(ArModuleData.ModuleStats.isDisabledModifier(toGen.moduleType, tempModHolder.type))
                        && tempModHolder.isBuyable)
                    {
                        // The chance is the modifier's rarity value divided by the module rarity's
                        // enum value. Shuffled order decides which modifiers are tried first.
                        sample = UnityEngine.Random.value;

                        //We shift the dice roll based on the modifiers rarity and the weapon's rarity
                        if (sample < (ArModuleData.ModifierData.getModifierRarity(tempModHolder.type) / (int)toGen.rarity))
                        {
                            minPointsNeeded = tempModHolder.getCost(modRankRef);
                            if (minPointsNeeded <= powerPointsToSpend)
                            {
                                powerPointsToSpend -= minPointsNeeded;
                                generalAttempts[i].isBuyable = false;
                                tempModHolder.isBuyable = false;
                                tempModHolder.rank = modRankRef;
                                modifiersOnWeapon[modCount] = tempModHolder;
                                modCount++;

                                //Floating point division for weapons with high mod_counts
                                sample = UnityEngine.Random.value;
                                // After a purchase, later modifiers may drop a rank. With a rare
                                // (limit 3), the first buy gives 2/3 odds and the second 3/3. The
                                // float cast avoids an integer division that would give 0.
                                if (sample < (float)(modCount + 1) / modLimit) //Odds of modding the rank
                                {
                                    modRankRef--;
                                }

                            }
                            else //we pass to the next module if we did not roll rank 0
                            {
                                // A modifier that wins its roll but can't be afforded lowers the
                                // rank for later ones so cheaper ranks may fit. At rank 0 the loop
                                // ends.
                                modRankRef--;
                            }
                           
                        }
                    }
                }
                // These checks run after every entry, whether or not it was bought.
                if (powerPointsToSpend <= MIN_POWER_GATE)
                {
                    break;
                }
                else if (modCount >= modLimit)
                {
                    break;
                }

                if (modRankRef <= 0)
                {
                    break;
                }
            }
        }

        //At this point we've done our rolling. If we have some points remaining,
        //we want to put them into damage for spikes and legendaries or 
        //let the powerValue handle it. 

        if (powerPointsToSpend > 0)
        {
            //Let's avoid dealing with powerValue silliness
            if (toGen.rarity != ArEquipment.Rarity.RARE && toGen.rarity != ArEquipment.Rarity.LEGENDARY)
            {
                // Common and uncommon modules shrink powerValue to what was actually spent. A
                // negative budget left by forced modifiers reaches neither branch.
                toGen.powerValue -= powerPointsToSpend;
                powerPointsToSpend = 0;
            }
            else
            {
                // Rare and legendary modules turn the leftover into damage at leftover × tier. For
                // example, 40 points at tier 2 adds 80.
                toGen.damage += (int)powerPointsToSpend * toGen.tier;
                powerPointsToSpend = 0;
            }
        }

        //At this point, we have all base stats and modifiers worked out.
        
        toGen.SetModifiers(modifiersOnWeapon);

        //scrub because for some reason downslam at tier 1 is bricking loadout generation
        toGen.ResetUsesAndCooldown();

        toGen.name = toGen.GenerateName();
        return toGen;
    }


    //BELOW METHODS ARE HELPERS FOR THE GENERATION LOGIC

    private static ArModule FloorAndTier(int floor, ArModule toGen)
    {
        // Tier comes from the inclusive floor caps, and rank is the floor itself, unclamped.
        if (floor <= TIER_ONE_CAP) toGen.tier = 1;
        else if (floor <= TIER_TWO_CAP) toGen.tier = 2;
        else if (floor <= TIER_THREE_CAP) toGen.tier = 3;
        else toGen.tier = 4;
        toGen.rank = floor;

        return toGen;
    }

    /// <summary>
    /// Runs while at least one 5*tier step remains. A 5% chance trades a use (while above 1) for
    /// 15*tier damage, and the next 10% raises cooldown by .5 for 10*tier damage; neither costs
    /// points. Otherwise 5*tier points buy 5*tier damage. Example at tier 2 with 12 points: one
    /// 10-point step, then the 2 left are lost.
    /// </summary>
    private static ArModule DistributeDamagePoints(int pointsToSpend, ArModule toGen)
    {
        int finalDamageGain = 0;

        // This is a cap despite the name: free cooldown increases stop once cooldown reaches its
        // start plus 5.
        float cooldownFloor = toGen.cooldown + 5;
        float sample = 0;
        while (pointsToSpend >= (DAMAGE_COST * toGen.tier))
        {
            sample = UnityEngine.Random.value;
            if (toGen.uses > 1 && sample < HEAVY_DAMAGE_CHANCE)
            {
                toGen.uses-=1;
                finalDamageGain += DAMAGE_COST * toGen.tier * 3;
            }
            else if (toGen.cooldown < cooldownFloor && sample < (HEAVY_DAMAGE_CHANCE + MED_DAMAGE_CHANCE))
            {
                toGen.cooldown += COOLDOWN_SHIFT_PER_PICK;
                finalDamageGain += DAMAGE_COST * toGen.tier * 2;
            }
            else if (pointsToSpend > (DAMAGE_COST * toGen.tier))
            {
                pointsToSpend -= (DAMAGE_COST * toGen.tier);
                finalDamageGain += DAMAGE_COST * toGen.tier;
            }
            else
            {
                // Only reached when exactly 5*tier remains, which pays out remainder*tier.
                finalDamageGain += pointsToSpend * toGen.tier;
                pointsToSpend = 0;
            }
            
        }
        toGen.damage += finalDamageGain;

        return toGen;
    }

    /// <summary>
    /// Runs while 10*tier points remain. A 40% chance adds a use for 15*tier (needs strictly more
    /// points and uses under the type maximum). Otherwise cooldown drops .5 for 10*tier while above
    /// 1.5. When neither fits, the rest becomes damage at points*tier. Example at tier 1 with 25
    /// points: a use costs 15, and the 10 left are not above 10, so damage gains 10.
    /// </summary>
    private static ArModule DistributeSpeedPoints(int pointsToSpend, ArModule toGen)
    {
        int usesLimit = ArModuleData.ModuleStats.getMaxUses(toGen.moduleType);
        float sample = 0;

        while (pointsToSpend >= (COOLDOWN_COST * toGen.tier))
        {
            sample = UnityEngine.Random.value;
            if (toGen.uses < usesLimit && sample < USES_CHANCE && pointsToSpend > (USES_COST * toGen.tier))
            {
                toGen.uses += 1;
                pointsToSpend -= (USES_COST * toGen.tier);
            }
            else if (toGen.cooldown > MIN_COOLDOWN && pointsToSpend > COOLDOWN_COST * toGen.tier)
            {
                toGen.cooldown -= COOLDOWN_SHIFT_PER_PICK;
                pointsToSpend -= (COOLDOWN_COST * toGen.tier);
            }
            else
            {
                toGen.damage += pointsToSpend * toGen.tier;
                pointsToSpend = 0;
            }

        }

        return toGen;
    }

    /// <summary>
    /// Every slot gets a fresh module at this floor with rolled rarity (minimum common). OnChanged
    /// fires once after all slots are filled, and only if it has subscribers.
    /// </summary>
    public static void GenerateLoadout(int playerLoadoutLevel)
    {
        ArModule gen;
        for (int i = 0; i < ArWhiteBoard.loadout.Length; i++)
        {
            gen = ArModuleGen.GenerateModule(playerLoadoutLevel, true, ArEquipment.Rarity.COMMON, ArModule.Type.NONE, false);
            ArWhiteBoard.loadout[i] = gen;
        }

        if (ArEventManager.Loadout.OnChanged != null)
        {
            ArEventManager.Loadout.OnChanged();
        }
    }

    /// <summary>
    /// Fisher-Yates over the first shuffleIndex entries, done in place, and the argument itself is
    /// returned. The int Range excludes its upper bound, hence n + 1, so k can equal n.
    /// </summary>
    private static ArModifier[] Shuffle(ArModifier[] toShuffle, int shuffleIndex)
    {
        int n = shuffleIndex;
        int k;
        while (n > 1)
        {
            n--;
            k = UnityEngine.Random.Range(0, n + 1);
            ArModifier value = toShuffle[k];
            toShuffle[k] = toShuffle[n];
            toShuffle[n] = value;
        }

        return toShuffle;
    }

   
}
