/*
 * Holds a fixed table of unique weapons and turns its entries into ArModule.Config and
 * ArPlugin.Config values with UNIQUE rarity. getUniqueWeaponConfig maps one table index to a
 * module config and derives its rank from its tier. getUniqueDroneConfig wraps that same weapon
 * config in a drone plugin config, but only for entries that name a drone weapon type.
 * getAllWeapons gathers weapon configs for every entry of one tier. Nothing here keeps state
 * between calls beyond the static table.
 */
using UnityEngine;
using System;

[Serializable]
public static class ArUniqueData {
	/// <summary>
	/// One unique weapon's stats. The struct is private to this class, so callers only see the
	/// configs built from it.
	/// </summary>
	struct WeaponStat
	{
		/// <summary>
		/// Copied as the display name into both the weapon config and the drone plugin config.
		/// </summary>
		public string name;
		/// <summary>
		/// A DRONE entry is replaced by its droneType when the weapon config is built. Entries that
		/// omit this field keep the enum's default value.
		/// </summary>
		public ArModule.Type modType;
		public float damage;
		public float cooldown;
		/// <summary>
		/// Copied straight into the config as the weapon's number of uses.
		/// </summary>
		public int uses;
		/// <summary>
		/// Every entry lists exactly four modifiers, padded with NONE. modifierRanks pairs with
		/// this array by index, and each NONE slot has rank 0.
		/// </summary>
		public ArModifier.Type[] modifierTypes;
		public int[] modifierRanks;
		/// <summary>
		/// Values in the table run from 1 to 3. getAllWeapons filters on this value, and both
		/// getters derive rank from it.
		/// </summary>
		public int tier;
		/// <summary>
		/// Entries that omit this field get the int default of 0.
		/// </summary>
		public int powerValue;
		/// <summary>
		/// Read only for DRONE entries, where it becomes the built weapon's type. When it is NONE,
		/// getUniqueDroneConfig returns null for that index.
		/// </summary>
		public ArModule.Type droneType;
	}

	/// <summary>
	/// The array position is the index that getUniqueWeaponConfig and getUniqueDroneConfig accept,
	/// so inserting or reordering entries changes which weapon an index returns.
	/// </summary>
	private static readonly WeaponStat[] uniques = new WeaponStat[] 
	{
		new WeaponStat()
		{
			// Modifier ranks across the table run from 0 for an empty slot up to 4.
			name = "Quicksilver", 
			modType = ArModule.Type.BULLET, 
			damage = 365f, 
			cooldown = 7.5f, 
			uses = 4, 
			modifierTypes = new ArModifier.Type[]{ ArModifier.Type.FROST, ArModifier.Type.KNOCKBACK, 
												   ArModifier.Type.PIERCE, ArModifier.Type.NONE }, 
			modifierRanks = new int[]{ 3, 1, 2, 0 }, 
			tier = 1, 
			powerValue = 600, 
			droneType = ArModule.Type.NONE
		},

		new WeaponStat()
		{
			name = "The Silken Glove", 
			modType = ArModule.Type.UPPERCUT, 
			damage = 275f, 
			cooldown = 2.5f, 
			uses = 1, 
			modifierTypes = new ArModifier.Type[]{ ArModifier.Type.LAUNCH, ArModifier.Type.MULTISTRIKE, 
				                                   ArModifier.Type.EXPLODEONDEATH, ArModifier.Type.NONE }, 
			modifierRanks = new int[]{ 4, 1, 1, 0 }, 
			tier = 1, 
			powerValue = 600, 
			droneType = ArModule.Type.NONE
		},

		new WeaponStat()
		{
			name = "Chimera Edge", 
			damage = 325f, 
			cooldown = 5f, 
			uses = 3, 
			modifierTypes = new ArModifier.Type[]{ ArModifier.Type.FIRE, ArModifier.Type.LIGHTNING, 
												   ArModifier.Type.FROST, ArModifier.Type.GRAVITY }, 
			modifierRanks = new int[]{ 2, 2, 2, 2 }, 
			tier = 1, 
			powerValue = 600, 
			droneType = ArModule.Type.NONE
		},

		new WeaponStat()
		{
			name = "The Haymaker", 
			modType = ArModule.Type.UPPERCUT, 
			damage = 545f, 
			cooldown = 7f, 
			uses = 3, 
			modifierTypes = new ArModifier.Type[]{ ArModifier.Type.LAUNCH, ArModifier.Type.KNOCKBACK, 
												   ArModifier.Type.NONE, ArModifier.Type.NONE }, 
			modifierRanks = new int[]{ 4, 4, 0, 0 }, 
			tier = 2, 
			powerValue = 900, 
			droneType = ArModule.Type.NONE
		},

		new WeaponStat()
		{
			name = "Kablew-E", 
			modType = ArModule.Type.BULLET, 
			damage = 660f, 
			cooldown = 5.5f, 
			uses = 1, 
			modifierTypes = new ArModifier.Type[]{ ArModifier.Type.KNOCKBACK, ArModifier.Type.AREADAMAGE, 
												   ArModifier.Type.LAUNCH, ArModifier.Type.NONE }, 
			modifierRanks = new int[]{ 3, 3, 3, 0 }, 
			tier = 2, 
			powerValue = 900, 
			droneType = ArModule.Type.NONE
		},

		new WeaponStat()
		{
			name = "The Event Horizon", 
			modType = ArModule.Type.CLOSEBURST, 
			damage = 450, 
			cooldown = 6.5f, 
			uses = 2, 
			modifierTypes = new ArModifier.Type[]{ ArModifier.Type.GRAVITY, ArModifier.Type.AREADAMAGE, 
				ArModifier.Type.STUN, ArModifier.Type.LAUNCH }, 
			modifierRanks = new int[]{ 3, 1, 3, 1 }, 
			tier = 2, 
			powerValue = 900,
			droneType = ArModule.Type.NONE
		},

		new WeaponStat()
		{
			name = "Willy's Scrapmaker", 
			modType = ArModule.Type.BOOMERANG, 
			damage = 99.9f, 
			cooldown = 20f, 
			uses = 30, 
			modifierTypes = new ArModifier.Type[]{ ArModifier.Type.MULTISTRIKE, ArModifier.Type.CROSS, 
												   ArModifier.Type.NONE, ArModifier.Type.NONE }, 
			modifierRanks = new int[]{ 3, 3, 0, 0 }, 
			tier = 2, 
			powerValue = 900,
			droneType = ArModule.Type.NONE
		},

		new WeaponStat()
		{
			name = "The Last Resort", 
			modType = ArModule.Type.SHOTGUN, 
			damage = 300f, 
			cooldown = 20f, 
			uses = 6, 
			modifierTypes = new ArModifier.Type[]{ ArModifier.Type.KNOCKBACK, ArModifier.Type.CROSS, 
												   ArModifier.Type.STUN, ArModifier.Type.NONE }, 
			modifierRanks = new int[]{ 3, 4, 1, 0}, 
			tier = 2, 
			powerValue = 900, 
			droneType = ArModule.Type.NONE
		},

		new WeaponStat()
		{
			name = "Hammer of Dusk",
			modType = ArModule.Type.METEOR, 
			damage = 750f, 
			cooldown = 5f, 
			uses = 1, 
			modifierTypes = new ArModifier.Type[]{ ArModifier.Type.EXPLODEONDEATH, ArModifier.Type.GRAVITY, 
												   ArModifier.Type.NONE, ArModifier.Type.NONE }, 
			modifierRanks = new int[]{ 4, 4, 0, 0}, 
			tier = 2, 
			powerValue = 900,
			droneType = ArModule.Type.NONE
		},

		new WeaponStat()
		{
			name = "RA-001's Insanity Drive", 
			modType = ArModule.Type.BOOMERANG, 
			damage = 525f, 
			cooldown = 8f, 
			uses = 4, 
			modifierTypes = new ArModifier.Type[]{ ArModifier.Type.CROSS, ArModifier.Type.KNOCKBACK, 
												   ArModifier.Type.LAUNCH, ArModifier.Type.LIGHTNING }, 
			modifierRanks = new int[]{ 1, 2, 4, 3 }, 
			tier = 3, 
			powerValue = 9000,
			droneType = ArModule.Type.NONE
		},

		new WeaponStat()
		{
			name = "The Debugger", 
			modType = ArModule.Type.DOWNSLAM, 
			damage = 515f, 
			cooldown = 8f, 
			uses = 6, 
			modifierTypes = new ArModifier.Type[]{ ArModifier.Type.LAUNCH, ArModifier.Type.GRAVITY, 
				                                   ArModifier.Type.STUN, ArModifier.Type.LIGHTNING }, 
			modifierRanks = new int[]{ 3, 3, 3, 2 }, 
			tier = 3, 
			powerValue = 9000,
			droneType = ArModule.Type.NONE
		},

		new WeaponStat()
		{
			name = "Firebreather", 
			modType = ArModule.Type.SHOTGUN, 
			damage = 345, 
			cooldown = 9.5f, 
			uses = 7, 
			modifierTypes = new ArModifier.Type[]{ ArModifier.Type.FIRE, ArModifier.Type.MULTISTRIKE, 
												   ArModifier.Type.PIERCE, ArModifier.Type.NONE }, 
			modifierRanks = new int[]{ 4, 2, 3, 0}, 
			tier = 3, 
			powerValue = 9000,
			droneType = ArModule.Type.NONE
		},

		new WeaponStat()
		{
			name = "Aerial Salvo", 
			modType = ArModule.Type.METEOR, 
			damage = 600f, 
			cooldown = 5.5f, 
			uses = 1, 
			modifierTypes = new ArModifier.Type[]{ ArModifier.Type.MULTISTRIKE, ArModifier.Type.FIRE, 
				ArModifier.Type.CROSS, ArModifier.Type.NONE },
			modifierRanks = new int[]{ 4, 3, 1, 0 }, 
			tier = 3, 
			powerValue = 9000,
			droneType = ArModule.Type.NONE
		},

		new WeaponStat()
		{
			name = "Eviscerating Grasp", 
			modType = ArModule.Type.BOOMERANG, 
			damage = 630f, 
			cooldown = 2.5f, 
			uses = 1, 
			modifierTypes = new ArModifier.Type[]{ ArModifier.Type.CROSS, ArModifier.Type.FROST, 
				                                   ArModifier.Type.GRAVITY, ArModifier.Type.EXPLODEONDEATH }, 
			modifierRanks = new int[]{ 4, 2, 2, 1 }, 
			tier = 3, 
			powerValue = 9000,
			droneType = ArModule.Type.NONE
		},

		new WeaponStat()
		{
			name = "The Drop", 
			modType = ArModule.Type.METEOR, 
			damage = 1337, 
			cooldown = 7f, 
			uses = 1, 
			modifierTypes = new ArModifier.Type[]{ ArModifier.Type.AREADAMAGE, ArModifier.Type.NONE, 
												   ArModifier.Type.NONE, ArModifier.Type.NONE }, 
			modifierRanks = new int[]{ 4, 0, 0, 0 }, 
			tier = 3, 
			powerValue = 9000,
			droneType = ArModule.Type.NONE
		},

		new WeaponStat()
		{
			name = "The Beat", 
			modType = ArModule.Type.CLOSEBURST, 
			damage = 630f, 
			cooldown = 1f, 
			uses = 1, 
			modifierTypes = new ArModifier.Type[]{ ArModifier.Type.KNOCKBACK, ArModifier.Type.NONE, 
												   ArModifier.Type.NONE, ArModifier.Type.NONE }, 
			modifierRanks = new int[]{ 4, 0, 0, 0}, 
			tier = 3,
			droneType = ArModule.Type.NONE
		},

		new WeaponStat()
		{
			name = "The Boomstick", 
			modType = ArModule.Type.SHOTGUN, 
			damage = 860, 
			cooldown = 2f, 
			uses = 2, 
			modifierTypes = new ArModifier.Type[]{ ArModifier.Type.KNOCKBACK, ArModifier.Type.STUN, 
												   ArModifier.Type.NONE, ArModifier.Type.NONE }, 
			modifierRanks = new int[]{ 4, 4, 0, 0}, 
			tier = 3, 
			powerValue = 9000,
			droneType = ArModule.Type.NONE
		},

		new WeaponStat()
		{
			name = "AR-520", 
			modType = ArModule.Type.DRONE, 
			damage = 435, 
			cooldown = 6.5f, 
			uses = 5, 
			modifierTypes = new ArModifier.Type[]{ ArModifier.Type.FIRE, ArModifier.Type.GRAVITY, 
				ArModifier.Type.CROSS, ArModifier.Type.NONE }, 
			modifierRanks = new int[]{ 4, 4, 3, 0}, 
			tier = 3, 
			powerValue = 9000, 
			droneType = ArModule.Type.BOOMERANG
		},

		new WeaponStat()
		{
			name = "Leger De Maim", 
			modType = ArModule.Type.UPPERCUT, 
			damage = 850, 
			cooldown = 6.5f, 
			uses = 1, 
			modifierTypes = new ArModifier.Type[]{ ArModifier.Type.LAUNCH, ArModifier.Type.ACID, 
												   ArModifier.Type.AREADAMAGE, ArModifier.Type.EXPLODEONDEATH }, 
			modifierRanks = new int[]{ 2, 4, 2, 1}, 
			tier = 3, 
			powerValue = 9000,
			droneType = ArModule.Type.NONE
		},

		new WeaponStat()
		{
			name = "Postmortem", 
			damage = 475, 
			cooldown = 5.5f, 
			uses = 4, 
			modifierTypes = new ArModifier.Type[]{ ArModifier.Type.ACID, ArModifier.Type.GRAVITY, 
				                                   ArModifier.Type.AREADAMAGE, ArModifier.Type.EXPLODEONDEATH }, 
			modifierRanks = new int[]{ 4, 4, 3, 3 }, 
			tier = 3, 
			powerValue = 9000,
			droneType = ArModule.Type.NONE
		},

		new WeaponStat()
		{
			name = "MiSSIngNo.", 
			modType = ArModule.Type.DRONE, 
			damage = 1f, 
			cooldown = 0.5f, 
			uses = 1, 
			modifierTypes = new ArModifier.Type[]{ ArModifier.Type.NONE, ArModifier.Type.NONE, 
				ArModifier.Type.NONE, ArModifier.Type.NONE }, 
			modifierRanks = new int[]{ 0,0,0,0 }, 
			tier = 1, 
			droneType = ArModule.Type.NONE
		},
	};

	/// <summary>
	/// Builds a new config from one table entry on each call. An index outside the table throws
	/// IndexOutOfRangeException.
	/// </summary>
	public static ArModule.Config getUniqueWeaponConfig(int index)
	{	
		ArModule.Config toGen = new ArModule.Config();
		// For a DRONE entry the config takes droneType, so it carries the weapon the drone fires.
		// The final DRONE entry has droneType NONE, so its config's type is NONE.
		if (uniques[index].modType == ArModule.Type.DRONE) {
			toGen.moduleType = uniques [index].droneType;
		} else {
			toGen.moduleType = uniques[index].modType;
		}
		toGen.name = uniques[index].name;
		toGen.damage = uniques[index].damage;
		toGen.cooldown = uniques[index].cooldown;
		toGen.uses = uniques[index].uses;
		// Arrays are reference types, so these two assignments make the config share the table's
		// arrays rather than hold copies.
		toGen.modifierTypes = uniques[index].modifierTypes;
		toGen.modifierRanks = uniques[index].modifierRanks;
		toGen.tier = uniques[index].tier;
		// Rank is derived from tier: tier 1 gives 20, tier 2 gives 25 and tier 3 gives 30.
		toGen.rank = (uniques[index].tier - 1) * 5 + 20;
		toGen.powerValue = uniques[index].powerValue;
		// Every config built here gets UNIQUE rarity, whatever the entry.
		toGen.rarity = ArEquipment.Rarity.UNIQUE;

		return toGen;
	}

	/// <summary>
	/// Wraps a DRONE entry's weapon config in a drone plugin config. It returns null whenever
	/// droneType is NONE, which covers every non-drone entry and the final DRONE entry.
	/// </summary>
	public static ArPlugin.Config getUniqueDroneConfig(int index)
	{
		ArPlugin.Config toGen = new ArPlugin.Config();
		if (uniques[index].droneType == ArModule.Type.NONE)
			return null;
		// DroneSlot gets its moduleType from droneType, for example BOOMERANG for the one DRONE
		// entry that sets it.
		toGen.DroneSlot = getUniqueWeaponConfig(index);
		toGen.name = uniques [index].name;
		toGen.pluginType = ArPlugin.Type.DRONE;
		toGen.powerValue = uniques [index].powerValue;
		// Drone plugins from the table carry no passives: four NONE slots, each with rank 0.
		toGen.passiveTypes = new ArPassive.Type[] { ArPassive.Type.NONE, ArPassive.Type.NONE, ArPassive.Type.NONE, ArPassive.Type.NONE };
		toGen.passiveRanks = new int[] { 0, 0, 0, 0 };
		toGen.tier = uniques [index].tier;
		// Uses the same tier-to-rank rule as getUniqueWeaponConfig, so the plugin and its
		// DroneSlot always share tier and rank.
		toGen.rank = (uniques [index].tier - 1) * 5 + 20;
		toGen.rarity = ArEquipment.Rarity.UNIQUE;

		return toGen;
	}

	/// <summary>
	/// Returns one config for each entry whose tier matches, in table order. A tier with no
	/// entries, such as 4, gives an empty list.
	/// </summary>
	public static BetterList<ArModule.Config> getAllWeapons(int tier)
	{
		BetterList<ArModule.Config> allUniques = new BetterList<ArModule.Config>();
		for (int i = 0; i < uniques.Length; i++)
		{
			if (uniques[i].tier == tier)
			{
				// DRONE entries are included here as weapon configs typed by their droneType. For
				// tier 3 one comes back as a BOOMERANG, and for tier 1 one comes back typed NONE.
				allUniques.Add(ArUniqueData.getUniqueWeaponConfig(i));
			}
		}

		return allUniques;
	}
}
