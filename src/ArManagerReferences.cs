/*
    Name: ArManagerReferences
    Purpose: Static container for storing references to application-wide singleton objects.
*/

static public class ArManagerReferences
{
    // Static Manager References
    public static ArAttackPrefabs           attackPrefabs;
    /// <summary>
    /// Each field stays null until its manager assigns it, as ArTutorialLoadout and
    /// ArTutorialPopupManager do in Awake. Reading a field earlier returns null. Being static,
    /// these fields outlive scene loads and keep whatever object was last assigned.
    /// </summary>
    public static ArCombatPrefabs           combatPrefabs;
    public static ArFloorManager            floorManager;
    public static ArMusicManager            musicManager;
    public static ArMenuMusicManager        menuMusicManager;
    public static ArResultsMusicManager     resultMusicManager;
    public static ArPauseManager            pauseManager;
    public static ArSoundManager            soundManager;
    public static ArCursorManager           cursorManager;
    public static ArLoadout                 loadout;
    public static ArHUDManager              hudManager;
    public static ArPopupManager            popupManager;
    public static ArItemDropPrefabs         itemPrefabs;
    public static ArGameplayText            textPrefabs;
    public static ArGameplayControls        gameplayControls;
    public static ArDragDropControls        dragDropControls;
    public static ArStatusEffectPrefabs     statusEffectPrefabs;
    public static ArMiscPrefabs             miscPrefabs;

    // NEW stuff
    public static ArCombatManager combatManager;
    /// <summary>
    /// This is a property, not a field. It calls ArTimeManager.GetInstance() on every read, cannot
    /// be assigned, and caches nothing here.
    /// </summary>
    public static ArTimeManager timeManager { get { return ArTimeManager.GetInstance(); } }

    // Tutorial Stuff
    public static ArTutorialPopupManager tutorialPopups;
    /// <summary>
    /// Assigned by ArTutorialLoadout.Awake. ArTutorialIntroRoom calls WipeLoadout through it.
    /// </summary>
    public static ArTutorialLoadout      tutorialLoadout;

    // Alert Stuff
    public static ArAlertManager         alertManager;

    // Inventory Stuff
    public static ArInventoryManager         inventoryManager;

};
