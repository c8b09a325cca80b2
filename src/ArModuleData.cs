/*
 * Holds fixed tables of module, modifier, junk-name, drone-name and passive data as private static
 * fields, and exposes them only through the nested static classes ModuleStats, ModifierData and
 * PassiveData. Most accessors cast an enum value to int and index the matching array, so each
 * table's row order must follow the integer values of ArModule.Type, ArModifier.Type or
 * ArPassive.Type. Name getters pick a random entry with UnityEngine.Random, and the particle and
 * explosion getters map modifier types to prefabs held in ArManagerReferences.attackPrefabs. The
 * hybrid-name and passive-name getters build display strings from the tables, and no code here
 * writes to any table after static initialization.
 */
using UnityEngine;
using System;

/* ArModuleData contains an enormous assortment of data that is used when
 * generating new modules, modifiers, passives and backup material. This excess
 * of data is stored within a single class, but it is grouped into structures
 * and only accessed via defined accessors to isolate it from other classes. */

[Serializable]
public static class ArModuleData
{

    /* ------------------------- MODULE STAT INITIALIZER ------------------------- *
     * This section initializes a list of starting stats for modules. These are
     * stored in this class and only accessed by selectors in the custom accessors
     * at the end of this file. */

    /* Contains overall statistics that are relevant to all modules. These are
     * laid out here number by number so that later in-game designers can easily
     * edit, add to and remove new weapons from this array decoupled from the 
     * code that operates on them. This data should be reliable even if edited.*/
    private static readonly ModuleStat[] modules = new ModuleStat[] {
        new ModuleStat() // Melee 1, Ranges from floor 1+.
		{
			 // Each initializer fills one row that ModuleStats reads by position, so inserting or
			 // reordering a row moves every later ArModule.Type onto different data. Fields a row
			 // leaves out keep their default: the Drone and Empty Slot rows never set implemented,
			 // so getImplemented returns false for them.
			 name = "Blade" , damageName = "Greatsword", fastName = "Razor" ,
			 modName = "Beamsword", damage = 70, cooldown = 4.5f, uses = 3, maxUses = 8,
			 implemented = true, damageFavor = 0.35f, speedFavor = 0.35f, damagePerRank = 5,
			 disabledModifiers = new ArModifier.Type[]{ArModifier.Type.STUN, ArModifier.Type.LAUNCH},
			 baseAttackTime = 0.1f, firstFloor = 1, minAttackDist = 9.0f
		}, new ModuleStat() { // Ranged 1, Ranges from floor 1+.

			 name = "Blaster" , damageName = "Cannon", fastName = "Quickshot" ,
			 modName = "Techshot", damage = 60, cooldown = 7.0f, uses = 4, maxUses = 12,
			 implemented = true, damageFavor = 0.25f, speedFavor = 0.4f, damagePerRank = 4,
			 disabledModifiers = new ArModifier.Type[]{ArModifier.Type.NONE},
			 baseAttackTime = 0.05f, firstFloor = 1, minAttackDist = 2.5f
		}, new ModuleStat() { // Melee 2, ranges from floor 2+

			 name = "Uppercut" , damageName = "Knuckles", fastName = "Shunpo" ,
			 modName = "Cyberfist", damage = 90, cooldown = 4.5f, uses = 3, maxUses = 5,
			 implemented = true, damageFavor = 0.4f, speedFavor = 0.3f, damagePerRank = 5,
			 disabledModifiers = new ArModifier.Type[]{ArModifier.Type.STUN},
			 baseAttackTime = 0.3f, firstFloor = 2, minAttackDist = 4.0f
		}, new ModuleStat() { // Ranged 2, ranges from floor 2+.

			 name = "Scattergun" , damageName = "Megashot", fastName = "Repeater" ,
			 modName = "Wavegun", damage = 100, cooldown = 6.75f, uses = 2, maxUses = 5,
			 implemented = true, damageFavor = 0.45f, speedFavor = 0.35f, damagePerRank = 4,
			 disabledModifiers = new ArModifier.Type[]{ArModifier.Type.NONE},
			 baseAttackTime = 0.3f, firstFloor = 2, minAttackDist = 2.5f
        }, new ModuleStat() { // Explosive 1, ranges from floor 6+.

            name = "Closeburst" , damageName = "Blastcore", fastName = "Seismaburst" ,
            modName = "Aurapulse", damage = 80, cooldown = 7.0f, uses = 3, maxUses = 6,
            implemented = true, damageFavor = 0.4f, speedFavor = 0.3f, damagePerRank = 5,
            disabledModifiers = new ArModifier.Type[]{ArModifier.Type.AREADAMAGE},
            baseAttackTime = 0.2f, firstFloor = 6, minAttackDist = 2.5f
	    }, new ModuleStat() { // Melee 3, Ranges from floor 6+.

			 name = "Hammer" , damageName = "Warcrusher", fastName = "Smasher" ,
			 modName = "Technosledge", damage = 105, cooldown = 7.25f, uses = 3, maxUses = 5,
			 implemented = true, damageFavor = 0.45f, speedFavor = 0.15f, damagePerRank = 7,
			 disabledModifiers = new ArModifier.Type[]{ArModifier.Type.LAUNCH},
			 baseAttackTime = 0.4f, firstFloor = 6, minAttackDist = 16.0f
		}, new ModuleStat() { // Drone Module, Ranges from floor 1+.

			 name = "Drone" , damageName = "Killbot", fastName = "Scout" ,
			 modName = "Protobot", damage = 35, cooldown = 5.0f, uses = 5, maxUses = 10,
			 damageFavor = 0.3f, speedFavor = 0.3f, damagePerRank = 3,
			 disabledModifiers = new ArModifier.Type[]{ArModifier.Type.NONE},
			 baseAttackTime = 3.0f, firstFloor = 1, minAttackDist = 2.5f
        }, new ModuleStat() { // Ranged 3, ranges from floor 11+.

			 name = "Boomerang" , damageName = "Chakram", fastName = "Shuriken" ,
			 modName = "Forcedisc", damage = 65, cooldown = 6.0f, uses = 2, maxUses = 5,
			 implemented = true, damageFavor = 0.3f, speedFavor = 0.3f, damagePerRank = 4,
			 disabledModifiers = new ArModifier.Type[]{ArModifier.Type.PIERCE},
			 baseAttackTime = 0.3f, firstFloor = 11, minAttackDist = 2.5f
	    }, new ModuleStat() { // Explosive 2, ranges from floor 11+.

			 name = "Mortar" , damageName = "Meteor", fastName = "Clusterbomber" ,
			 modName = "Skybomb", damage = 100, cooldown = 8.75f, uses = 3, maxUses = 5,
			 implemented = true, damageFavor = 0.4f, speedFavor = 0.4f, damagePerRank = 7,
			 disabledModifiers = new ArModifier.Type[]{ArModifier.Type.AREADAMAGE},
			 baseAttackTime = 0.1f, firstFloor = 11, minAttackDist = 2.5f
	    }, new ModuleStat() { // Explosive 3, ranges from floor 6+.

			 name = "Shockwave" , damageName = "Demolisher", fastName = "Shattersledge" ,
			 modName = "Pulseblast", damage = 125, cooldown = 9.75f, uses = 2, maxUses = 4,
			 implemented = true, damageFavor = 0.25f, speedFavor = 0.35f, damagePerRank = 6,
			 disabledModifiers = new ArModifier.Type[]{ArModifier.Type.AREADAMAGE, ArModifier.Type.PIERCE},
			 baseAttackTime = 0.3f, firstFloor = 6, minAttackDist = 2.5f
    }, new ModuleStat() // Empty slot, only appears on the player's equipment bar.
		{
			 name = "Empty Slot" , damageName = "Empty Slot", fastName = "Empty Slot" ,
			 modName = "Empty Slot", damage = 99, cooldown = 99.0f, uses = 99, maxUses = 99,
		     disabledModifiers = new ArModifier.Type[]{ArModifier.Type.NONE},
			 baseAttackTime = 9999.0f, firstFloor = 99, minAttackDist = 99.99f
	    }};

    /* --------------------------------- MODIFIER DATA STRUCTURE ---------------------------------- */
    /* Base value for the cost (in mod slots) of applying a given modifier. */
    private static readonly ModifierStat[] modifiers = new ModifierStat[] {
        new ModifierStat() // Knockback, cost of 25.
		{
			// Rows are matched to ArModifier.Type by position, just like the module table. Each
			// prefix and prefixB array holds exactly three names. Rows that omit visualized (Area
			// Damage, Multistrike, Cross-Shot, Piercing) read it as false, and only Cross-Shot and
			// Piercing set bulletOnly. The final blank row has cost 0, rarity 0 and empty names.
			name = "Knockback", cost = 25, rarity = 70, prefix = new string[3] {"Heavy", "Forceful", "Unstoppable"}, prefixB = new string[3] {"Weighted", "Imposing", "Stampeding"},
			implemented = true, visualized = true
	    },new ModifierStat() // Launch, cost of 20.
		{
			name = "Launch", cost = 20, rarity = 70, prefix = new string[3] {"Launching", "Glorious", "Heroic"}, prefixB = new string[3] {"Lifting", "Vaulting", "Champion's"},
			implemented = true, visualized = true
	    },new ModifierStat() // Fire, cost of 55.
		{
			name = "Fire", cost = 55, rarity = 40, prefix = new string[3] {"Fiery", "Scorching", "Molten"}, prefixB = new string[3] {"Burning", "Blazing", "Inferno"},
			implemented = true, visualized = true
	    },new ModifierStat() // Lightning, cost of 60.
		{
			name = "Lightning", cost = 60, rarity = 40, prefix = new string[3] {"Charged", "Sparking", "Galvanic"}, prefixB = new string[3] {"Static", "Crackling", "Dynamo"},
			implemented = true, visualized = true
	    },new ModifierStat() // Explode on death, cost of 45.
		{
			name = "Flak", cost = 45, rarity = 30, prefix = new string[3] {"Unstable", "Volatile", "Vorpal"}, prefixB = new string[3] {"Splitting", "Shredding", "Demolition"},
			implemented = true, visualized = true
	    },new ModifierStat() // Gravity, cost of 45.
		{
			name = "Gravity", cost = 45, rarity = 15, prefix = new string[3] {"Vacuum", "Vortex", "Quantum"}, prefixB = new string[3] {"Gravity", "Cosmic", "Deadstar"},
			implemented = true, visualized = true // Area damage, cost of 60.
	    },new ModifierStat() {
			name = "Area Damage", cost = 60, rarity = 40, prefix = new string[3] {"Explosive", "Entropic", "Apocalyptic"}, prefixB = new string[3] {"Chaotic", "Anarchic", "Calamitous"},
			implemented = true
	    },new ModifierStat() // Frost, cost of 30.
		{
			name = "Frost", cost = 30, rarity = 50, prefix = new string[3] {"Icy", "Frigid", "Subzero"}, prefixB = new string[3] {"Chilled", "Frostbite", "Coldsnap"},
			implemented = true, visualized = true
	    },new ModifierStat() // Stun locks (Defies all levels) the target in place while they are hit.
		{
			name = "Stun", cost = 45, rarity = 60, prefix = new string[3] {"Staggering", "Beatdown", "Lockdown"}, prefixB = new string[3] {"Cheapshot", "Knockout", "Paralytic"},
			implemented = true, visualized = true
	    },new ModifierStat() // Acid damage.
		{
			name = "Acid", cost = 50, rarity = 40, prefix = new string[3] {"Acidic", "Corrosive", "Oxidizing"}, prefixB = new string[3] {"Abrasive", "Dissolving", "Hydrochloric"},
			implemented = true, visualized = true
	    },new ModifierStat() // Multistrike, adds a delayed second attack.
		{
			name = "Multistrike", cost = 65, rarity = 15, prefix = new string[3] {"Gemini", "Overkill", "Omnistrike"}, prefixB = new string[3] {"Deja Vu", "Multistrike", "Unrelenting"},
			implemented = true
		},new ModifierStat() // Cross Shot, fires a backwards bullet when you use a ranged weapon.
		{
			name = "Cross-Shot", cost = 50, rarity = 10, prefix = new string[3] {"Backshot", "Cross-Shot", "Carnage"}, prefixB = new string[3] {"Two-Way", "Triple-Threat", "Massacre"},
			implemented = true,
			bulletOnly = true
		},new ModifierStat()
		{
			name = "Piercing", cost = 35, rarity = 60, prefix = new string[3] {"Sharp", "Drilling", "Intense"}, prefixB = new string[3] {"Piercing", "Burrowing", "Gauss"},
			implemented = true, bulletOnly = true
		},new ModifierStat()
		{
			name = "Drain", cost = 50, rarity = 10, prefix = new string[3] {"Draining", "Predatory", "Cannibalistic"}, prefixB = new string[3] {"Scavenger's", "Oilthirst", "Vampiric"},
			implemented = true, visualized = true
		},new ModifierStat() // This is the 'NONE' modifier, necessary to make code that can operate off a selection of named presets.
		{
			name = "", prefix = new string[3] {"", "", ""}, prefixB = new string[3] {"", "", ""}
	    }};

    /* Nonsense names for junk modules. */
    private static readonly JunkNames junkNames = new JunkNames()
    {
        commonPrefix = new string[] {
	    	"Flimsy", "Pathetic", "Greedy", "Secondhand", "Rental", "My First",
	    	"Junky", "Scrappy", "Rookie's", "Rusty", "Rattling", "'Official'", "Depleted",
	    	"Uninspired", "Used", "Thrifty", "Toy", "Plastic", "Inflatable", "Training",
            "Bargain", "Value", "Decorative", "Ornamental", "Damaged", "Functional",
            "Unimpressive", "Sunset", "Henchman's", "Average", "Unlucky", "Dusty", "Scrapyard"
	    }, uncommonPrefix = new string[] {
	    	"Lucky", "Glitchlight", "Stoic", "Classy", "2nd Edition", "Polished",
	    	"Shiny", "Soldier's", "Adept", "Grand", "Great", "Factory Fresh", "Pretentious",
            "Brave", "Delightful", "Quality", "Special", "Battle Class", "Skillful"
	    }, rarePrefix = new string[] {
	    	"Wreckursive", "Elegant", "AR-520's", "General's", "C.P.U.", "Impressive", 
	    	"Victorious", "Masterwork", "Terrific", "High-End", "Fantastic", "Dangerous",
	    	"Ultimate", "Gladiator", "Omega", "Revolutionary", "Master's", "Dynamic", "Stupendous",
            "Unbelievable", "Premium", "Experimental", "Pristine", "Prototype"
	    }};
	
	/* Names for combat drones. */
	private static readonly DroneNames droneNames = new DroneNames() {
        firstName = new string[] {
	    	"Scoobs", "Scrooge", "Tiddly", "Mimi", "Tycho", "Bit", "Joey", "Willy", 
	    	"Jubez", "Horace", "Jimmy", "Robin", "Jon", "Gilligan", "Mikey", "Fido", 
	    	"Diggly", "Eunice", "Kenster", "Bradley", "Tedd", "Assisto", "Asimov", "Judge",
	    	"Curio", "Chippy", "Cliffy", "Aster", "M.E.B.O.", "Chubz", "Spike", "Nutty", "Topps", "Bubba"
        }, lastName = new string[] {
	    	"Bot", "Winks", "McFrecks", "McNally", "Toastman", "Smilefriend",
	    	"Version 2.0", "Sassbot", "Willz", "Gill", "Hugswell", "3000", "Drone", "Protobot",
	  		"Bloodrainer", "Baubleglint", "Circuit", "Jimbot", "McDuggly", "Pixel", "Chipster", "B.",
	   		"Jr.", "Bolts", "Turvy", "Grumps", "Willz", "Needle"
	    }};

    /* Data associated with passives. */
    private static readonly PassiveStat[] passives = new PassiveStat[]
    {
        new PassiveStat() // Melee Cooldown
        {
            // Rows line up with ArPassive.Type by position. Rows that omit pluginClass take the
            // enum's zero value, no row sets flavorText so it stays null, and the Drone row leaves
            // percentageImpact at 0. rankMarker is "+" on every multi-tier row and empty on the
            // rest, and getPassiveName appends it once per rank.
            passiveName = "Melee Coolant", tooltipName = "Melee Cooldowns", pluginClass = ArPlugin.Type.UTILITY,
            rarity = 40, rankMarker = "+", tierValue = 1, multiTier = true, implemented = true, percentageImpact = 0.08f, firstFloor = 1
        }, new PassiveStat() // Ranged Cooldown
        {
            passiveName = "Ranged Coolant", tooltipName = "Ranged Cooldowns", pluginClass = ArPlugin.Type.UTILITY,
            rarity = 60, rankMarker = "+", tierValue = 1, multiTier = true, implemented = true, percentageImpact = 0.08f, firstFloor = 1
        }, new PassiveStat() // Explosive Cooldown
        {
            passiveName = "Explosive Coolant", tooltipName = "Explosive Cooldowns", pluginClass = ArPlugin.Type.UTILITY,
            rarity = 30, rankMarker = "+", tierValue = 2, multiTier = true, implemented = true, percentageImpact = 0.08f, firstFloor = 11
        }, new PassiveStat() // Melee Damage
        {
            passiveName = "Melee Update", tooltipName = "Melee Damage", rarity = 60, rankMarker = "+",
            tierValue = 1, multiTier = true, implemented = true, percentageImpact = 0.10f, firstFloor = 1
        }, new PassiveStat() // Ranged Damage
        {
            passiveName = "Ranged Update", tooltipName = "Ranged Damage", rarity = 30, rankMarker = "+",
            tierValue = 2, multiTier = true, implemented = true, percentageImpact = 0.10f, firstFloor = 11
        }, new PassiveStat() // Explosive Damage
        {
            passiveName = "Explosive Update", tooltipName = "Explosive Damage", rarity = 40, rankMarker = "+",
            tierValue = 2, multiTier = true, implemented = true, percentageImpact = 0.10f, firstFloor = 1
        }, new PassiveStat() // Fire Damage
        {
            passiveName = "Fire Potency", tooltipName = "Fire Damage and Lifespan", rarity = 20, rankMarker = "+",
            tierValue = 3, multiTier = true, implemented = true, percentageImpact = 0.10f, firstFloor = 11
        }, new PassiveStat() // Acid Damage
        {
            passiveName = "Acid Potency", tooltipName = "Acid Damage", rarity = 30, rankMarker = "+",
            tierValue = 2, multiTier = true, implemented = true, percentageImpact = 0.15f, firstFloor = 11
        }, new PassiveStat() // Lightning Damage
        {
            passiveName = "Lightning Potency", tooltipName = "Lightning Damage", rarity = 25, rankMarker = "+",
            tierValue = 3, multiTier = true, implemented = true, percentageImpact = 0.10f, firstFloor = 11
        }, new PassiveStat() // Frost Strength
        {
            passiveName = "Frost Potency", tooltipName = "Frost Slow", pluginClass = ArPlugin.Type.DEFENSIVE, rarity = 30, rankMarker = "+",
            tierValue = 2, multiTier = true, implemented = true, percentageImpact = 0.20f, firstFloor = 11
        }, new PassiveStat() // Combo Multiplier Damage Increase
        {
            passiveName = "Combo Assault Drive", tooltipName = "Damage per Combo Mult.", rarity = 8, rankMarker = string.Empty,
            tierValue = 3, implemented = true, percentageImpact = 0.01f, firstFloor = 1
        }, new PassiveStat() // One use single life
        {
            passiveName = "Phoenix Drive", tooltipName = "Extra Life (Single Use)", pluginClass = ArPlugin.Type.SINGLEUSE, rarity = 5, rankMarker = string.Empty,
            tierValue = 3, implemented = true, percentageImpact = 1.0f, firstFloor = 11
        }, new PassiveStat() // Damage Reduction
        {
            passiveName = "Armor Plating", tooltipName = "Damage Reduction", pluginClass = ArPlugin.Type.DEFENSIVE, rarity = 40, rankMarker = "+",
            tierValue = 1, multiTier = true, implemented = true, percentageImpact = 0.04f, firstFloor = 1
        }, new PassiveStat() // Hyper duration
        {
            passiveName = "Hyper Mode Booster", tooltipName = "Hyper Mode Duration", pluginClass = ArPlugin.Type.UTILITY, rarity = 15, rankMarker = "+",
            tierValue = 3, multiTier = true, implemented = true, percentageImpact = 0.25f, firstFloor = 11
        }, new PassiveStat() // Luck
        {
            passiveName = "Quantum Drive", tooltipName = "Luck", pluginClass = ArPlugin.Type.UTILITY, rarity = 3.5f, rankMarker = "+",
            tierValue = 1, multiTier = true, implemented = true, percentageImpact = 0.03f, firstFloor = 1
        }, new PassiveStat() // Drone
        {
            passiveName = "Drone Controls", tooltipName = "Drone", pluginClass = ArPlugin.Type.DRONE, rarity = 100, rankMarker = string.Empty,
            tierValue = 2, implemented = true, firstFloor = 1
        }, new PassiveStat() // NULL
        {
            passiveName = "NONE", tooltipName = "NOTHING", pluginClass = ArPlugin.Type.NONE, rankMarker = string.Empty, tierValue = 3, firstFloor = 11
        }
    };

    /* ------------------------ Temporary Module Structure ---------------------- */
	private struct ModuleStat {
		/// <summary>
		/// name is the base display name. damageName, fastName and modName are returned by
		/// getDamageName, getSpeedName and getModName respectively; note that getSpeedName reads
		/// fastName.
		/// </summary>
		public string name, damageName, fastName, modName;
		/// <summary>
		/// Returned unchanged by getDamage and getCooldown. Table cooldowns run from 4.5 to 9.75,
		/// apart from 99 on the Empty Slot row.
		/// </summary>
		public float damage,cooldown;
		/// <summary>
		/// In every row uses is no greater than maxUses, for example Blaster with 4 of 12 or
		/// Shockwave with 2 of 4.
		/// </summary>
		public int uses, maxUses;
		/// <summary>
		/// Left false on any row that omits it, which getImplemented reports as is.
		/// </summary>
		public bool implemented;
		// Stat scalings.
		public float damageFavor, speedFavor, damagePerRank;
		// Which modifiers are disabled statically.
		public ArModifier.Type[] disabledModifiers;
		// The base attack time and min attack distances.
		public float baseAttackTime;
		/// <summary>
		/// Row values are 1, 2, 6 or 11, plus 99 on the Empty Slot row; getFirstFloor returns the
		/// value unchanged.
		/// </summary>
		public int firstFloor;
		/// <summary>
		/// Table values range from 2.5 to 16.0, apart from 99.99 on the Empty Slot row.
		/// </summary>
		public float minAttackDist;
    }

    /* ------------------------- Temporary Modifier Structure ----------------------- */
	private struct ModifierStat
	{
        /// <summary>
        /// The blank final row's empty name is what getModifierName returns for that type.
        /// </summary>
        public string name;
        /// <summary>
        /// Named rows cost between 20 and 65; the blank row costs 0.
        /// </summary>
        public int cost;
        /// <summary>
        /// A float so that fractional values are possible; named rows hold values from 10 to 70.
        /// </summary>
        public float rarity;
        /// <summary>
        /// Three names per row, the same length as each hybrid-name entry; getModifierPrefix hands
        /// out this array itself.
        /// </summary>
        public string[] prefix; 
		/// <summary>
		/// A second set of three names, returned by getModifierPrefixB.
		/// </summary>
		public string[] prefixB;
        /// <summary>
        /// Both default to false, so only rows that set them read true.
        /// </summary>
        public bool implemented, visualized;
		/// <summary>
		/// True only on the Cross-Shot and Piercing rows.
		/// </summary>
		public bool bulletOnly;
    }

    /* ------------------------ TEMPORARY FLAVOR NAMES -------------------------- */
	private struct JunkNames
    {
        /// <summary>
        /// Three tiers, each read only by its own getter, which draws a uniform random index.
        /// </summary>
        public string[] commonPrefix, uncommonPrefix, rarePrefix;
    }
	/// <summary>
	/// First and last names are drawn independently, so any first name can pair with any last name.
	/// </summary>
	private struct DroneNames
    {
        /// <summary>
        /// lastName lists "Willz" twice, so it is drawn twice as often as any other entry.
        /// </summary>
        public string[] firstName, lastName;
    }

    /* ------------------------- Temporary Passive Structure ---------------------- */
    private struct PassiveStat
    {
        /// <summary>
        /// passiveName is the base string that getPassiveName extends with rank markers;
        /// tooltipName is returned unchanged by getTooltipText.
        /// </summary>
        public string passiveName, tooltipName, flavorText;
        /// <summary>
        /// Compared by equality in isClass.
        /// </summary>
        public ArPlugin.Type pluginClass;
        /// <summary>
        /// A float so values such as Quantum Drive's 3.5 fit.
        /// </summary>
        public float rarity;
        /// <summary>
        /// Appended once per rank, and only on multi-tier rows.
        /// </summary>
        public string rankMarker;
        /// <summary>
        /// Every row holds 1, 2 or 3.
        /// </summary>
        public int tierValue;
        /// <summary>
        /// multiTier decides whether getPassiveName adds rank markers at all.
        /// </summary>
        public bool multiTier, implemented;
        /// <summary>
        /// A fraction, for example 0.08 on the coolant rows and 1.0 on Phoenix Drive.
        /// </summary>
        public float percentageImpact;
        /// <summary>
        /// Every row holds 1 or 11.
        /// </summary>
        public int firstFloor;
    }

/* --------------------------------------- ACCESSORS --------------------------------------- */

    /* Stat access by type. */
	public static class ModuleStats
    {
		/// <summary>
		/// Every getter here indexes modules with (int)type and no range check, so an enum value
		/// beyond the table's last row throws IndexOutOfRangeException.
		/// </summary>
		public static bool getImplemented(ArModule.Type type) { return ArModuleData.modules[(int)type].implemented; }
		public static float getDamage(ArModule.Type type) { return ArModuleData.modules[(int)type].damage; }
		public static float getCooldown(ArModule.Type type) { return ArModuleData.modules[(int)type].cooldown; }
		public static int getUses(ArModule.Type type) { return ArModuleData.modules[(int)type].uses; }
		public static int getMaxUses(ArModule.Type type) { return ArModuleData.modules[(int)type].maxUses; }
		public static float getDamageFavor(ArModule.Type type) { return ArModuleData.modules[(int)type].damageFavor; }
		public static float getDamagePerRank(ArModule.Type type) { return ArModuleData.modules[(int)type].damagePerRank; }
		public static float getSpeedFavor(ArModule.Type type) { return ArModuleData.modules[(int)type].speedFavor; }
		public static string getName(ArModule.Type type) { return ArModuleData.modules[(int)type].name; }
		public static string getDamageName(ArModule.Type type) { return ArModuleData.modules[(int)type].damageName; }
		public static string getSpeedName(ArModule.Type type) { return ArModuleData.modules[(int)type].fastName; }
		public static string getModName(ArModule.Type type) { return ArModuleData.modules[(int)type].modName; }
	    /// <summary>
	    /// Scans the row's disabledModifiers list and returns true on the first match. For example,
	    /// Shockwave with PIERCE returns true, while Blade with FIRE finds no match and returns
	    /// false. Rows whose list holds only NONE return true when asked about NONE.
	    /// </summary>
	    public static bool isDisabledModifier(ArModule.Type modType, ArModifier.Type checkType) {
			// The loop bound reads the array's Length, so a row with an empty list simply falls
			// through to false.
			for (int i=0; i < ArModuleData.modules[(int)modType].disabledModifiers.Length; i++)
				if (ArModuleData.modules[(int)modType].disabledModifiers[i] == checkType) return true;
				// This return runs after the loop, once no entry has matched.
				return false;
	    }
		/// <summary>
		/// Returned unchanged from the row; the Drone row's 3.0 is far above the other rows, which
		/// range from 0.05 to 0.4.
		/// </summary>
		public static float getBaseAttackTime(ArModule.Type type) { return ArModuleData.modules[(int)type].baseAttackTime; }
		/// <summary>
		/// Callers receive the row value as is, for example 11 for Boomerang or Mortar.
		/// </summary>
		public static int getFirstFloor(ArModule.Type type) { return ArModuleData.modules[(int)type].firstFloor; }
		/// <summary>
		/// Returned unchanged, for example 16.0 for Hammer and 9.0 for Blade.
		/// </summary>
		public static float getMinAttackDist(ArModule.Type type) { return ArModuleData.modules[(int)type].minAttackDist; }
    }

    /* Modifier data access. */
	public static class ModifierData
    {
		/// <summary>
		/// Like the module getters, these index by (int)type with no range check.
		/// </summary>
		public static int getModifierCost(ArModifier.Type type) { return ArModuleData.modifiers[(int)type].cost; }
		public static float getModifierRarity(ArModifier.Type type) { return ArModuleData.modifiers[(int)type].rarity; }
		public static string getModifierName(ArModifier.Type type) { return ArModuleData.modifiers[(int)type].name; }

    	/// <summary>
    	/// UnityEngine.Random.Range with int arguments excludes the maximum, so selector stays
    	/// within 0..Length-1; commonPrefix has 33 entries, giving 0..32. Each list must stay
    	/// non-empty for the index to be valid. Calls advance Unity's shared random state, so they
    	/// shift the results of other Random users.
    	/// </summary>
    	public static string getCommonPrefix() {
			int selector = UnityEngine.Random.Range(0, ArModuleData.junkNames.commonPrefix.Length);
			return ArModuleData.junkNames.commonPrefix[selector];
	    }
	    /// <summary>
	    /// Same uniform pick as getCommonPrefix, drawn from the uncommon tier.
	    /// </summary>
	    public static string getUncommonPrefix() {
			int selector = UnityEngine.Random.Range(0, ArModuleData.junkNames.uncommonPrefix.Length);
			return ArModuleData.junkNames.uncommonPrefix[selector];
	    }
	    /// <summary>
	    /// Same uniform pick, drawn from the rare tier.
	    /// </summary>
	    public static string getRarePrefix() {
			int selector = UnityEngine.Random.Range(0, ArModuleData.junkNames.rarePrefix.Length);
			return ArModuleData.junkNames.rarePrefix[selector];
	    }
	    /// <summary>
	    /// Independent of getDroneLastName; each call makes its own draw.
	    /// </summary>
	    public static string getDroneFirstName() {
			int selector = UnityEngine.Random.Range(0, ArModuleData.droneNames.firstName.Length);
			return ArModuleData.droneNames.firstName[selector];
	    }
	    /// <summary>
	    /// Draws separately from the first name, so the two halves are uncorrelated.
	    /// </summary>
	    public static string getDroneLastName() {
			int selector = UnityEngine.Random.Range(0, ArModuleData.droneNames.lastName.Length);
			return ArModuleData.droneNames.lastName[selector];
	    }
	    /// <summary>
	    /// Builds a new four-element array on each call, ordered level1 to level4, so index 0 is
	    /// level1. Only FIRE, LIGHTNING, GRAVITY, FROST, ACID, EXPLODEONDEATH and DRAIN have cases;
	    /// any other type returns null, which callers must handle.
	    /// </summary>
	    public static Transform[] getParticleEffect(ArModifier.Type type) {
			switch (type) {
			    case ArModifier.Type.FIRE:
					return new Transform[] { ArManagerReferences.attackPrefabs.fireParticlePrefabs.level1,
					ArManagerReferences.attackPrefabs.fireParticlePrefabs.level2,
					ArManagerReferences.attackPrefabs.fireParticlePrefabs.level3,
						    ArManagerReferences.attackPrefabs.fireParticlePrefabs.level4
					};
			    case ArModifier.Type.LIGHTNING:
					return new Transform[] { ArManagerReferences.attackPrefabs.lightningParticlePrefabs.level1,
					ArManagerReferences.attackPrefabs.lightningParticlePrefabs.level2,
					ArManagerReferences.attackPrefabs.lightningParticlePrefabs.level3,
						    ArManagerReferences.attackPrefabs.lightningParticlePrefabs.level4
					};
			    case ArModifier.Type.GRAVITY:
					return new Transform[] { ArManagerReferences.attackPrefabs.gravityParticlePrefabs.level1,
					ArManagerReferences.attackPrefabs.gravityParticlePrefabs.level2,
					ArManagerReferences.attackPrefabs.gravityParticlePrefabs.level3,
						    ArManagerReferences.attackPrefabs.gravityParticlePrefabs.level4
					};
			    case ArModifier.Type.FROST:
					return new Transform[] { ArManagerReferences.attackPrefabs.frostParticlePrefabs.level1,
					ArManagerReferences.attackPrefabs.frostParticlePrefabs.level2,
					ArManagerReferences.attackPrefabs.frostParticlePrefabs.level3,
						    ArManagerReferences.attackPrefabs.frostParticlePrefabs.level4
					};
			    case ArModifier.Type.ACID:
					return new Transform[] { ArManagerReferences.attackPrefabs.acidParticlePrefabs.level1,
					ArManagerReferences.attackPrefabs.acidParticlePrefabs.level2,
					ArManagerReferences.attackPrefabs.acidParticlePrefabs.level3,
						    ArManagerReferences.attackPrefabs.acidParticlePrefabs.level4
					};
			    // EXPLODEONDEATH uses the flak prefab set, matching the row that table lists as
			    // "Flak".
			    case ArModifier.Type.EXPLODEONDEATH:
					return new Transform[] { ArManagerReferences.attackPrefabs.flakParticlePrefabs.level1,
					ArManagerReferences.attackPrefabs.flakParticlePrefabs.level2,
					ArManagerReferences.attackPrefabs.flakParticlePrefabs.level3,
						    ArManagerReferences.attackPrefabs.flakParticlePrefabs.level4
					};
				case ArModifier.Type.DRAIN:
					return new Transform[] { ArManagerReferences.attackPrefabs.drainParticlePrefabs.level1,
					ArManagerReferences.attackPrefabs.drainParticlePrefabs.level2,
					ArManagerReferences.attackPrefabs.drainParticlePrefabs.level3,
						    ArManagerReferences.attackPrefabs.drainParticlePrefabs.level4
		    };
			    // Types with no particle set, such as KNOCKBACK or STUN, end here.
			    default: return null;
			}
	    }
	    /// <summary>
	    /// Maps the same six elemental types as getParticleEffect, except EXPLODEONDEATH, to their
	    /// own explosion prefab; every other type, EXPLODEONDEATH included, falls back to the
	    /// generic explosionParticlePrefab.
	    /// </summary>
	    public static Transform getExplosionEffect(ArModifier.Type type) {
			switch (type) {
			    case ArModifier.Type.FIRE:
					return ArManagerReferences.attackPrefabs.fireExplosionParticlePrefab;
			    case ArModifier.Type.LIGHTNING:
					return ArManagerReferences.attackPrefabs.lightningExplosionParticlePrefab;
			    case ArModifier.Type.GRAVITY:
					return ArManagerReferences.attackPrefabs.gravityExplosionParticlePrefab;
			    case ArModifier.Type.FROST:
					return ArManagerReferences.attackPrefabs.frostExplosionParticlePrefab;
			    case ArModifier.Type.ACID:
					return ArManagerReferences.attackPrefabs.acidExplosionParticlePrefab;
				case ArModifier.Type.DRAIN:
					return ArManagerReferences.attackPrefabs.drainExplosionParticlePrefab;
			    default:
					return ArManagerReferences.attackPrefabs.explosionParticlePrefab;
			}
	    }
		/// <summary>
		/// Returns the stored array itself, not a copy, so writing to its elements changes the
		/// table for every later caller.
		/// </summary>
		public static string[] getModifierPrefix(ArModifier.Type type) {
			return ArModuleData.modifiers[(int)type].prefix;
		}
		/// <summary>
		/// Same sharing rule as getModifierPrefix applies to this second array.
		/// </summary>
		public static string[] getModifierPrefixB(ArModifier.Type type) {
			return ArModuleData.modifiers[(int)type].prefixB;
		}
		/// <summary>
		/// False for any row that omits implemented, including the blank final row.
		/// </summary>
		public static bool getImplemented(ArModifier.Type type) {
			return ArModuleData.modifiers[(int)type].implemented;
		}
		/// <summary>
		/// False for Area Damage, Multistrike, Cross-Shot, Piercing and the blank row.
		/// </summary>
		public static bool getVisualized(ArModifier.Type type) {
			return ArModuleData.modifiers[(int)type].visualized;
		}
		/// <summary>
		/// True only for Cross-Shot and Piercing.
		/// </summary>
		public static bool getBulletOnly(ArModifier.Type type) {
			return ArModuleData.modifiers[(int)type].bulletOnly;
		}
		
		/* ---------------- Hybrid modifiers ----------------- */
		public static string[,][] initHybridNames() {
			// Builds an N-by-N grid of three-name arrays, where N is the modifier table length.
			// Every cell first gets three empty strings so that getHybridName can index any pair
			// and rank without a null check.
			string[,][] hybridNames = new string[ArModuleData.modifiers.Length, ArModuleData.modifiers.Length][];
			for (int i = 0; i < ArModuleData.modifiers.Length; i++ ) {
				for (int j = 0; j < ArModuleData.modifiers.Length; j++) {
					hybridNames[i, j] = new string[] { string.Empty, string.Empty, string.Empty };
				}
			}
		  // Each pair is stored in one orientation only, with the first index as the first
		  // modifier; getHybridName tries both orders, so writing the same pair the other way
		  // round would make that entry win for calls that pass the pair in that order.
		  hybridNames[(int)ArModifier.Type.FIRE,(int)ArModifier.Type.FROST]        = new string[]{ "Freezerburn", "Frostfire", "Cryoburn" };
		  hybridNames[(int)ArModifier.Type.FIRE,(int)ArModifier.Type.LIGHTNING]    = new string[]{ "Welding", "Combustive", "Hellstorm" };
		  hybridNames[(int)ArModifier.Type.FIRE,(int)ArModifier.Type.ACID]         = new string[]{ "Sizzling", "Melting", "Torturous" };
		  hybridNames[(int)ArModifier.Type.FIRE,(int)ArModifier.Type.GRAVITY]      = new string[]{ "Pressurizer", "Vulcanic", "Supernova" };
		  hybridNames[(int)ArModifier.Type.ACID,(int)ArModifier.Type.EXPLODEONDEATH] = new string[]{ "Cursed", "Traitorous", "Reaping" };
		  hybridNames[(int)ArModifier.Type.LIGHTNING,(int)ArModifier.Type.MULTISTRIKE] = new string[]{ "Zapping", "Arcing", "Tempest" };
		  hybridNames[(int)ArModifier.Type.LIGHTNING,(int)ArModifier.Type.STUN]    = new string[]{ "Short Circuit", "Thunderclap", "EMP" };
		  hybridNames[(int)ArModifier.Type.MULTISTRIKE,(int)ArModifier.Type.AREADAMAGE] = new string[]{ "Hyper", "Ultra", "Limitbreak" };
		  hybridNames[(int)ArModifier.Type.KNOCKBACK,(int)ArModifier.Type.LAUNCH]  = new string[]{ "Roughouse", "Unruly", "Herculean" };
		  hybridNames[(int)ArModifier.Type.GRAVITY,(int)ArModifier.Type.FROST]     = new string[]{ "Frostgrasp", "Inescapable", "Plutonian" };
		  hybridNames[(int)ArModifier.Type.MULTISTRIKE,(int)ArModifier.Type.CROSS] = new string[]{ "Dualshot", "Equalizer", "Overloaded" };
		  hybridNames[(int)ArModifier.Type.GRAVITY,(int)ArModifier.Type.LIGHTNING] = new string[]{ "Magnetic", "Ionstorm", "Jovian" };
		  hybridNames[(int)ArModifier.Type.GRAVITY,(int)ArModifier.Type.EXPLODEONDEATH] = new string[]{ "Chainblast", "Botgrinder", "Oblivion" };
		  // An empty string at a rank means the pair has no hybrid name at that rank; here rank 1
		  // stays unnamed.
		  hybridNames[(int)ArModifier.Type.CROSS,(int)ArModifier.Type.AREADAMAGE] = new string[]{ string.Empty, "Warlord's", "Wasteland" };
		  hybridNames[(int)ArModifier.Type.ACID,(int)ArModifier.Type.AREADAMAGE]   = new string[]{ "Noxious", "Vaporizing", "Nanoplague" };
		  hybridNames[(int)ArModifier.Type.FROST,(int)ArModifier.Type.AREADAMAGE]  = new string[]{ "Hailstorm", "Iceburst", "Blizzard" };
		  hybridNames[(int)ArModifier.Type.FROST,(int)ArModifier.Type.KNOCKBACK]   = new string[]{ "Snowstorm", "Chillwind", "Avalanche" };
		  hybridNames[(int)ArModifier.Type.STUN,(int)ArModifier.Type.EXPLODEONDEATH] = new string[]{ "DDOS", "Viral", "Bitcrusher" };
		  hybridNames[(int)ArModifier.Type.STUN,(int)ArModifier.Type.AREADAMAGE]   = new string[]{ "Sonic", "Supersonic", "Concussive" };
		  hybridNames[(int)ArModifier.Type.ACID,(int)ArModifier.Type.PIERCE]            = new string[]{ "Fanged", "Viper", "Assassin's" };
		  hybridNames[(int)ArModifier.Type.MULTISTRIKE,(int)ArModifier.Type.LAUNCH] = new string[]{ "Clown's", "Juggler's", "Magician's" };
		  hybridNames[(int)ArModifier.Type.ACID,(int)ArModifier.Type.FROST]        = new string[]{ "Hunter's", "Cruel", "Heartless" };
		  // The same empty-at-low-rank pattern applies here and to the DRAIN pairs below.
		  hybridNames[(int)ArModifier.Type.DRAIN,(int)ArModifier.Type.EXPLODEONDEATH] = new string[]{ string.Empty, "Gluttonous", "Devouring" };
		  hybridNames[(int)ArModifier.Type.DRAIN,(int)ArModifier.Type.FROST]       = new string[]{ "Nursebot's", "Medic's", "Angelic" };
		  hybridNames[(int)ArModifier.Type.DRAIN,(int)ArModifier.Type.ACID]        = new string[]{ string.Empty, "Locust", "Nanoswarm" };
		  // Only rank 3 carries a name for this pair, so ranks 1 and 2 return empty.
		  hybridNames[(int)ArModifier.Type.DRAIN,(int)ArModifier.Type.PIERCE]      = new string[]{ string.Empty, string.Empty, "Cupid's" };
		  // A new grid is returned on each call; callers do not share one instance.
		  return hybridNames;
		}

		/// <summary>
		/// Rebuilds the full grid on every call. topRank is used as topRank - 1 into the three-name
		/// arrays, so it must be 1 to 3; 0 or 4 throws. It tries the cell for (modA, modB) first,
		/// then (modB, modA). For example, FROST, FIRE, 2 finds [FROST, FIRE][1] empty, then
		/// returns "Frostfire" from [FIRE, FROST][1]. DRAIN, PIERCE, 1 finds both cells empty and
		/// returns string.Empty.
		/// </summary>
		public static string getHybridName(ArModifier.Type modA, ArModifier.Type modB, int topRank) {
			string[,][] hybridNames = initHybridNames();
			// String inequality compares values, so only a name that is actually empty skips to
			// the reversed pair.
			if (hybridNames[(int)modA, (int)modB][topRank - 1] != string.Empty) {
				return hybridNames[(int)modA, (int)modB][topRank - 1];
			} else if (hybridNames[(int)modB, (int)modA][topRank - 1] != string.Empty) {
				return hybridNames[(int)modB, (int)modA][topRank - 1];
			}
			// Reached when neither ordering has a name at this rank, which covers every pair never
			// written in initHybridNames.
			return string.Empty;
		}
    }

    /* Passive data. */
    public static class PassiveData
    {
        /// <summary>
        /// Starts from the base name and, for multi-tier passives only, appends rankMarker once per
        /// rank. Armor Plating at rank 3 gives "Armor Plating+++". Phoenix Drive is not multi-tier,
        /// so its name is unchanged at any rank. A rank of 0 or less adds nothing.
        /// </summary>
        public static string getPassiveName(ArPassive.Type type, int rank) {
            string ret = ArModuleData.passives[(int)type].passiveName;
            // Non-multi-tier rows would add only empty markers anyway, but the check skips the
            // loop entirely for them.
            if (isMultiTier(type) && rank > 0) {
                for (int i = 0; i < rank; i++) {
                    ret += ArModuleData.passives[(int)type].rankMarker;
                }
            }
            return ret;
        }
        /// <summary>
        /// Indexes passives with (int)type and no range check, like every getter in this class.
        /// </summary>
        public static string getTooltipText(ArPassive.Type type) { return ArModuleData.passives[(int)type].tooltipName; }
        /// <summary>
        /// True only when the row's pluginClass equals checkClass exactly. Rows that never set it
        /// hold the enum's zero value.
        /// </summary>
        public static bool isClass(ArPassive.Type type, ArPlugin.Type checkClass) { return ArModuleData.passives[(int)type].pluginClass == checkClass; }
        /// <summary>
        /// Returned unchanged, for example 100 for Drone Controls and 3.5 for Quantum Drive.
        /// </summary>
        public static float getPassiveRarity(ArPassive.Type type) { return ArModuleData.passives[(int)type].rarity; }
        /// <summary>
        /// 0 for the Drone Controls row, which never sets it.
        /// </summary>
        public static float getPassiveImpact(ArPassive.Type type) { return ArModuleData.passives[(int)type].percentageImpact; }
        /// <summary>
        /// Every row holds 1, 2 or 3.
        /// </summary>
        public static int getTiervalue(ArPassive.Type type) { return ArModuleData.passives[(int)type].tierValue; }
        /// <summary>
        /// Also gates the markers in getPassiveName.
        /// </summary>
        public static bool isMultiTier(ArPassive.Type type) { return ArModuleData.passives[(int)type].multiTier; }
        /// <summary>
        /// Only the final NONE row leaves this false.
        /// </summary>
        public static bool isImplemented(ArPassive.Type type) { return ArModuleData.passives[(int)type].implemented; }
        /// <summary>
        /// Every row returns 1 or 11.
        /// </summary>
        public static int getFirstFloor(ArPassive.Type type) { return ArModuleData.passives[(int)type].firstFloor; }
    }
}
