/*
 * Runs a tutorial room that teaches dashing on the first visit. After a short pause it shows a
 * combat intro popup, spawns a bullet enemy once that popup is closed, and damages the enemy once
 * for each of the first five dashes. After the fifth dash a modules popup follows. Picking up the
 * module then re-enables the doors and raises the room-cleared event directly. Update polls the
 * popup state and the dash count, and _closedPopup and _roomCompleted make each step happen once.
 */
using System;
using System.Collections;
using UnityEngine;

public class ArLearnBulletRoom : ArTutorialRoom
{
    private const float PAUSE = 0.5f;
    private const float MODULE_PAUSE_DURATION = 1.5f;

    private bool _closedPopup = false;
    private bool _roomCompleted = false;   
    /// <summary>
    /// This counts the dashes that hurt the enemy, and CountDashes caps it at 5.
    /// </summary>
    private int _validDashes = 0;
    
#pragma warning disable 0649
    public GameObject bulletEnemyPrefab;
#pragma warning restore 0649

    private GameObject _bulletEnemy;
    private ArEnemyController _bulletEnemyController;
    private ArModule _module;

    private void OnEnable()
    {
        ArEventManager.Player.OnPlayerDash += CountDashes;
        ArEventManager.Loadout.OnChanged += PickedUpFirstModule;
    }

    private void OnDisable()
    {
        ArEventManager.Player.OnPlayerDash -= CountDashes;
        ArEventManager.Loadout.OnChanged -= PickedUpFirstModule;
    }

    private void Start()
    {
        if (!_room.data.visited)
        {
            ArManagerReferences.tutorialPopups.Reset();
            StartCoroutine(PauseThenPopup());
            CreateModule();
        }
    }

    private void CreateModule()
    {
        _module = new ArModule(ArModule.Type.BULLET, 1, 70, 3.0f, 6, "EZ Kill Blaster", null, 0, ArEquipment.Rarity.COMMON);
    }

    private IEnumerator PauseThenPopup()
    {
        yield return new WaitForSeconds(PAUSE);
        ArManagerReferences.tutorialPopups.CombatIntroPopup();
    }

    private IEnumerator PauseAllowModuleToAppear()
    {
        yield return new WaitForSeconds(MODULE_PAUSE_DURATION);
        ArManagerReferences.tutorialPopups.TeachModulesPopup();
    }

    private void Update()
    {
        if (!_room.data.visited)
        {
            // spawn enemy after popup
            if (ArManagerReferences.tutorialPopups.CurrentPopupClosed() && !_closedPopup)
            {
                _closedPopup = true;
                SpawnBulletEnemy();
            }

            // pop dashing tutorial, spawn module after 5 dashes
            if (_validDashes >= 5 && !_roomCompleted)
            {
                _roomCompleted = true;
                StartCoroutine(PauseAllowModuleToAppear());
            }
        }

        TestPlayerHealth();
    }

    private void CountDashes()
    {
        // Dashes count only after SpawnBulletEnemy has set the controller, so dashes made before
        // the popup is closed are ignored.
        if (!_room.data.visited && _validDashes < 5 && _bulletEnemyController != null)
        {
            _validDashes++;
            // Each hit removes a fifth of (maxHealth + 1), so five dashes add up to that amount.
            _bulletEnemyController.character.Damage((_bulletEnemyController.character.maxHealth + 1) / 5, Color.white);
        }
    }

    private void PickedUpFirstModule()
    {
        if (!_room.data.visited)
        {
            ReEnableDoors();
            // The delegate is invoked directly with the current room's combat, so room-cleared
            // listeners run when the module is picked up.
            ArEventManager.Combat.OnRoomCleared(ArManagerReferences.floorManager.currRoom.gameRoom.combat);
        }
    }

    private void SpawnBulletEnemy()
    {
        _room.Combatify();
        DisableDoors();

        _bulletEnemy = ArEnemyController.InstantiateEnemy(bulletEnemyPrefab).gameObject;
        // The controller is cached here because CountDashes uses it for damage and as its
        // spawned-yet check.
        _bulletEnemyController = _bulletEnemy.GetComponent<ArEnemyController>();
        _bulletEnemyController.enemyBody.weaponDrop = _module;
        _bulletEnemyController.dropsItsModule = true;

        _room.combat.enemies.Add(_bulletEnemy);
        _room.contents.Add(_bulletEnemy.GetComponent<ArPosition>());

        _room.combat.PlaceEnemyInAir(_bulletEnemy, 0.5f, 0.5f);
    }
}
