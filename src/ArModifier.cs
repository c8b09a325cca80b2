using UnityEngine;

public class ArModifier
{
	#region Enums

	public enum Type {
		KNOCKBACK,
		LAUNCH,
		FIRE,
		LIGHTNING,
		EXPLODEONDEATH,
		GRAVITY,
		AREADAMAGE,
		FROST,
		STUN,
		ACID,
		MULTISTRIKE,
		CROSS,
		PIERCE,
		DRAIN,
		NONE
	}

	#endregion
	
	#region Vars
	
	private ArModifier.Type _type;
	private int _rank;
	private int _cost;
	private int _baseCost;
	private float _chance;
	private bool _isBuyable;
	
	#endregion
	
	private const float COST_SCALING = 0.95f;
 	private const int MAX_RANK = 4;
	
	#region Properties
	
	public int rank{
			get { return this._rank; }
			set { this._rank = value; }
	}
	
	public float chance{
			get { return this._chance; }
			set { this._chance = value; }
	}
	
	public ArModifier.Type type{
			get { return this._type; }
			set { this._type = value; }
	}
	
	public bool isBuyable{
			get { return this._isBuyable; }
			set { this._isBuyable = value; }
	}
	
	#endregion

	/// <summary>
	/// Leaves base cost and chance at zero, so getCost returns 0 until Init runs.
	/// </summary>
	public ArModifier() {
		this._type = ArModifier.Type.NONE;
	}
	
	#region Constructors

	public ArModifier (ArModifier.Type modType, int modRank = 1)
	{
		Init(modType, modRank);
	}

	/// <summary>
	/// Gets the cost to go from this rank to the given rank.
	/// </summary>
	/// <returns>The cost.</returns>
	/// <param name="toRank">To rank.</param>
	public int getCost(int toRank) {
		float value = this._baseCost;

		for(int i = 1; i < toRank; i++) {
			value += value * COST_SCALING;
		}

		this._cost = (int) value;
		return this._cost;
	}

	#endregion
	
	/// <summary>
	/// The rank is not clamped here, unlike setRank. Cost and chance come from the per-type
	/// modifier data.
	/// </summary>
	public void Init(ArModifier.Type modType, int modRank = 1)
	{
		_type = modType;
		_rank = modRank;
		_baseCost = ArModuleData.ModifierData.getModifierCost(modType);
		_chance = ArModuleData.ModifierData.getModifierRarity(modType);
	}
	
	#region Unity Callbacks
	
	void Start()
	{
		this._type = ArModifier.Type.NONE;
		this._rank = 0;
	}
	
	#endregion

	#region Public Functions

	/// <summary>
	/// Ranks up the modifier.
	/// </summary>
	public void rankUp()
	{
		this._rank = this._rank + 1;
		if(this._rank > MAX_RANK){
			this._rank = MAX_RANK;
		}
	}

	/// <summary>
	/// Sets the rank of this modifier.
	/// </summary>
	/// <param name="toRank">To rank.</param>
	public void setRank(int toRank)
	{
		this._rank = toRank;
		if(this._rank > MAX_RANK){
			this._rank = MAX_RANK;
			
		}else if(this._rank < 1){
			this._rank = 1;
			
		}
	}

	public string toString()
	{
		return ArModuleData.ModifierData.getModifierName (this._type) + " " + this._rank;
	}

	/// <summary>
	/// Return the name of the modifier at its current rank.
	/// </summary>
	/// <returns>The name.</returns>
	/// <param name="isB">If set to <c>true</c> is b.</param>
	public string getName(bool isB)
	{
		// The prefix arrays are indexed by rank-1, and only ranks 1 to 3 are looked up. Any other
		// rank yields an empty string.
		if (this._rank-1<0 || this._rank-1 >= 3) return string.Empty;
		if (isB)
		{
			return ArModuleData.ModifierData.getModifierPrefixB (this._type) [this._rank - 1];
		}
		else
		{
			return ArModuleData.ModifierData.getModifierPrefix (this._type) [this._rank - 1];
		}
	}
	
	#endregion	
}
