/*
 * Holds one passive effect of a plugin: its type and a rank that rankUp and setRank keep between 1
 * and 3. Its name, tooltip and numeric impact are looked up in ArModuleData.PassiveData.
 */
using UnityEngine;
using System;

/// <summary>
/// For passing in the Plugin and managing as a necessary effect that modifies variables within the related class(es).
/// </summary>
public class ArPassive {
    /// <summary>
    /// ArPluginGen casts the integers 0 to 15 to this enum, which covers every value except NONE,
    /// so the order and count of entries matter.
    /// </summary>
    public enum Type {
        //Offensive Plugin Passives
        DECREASE_MELEE_COOLDOWN,
        DECREASE_RANGED_COOLDOWN,
        DECREASE_EXPLOSIVE_COOLDOWN,
        INCREASE_MELEE_DAMAGE,
        INCREASE_RANGED_DAMAGE,
        INCREASE_EXPLOSIVE_DAMAGE,

        //Element Augment Passives
        FIRE_POTENCY,
        ACID_POTENCY,
        LIGHTNING_POTENCY,
        FROST_POTENCY,

        //Utility Plugin Passives
        COMBO_DAMAGE,
        PHOENIX_DRIVE,
        DEFENSE_BOOST,
        HYPER_LIFETIME,
        LUCK,

        //Drone Plugin Passives
        BULLET_DRONE,
        NONE
    }

    private Type _type;
    private int _rank;
    private float _chance;
    private bool _isBuyable;

    public ArPlugin ParentPlugin;

    /// <summary>
    /// The rank stays at its default of 0 here. Init does not clamp the rank it is given.
    /// </summary>
    public ArPassive() {
        _type = Type.NONE;
    }

    public ArPassive(Type passiveType, int passiveRank = 1) {
        Init(passiveType, passiveRank);
    }

    public int rank { get { return _rank; } set { _rank = value; } }
    public Type type { get { return _type; } set { _type = value; } }
    public bool isBuyable { get { return _isBuyable; } set { _isBuyable = value; } }

    public void Init(Type passiveType, int passiveRank = 1) {
        _type = passiveType;
        _rank = passiveRank;
    }

    private void Start() {
        _type = Type.NONE;
        _rank = 1;
    }

	public void rankUp() {
	    _rank++;

	    if (_rank > 3) {
	        _rank = 3;
	    }
	}

    public void setRank(int toRank) {
        _rank = toRank;
        if (_rank > 3) {
            _rank = 3;
        }
        else if(_rank <= 0) {
            _rank = 1;
        }
    }

    public override string ToString() {
        return ArModuleData.PassiveData.getPassiveName(_type, _rank);
    }

    /// <summary>
    /// A drone passive that has a parent plugin takes the name of that plugin's drone module.
    /// </summary>
    public string getName() {
        if (type == Type.BULLET_DRONE && ParentPlugin != null) {
            return ParentPlugin.DroneSlot.name;
        }
        return ArModuleData.PassiveData.getTooltipText(type);
    }

    /// <summary>
    /// Returns impact times rank times 100, truncated: an impact of 0.05 at rank 2 gives 10.
    /// </summary>
    public int TotalImpact() {
        float toReturn = ArModuleData.PassiveData.getPassiveImpact(_type);
        toReturn *= _rank;
        toReturn *= 100; //For those with integer values.
        return (int)toReturn;
    }
}
