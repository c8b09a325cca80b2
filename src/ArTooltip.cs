/*
 * Fills a tooltip panel with the details of one piece of equipment, drawn in one of two child
 * groups: a module layout or a plugin layout. Awake finds every label and sprite once by hierarchy
 * path, and Start fetches the icon components and then hides the panel. Each Set method writes the
 * item's values into those cached widgets, stores its id in equipmentId, raises
 * OnEquipmentSelected and turns on just one group. Drone plugins are drawn with the module layout.
 * When the loadout changes, the stored id and loadoutType are sent again, and Hide resets the id
 * to -1.
 */
using System;
using UnityEngine;

public class ArTooltip : MonoBehaviour
{
  /// <summary>
  /// Each path is searched under modulePieces or pluginPieces and must match that hierarchy
  /// exactly. Find's result is chained straight into GetComponent, so a missing child throws,
  /// except for the gesture sprite and the plugin icon, which are null-checked.
  /// </summary>
  private const string FIND_MODULE_NAME_LABEL = "Module/Module Name (Label)";
  private const string FIND_MODULE_NAME_BACKGROUND = "Module/Module Name Background (Sprite)";
  private const string FIND_MODULE_RANK_VALUE_LABEL = "Rank/Rank Value (Label)";
  private const string FIND_MODULE_TYPE_RARITY_LABEL = "Type/Type Rarity (Label)";
  private const string FIND_MODULE_TYPE_NAME_LABEL = "Type/Type Type (Label)";
  private const string FIND_DAMAGE_LABEL = "Points/Stats Grid/Stat 1/Damage Value (Label)";
  private const string FIND_CHARGES_LABEL = "Points/Stats Grid/Stat 2/Charges Value (Label)";
  private const string FIND_COOLDOWN_LABEL = "Points/Stats Grid/Stat 3/Cooldown Value (Label)";
  private const string FIND_MODIFIER_1_SPRITE = "Points/Modifiers Grid/Modifier 1/Modifier Icon (Sprite)";
  private const string FIND_MODIFIER_2_SPRITE = "Points/Modifiers Grid/Modifier 2/Modifier Icon (Sprite)";
  private const string FIND_MODIFIER_3_SPRITE = "Points/Modifiers Grid/Modifier 3/Modifier Icon (Sprite)";
  private const string FIND_MODIFIER_4_SPRITE = "Points/Modifiers Grid/Modifier 4/Modifier Icon (Sprite)";
  private const string FIND_MODIFIER_1_TYPE_LABEL = "Points/Modifiers Grid/Modifier 1/Modifier Type (Label)";
  private const string FIND_MODIFIER_2_TYPE_LABEL = "Points/Modifiers Grid/Modifier 2/Modifier Type (Label)";
  private const string FIND_MODIFIER_3_TYPE_LABEL = "Points/Modifiers Grid/Modifier 3/Modifier Type (Label)";
  private const string FIND_MODIFIER_4_TYPE_LABEL = "Points/Modifiers Grid/Modifier 4/Modifier Type (Label)";
  private const string FIND_MODIFIER_1_RANK_LABEL = "Points/Modifiers Grid/Modifier 1/Modifier Rank (Label)";
  private const string FIND_MODIFIER_2_RANK_LABEL = "Points/Modifiers Grid/Modifier 2/Modifier Rank (Label)";
  private const string FIND_MODIFIER_3_RANK_LABEL = "Points/Modifiers Grid/Modifier 3/Modifier Rank (Label)";
  private const string FIND_MODIFIER_4_RANK_LABEL = "Points/Modifiers Grid/Modifier 4/Modifier Rank (Label)";
  /// <summary>
  /// The X label of a modifier row is shown beside its rank only when that rank is not 1.
  /// </summary>
  private const string FIND_MODIFIER_1_X_LABEL = "Points/Modifiers Grid/Modifier 1/Modifier X (Label)";
  private const string FIND_MODIFIER_2_X_LABEL = "Points/Modifiers Grid/Modifier 2/Modifier X (Label)";
  private const string FIND_MODIFIER_3_X_LABEL = "Points/Modifiers Grid/Modifier 3/Modifier X (Label)";
  private const string FIND_MODIFIER_4_X_LABEL = "Points/Modifiers Grid/Modifier 4/Modifier X (Label)";
  /// <summary>
  /// Optional: Awake keeps _gestureSprite null when this child is absent, and every later use
  /// checks for that.
  /// </summary>
  private const string FIND_GESTURE_SPRITE = "Gesture Sprite (Animated)";
  /// <summary>
  /// Looked up in Start rather than Awake, as is the plugin icon below.
  /// </summary>
  private const string FIND_MODULE_SPRITE = "Module/Module Icon/ModuleIcon(Clone)";
  private const string FIND_PLUGIN_NAME_LABEL = "Plugin/Plugin Name (Label)";
  private const string FIND_PLUGIN_NAME_BACKGROUND = "Plugin/Plugin Name Background (Sprite)";
  /// <summary>
  /// Same strings as the module rank and type paths, but searched under pluginPieces, so they find
  /// different objects.
  /// </summary>
  private const string FIND_PLUGIN_RANK_VALUE_LABEL = "Rank/Rank Value (Label)";
  private const string FIND_PLUGIN_TYPE_RARITY_LABEL = "Type/Type Rarity (Label)";
  private const string FIND_PLUGIN_TYPE_NAME_LABEL = "Type/Type Type (Label)";
  private const string FIND_PLUGIN_PASSIVE_1_NAME_LABEL = "Passives/Passive Grid/Passive 1/Passive Name (Label)";
  private const string FIND_PLUGIN_PASSIVE_2_NAME_LABEL = "Passives/Passive Grid/Passive 2/Passive Name (Label)";
  private const string FIND_PLUGIN_PASSIVE_3_NAME_LABEL = "Passives/Passive Grid/Passive 3/Passive Name (Label)";
  private const string FIND_PLUGIN_PASSIVE_1_EXPLAIN_LABEL = "Passives/Passive Grid/Passive 1/Passive Explain (Label)";
  private const string FIND_PLUGIN_PASSIVE_2_EXPLAIN_LABEL = "Passives/Passive Grid/Passive 2/Passive Explain (Label)";
  private const string FIND_PLUGIN_PASSIVE_3_EXPLAIN_LABEL = "Passives/Passive Grid/Passive 3/Passive Explain (Label)";
  private const string FIND_PLUGIN_FLAVOR_QUOTE_LABEL = "Flavor/Flavor Quote (Label)";
  private const string FIND_PLUGIN_FLAVOR_AUTHOR_LABEL = "Flavor/Flavor Author (Label)";
  private const string FIND_PLUGIN_SPRITE = "Plugin/Plugin Icon (Anchor)/PluginIcon(Clone)";
  private const string FIND_UNSAVED_DIVOT = "Tooltip Unsaved Divot";

  // Module Pieces
  private readonly UISprite[] _modifierSprites = new UISprite[4];
  /// <summary>
  /// The four modifier arrays are filled by index in Awake. Index i in each array belongs to the
  /// same row, which the Set methods fill from the modifier at position i.
  /// </summary>
  private readonly UILabel[] _modifierTypes = new UILabel[4];
  private readonly UILabel[] _modifierRanks = new UILabel[4];
  private readonly UILabel[] _modifierXs = new UILabel[4];
  private UILabel _moduleNameLabel;
  private UISlicedSprite _moduleNameBackground;
  private UILabel _moduleRankLabel;
  private UILabel _moduleTypeRarityLabel;
  private UILabel _moduleTypeTypeLabel;
  private UILabel _dmgLabel;
  private UILabel _useLabel;
  private UILabel _cdnLabel;
  private UISpriteAnimation _gestureSprite;
  private ArModuleIcon _moduleSprite;

  // Plugin Pieces
  private readonly UILabel[] _passiveNames = new UILabel[3];
  /// <summary>
  /// Three passive rows. SetGenericPlugin loops over all of them and hides any row that has no
  /// matching passive.
  /// </summary>
  private readonly UILabel[] _passiveExplains = new UILabel[3];
  private UILabel _pluginNameLabel;
  private UISlicedSprite _pluginNameBackground;
  private UILabel _pluginRankLabel;
  private UILabel _pluginTypeRarityLabel;
  private UILabel _pluginTypeTypeLabel;
  private UILabel _pluginFlavorQuote;
  private UILabel _pluginFlavorAuthor;
  private ArPluginIcon _pluginSprite;

  private GameObject _unsavedDivot;

  /// <summary>
  /// The type that LoadoutOnChanged sends with equipmentId. The SetLoadout methods set it, and a
  /// drone plugin is stored as MODULE.
  /// </summary>
  [HideInInspector] public ArEquipment.EquipmentType loadoutType;

  public GameObject modulePieces;
  public GameObject pluginPieces;

  /// <summary>
  /// -1 means nothing is shown. Awake and Hide set it, the Set methods overwrite it with the item's
  /// id, and LoadoutOnChanged sends nothing while it is -1.
  /// </summary>
  [HideInInspector] public int equipmentId;

  [HideInInspector] public bool showMap;

  public Action onClickAction;

  /// <summary>
  /// Caches every widget under both groups once, so the Set methods only assign values. equipmentId
  /// starts at -1 before any Set call can run.
  /// </summary>
  private void Awake()
  {
    Transform moduleParent = modulePieces.transform;

    // Get references to module pieces
    equipmentId = -1;
    _moduleNameLabel = moduleParent.Find(FIND_MODULE_NAME_LABEL).GetComponent<UILabel>();
    _moduleNameBackground = moduleParent.Find(FIND_MODULE_NAME_BACKGROUND).GetComponent<UISlicedSprite>();
    _moduleRankLabel = moduleParent.Find(FIND_MODULE_RANK_VALUE_LABEL).GetComponent<UILabel>();
    _moduleTypeRarityLabel = moduleParent.Find(FIND_MODULE_TYPE_RARITY_LABEL).GetComponent<UILabel>();
    _moduleTypeTypeLabel = moduleParent.Find(FIND_MODULE_TYPE_NAME_LABEL).GetComponent<UILabel>();
    _dmgLabel = moduleParent.Find(FIND_DAMAGE_LABEL).GetComponent<UILabel>();
    _useLabel = moduleParent.Find(FIND_CHARGES_LABEL).GetComponent<UILabel>();
    _cdnLabel = moduleParent.Find(FIND_COOLDOWN_LABEL).GetComponent<UILabel>();
    _modifierSprites[0] = moduleParent.Find(FIND_MODIFIER_1_SPRITE).GetComponent<UISprite>();
    _modifierSprites[1] = moduleParent.Find(FIND_MODIFIER_2_SPRITE).GetComponent<UISprite>();
    _modifierSprites[2] = moduleParent.Find(FIND_MODIFIER_3_SPRITE).GetComponent<UISprite>();
    _modifierSprites[3] = moduleParent.Find(FIND_MODIFIER_4_SPRITE).GetComponent<UISprite>();
    _modifierTypes[0] = moduleParent.Find(FIND_MODIFIER_1_TYPE_LABEL).GetComponent<UILabel>();
    _modifierTypes[1] = moduleParent.Find(FIND_MODIFIER_2_TYPE_LABEL).GetComponent<UILabel>();
    _modifierTypes[2] = moduleParent.Find(FIND_MODIFIER_3_TYPE_LABEL).GetComponent<UILabel>();
    _modifierTypes[3] = moduleParent.Find(FIND_MODIFIER_4_TYPE_LABEL).GetComponent<UILabel>();
    _modifierRanks[0] = moduleParent.Find(FIND_MODIFIER_1_RANK_LABEL).GetComponent<UILabel>();
    _modifierRanks[1] = moduleParent.Find(FIND_MODIFIER_2_RANK_LABEL).GetComponent<UILabel>();
    _modifierRanks[2] = moduleParent.Find(FIND_MODIFIER_3_RANK_LABEL).GetComponent<UILabel>();
    _modifierRanks[3] = moduleParent.Find(FIND_MODIFIER_4_RANK_LABEL).GetComponent<UILabel>();
    _modifierXs[0] = moduleParent.Find(FIND_MODIFIER_1_X_LABEL).GetComponent<UILabel>();
    _modifierXs[1] = moduleParent.Find(FIND_MODIFIER_2_X_LABEL).GetComponent<UILabel>();
    _modifierXs[2] = moduleParent.Find(FIND_MODIFIER_3_X_LABEL).GetComponent<UILabel>();
    _modifierXs[3] = moduleParent.Find(FIND_MODIFIER_4_X_LABEL).GetComponent<UILabel>();

    // The gesture child is optional, so this result is checked before GetComponent, unlike the
    // lookups above it.
    Transform gestureSprite = moduleParent.Find(FIND_GESTURE_SPRITE);

    if (gestureSprite != null)
    {
      _gestureSprite = gestureSprite.GetComponent<UISpriteAnimation>();
    }

    Transform pluginParent = pluginPieces.transform;

    // Get references to plugin pieces
    _pluginNameLabel = pluginParent.Find(FIND_PLUGIN_NAME_LABEL).GetComponent<UILabel>();
    _pluginNameBackground = pluginParent.Find(FIND_PLUGIN_NAME_BACKGROUND).GetComponent<UISlicedSprite>();
    _pluginRankLabel = pluginParent.Find(FIND_PLUGIN_RANK_VALUE_LABEL).GetComponent<UILabel>();
    _pluginTypeRarityLabel = pluginParent.Find(FIND_PLUGIN_TYPE_RARITY_LABEL).GetComponent<UILabel>();
    _pluginTypeTypeLabel = pluginParent.Find(FIND_PLUGIN_TYPE_NAME_LABEL).GetComponent<UILabel>();
    _passiveNames[0] = pluginParent.Find(FIND_PLUGIN_PASSIVE_1_NAME_LABEL).GetComponent<UILabel>();
    _passiveNames[1] = pluginParent.Find(FIND_PLUGIN_PASSIVE_2_NAME_LABEL).GetComponent<UILabel>();
    _passiveNames[2] = pluginParent.Find(FIND_PLUGIN_PASSIVE_3_NAME_LABEL).GetComponent<UILabel>();
    _passiveExplains[0] = pluginParent.Find(FIND_PLUGIN_PASSIVE_1_EXPLAIN_LABEL).GetComponent<UILabel>();
    _passiveExplains[1] = pluginParent.Find(FIND_PLUGIN_PASSIVE_2_EXPLAIN_LABEL).GetComponent<UILabel>();
    _passiveExplains[2] = pluginParent.Find(FIND_PLUGIN_PASSIVE_3_EXPLAIN_LABEL).GetComponent<UILabel>();
    _pluginFlavorQuote = pluginParent.Find(FIND_PLUGIN_FLAVOR_QUOTE_LABEL).GetComponent<UILabel>();
    _pluginFlavorAuthor = pluginParent.Find(FIND_PLUGIN_FLAVOR_AUTHOR_LABEL).GetComponent<UILabel>();
  }

  /// <summary>
  /// Runs after Awake, so the cached widgets already exist when Hide clears the groups, switches
  /// off the collider and resets equipmentId.
  /// </summary>
  private void Start()
  {
    _moduleSprite = modulePieces.transform.Find(FIND_MODULE_SPRITE).GetComponent<ArModuleIcon>();
    Transform pluginIconTransform = pluginPieces.transform.Find(FIND_PLUGIN_SPRITE);

    if (pluginIconTransform != null)
    {
      _pluginSprite = pluginIconTransform.GetComponent<ArPluginIcon>();
    }

    Hide();
  }

  /// <summary>
  /// The loadout handler is added here and removed in OnDisable, so it runs only while this
  /// component is enabled.
  /// </summary>
  private void OnEnable()
  {
    ArEventManager.Loadout.OnChanged += LoadoutOnChanged;
  }

  private void OnDisable()
  {
    ArEventManager.Loadout.OnChanged -= LoadoutOnChanged;
  }

  /// <summary>
  /// Runs onClickAction when one is assigned; a null action is skipped.
  /// </summary>
  private void OnClick()
  {
    if (onClickAction != null)
    {
      onClickAction();
    }
  }

  /// <summary>
  /// Hides the plugin group and fills the module layout. Then it records MODULE, the type that
  /// LoadoutOnChanged will send later.
  /// </summary>
  public void SetLoadoutModule(ArModule module, int slotId)
  {
    pluginPieces.SetActive(false);

    SetModule(module);

    loadoutType = ArEquipment.EquipmentType.MODULE;
  }

  /// <summary>
  /// The collider is enabled before the type check. A NONE module therefore returns with the
  /// collider on, the widgets and groups left as before, and no event raised.
  /// </summary>
  public void SetModule(ArModule module)
  {
    // Enable the collider
    collider.enabled = true;

    if (module.moduleType == ArModule.Type.NONE)
    {
      return;
    }

    _moduleNameLabel.text = module.name.ToUpper();
    // The rarity enum is cast to int to index the color table. A rarity whose value is 2 uses
    // MODULE_ICON_RARITY_COLORS[2], both here and for the rarity label.
    _moduleNameBackground.color = ArTypes.Colors.MODULE_ICON_RARITY_COLORS[(int) module.rarity];
    _moduleRankLabel.text = module.rank.ToString();
    _moduleTypeRarityLabel.text = module.rarity.ToString();
    _moduleTypeRarityLabel.color = ArTypes.Colors.MODULE_ICON_RARITY_COLORS[(int) module.rarity];
    _moduleTypeTypeLabel.text = module.moduleType.ToString();
    _dmgLabel.text = module.damage.ToString();
    _useLabel.text = module.uses.ToString();
    _cdnLabel.text = module.cooldown.ToString();

    _moduleSprite.SetIcon(module);

    if (_gestureSprite != null)
    {
      _gestureSprite.gameObject.SetActive(true);
      // The module type, cast to int, picks the animation prefix that the gesture sprite plays.
      _gestureSprite.namePrefix =
        ArTypes.Sprites.GESTURE_SPRITE_REFERENCES[(int) module.moduleType];
    }

    // Row i of the cached arrays shows the module's modifier at index i.
    for (int i = 0; i < module.modifiers.Length; i++)
    {
      ArModifier modifier = module.modifiers[i];

      // A null slot or a NONE type hides the whole row, so widgets filled by an earlier item don't
      // stay on screen.
      if (modifier == null || modifier.type == ArModifier.Type.NONE)
      {
        _modifierRanks[i].gameObject.SetActive(false);
        _modifierSprites[i].gameObject.SetActive(false);
        _modifierTypes[i].gameObject.SetActive(false);
        _modifierXs[i].gameObject.SetActive(false);
      }
      else
      {
        _modifierSprites[i].spriteName =
          ArTypes.Sprites.MODIFIER_SPRITE_REFERENCES[(int) modifier.type];
        _modifierSprites[i].color =
          ArTypes.Colors.MODULE_ICON_MODIFIER_TINTS[(int) modifier.type];
        _modifierRanks[i].text = modifier.rank.ToString();
        _modifierTypes[i].text = ArTypes.Labels.EXPLAIN_MODIFIER_STRINGS[(int) modifier.type].ToUpper();

        // A rank 3 modifier shows "3" with its X label, while a rank 1 modifier shows only its
        // icon and type.
        if (modifier.rank == 1)
        {
          _modifierRanks[i].gameObject.SetActive(false);
          _modifierXs[i].gameObject.SetActive(false);
        }
        else
        {
          _modifierRanks[i].gameObject.SetActive(true);
          _modifierXs[i].gameObject.SetActive(true);
        }

        _modifierSprites[i].gameObject.SetActive(true);
        _modifierTypes[i].gameObject.SetActive(true);
      }
    }

    // The id is stored before the event is raised, so LoadoutOnChanged can send the same id again
    // later.
    equipmentId = module.id;

    // Invoking a delegate that has no subscribers would throw, so the event is raised only when it
    // is non-null.
    if (ArEventManager.Loadout.OnEquipmentSelected != null)
    {
      ArEventManager.Loadout.OnEquipmentSelected(equipmentId, ArEquipment.EquipmentType.MODULE);
    }

    modulePieces.SetActive(true);
    pluginPieces.SetActive(false);
  }

  /// <summary>
  /// Starts as PLUGIN, then switches to MODULE for drones. SetDronePlugin draws a drone with the
  /// module layout and announces it as MODULE, and this keeps LoadoutOnChanged consistent with
  /// that.
  /// </summary>
  public void SetLoadoutPlugin(ArPlugin plugin, int slotId)
  {
    modulePieces.SetActive(false);

    SetPlugin(plugin);

    loadoutType = ArEquipment.EquipmentType.PLUGIN;

    if (plugin.pluginType == ArPlugin.Type.DRONE)
    {
      loadoutType = ArEquipment.EquipmentType.MODULE;
    }
  }

  /// <summary>
  /// Routes by plugin type: DRONE goes to the module layout, any type other than NONE goes to the
  /// plugin layout, and NONE only enables the collider.
  /// </summary>
  public void SetPlugin(ArPlugin plugin)
  {
    // Enable the collider
    collider.enabled = true;

    if (plugin.pluginType == ArPlugin.Type.DRONE)
    {
      SetDronePlugin(plugin);
    }
    else if (plugin.pluginType != ArPlugin.Type.NONE)
    {
      SetGenericPlugin(plugin);
    }
  }

  /// <summary>
  /// Combines two sources. Name, damage, uses, cooldown and modifiers come from DroneSlot, while
  /// rarity and rank come from the plugin itself.
  /// </summary>
  private void SetDronePlugin(ArPlugin plugin)
  {
    // Show Module Pieces
    _moduleNameLabel.text = plugin.DroneSlot.name.ToUpper();
    _moduleNameBackground.color = ArTypes.Colors.MODULE_ICON_RARITY_COLORS[(int) plugin.rarity];
    _moduleRankLabel.text = plugin.rank.ToString();
    _moduleTypeRarityLabel.text = plugin.rarity.ToString();
    _moduleTypeRarityLabel.color = ArTypes.Colors.MODULE_ICON_RARITY_COLORS[(int) plugin.rarity];
    _dmgLabel.text = plugin.DroneSlot.damage.ToString();
    _useLabel.text = plugin.DroneSlot.uses.ToString();
    _cdnLabel.text = plugin.DroneSlot.cooldown.ToString();

    ArModule drone = plugin.DroneSlot;

    // moduleType is set to DRONE before the type label and SetIcon read it, so both show the drone
    // type.
    drone.moduleType = ArModule.Type.DRONE;

    _moduleTypeTypeLabel.text = drone.moduleType.ToString();
    _moduleSprite.SetIcon(drone);

    // Set up the modifiers.
    for (int i = 0; i < plugin.DroneSlot.modifiers.Length; i++)
    {
      ArModifier modifier = plugin.DroneSlot.modifiers[i];

      if (modifier == null || modifier.type == ArModifier.Type.NONE)
      {
        _modifierRanks[i].gameObject.SetActive(false);
        _modifierSprites[i].gameObject.SetActive(false);
        _modifierTypes[i].gameObject.SetActive(false);
        _modifierXs[i].gameObject.SetActive(false);
      }
      else
      {
        _modifierSprites[i].spriteName = ArTypes.Sprites.MODIFIER_SPRITE_REFERENCES[(int) modifier.type];
        _modifierSprites[i].color = ArTypes.Colors.MODULE_ICON_MODIFIER_TINTS[(int) modifier.type];
        _modifierRanks[i].text = modifier.rank.ToString();
        _modifierTypes[i].text = ArTypes.Labels.EXPLAIN_MODIFIER_STRINGS[(int) modifier.type].ToUpper();

        if (modifier.rank == 1)
        {
          _modifierRanks[i].gameObject.SetActive(false);
          _modifierXs[i].gameObject.SetActive(false);
        }
        else
        {
          _modifierRanks[i].gameObject.SetActive(true);
          _modifierXs[i].gameObject.SetActive(true);
        }

        _modifierSprites[i].gameObject.SetActive(true);
        _modifierTypes[i].gameObject.SetActive(true);
      }
    }

    // The gesture animation is hidden here, and SetModule turns it back on for regular modules.
    if (_gestureSprite != null)
    {
      _gestureSprite.gameObject.SetActive(false);
    }

    equipmentId = plugin.id;

    // Raised as MODULE, which matches the loadoutType that SetLoadoutPlugin stores for drones.
    if (ArEventManager.Loadout.OnEquipmentSelected != null)
    {
      ArEventManager.Loadout.OnEquipmentSelected(equipmentId, ArEquipment.EquipmentType.MODULE);
    }

    // Show this transform and make sure that the other doesn't.
    modulePieces.SetActive(true);
    pluginPieces.SetActive(false);
  }

  /// <summary>
  /// Fills the plugin layout and its passive rows, stores the id, raises PLUGIN and then shows only
  /// pluginPieces.
  /// </summary>
  private void SetGenericPlugin(ArPlugin plugin)
  {
    // Show Plugin Pieces
    _pluginNameLabel.text = plugin.name.ToUpper();
    _pluginNameBackground.color = ArTypes.Colors.MODULE_ICON_RARITY_COLORS[(int) plugin.rarity];
    _pluginRankLabel.text = plugin.rank.ToString();
    _pluginTypeRarityLabel.text = plugin.rarity.ToString();
    _pluginTypeRarityLabel.color = ArTypes.Colors.MODULE_ICON_RARITY_COLORS[(int) plugin.rarity];
    _pluginTypeTypeLabel.text = plugin.pluginType.ToString();
    // The flavor quote and author are fixed text, the same for every plugin.
    _pluginFlavorQuote.text = "'And so it goes...'";
    _pluginFlavorAuthor.text = "-Billy Pilgrim";
    // The plugin icon is optional because Start assigns it only when the child exists.
    if (_pluginSprite != null)
    {
      _pluginSprite.SetIcon(plugin);
    }

    // Setup the passives.
    for (int i = 0; i < _passiveNames.Length; i++)
    {
      // The length check comes first, so a plugin with two passives never reads passives[2]; the
      // third row is simply hidden.
      if (i >= plugin.passives.Length || plugin.passives[i] == null || plugin.passives[i].type == ArPassive.Type.NONE)
      {
        _passiveNames[i].gameObject.SetActive(false);
        _passiveExplains[i].gameObject.SetActive(false);
      }
      else
      {
        _passiveNames[i].text = plugin.passives[i].ToString().ToUpper();

        // PHOENIX_DRIVE gets fixed text. The three cooldown passives say "Decreases" and all
        // others say "Increases". For example, a TotalImpact of 10 gives "... by 10%!".
        if (plugin.passives[i].type == ArPassive.Type.PHOENIX_DRIVE)
        {
          _passiveExplains[i].text = "Grants an extra life. Burns out after one use.";
        }
        else if (plugin.passives[i].type == ArPassive.Type.DECREASE_EXPLOSIVE_COOLDOWN ||
                 plugin.passives[i].type == ArPassive.Type.DECREASE_MELEE_COOLDOWN ||
                 plugin.passives[i].type == ArPassive.Type.DECREASE_RANGED_COOLDOWN)
        {
          _passiveExplains[i].text = "Decreases " + plugin.passives[i].getName() +
                                     " by " + plugin.passives[i].TotalImpact() + "%!";
        }
        else
        {
          _passiveExplains[i].text = "Increases " + plugin.passives[i].getName() +
                                    " by " + plugin.passives[i].TotalImpact() + "%!";
        }

        _passiveNames[i].gameObject.SetActive(true);
        _passiveExplains[i].gameObject.SetActive(true);
      }
    }

    // Raised as PLUGIN, the same type SetLoadoutPlugin records for non-drone plugins.
    equipmentId = plugin.id;

    if (ArEventManager.Loadout.OnEquipmentSelected != null)
    {
      ArEventManager.Loadout.OnEquipmentSelected(equipmentId, ArEquipment.EquipmentType.PLUGIN);
    }

    // Show this transform and make sure that the other doesn't.
    pluginPieces.SetActive(true);
    modulePieces.SetActive(false);
  }

  /// <summary>
  /// Sends the current id and loadoutType again after any loadout change, so listeners see the
  /// shown item again. Nothing is sent while the tooltip is hidden (-1) or the event has no
  /// subscribers.
  /// </summary>
  private void LoadoutOnChanged()
  {
    if (equipmentId != -1 && ArEventManager.Loadout.OnEquipmentSelected != null)
    {
      ArEventManager.Loadout.OnEquipmentSelected(equipmentId, loadoutType);
    }
  }

  // Hide the tooltip and disable the collider.
  public void Hide()
  {
    // Resetting to -1 stops LoadoutOnChanged from announcing the hidden item again.
    equipmentId = -1;
    pluginPieces.SetActive(false);
    modulePieces.SetActive(false);

    collider.enabled = false;
  }
}
