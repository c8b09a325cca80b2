/*
 * Equipment items with rank, tier, rarity, name, power value, a per-user id and a stash flag;
 * Config carries the same fields as plain data for saving and rebuilding items. The constructor
 * draws each new id from a counter persisted through ArData under ID_KEY. Equality and hashing use
 * the runtime type and the id, so an item keeps its identity whatever its other fields hold.
 */
using UnityEngine;

/// <summary>
/// Party Metal Weapon Base Class
/// </summary>
public abstract class ArEquipment {
	
	#region Classes
	
	/// <summary>
	/// Plain data form of an item; subclasses extend it, as ArModule.Config does, to save and
	/// restore their own fields.
	/// </summary>
	public abstract class Config {
		public int rank;
		public Rarity rarity;
		public int tier;
		public string name;
		public int powerValue;

		public int id;
		public bool stashed;
	}

	#endregion

	#region Enums

	public enum Rarity {
		COMMON, UNCOMMON, RARE, LEGENDARY, UNIQUE
	}

	public enum EquipmentType {
		MODULE,
		PLUGIN,
	}

	#endregion

	[HideInInspector] public int rank;
	[HideInInspector] public int tier;
	[HideInInspector] public Rarity rarity;
	[HideInInspector] public string name;

	[HideInInspector] public int powerValue;

	// unique id of this equipment, is supposed to be unique per-user (local user, anyway)
	[HideInInspector] public int id = -1;

	[HideInInspector] public bool stashed = false;

	#region Static Vars

	public const string ID_KEY = "__AR_EQUIPMENT_ID__";

	#endregion

	protected const int MAX_NAME_LIMIT = 14;

	public abstract EquipmentType equipmentType {
		get;
	}

	/// <summary>
	/// With genId the stored counter is loaded, incremented and saved back, so ids ascend: a stored
	/// 41 gives this item 42 and 42 is saved. Without it the id stays -1 until a caller sets one,
	/// as ArModule.Init does from its config.
	/// </summary>
	public ArEquipment(bool genId = true) {
		if (genId) {
			this.id = ArData.Load(ID_KEY);
			this.id++;
			ArData.Save(ID_KEY, this.id);
		} else {
			this.id = -1;
		}

		this.stashed = false;
	}

	/// <summary>
	/// A null comparison counts as a win, so any item beats an empty slot; equal power values
	/// return false.
	/// </summary>
	public virtual bool PowerComparison(ArEquipment compare) {
		if(compare == null) {
			return true;
		}

		return this.powerValue > compare.powerValue;
	}

	#region Equals override

	/// <summary>
	/// The runtime types must match exactly, so items of different subclasses with the same id are
	/// never equal.
	/// </summary>
	public override bool Equals(object other) {
		if(other == null || this.GetType() != other.GetType()) {
			return false;
		}

		return this.id.Equals(((ArEquipment) other).id);
	}

	public override int GetHashCode() {
		return id.GetHashCode();
	}
	
	#endregion
}
