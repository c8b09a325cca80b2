/*
 * Builds the end-of-run results screen from the session stored on ArWhiteBoard. Awake looks up
 * every label, sprite, grid and holder by a fixed path below this object. Start then raises the
 * PostSession event and clears the checkpoint. It shows the win or lose background, then hands off
 * to CampaignScreen or RaidScreen depending on the session's raidMode. Both screens fill the
 * shared header labels. Campaign runs also lay out scrap bonuses, loot slots, and either the
 * favourite module or the enemy that dealt the most damage, while raid runs show the treasure
 * reward and its modifiers or passives.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArResultsScreen : MonoBehaviour
{

	#region STATIC EDITOR FIND STRINGS
	
	/// <summary>
	/// Shrinks the worst enemy shown on a lost campaign run, and scales its feet particles' start
	/// speed and start size.
	/// </summary>
	private const float WORST_ENEMY_SCALE = .075f;
	/// <summary>
	/// Fraction of the collected scrap taken as the fail penalty; the int cast in CampaignScreen
	/// drops the remainder.
	/// </summary>
	private const float REDUCTION_CONSTANT = .25f;
	private const int COMBO_CONSTANT = 10; //multiplied by combo

	//GENERAL OBJECTS
	private const string FIND_GENERAL_OBJECTS = "GENERAL OBJECTS";
		/// <summary>
		/// Paths are relative to this object's transform and resolved once in Awake, so renaming or
		/// moving any child in the hierarchy breaks the lookup.
		/// </summary>
		private const string FIND_WIN_LOSE_LABEL = "GENERAL OBJECTS/WinLose (Sprite)";
		private const string FIND_ENEMY_KILLED_LABEL = "GENERAL OBJECTS/HEADER (Right Anchor)/Enemies Killed Value (Label)";
		private const string FIND_FLOOR_FINISH_LABEL = "GENERAL OBJECTS/HEADER (Right Anchor)/Floor Finish (Label)";
		private const string FIND_COMBO_VALUE = "GENERAL OBJECTS/COMBO (Right Anchor)/Combo Value (Label)";

		private const string FIND_TIME_COMPLETED = "GENERAL OBJECTS/TIME (Right Anchor)/Time Value (Label)";

		/// <summary>
		/// These two names are looked up directly under the root, not under the GENERAL OBJECTS
		/// group.
		/// </summary>
		private const string FIND_BACKGROUND_WIN = "background_flair_win";
		private const string FIND_BACKGROUND_LOSE = "background_flair_lose";

	//CAMPAIGN OBJECTS
	private const string FIND_CAMPAIGN_OBJECTS = "CAMPAIGN OBJECTS";
		private const string FIND_LOOT_LABEL = "CAMPAIGN OBJECTS/LOOT (BotLeft Anchor)/Loot Label";
		private const string FIND_LOOT_GRID = "CAMPAIGN OBJECTS/LOOT (BotLeft Anchor)/Loot Grid";
		private const string FIND_LOOT_OBJECTS_1 = "CAMPAIGN OBJECTS/LOOT (BotLeft Anchor)/Loot Grid/Loot 1";
		private const string FIND_LOOT_OBJECTS_2 = "CAMPAIGN OBJECTS/LOOT (BotLeft Anchor)/Loot Grid/Loot 2";
		private const string FIND_LOOT_OBJECTS_3 = "CAMPAIGN OBJECTS/LOOT (BotLeft Anchor)/Loot Grid/Loot 3";
		private const string FIND_LOOT_OBJECTS_4 = "CAMPAIGN OBJECTS/LOOT (BotLeft Anchor)/Loot Grid/Loot 4";
		private const string FIND_LOOT_PLUGIN_1 = "CAMPAIGN OBJECTS/LOOT (BotLeft Anchor)/Loot Grid/Loot Plugin 1";
		private const string FIND_LOOT_PLUGIN_2 = "CAMPAIGN OBJECTS/LOOT (BotLeft Anchor)/Loot Grid/Loot Plugin 2";

		private const string FIND_SCRAP_COLLECTED_LABEL = "CAMPAIGN OBJECTS/SCRAP (Left Anchor)/FOUND/Scrap Found Value";
		private const string FIND_BONUS_GRID = "CAMPAIGN OBJECTS/SCRAP (Left Anchor)/BONUSES";
		private const string FIND_SCRAP_BONUS_1 = "CAMPAIGN OBJECTS/SCRAP (Left Anchor)/BONUSES/1 Combo Bonus";
		private const string FIND_SCRAP_BONUS_2 = "CAMPAIGN OBJECTS/SCRAP (Left Anchor)/BONUSES/2 Floor Bonus";
		private const string FIND_SCRAP_BONUS_3 = "CAMPAIGN OBJECTS/SCRAP (Left Anchor)/BONUSES/3 Death Penalty";
		private const string FIND_SCRAP_BONUS_VALUE_1 = "CAMPAIGN OBJECTS/SCRAP (Left Anchor)/BONUSES/1 Combo Bonus/Bonus Value 1";
		private const string FIND_SCRAP_BONUS_VALUE_2 = "CAMPAIGN OBJECTS/SCRAP (Left Anchor)/BONUSES/2 Floor Bonus/Bonus Value 2";
		private const string FIND_SCRAP_BONUS_VALUE_3 = "CAMPAIGN OBJECTS/SCRAP (Left Anchor)/BONUSES/3 Death Penalty/Bonus Value 3";
		private const string FIND_SCRAP_TOTAL_LABEL = "CAMPAIGN OBJECTS/SCRAP (Left Anchor)/TOTAL/Scrap Total Value";

		private const string FIND_TOP_WIN_GROUP = "CAMPAIGN OBJECTS/TOP THING (Right Anchor)/TOP MODULE (WIN)";
		private const string FIND_TOP_LOSE_GROUP = "CAMPAIGN OBJECTS/TOP THING (Right Anchor)/TOP ENEMY (LOSE)";
		private const string FIND_TOP_WEAPON_NAME = "CAMPAIGN OBJECTS/TOP THING (Right Anchor)/TOP MODULE (WIN)/Top Weapon Name";
		private const string FIND_TOP_WEAPON_SPRITE = "CAMPAIGN OBJECTS/TOP THING (Right Anchor)/TOP MODULE (WIN)/Top Weapon";
		private const string FIND_TOP_ENEMY_NAME = "CAMPAIGN OBJECTS/TOP THING (Right Anchor)/TOP ENEMY (LOSE)/Top Enemy Name";
		private const string FIND_TOP_ENEMY_HOLDER = "CAMPAIGN OBJECTS/TOP THING (Right Anchor)/TOP ENEMY (LOSE)/Top Enemy Holder";

	//RAID OBJECTS
	private const string FIND_RAID_OBJECTS = "RAID OBJECTS";
		private const string FIND_MINI_SCRAP_VALUE = "RAID OBJECTS/MINISCRAP (Bottom Anchor)/miniScrap_win";

		private const string FIND_TREASURE_EQUIPMENT = "RAID OBJECTS/TREASURE (Left Anchor)/SUCCESS/Treasure";
		private const string FIND_TREASURE_NAME = "RAID OBJECTS/TREASURE (Left Anchor)/SUCCESS/treasure_name";
		private const string FIND_TREASURE_RANK = "RAID OBJECTS/TREASURE (Left Anchor)/SUCCESS/treasure_rankValue";
		private const string FIND_TREASURE_RARITY = "RAID OBJECTS/TREASURE (Left Anchor)/SUCCESS/treasure_rarity";
		private const string FIND_TREASURE_TYPE = "RAID OBJECTS/TREASURE (Left Anchor)/SUCCESS/treasure_type";
		private const string FIND_TREASURE_WITH = "RAID OBJECTS/TREASURE (Left Anchor)/SUCCESS/treasure_with";
		private const string FIND_TREASURE_MOD1 = "RAID OBJECTS/TREASURE (Left Anchor)/SUCCESS/treasure_MODS/MOD 1/modifier";
		private const string FIND_TREASURE_MOD2 = "RAID OBJECTS/TREASURE (Left Anchor)/SUCCESS/treasure_MODS/MOD 2/modifier";
		private const string FIND_TREASURE_MOD3 = "RAID OBJECTS/TREASURE (Left Anchor)/SUCCESS/treasure_MODS/MOD 3/modifier";
		private const string FIND_TREASURE_MOD4 = "RAID OBJECTS/TREASURE (Left Anchor)/SUCCESS/treasure_MODS/MOD 4/modifier";

	#endregion

	#region EDITOR VARIABLES
	//GENERAL OBJECTS
	private GameObject _campaignObjects;
	private GameObject _raidObjects;

	//GENERAL OBJECTS
	private GameObject _backgroundWin;
	private GameObject _backgroundLose;
	private UISprite _winLose;
	private UILabel _enemiesKilled;
	private UILabel _floorFinish;
	private UILabel _maxCombo; //also called "best combo"
	private UILabel _timeCompleted;

	//CAMPAIGN OBJECTS
	private UILabel _lootLabel;
	private UIGrid _lootGrid;
	/// <summary>
	/// Six slots, filled in Awake in path order: indices 0 to 3 are the loot objects, 4 and 5 the
	/// loot plugins.
	/// </summary>
	private GameObject[] _lootObjects = new GameObject[6];

	private UILabel _scrapCollected;
	private UIGrid _bonusGrid;
	/// <summary>
	/// Index 0 is the combo bonus, 1 the floor bonus and 2 the death penalty, and CampaignScreen
	/// toggles the rows by these indices.
	/// </summary>
	private GameObject[] _scrapBonuses = new GameObject[3];
	private UILabel[] _scrapBonusValues = new UILabel[3];
	private UILabel _scrapTotal;

	private GameObject _topWinGroup;
	private GameObject _topLoseGroup;
	private UILabel _topWeaponName;
	private ArEquipmentHolder _topWeapon;
	private UILabel _topEnemyName;
	private Transform _topEnemyHolder;

	//RAID OBJECTS
	private UILabel _miniScrapValue;
	private ArEquipmentHolder _treasureEquipmentHolder;
	private UILabel _treasureName;
	private UILabel _treasureRank;
	private UILabel _treasureRarity;
	private UILabel _treasureType;
	private UILabel _treasureWith;
	/// <summary>
	/// Allocated in Awake with four labels, one per modifier or passive slot on the treasure.
	/// </summary>
	private UILabel[] _treasureMOD;
	#endregion

	//persistant information for the results screen
	private Session _theInfo;

	//variables for scrap UI
	[HideInInspector]
	public int currentScrap = 0; //scrap collected before bonuses end
	[HideInInspector]
	public int floorBonus = 0;
	[HideInInspector]
	public int comboBonus = 0;
	[HideInInspector]
	public int failPenalty = 0;

	//variables for loot UI
	[HideInInspector]
	public bool[] lootGained = new bool[4]; //bools representing gained loot

	//variables for treasure UI
	[HideInInspector]
	public int numMods = 0;

	//debug variables
	public ArEnemyController debugWorstEnemy;

	//used in scaling the worst enemy found
	static readonly Vector3 OFFSET_PRE_SHOW_ENEMY = new Vector3(0, 0, 1000);

	/// <summary>
	/// Transform.Find returns null for a missing path, and calling .gameObject or GetComponent on
	/// that null throws, so every path above must exist. Unity runs Awake before Start, which
	/// relies on all of these references.
	/// </summary>
	void Awake()
	{
		_treasureMOD = new UILabel[4];

		Transform findRoot = transform;

		//General Object Searching
		_campaignObjects = findRoot.Find(FIND_CAMPAIGN_OBJECTS).gameObject;
		_raidObjects = findRoot.Find(FIND_RAID_OBJECTS).gameObject;

		//BACKGROUND ELEMENTS
		_backgroundWin = findRoot.Find(FIND_BACKGROUND_WIN).gameObject;
		_backgroundLose = findRoot.Find(FIND_BACKGROUND_LOSE).gameObject;
		_winLose = findRoot.Find(FIND_WIN_LOSE_LABEL).GetComponent<UISprite>();
		_enemiesKilled = findRoot.Find(FIND_ENEMY_KILLED_LABEL).GetComponent<UILabel>();
		_floorFinish = findRoot.Find(FIND_FLOOR_FINISH_LABEL).GetComponent<UILabel>();
		_timeCompleted = findRoot.Find(FIND_TIME_COMPLETED).GetComponent<UILabel>();
		_maxCombo = findRoot.Find(FIND_COMBO_VALUE).GetComponent<UILabel>();

		//CAMPAIGN REWARD RUN ELEMENTS
		_lootLabel = findRoot.Find(FIND_LOOT_LABEL).GetComponent<UILabel>();
		_lootGrid = findRoot.Find(FIND_LOOT_GRID).GetComponent<UIGrid>();
		_lootObjects[0] = findRoot.Find(FIND_LOOT_OBJECTS_1).gameObject;
		_lootObjects[1] = findRoot.Find(FIND_LOOT_OBJECTS_2).gameObject;
		_lootObjects[2] = findRoot.Find(FIND_LOOT_OBJECTS_3).gameObject;
		_lootObjects[3] = findRoot.Find(FIND_LOOT_OBJECTS_4).gameObject;
		_lootObjects[4] = findRoot.Find(FIND_LOOT_PLUGIN_1).gameObject;
		_lootObjects[5] = findRoot.Find(FIND_LOOT_PLUGIN_2).gameObject;

		_scrapCollected = findRoot.Find(FIND_SCRAP_COLLECTED_LABEL).GetComponent<UILabel>();
		_bonusGrid = findRoot.Find(FIND_BONUS_GRID).GetComponent<UIGrid>();
		_scrapBonuses[0] = findRoot.Find(FIND_SCRAP_BONUS_1).gameObject;
		_scrapBonuses[1] = findRoot.Find(FIND_SCRAP_BONUS_2).gameObject;
		_scrapBonuses[2] = findRoot.Find(FIND_SCRAP_BONUS_3).gameObject;
		_scrapBonusValues[0] = findRoot.Find(FIND_SCRAP_BONUS_VALUE_1).GetComponent<UILabel>();
		_scrapBonusValues[1] = findRoot.Find(FIND_SCRAP_BONUS_VALUE_2).GetComponent<UILabel>();
		_scrapBonusValues[2] = findRoot.Find(FIND_SCRAP_BONUS_VALUE_3).GetComponent<UILabel>();
		_scrapTotal = findRoot.Find(FIND_SCRAP_TOTAL_LABEL).GetComponent<UILabel>();

		_topWinGroup = findRoot.Find(FIND_TOP_WIN_GROUP).gameObject;
		_topLoseGroup = findRoot.Find(FIND_TOP_LOSE_GROUP).gameObject;
		_topWeaponName = findRoot.Find(FIND_TOP_WEAPON_NAME).GetComponent<UILabel>();
		_topWeapon = findRoot.Find(FIND_TOP_WEAPON_SPRITE).GetComponent<ArEquipmentHolder>();
		_topEnemyName = findRoot.Find(FIND_TOP_ENEMY_NAME).GetComponent<UILabel>();
		_topEnemyHolder = findRoot.Find(FIND_TOP_ENEMY_HOLDER);

		//RAID REWARD RUN ELEMENTS
		_miniScrapValue = findRoot.Find(FIND_MINI_SCRAP_VALUE).GetComponent<UILabel>();
		_treasureEquipmentHolder = findRoot.Find(FIND_TREASURE_EQUIPMENT).GetComponent<ArEquipmentHolder>();
		_treasureName = findRoot.Find(FIND_TREASURE_NAME).GetComponent<UILabel>();
		_treasureRank = findRoot.Find(FIND_TREASURE_RANK).GetComponent<UILabel>();
		_treasureRarity = findRoot.Find(FIND_TREASURE_RARITY).GetComponent<UILabel>();
		_treasureType = findRoot.Find(FIND_TREASURE_TYPE).GetComponent<UILabel>();
		_treasureWith = findRoot.Find(FIND_TREASURE_WITH).GetComponent<UILabel>();
		_treasureMOD[0] = findRoot.Find(FIND_TREASURE_MOD1).GetComponent<UILabel>();
		_treasureMOD[1] = findRoot.Find(FIND_TREASURE_MOD2).GetComponent<UILabel>();
		_treasureMOD[2] = findRoot.Find(FIND_TREASURE_MOD3).GetComponent<UILabel>();
		_treasureMOD[3] = findRoot.Find(FIND_TREASURE_MOD4).GetComponent<UILabel>();
	}

	// Use this for initialization
	void Start () 
	{

		//***********[[Save user data to persistance]]*************
		_theInfo = ArWhiteBoard.session;

		// Invoking the event with no subscribers would throw, hence the null check; handlers
		// receive the same session object this screen reads afterwards.
		if(ArEventManager.Game.PostSession != null)
		{
			ArEventManager.Game.PostSession(_theInfo);
		}

		// The checkpoint is cleared only after the post-session handlers have run.
		ArCheckpoint.Clear();

		//***********[[Logic for turning on/off run summary screens]]*************
		//if victory, turn on the campaign/raid win groups, else, turn on the lose groups

		_backgroundWin.SetActive(_theInfo.victory);
		// Together with the line above, exactly one of the two backgrounds is active, chosen by
		// the session's victory flag.
		_backgroundLose.SetActive(!_theInfo.victory);

		//if gauntlet, turn on the treasure reward page, else turn on the regular page
		if(!_theInfo.raidMode) CampaignScreen();
		else RaidScreen();
	}

	void CampaignScreen()
	{
		_raidObjects.SetActive(false);
		_campaignObjects.SetActive(true);

		// The floor bonus equals the depth reached, and the combo bonus is ten per best-combo
		// point, e.g. a best combo of 7 gives 70.
		currentScrap = _theInfo.currentScrap;
		floorBonus = _theInfo.depth; //arbitrary at the moment
		comboBonus = _theInfo.bestCombo * COMBO_CONSTANT;

		// Truncated toward zero, e.g. 250 scrap * 0.25 = 62.5 becomes 62.
		failPenalty = (int)(currentScrap*REDUCTION_CONSTANT);
		_scrapBonusValues[0].text = "0";
		_scrapBonusValues[1].text = "0";
		_scrapBonusValues[2].text = "0";
		_scrapCollected.text = "0";
		// The total label starts at the global scrap count as it stands now, not at the sum of the
		// values computed above.
		_scrapTotal.text = ArProgress.globalScrap.ToString();

		//********[[INFORMATION SETUP]]**********
		_timeCompleted.text = CreateTimeString();
		_floorFinish.text = ArUtil.CreateFloorString();
		_maxCombo.text = CreateComboString();
		_enemiesKilled.text = _theInfo.enemiesBeaten.ToString();

		// A slot whose holder has no equipment, or whose equipment is stashed, is destroyed; every
		// other slot is activated.
		for(int i = 0; i < _lootObjects.Length; i++)
		{
			ArEquipment equipment = _lootObjects[i].GetComponent<ArEquipmentHolder>().equipment;

			if(equipment == null)
				Destroy(_lootObjects[i]);
			else if(equipment.stashed)
				Destroy(_lootObjects[i]);
			else
				_lootObjects[i].SetActive(true);
		}

		// Destroy only takes effect at the end of the frame, so slots queued above still compare
		// non-null here, and this loop sets every slot inactive.
		for(int i = 0; i < _lootObjects.Length; i++)
		{
			if(_lootObjects[i] != null)
				_lootObjects[i].SetActive(false);
		}

		if(_theInfo.victory)
		{
			_winLose.spriteName = "results_win";
			_lootLabel.text = "LOOT FOUND";

			// On a win the combo and floor bonus rows show and the death penalty row hides; the
			// lose branch does the reverse.
			_scrapBonuses[0].SetActive(true);
			_scrapBonuses[1].SetActive(true);
			_scrapBonuses[2].SetActive(false);

			if(_theInfo.favoriteModule != null)
			{
				// The favourite module from the session is wrapped in a new ArModule, and that
				// object supplies both the upper-cased name and the equipment shown in the holder.
				ArModule favoriteModule = new ArModule(_theInfo.favoriteModule, false);

				//do not appear to track kills with modules, untill the usage of the Module hud and stuff
				_topWeaponName.text = favoriteModule.name.ToUpper();
				_topWeapon.equipment = favoriteModule;

				_topWinGroup.SetActive(true);
			}
			else 
				_topWinGroup.SetActive(false);

			_topLoseGroup.SetActive(false);
		}
		else if(!_theInfo.victory)
		{
			_winLose.spriteName = "results_fail";
			_lootLabel.text = "LOOT LOST";

			_scrapBonuses[0].SetActive(false);
			_scrapBonuses[1].SetActive(false);
			_scrapBonuses[2].SetActive(true);

			// Scans every recorded enemy for the highest damageDealt. Because the test is a strict
			// greater-than, an enemy that dealt zero damage is never picked, and on a tie the
			// first entry in dictionary enumeration order wins.
			float maxDamageDone = 0.0f;
			SessionStatics.EnemyDefinition maxDamageEnemy = null;

			foreach(KeyValuePair<long, SessionStatics.EnemyDefinition> entry in SessionStatics.enemyFavorDict)
			{
				if(entry.Value.damageDealt > maxDamageDone)
				{
					maxDamageDone = entry.Value.damageDealt;
					maxDamageEnemy = entry.Value;
				}
			}

			// When no enemy qualified and the inspector field is set, a placeholder definition is
			// built from that controller, carrying a generated common module.
			if(maxDamageEnemy == null && debugWorstEnemy != null) //debug, if no worst enemy was found
			{
				maxDamageEnemy = new SessionStatics.EnemyDefinition(debugWorstEnemy, ArModuleGen.GenerateModule(15, true, ArEquipment.Rarity.COMMON, ArModule.Type.NONE, false), 0);
			}

			//********[[enemy infromatin overview gen]]**********
			if(maxDamageEnemy != null)
			{
				// The enemy is spawned from the stored prefab and flagged for the results screen,
				// with its health ring off, before it is parented under the holder.
				ArEnemyController enemy = ArEnemyController.InstantiateEnemy(maxDamageEnemy.enemyPrefab.gameObject);
				enemy.onResultsScreen = true;
				enemy.character.showHealthRing = false;
				enemy.size = enemy.resultsSize;

				Transform enemyTrans = enemy.transform;
				enemyTrans.parent = _topEnemyHolder;
				enemyTrans.localPosition = enemy.resultsOffset;
				// Size is first set to resultsSize and then multiplied by resultsSize again and by
				// the scale, e.g. a resultsSize of 2 gives 2 * 2 * 0.075 = 0.3.
				enemy.size = enemy.resultsSize*enemy.size*WORST_ENEMY_SCALE;
				
				//hides enemy prompt until enemyLabel is full
				_topEnemyHolder.transform.localPosition += OFFSET_PRE_SHOW_ENEMY;

				// An enemy that carried a module gets it as its body weapon and is marked as a
				// mini boss; the same module also adds an adjective to the displayed name below.
				if(maxDamageEnemy.module != null)
				{
					enemy.enemyBody.weapon = maxDamageEnemy.module;
					enemy.isMiniBoss = true;
				}

				ParticleSystem feetParticles = enemy.enemyLegs.GetComponentInChildren<ParticleSystem>();

				if(feetParticles != null)
				{
					feetParticles.startSpeed *= WORST_ENEMY_SCALE;
					// Gravity uses its own, smaller factor instead of WORST_ENEMY_SCALE.
					feetParticles.gravityModifier *= .01875f;
					feetParticles.startSize *= WORST_ENEMY_SCALE;
				}

				if(maxDamageEnemy.module != null)
					_topEnemyName.text = (maxDamageEnemy.module.GetNameAdjective() + " " + enemy.resultsName).ToUpper();
				else
					_topEnemyName.text = enemy.resultsName.ToUpper();

			}
			else
				_topEnemyName.text = "NONE";

			_topLoseGroup.SetActive(true);
			_topWinGroup.SetActive(false);

		}

		// Rows and loot slots were toggled or destroyed above, so both grids are asked to lay out
		// their children again.
		_bonusGrid.repositionNow = true;
		_lootGrid.repositionNow = true;
	}

	/// <summary>
	/// Hides the campaign group and shows the raid group. On a win it shows the treasure from
	/// ArWhiteBoard.raidReward; on a loss it only changes the result sprite. The header labels are
	/// filled in both cases.
	/// </summary>
	void RaidScreen()
	{
		_campaignObjects.SetActive(false);
		_raidObjects.SetActive(true);

		//********[initialize satus bar]*******
		currentScrap = _theInfo.currentScrap;

		//********[[INFORMATION SETUP]]**********
		_miniScrapValue.text = "0";
		_timeCompleted.text = CreateTimeString();
		_floorFinish.text = ArUtil.CreateFloorString();
		_maxCombo.text = CreateComboString();
		_enemiesKilled.text = _theInfo.enemiesBeaten.ToString();

		//********[treasure equipment setup]*******
		if(_theInfo.victory)
		{
			_winLose.spriteName = "results_win";

			// The rest of this branch reads the reward back through the holder's equipment
			// property.
			_treasureEquipmentHolder.equipment = ArWhiteBoard.raidReward;

			ArRarityIndicator rarity = _treasureEquipmentHolder.GetComponent<ArRarityIndicator>();

			ArEquipment equipment = _treasureEquipmentHolder.equipment;
			if(equipment.equipmentType == ArEquipment.EquipmentType.MODULE)
			{
				ArModule module = (ArModule)equipment;

				// Modifier i is written to label i. Empty or NONE modifiers have their label
				// destroyed, while real ones add to numMods.
				for(int i = 0; i < module.modifiers.Length; i++)
				{
					ArModifier mod = module.modifiers[i];
					if(mod != null && mod.type != ArModifier.Type.NONE)
					{
						_treasureMOD[i].text = ArTypes.Labels.EXPLAIN_MODIFIER_STRINGS[(int)mod.type].ToUpper();
						numMods++;
					}
					else
					{
						// This destroys the UILabel component only; its GameObject stays in place.
						Destroy(_treasureMOD[i]);
					}
				}

				_treasureType.text = module.moduleType.ToString().ToUpper();
				rarity.ShowRarityBorders(true);
			}
			else if(equipment.equipmentType == ArEquipment.EquipmentType.PLUGIN)
			{
				ArPlugin plugin = (ArPlugin)equipment;

				// Passive i is written to label i. A bullet drone passive shows the plugin's drone
				// slot name instead of the passive's description text. Unused labels are left
				// untouched in this branch.
				for(int i = 0; i < plugin.passives.Length; i++)
				{
					ArPassive passive = plugin.passives[i];
					if(passive != null && passive.type != ArPassive.Type.NONE)
					{
						if(passive.type == ArPassive.Type.BULLET_DRONE)
						{
							_treasureMOD[i].text = plugin.DroneSlot.name.ToUpper();
						}
						else
						{
							_treasureMOD[i].text = ArTypes.Labels.EXPLAIN_PASSIVE_STRINGS[(int)passive.type].ToUpper();
						}
						
						numMods++;
					}
				}

				_treasureType.text = "PLUGIN";
				rarity.ShowRarityBorders(false);
			}

			
			_treasureName.text = equipment.name.ToUpper();
			_treasureRarity.text = equipment.rarity.ToString().ToUpper();
			// The colour is looked up by the rarity's enum value, so the colour table must have an
			// entry for every rarity.
			_treasureRarity.color = ArTypes.Colors.MODULE_ICON_RARITY_COLORS[(int)equipment.rarity];
			// The rarity text starts fully transparent.
			_treasureRarity.alpha = 0;
			_treasureRank.text = equipment.rank.ToString().ToUpper();

			// When no modifier or passive was shown, the "with" label is removed as well.
			if(numMods == 0)
			{
				Destroy(_treasureWith);
			}
		}
		else if(!_theInfo.victory)
		{
			_winLose.spriteName = "results_fail";
		}
	}

	/// <summary>
	/// Splits the whole seconds played into hours, minutes and seconds, each padded to two digits.
	/// For example, 3725 seconds gives 1 hour, leaving 125, then 2 minutes, leaving 5, so the
	/// result is "01:02:05". Hours of 100 or more simply print more digits.
	/// </summary>
	string CreateTimeString()
	{
		int time = (int)_theInfo.timePlayed;
		int reference = 0;

		int hours = time/3600;

		reference = time - hours*3600;

		int minute = reference/60;

		reference = reference - minute*60;

		int second = reference;

		return hours.ToString("00") + ":" + minute.ToString("00") + ":" + second.ToString("00");
	}

	/// <summary>
	/// Integer division makes the test true for combos 0 to 9, which get a leading zero: 7 gives
	/// "x07", while 12 gives "x12".
	/// </summary>
	string CreateComboString()
	{
		string toRet = string.Empty;

		if(_theInfo.bestCombo/10 < 1)
		{
			toRet = "x0" + _theInfo.bestCombo;
		}
		else
		{
			toRet = "x" + _theInfo.bestCombo;
		}

		return toRet;
	}
}
