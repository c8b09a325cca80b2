/*
 * Holds the game's global events as static Action delegates, grouped by area in nested static
 * classes. Code elsewhere subscribes with += and unsubscribes with -=, often in OnEnable and
 * OnDisable, and raises an event by invoking the field, which runs every handler in subscription
 * order. A field with no handlers is null, so invoking it throws unless the caller checks first,
 * as the tutorial intro room does for OnTutorialBegin. A few fields start out holding an
 * ArUnlocker or ArMath handler, so that handler runs without anyone subscribing. Nested static
 * fields are set when their class is first touched, so those starting handlers are in place before
 * any subscription made through that class.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;


public static class ArEventManager
{
    public static class Player
    {
        /// <summary>
        /// Starts holding ArUnlocker.OnPlayerHit. Subscribers must use += so it stays attached;
        /// assigning with = anywhere would drop it.
        /// </summary>
        public static Action<ArCharacter> OnHit = ArUnlocker.OnPlayerHit;
        public static Action<GameObject> OnDeath; // Called when player dies
        public static Action<GameObject> OnHeal; // Any healing 
        public static Action<Vector3> OnStaggerStart;
        public static Action OnPlayerMove;
        public static Action OnPlayerDash;
    }

    public static class Combat
    {
        public static Action<ArCombatRoom> OnRoomCleared;
        public static Action<float> OnComboIncreased; // Temporary or bad name it doesn't really tell you which multiplier it is

        /// <summary>
        /// Raised with the module that attacked; other code decides what counts as an attack.
        /// </summary>
        public static Action<ArModule> OnAttack;
        public static Action<ArComboTracker> OnComboChanged;
        /// <summary>
        /// Starts holding ArUnlocker.OnHyperFilled. As with OnHyperEnd below, assigning with =
        /// would remove the unlocker handler.
        /// </summary>
        public static Action OnHyperFilled = ArUnlocker.OnHyperFilled;
        public static Action OnHyperStart;
        public static Action OnHyperEnd = ArUnlocker.OnHyperEnd;
        public static Action<Vector3> OnScreenShake;
        public static Action<ArModule> OnCooldown;
    }

    public static class Screen
    {
        /// <summary>
        /// Starts holding ArMath.SetBackXDir, so any raise of this event reruns that method after
        /// an aspect change.
        /// </summary>
        public static Action OnAspectRatioChanged = ArMath.SetBackXDir;
    }

    public static class Loadout
    {
        public static Action OnChanged; // any time something in the loadout is changed.
    
        public static Action BeginLoadoutDrag;
        public static Action EndLoadoutDrag;

        public static Action<int, ArEquipment.EquipmentType> OnEquipmentSelected;
        public static Action OnEquipmentDeselected;
        /// <summary>
        /// Starts holding ArUnlocker.LoadoutEquipped, so each raise also reaches the unlocker with
        /// the equipped item.
        /// </summary>
        public static Action<ArEquipment> Equipped = ArUnlocker.LoadoutEquipped;
        public static Action<ArEquipment> OnEquipmentDragStart; 
        public static Action<ArEquipment> OnEquipmentDragEnd;
        
        public static Action<ArModule[]> UsableModulesOnCooldown;
    }

    public static class Dungeon
    {
        public static Action<ArRoomData> OnRoomExplored; // Called when a room is discovered
        public static Action<ArRoomData> OnRoomEntered;
        public static Action<ArRoomData> OnRoomExited;
    
        public static Action<ArFloor, ArFloorGenerator> OnFloorEntered;
        public static Action OnFloorExit;
        public static Action<ArGameRoom> OnRoomInitialized;
    
        public static Action OnDungeonExit;
        
        public static Action CloseDoors;
    }

    public static class Enemy
    {
        public static Action<GameObject> OnDeath;
        public static Action<GameObject> OnHit;
    }

    public static class Equipment
    {
        /// <summary>
        /// Carries the item, its equipment type and where the interaction came from, as an
        /// ArEquipmentHolder.Source.
        /// </summary>
        public static Action<ArEquipment, ArEquipment.EquipmentType, ArEquipmentHolder.Source> Interact;
        public static Action<ArEquipment> OnOpenStandalone;
        public static Action<ArEquipment> OnCloseStandalone;
    }
    
    public static class Floor
    {
        public static Action Generate;
    }

    public static class Game
    {
        public static Action OnGamePaused;
        public static Action OnGameUnpaused;
    
        public static Action OnLevelUnloaded;
        
        /// <summary>
        /// Raised with the Session object, so handlers can read the results of the session that
        /// just ended.
        /// </summary>
        public static Action<Session> PostSession;
    }

    public static class HUD
    {
        public static Action<int, bool> TooltipShiftChanged; // right, left
        public static Action UpdateScrapHUD;
        public static Action UpdateDoorUnlocked;
        public static Action<bool> ToggleTrashIcon;
        public static Action<bool> ToggleRecycleIcon;
        
        public static Action TriggerWreckursionHPBar;
        
        public static Action OpenMap;
        public static Action CloseMap;
    }

    public static class Inventory
    {
        public static Action OnChanged;
        public static Action OnFiltersChanged;
        public static Action Opened;
        public static Action Closed;
    }

    public static class MainMenu
    {
        public static Action<int> OnMenuTransition;
    }
    
    public static class Population
    {
        /// <summary>
        /// Carries a direction and an array of GameObject lists, one list per array slot.
        /// </summary>
        public static Action<ArDirection, System.Collections.Generic.List<GameObject>[]> OnEnemiesPlaced;
        public static Action<GameObject[], int> OnAmbushNumbered;
        public static Action<ArCombatDifficulty> OnAmbushDifficulty; // this sets up the wave to have new values
        public static Action<ArCharacter> OnBossSpawned;
    }
    
    // Only ArPopupManager needs to listen to these events, the rest should use ArPopupManager to get the results from the popups they opened
    public static class Popup
    {
        public static Action PopupOpened;
        public static Action PopupClosed;
    }

    public static class Raid
    {
        public static Action<ArRoomData> OnRaidBegin;

        public static Action<int> OnRaidRoundChange;
        public static Action OnRaidEnd;
    }

    public static class Social
    {
        public static Action<ArShare.Target> Share;
        public static Action LoginFacebook;
        public static Action LogoutFacebook;
        public static Action LoginTwitter;
        public static Action LogoutTwitter;
    }

    public static class Special
    {
        public static Action OnUseTerminal;
    }
    
    public static class Store
    {
        public static Action<int, int> StoreUpdateScrap;
        public static Action RespinPurchased;
    }

    public static class Tutorial
    {
        public static Action OnTutorialBegin;
    }
    
    /// <summary>
    /// These two sit directly on ArEventManager rather than in a nested group.
    /// </summary>
    public static Action OnNoCheckpoint;
    public static Action OnResumeCheckpoint;
    
    // I guessss it doesn't hurt
    private static void ClearMemory()
    {
        // Unloads assets that nothing references and then forces a full garbage collection.
        // UnloadUnusedAssets returns an AsyncOperation that is not awaited here, so the unload may
        // still be running when GC.Collect runs.
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }
}
