/*
 * A module is equipment with damage, uses, cooldown and four modifier slots, built from a Config
 * or from explicit values and turned back into a Config by ToConfig. Init and the explicit
 * constructor both pass their slots to SetModifiers, which stores the array, counts filled slots
 * into modCount and picks primaryModifier through GetTopModifier. Names come from the top
 * modifiers, the favor fields and random picks, looked up in ArModuleData. In play, AddModifiers
 * copies the slots onto attack deliveries, while currCooldown and usesRemaining track availability
 * and ResetUsesAndCooldown refills them.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ArModule : ArEquipment
{
	#region Classes
	
	/// <summary>
	/// modifierTypes and modifierRanks are parallel arrays read at indices 0 to 3; a rank of 0
	/// marks an empty slot, which ToConfig writes as NONE with rank 0.
	/// </summary>
	public class Config : ArEquipment.Config {
		public float damage;
		public float cooldown;
		public int uses;
		public ArModifier.Type[] modifierTypes;
		public int[] modifierRanks;
		public ArModule.Type moduleType;
	}

	#endregion

	#region Enums

	public enum Type
	{
		/// <summary>
		/// SLASH must stay the first member, because IsMelee tests it as (int)moduleType == 0.
		/// </summary>
		SLASH,
		BULLET,
		UPPERCUT,
		SHOTGUN,
		CLOSEBURST,
		DOWNSLAM,
		DRONE,
		BOOMERANG,
		METEOR,
		SHOCKWAVE,
		NONE,
		EXPLOSION, //Trigger only
	}

	#endregion

	#region Vars
	
	[HideInInspector] public float damage;
	/// <summary>
	/// Stored as float here but as int in Config, so Init and ToConfig drop any fraction.
	/// </summary>
	[HideInInspector] public float uses;
	[HideInInspector] public float cooldown;
	private ArModifier[] _modifiers = new ArModifier[0];
	[HideInInspector] public ArModule.Type moduleType;
	public float comboValue = 1f/18f;
	
	/// <summary>
	/// Looked up from the base table on every read, so it follows moduleType and is never saved.
	/// </summary>
	public float attackTime{
		get{ return ArModuleData.ModuleStats.getBaseAttackTime( this.moduleType );}
	}
	/// <summary>
	/// GetModuleTypeName compares these to choose the type word; they are not part of Config, so
	/// they do not survive ToConfig and Init.
	/// </summary>
	[HideInInspector] public float damageFavor;
	[HideInInspector] public float speedFavor;
	[HideInInspector] public float modFavor;

	/// <summary>
	/// Runtime counters read by OnCooldown and refilled by ResetUsesAndCooldown; they are not saved
	/// in Config.
	/// </summary>
	public float currCooldown;
	public float usesRemaining;

	/// <summary>
	/// Returns the live array, so writing an element changes this module's slots directly.
	/// </summary>
	public ArModifier[] modifiers{
		get { return this._modifiers; }
	}
	private const float STAT_NAME_THRESHOLD = 0.2f;
	/// <summary>
	/// SetModifiers recomputes this with the visual filter on, so it names the highest-rank
	/// modifier that has a visual.
	/// </summary>
	public ArModifier primaryModifier;
	/// <summary>
	/// Filled-slot count as of the last SetModifiers call; ToString and AddModifiers walk only this
	/// many leading slots.
	/// </summary>
	[HideInInspector] public int modCount = 0;
	
	/// <summary>
	/// Kept apart from the four slots: ToString appends it, but ToConfig does not save it.
	/// </summary>
	[HideInInspector] public ArModifier blackMarketMod;
	
	private bool _isAttacking = false;

	#endregion

	#region Constructors
	
	/// <summary>
	/// The base constructor sets the id; NONE marks an empty slot, which ToString and GenerateName
	/// report as "Empty Slot".
	/// </summary>
	public ArModule(bool genId = true):base(genId){
		this.moduleType = ArModule.Type.NONE;
	}
	
	/// <summary>
	/// genId defaults to false so the id comes from the config; when true, the counter id from the
	/// base constructor is kept and config.id is ignored.
	/// </summary>
	public ArModule(ArModule.Config config, bool genId = false):this(genId){
		this.Init(config, genId);
	}

	// shouldn't really be used
	public ArModule(ArModule.Type modType, int rank, float damage, float cooldown, int uses, string newName = "", ArModifier[] mods = null, int powerVal = 0, ArModule.Rarity rarity = Rarity.COMMON ):base(true) {
		this.moduleType = modType;
		this.rank = rank;
		// Tier cycles through 0 to 4 with rank: rank 12 gives tier 2, rank 10 gives tier 0.
		this.tier = rank % 5;
		this.damage = damage;
		this.cooldown = cooldown;
		this.uses = uses;
		this.powerValue = powerVal;
		this.rarity = rarity;
		
		// Runs before SetModifiers, while the slots are still the initial empty array, so
		// GetTopModifier finds nothing and the adjective falls back to the rarity prefix from
		// GetJunkAdj.
		if(newName == string.Empty)
			this.name = this.GenerateName();
		else
			this.name = newName;
		
		// Always four slots; when mods is given, indices 0 to 3 are read, so it needs at least
		// four entries.
		var  tempMods = new ArModifier[4];
		if(mods != null)
		{
			for( var i = 0; i < 4; i++ ){
				tempMods[i] = mods[i];
			}
		}
		SetModifiers(tempMods);
	}
	#endregion
	
	#region Getters/Setters
	
	/// <summary>
	/// Looks at every slot, empty ones included, and returns the first match.
	/// </summary>
	public ArModifier HasModofType(ArModifier.Type typeCheck) {
		// Scans in array order, skips null slots and returns the first modifier of the requested
		// type, or null if none matches.
		if(_modifiers != null) {
			for(int i = 0; i < this._modifiers.Length; i++) {
				if(this._modifiers[i] != null && this._modifiers[i].type == typeCheck)
					return this._modifiers[i];
			}
		}
		
		return null;
	}
	
	#endregion
	
	public void Init(ArModule.Config config, bool genId){
		this.cooldown = config.cooldown;
		this.damage = config.damage;
		this.rank = config.rank;
		this.tier = config.tier;
		this.rarity = config.rarity;
		this.moduleType = config.moduleType;
		this.uses = (int) config.uses;
		this.powerValue = config.powerValue;
		this.stashed = config.stashed;

		if(!genId) {
			this.id = config.id;
		}
		
		//Generation of mods
		ArModifier[] tempMods = new ArModifier[4];
		// A slot is filled only when its rank is above 0, whatever its type says; the config
		// arrays need at least four entries.
		for(int i = 0; i < tempMods.Length; i++) {
			if(config.modifierRanks[ i ] > 0) {
				tempMods[ i ] = new ArModifier(config.modifierTypes[ i ],config.modifierRanks[ i ]);
			} else {
				tempMods[ i ] = null;
			}
		}
		SetModifiers(tempMods);
		
		// Set after SetModifiers, so a generated name can draw on the restored modifiers.
		if(config.name == null || config.name == string.Empty)
			this.name = this.GenerateName();
		else
			this.name = config.name;
		
		// A freshly built module starts ready: cooldown 0 and every use available.
		ResetUsesAndCooldown();
	}
	
	#region ToString
	public override string ToString(){
		string myString = string.Empty;
		if(moduleType == ArModule.Type.NONE)
			return "Empty Slot";
		
		myString = this.name;
		myString += "\nRank: " + this.rank;
		myString += "\nRarity: ";
		
		// UNIQUE has no case of its own and lands in the default text.
		switch(this.rarity)
		{
		case ArModule.Rarity.COMMON:
			myString +="Common";
			break;
		case ArModule.Rarity.UNCOMMON:
			myString +="Uncommon";
			break;
		case ArModule.Rarity.RARE:
			myString +="Rare";
			break;
		case ArModule.Rarity.LEGENDARY:
			myString +="Legendary";
			break;
		default:
			myString +="Impossible";
			break;	
		}
		
		myString += "\nType: ";		
		switch(this.moduleType) {
		case ArModule.Type.BULLET:
			myString += "Bullet";
			break;	
		case ArModule.Type.SLASH:
			myString += "Slash";
			break;	
		case ArModule.Type.UPPERCUT:
			myString += "Uppercut";
			break;	
		case ArModule.Type.SHOTGUN:
			myString += "Shotgun";
			break;	
		case ArModule.Type.CLOSEBURST:
			myString += "Close Burst";
			break;	
		case ArModule.Type.DOWNSLAM:
			myString += "Down Slam";
			break;	
		case ArModule.Type.DRONE:
			myString += "Bullet Drone";
			break;	
		case ArModule.Type.BOOMERANG:
			myString += "Boomerang";
			break;
		case ArModule.Type.METEOR:
			myString += "Meteor";
			break;
		case ArModule.Type.SHOCKWAVE:
			myString += "Shockwave";
			break;
		// NONE has already returned above, so EXPLOSION is the member that reaches this default.
		default:
			myString += "Rubber Ducky";
			break;

		}
		
		myString += "\nDamage: " + this.damage;
		myString += "\nUses: " + this.uses;
		myString += "\nCooldown: " + this.cooldown;
		myString += "\n";
		for(int i=0;i<this.modCount;i++)
		{
			if (this._modifiers[i] != null)
			{
				myString += "\n" + this._modifiers[i].toString();
			}
		}
		
		if(this.blackMarketMod != null){
			myString+= "\n"+ this.blackMarketMod.toString();
		}
		
		return myString;
	}
	#endregion

	/// <summary>
	/// COMMON and UNCOMMON have their own prefixes; RARE, LEGENDARY and UNIQUE share the rare
	/// prefix.
	/// </summary>
	public string GetJunkAdj() {
		string myString = string.Empty;

		switch(this.rarity) {
		case ArModule.Rarity.COMMON:
			myString = ArModuleData.ModifierData.getCommonPrefix();
			break;
		case ArModule.Rarity.UNCOMMON:
			myString = ArModuleData.ModifierData.getUncommonPrefix();
			break;
		default:
			myString = ArModuleData.ModifierData.getRarePrefix();
			break;
		}

		return myString;
	}

	public string GenerateDroneName() {
		string myString = string.Empty;
		myString += ArModuleData.ModifierData.getDroneFirstName();
		ArModifier droneMod = GetTopModifier();
		int randInt = 0;

		if(droneMod != null) {
			// The integer Range excludes its upper bound and yields 0 to 4, so values 0 to 2 give
			// a 3-in-5 chance of adding the quoted modifier name.
			randInt = UnityEngine.Random.Range(0,5);
			if ( randInt < 3){
				myString += " '" + droneMod.getName(false) + "'";
			}
		}
		myString += " " + ArModuleData.ModifierData.getDroneLastName();
		return myString;
	}

	/// <summary>
	/// NONE and DRONE return their names without storing them, and other types also write
	/// this.name; callers such as Init assign the result anyway.
	/// </summary>
	public string GenerateName()
	{
		if(moduleType == ArModule.Type.NONE) {
			return "Empty Slot";
		}

		if(moduleType == ArModule.Type.DRONE)
			return this.GenerateDroneName();
		
		this.name = this.GetNameAdjective() + " " + this.GetModuleTypeName();
		return this.name;
	}

	public string GetModuleTypeName() {
		// A favor must lead the other by more than 0.2: damage 0.7 against speed 0.4 gives the
		// damage name, while 0.5 against 0.4 falls through to the modifier test and then to the
		// plain name.
		if(this.damageFavor > this.speedFavor + STAT_NAME_THRESHOLD) {
			return ArModuleData.ModuleStats.getDamageName( this.moduleType );
		} else if(this.speedFavor > this.damageFavor+STAT_NAME_THRESHOLD) {
			return ArModuleData.ModuleStats.getSpeedName( this.moduleType );
		} else if(this.modFavor > .4f) {
			return ArModuleData.ModuleStats.getModName( this.moduleType ); 
		} else {
			return ArModuleData.ModuleStats.getName( this.moduleType );
		}
	}

	public string GetNameAdjective() {
		var curMod = 0;

		if(this._modifiers != null) {
			var primaryMod = GetTopModifier();
			if(primaryMod != null) {
				// Finds the best modifier of a different type than the primary; an empty hybrid
				// name means the pair has none, so the primary's own prefix is used instead.
				var hybridMod = GetTopModifier(false,false,primaryMod.type);
				if(hybridMod != null) {
					var hybridPrefix = ArModuleData.ModifierData.getHybridName(primaryMod.type,hybridMod.type,primaryMod.rank);
					if(hybridPrefix != string.Empty)
						return hybridPrefix;
				}
				
				// Yields 0 to 5, so 4 or 5 choose the B prefix list, a 2-in-6 chance.
				curMod = UnityEngine.Random.Range(0,6);
				
				return primaryMod.getName(curMod > 3);
			}
		}

		return GetJunkAdj();
	}

	/// <summary>
	/// Slots are scanned in order and a modifier replaces the current top only with a strictly
	/// higher rank, so ties keep the earlier slot. Excluded modifiers never become top, though a
	/// lower-rank one after them still can: on DOWNSLAM, slots FIRE 2, STUN 3, FROST 1 yield FIRE.
	/// </summary>
	public ArModifier GetTopModifier(bool visual = false, bool icon = false, ArModifier.Type ignoreType = ArModifier.Type.NONE) {
		ArModifier topMod = null;

		for(int i = 0; i < this._modifiers.Length; i++)
		{
			if (this._modifiers[i] != null && (topMod == null || topMod.rank < this._modifiers[i].rank)){
				ArModifier mod = this._modifiers[i];
				if((mod.type == ArModifier.Type.NONE)//None
					|| (mod.type == ignoreType)
					|| (mod.type == ArModifier.Type.STUN && this.moduleType == ArModule.Type.DOWNSLAM)
					|| (mod.type == ArModifier.Type.LAUNCH && this.moduleType == ArModule.Type.UPPERCUT)
					|| (visual && !ArModuleData.ModifierData.getVisualized(mod.type))
					|| (icon && ArTypes.Sprites.MODULE_TYPE_SPRITE_REFERENCES[(int)mod.type]==null)){
					mod = null;
				} else {
					topMod = mod;
				}
			}
		}
		
		return topMod;
	}

	/// <summary>
	/// Always writes four-element arrays; empty slots become NONE with rank 0, which Init reads
	/// back as empty.
	/// </summary>
	public ArModule.Config ToConfig() {
		var config = new ArModule.Config();

		config.cooldown = this.cooldown;
		config.damage = this.damage;
		config.rarity = this.rarity;
		config.moduleType = this.moduleType;
		config.uses = (int) this.uses;
		config.modifierTypes = new ArModifier.Type[4];
		config.modifierRanks = new int[4];
		config.powerValue = this.powerValue;
		config.rank = this.rank;
		config.tier = this.tier;
		config.id = this.id;
		config.stashed = this.stashed;

		if(this._modifiers != null) {
			for(int i = 0; i < this._modifiers.Length; i++) {
				ArModifier mod = this._modifiers[i];
				ArModifier.Type modType;
				int modRank;
				if(mod != null) {
					modType = mod.type;
					modRank = mod.rank;
				} else {
					modType = ArModifier.Type.NONE;
					modRank = 0;
				}
				
				config.modifierTypes[i] = modType;
				config.modifierRanks[i] = modRank;
			}
		}

		config.name = this.name;

		return config;
	}


	/// <summary>
	/// The array itself is stored, not copied; modCount and primaryModifier are computed here only,
	/// so later slot edits such as RemoveModofType leave them unchanged until SetModifiers runs
	/// again.
	/// </summary>
	public void SetModifiers(ArModifier[] toModlist) {
		this._modifiers = toModlist;

		this.modCount = 0;
		for(int i = 0; i < this._modifiers.Length; i++)
		{
			if (this._modifiers[i]!=null)
				this.modCount++;
		}

		this.primaryModifier = this.GetTopModifier (true);
	}
	
	/// <summary>
	/// Clears only the first slot of the matching type and reports whether one was found.
	/// </summary>
	public bool RemoveModofType(ArModifier.Type typeCheck)
	{
		if(this._modifiers != null) {
			for(int i = 0; i < this._modifiers.Length; i++) {
				if(this._modifiers[i] != null && this._modifiers[i].type == typeCheck)
				{
					this._modifiers[i] = null;
					return true;
				}
			}
		}
		
		return false;
	}
	
	public void AddModifiers(ArAttackDelivery addTarget, bool isFlourish = false)
	{
		if(this._modifiers == null) {
			return;
		}

		for(int i = 0; i < modCount; i++)
		{
			if (this._modifiers[i] != null) {
				// Each delivery gets a fresh copy, so rank changes on it leave the module's own
				// modifier untouched; setRank clamps to 1 through 4.
				ArModifier addMo = new ArModifier(this._modifiers[i].type, 1);
				addMo.setRank(this._modifiers[i].rank);

				if(addMo != null && addTarget != null) {
					if(isFlourish) {
						// A flourish adds one rank within the cap: rank 2 becomes 3, while rank 4
						// stays 4.
						addMo.setRank(addMo.rank+1);
					}

					addTarget.modifierList.Add( addMo );
				}
			} else {
				UnityEngine.Debug.LogError("Whoops! Something went wrong with adding modifiers to deliveries!");
			}
		}
	}

	public bool IsMelee() {
		if((int) this.moduleType == 0 || this.moduleType == ArModule.Type.UPPERCUT || this.moduleType == ArModule.Type.DOWNSLAM) {
			return true;
		}

		return false;
	}

	public bool IsExplosive() {
		if(this.moduleType == ArModule.Type.CLOSEBURST || this.moduleType == ArModule.Type.METEOR || this.moduleType == ArModule.Type.SHOCKWAVE) {
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Drones count as bullet modules alongside bullets, shotguns and boomerangs.
	/// </summary>
	public bool IsBullet() {
		if(this.moduleType == ArModule.Type.BULLET || this.moduleType == ArModule.Type.SHOTGUN 
		   || this.moduleType == ArModule.Type.BOOMERANG || this.moduleType == ArModule.Type.DRONE) {
			return true;
		} else {
			return false;
		}
	}

	public override bool PowerComparison(ArEquipment equipment) {
		var module = (ArModule)equipment;
		if(module == null)
			return true;

		// Score is damage times uses over cooldown, plus damage, plus each modifier's upgrade cost
		// at its rank: damage 10, uses 3 and cooldown 2 give 15 + 10 = 25 before modifiers.
		var powerVal = this.damage * this.uses / this.cooldown + this.damage;
		var comVal = module.damage * module.uses / module.cooldown + module.damage;

		// Both modules are read at slots 0 to 3. getCost also stores its result on the modifier: a
		// base cost of 100 at rank 3 grows 100, 195, 380.25 and truncates to 380.
		for (var i=0;i<4;i++){
			if(this.modifiers[i] != null) {
				powerVal += this.modifiers[i].getCost( this.modifiers[i].rank );
			}

			if(module.modifiers[i] != null) {
				comVal += module.modifiers[i].getCost( module.modifiers[i].rank );
			}
		}

		return powerVal > comVal;
	}

	public void ResetUsesAndCooldown() {
		currCooldown = 0;
		usesRemaining = this.uses;
	}

	public bool OnCooldown() {
		// A module is unavailable while cooldown remains or once its uses reach zero.
		return currCooldown > 0 || usesRemaining <= 0;
	}

	public override EquipmentType equipmentType {
		get {
			return EquipmentType.MODULE;
		}
	}

}
