/*
 * Stores one plugin item: its class, its passives, which point back to it, and for drone plugins a
 * module in DroneSlot. Init fills it from a Config, and ToConfig writes one back, with passives
 * stored as parallel type and rank arrays. SetPassives sets passiveCount to the number of non-null
 * entries, and ToConfig, ToString and the passive lookups walk only the first passiveCount slots.
 * GenerateName and ToString build display text from the class and rank.
 */
using UnityEngine;
using System;
/// <summary>
/// Plugin class to hold data for StorageCloset.
/// Plugins are passive effects that modify the player 
/// </summary>
[Serializable()]
public class ArPlugin : ArEquipment {
    public enum Type {OFFENSIVE, DEFENSIVE, UTILITY, DRONE, SINGLEUSE, NONE}

    const int CLASS_NAME_THRESHOLD = 3;

    [HideInInspector] public ArPlugin.Type pluginType;
    /// <summary>
    /// Number of non-null entries in passives, set by SetPassives; the loops over passives use it
    /// as their bound.
    /// </summary>
    [HideInInspector] public int passiveCount;

    public ArModule DroneSlot;
    public ArPassive[] passives;

    public ArPlugin(bool genId = true)
        : base(genId) {
        pluginType = ArPlugin.Type.NONE;
    }

    /// <summary>
    /// The base constructor may generate an id, but Init then replaces it with config.id.
    /// </summary>
    public ArPlugin(Config config, bool genId = true) : this(genId) {
        Init(config);
    }

    public void Init(Config config) {
        id = config.id;
        name = config.name;
        rarity = config.rarity;
        pluginType = config.pluginType;
        powerValue = config.powerValue;
        rank = config.rank;
        tier = config.tier;
        stashed = config.stashed;

        if (config.DroneSlot != null) {
            // The drone module is rebuilt from its own config. Without one, DroneSlot is cleared.
            DroneSlot = new ArModule(config.DroneSlot, false);
        }
        else {
            DroneSlot = null;
        }

        // passiveRanks must be at least as long as passiveTypes, since both are read at each
        // index.
        int length = config.passiveTypes.Length;
        ArPassive[] passives = new ArPassive[length];
        for (int i = 0; i < length; i++) {
            passives[i] = new ArPassive(config.passiveTypes[i], config.passiveRanks[i]);
        }
        SetPassives(passives);
    }

    public Config ToConfig() {
        Config config = new Config();
        config.id = id;
        config.name = name;
        config.pluginType = pluginType;
        config.powerValue = powerValue;
        config.rank = rank;
        config.tier = tier;
        config.rarity = rarity;
        config.stashed = stashed;

        // The arrays are sized by passiveCount. A null slot within that range is written as NONE
        // with rank 0.
        config.passiveTypes = new ArPassive.Type[passiveCount];
        config.passiveRanks = new int[passiveCount];
        if (passives != null) {
            ArPassive passive;
            ArPassive.Type passiveType;
            int passiveRank;
            for (int i = 0; i < passiveCount; i++) {
                passive = passives[i];

                if (passive != null) {
                    passiveType = passive.type;
                    passiveRank = passive.rank;
                }
                else {
                    passiveType = ArPassive.Type.NONE;
                    passiveRank = 0;
                }
                config.passiveTypes[i] = passiveType;
                config.passiveRanks[i] = passiveRank;
            }
        }

        if (DroneSlot != null) {
            config.DroneSlot = DroneSlot.ToConfig();
        }
        else {
            config.DroneSlot = null;
        }

        return config;
    }

    public void SetPassives(ArPassive[] toPassiveList) {
        // Each non-null passive gets this plugin as ParentPlugin, which ArPassive.getName uses for
        // drone passives.
        passives = toPassiveList;
        passiveCount = 0;
        for (int i = 0; i < passives.Length; i++) {
            if (passives[i] != null) {
                passives[i].ParentPlugin = this;
                passiveCount ++;
            }
        }
    }

    /// <summary>
    /// tempRank is the rank divided by 3, rounded up. Rank 7 goes 7, 4, 1, -2, which gives 3 and
    /// the suffix B. Ranks 1 to 3 give D, 4 to 6 C, 10 to 12 A and 13 to 15 S. A rank of 0 or
    /// below, or above 15, falls to the default D.
    /// </summary>
    public string GenerateName() {
        string startName = string.Empty;
        int tempRank = 0;
        int tempPossibleRank = rank;
        while (tempPossibleRank > 0) {
            tempPossibleRank -= 3;
            tempRank++;
        }

        switch (pluginType) {
            case ArPlugin.Type.OFFENSIVE:
                startName += "Offensive Plugin";
                break;
            case ArPlugin.Type.DEFENSIVE:
                startName += "Defensive Addon";
                break;
            case ArPlugin.Type.UTILITY:
                startName += "Utility Drive";
                break;
            case ArPlugin.Type.DRONE:
                startName += "Drone Chip";
                break;
            case ArPlugin.Type.SINGLEUSE:
                startName = "Phoenix Drive";
                break;
            default:
                startName += "Otherworldly Device";
                break;
        }

        switch (tempRank) {
            case 2:
                startName += " C";
                break;
            case 3:
                startName += " B";
                break;
            case 4:
                startName += " A";
                break;
            case 5:
                startName += " S";
                break;
            default:
                startName += " D";
                break;
        }

        return startName;
    }

	/// <summary>
	/// This controls what shows up in the tooltip describing the Plugin.
	/// </summary>
    public override string ToString() {
        string toReturn = string.Empty;

        if(pluginType == ArPlugin.Type.NONE) {
            return "Empty Slot";
        }
        toReturn = (name);
        toReturn +=("\nRank: " + rank);
        toReturn +=("\nClass: ");
        
        switch (pluginType) {
            case ArPlugin.Type.OFFENSIVE:
                toReturn += ("Offensive");
                break;
            case ArPlugin.Type.DEFENSIVE:
                toReturn += ("Defensive");
                break;
            case ArPlugin.Type.UTILITY:
                toReturn += ("Utility");
                break;
            case ArPlugin.Type.DRONE:
                toReturn += ("Drone");
                break;
            case ArPlugin.Type.SINGLEUSE:
                // This replaces the whole string, so a single-use plugin's tooltip drops the name
                // and rank lines.
                toReturn = ("Phoenix Drive");
                break;
            default:
                toReturn += ("Otherworldly Device");
                break;
        }

        toReturn += "\n";
        for (int i = 0; i < passiveCount; i++) {
            if (passives[i] != null) {
                // A drone plugin lists its drone module's name once for each non-null passive, in
                // place of the passive text.
                if (pluginType != ArPlugin.Type.DRONE) {
                    toReturn += (passives[i].ToString() + "\n");
                }
                else {
                    toReturn += (DroneSlot.name + "\n");
                }
            }
        }

        return toReturn;
    }
	
	/// <summary>
	/// Returns the first passive of that type among the first passiveCount slots, or null.
	/// </summary>
	public ArPassive GetPassiveofType(ArPassive.Type typeCheck){
        if (passives != null) {
            for (int i = 0; i < passiveCount; i++) {
                if (passives[i] != null && passives[i].type == typeCheck) {
                    return passives[i];
                }
            }
        }
        return null;
	}

    public bool HasPassiveofType(ArPassive.Type typeCheck){
        if (passives != null) {
            for (int i = 0; i < passiveCount; i++) {
                if (passives[i] != null && passives[i].type == typeCheck) {
                    return true;
                }
            }
        }
        return false;
    }

    public override EquipmentType equipmentType { get { return EquipmentType.PLUGIN; } }

    /// <summary>
    /// Serializable snapshot used by Init and ToConfig. passiveTypes and passiveRanks are parallel
    /// arrays.
    /// </summary>
    public class Config : ArEquipment.Config
    {
        public ArPlugin.Type pluginType;
        public ArModule.Config DroneSlot;
        public ArPassive.Type[] passiveTypes;
        public int[] passiveRanks;
    }
}
