/*
 * Runs a tutorial room on the first visit. It spawns an airborne enemy that drops a ready-made
 * slash module and disables the doors. The enemy's module drop is set, and once the room is
 * cleared the equipping popup shows after a short pause. Then an ambush follows as soon as the
 * loadout holds two modules. The event handlers only set flags or spawn the ambush, and Update
 * turns the cleared flag into the delayed popup.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Room responsible for activites related to fist tutorial activities.
/// Monobehavior residing on first room.
/// </summary>
public class ArLearnBladeRoom : ArTutorialRoom
{
    private const float DUMMY_PAUSE_DURATION = 1.0f;
    private const int AMBUSH_ENEMY_COUNT = 4;

    /// <summary>
    /// _gotModule makes the popup coroutine start only once, and _ambushed limits the ambush to a
    /// single spawn.
    /// </summary>
    private bool _killedBladeEnemy = false;
    private bool _gotModule = false;
    private bool _ambushed = false;
    
#pragma warning disable 0649
    public GameObject[] ambushEnemies;
    public GameObject bladeEnemyPrefab;
#pragma warning restore 0649

    private GameObject _bladeEnemy;
    private ArModule _myFirstBladeModule;

    /// <summary>
    /// Each subscription here is paired with a removal in OnDisable, so a disabled room stops
    /// reacting to these events.
    /// </summary>
    private void OnEnable()
    {
        ArEventManager.Loadout.OnChanged += SurpriseAttack;
        ArEventManager.Combat.OnRoomCleared += TriggerPopup;
    }

    private void OnDisable()
    {
        ArEventManager.Loadout.OnChanged -= SurpriseAttack;
        ArEventManager.Combat.OnRoomCleared -= TriggerPopup;
    }

    private void Start()
    {
        // Setup runs only while the room data is unvisited, so re-entering the room does not spawn
        // the enemy again.
        if (!_room.data.visited)
        {
            _room.Combatify();
            CreateModule();

            ArEnemyController enemyController =  ArEnemyController.InstantiateEnemy(bladeEnemyPrefab);
            _bladeEnemy = enemyController.gameObject;
            // The drop is the module from CreateModule, so CreateModule must run first.
            enemyController.enemyBody.weaponDrop = _myFirstBladeModule;
            enemyController.dropsItsModule = true;

            //put blade enemy in the air
            ArManagerReferences.floorManager.currRoom.gameRoom.combat.PlaceEnemyInAir(_bladeEnemy, 0.5f, 0.5f);

            _room.combat.enemies.Add(_bladeEnemy);
            _room.contents.Add(_bladeEnemy.GetComponent<ArPosition>());

            DisableDoors();
            ArManagerReferences.tutorialPopups.Reset();
        }
    }

    private void CreateModule()
    {
        _myFirstBladeModule = new ArModule(ArModule.Type.SLASH, 1, 90, 2.5f, 4, "My First Slasher", null, 0, ArEquipment.Rarity.COMMON);
    }

    private IEnumerator DummyPause()
    {
        yield return new WaitForSeconds(DUMMY_PAUSE_DURATION);
        ArManagerReferences.tutorialPopups.TeachEquippingPopup();
    }

    private void Update()
    {
        if (!_room.data.visited && _killedBladeEnemy && !_gotModule)
        {
            StartCoroutine(DummyPause());
            _gotModule = true;
        }

        TestPlayerHealth();
    }

    private void SurpriseAttack()
    {
        // This handler fires on every loadout change but acts only at exactly two modules, on a
        // first visit, and before any ambush.
        if (ArLoadout.GetModuleCount() == 2 && !_room.data.visited && !_ambushed)
        {
            _room.Combatify();
            _ambushed = true;
            _room.SpawnAmbush(ambushEnemies, AMBUSH_ENEMY_COUNT);
            ReEnableDoors();
        }
    }

    private void TriggerPopup(ArCombatRoom combat)
    {
        if (!_room.data.visited)
        {
            _killedBladeEnemy = true;
        }
    }
}
