/*
 * Holds the delivery, drone and particle prefabs that attack code spawns through ArPoolManager or
 * Instantiate, assigned in the Inspector. Awake publishes the instance as
 * ArManagerReferences.attackPrefabs, which ArAttackDelivery reads for its spark, fire, gravity,
 * close-burst, explosion and lightning-arc prefabs. Code that reads that reference before this
 * Awake runs will not find this instance, and a later instance's Awake replaces it.
 */
using UnityEngine;

using System;

public class ArAttackPrefabs : MonoBehaviour
{
    public ArAttackDelivery slashDeliveryPrefab;
    public ArAttackDelivery uppercutDeliveryPrefab;
    public ArAttackDelivery stabDeliveryPrefab;
    public ArAttackDelivery downSmashDeliveryPrefab;
    public ArAttackDelivery closeBurstDeliveryPrefab;
    public ArAttackDelivery explosionDeliveryPrefab;
    public ArAttackDelivery bulletDeliveryPrefab;
    public ArAttackDelivery boomerangDeliveryPrefab;
    public ArAttackDelivery laserDeliveryPrefab;
    public ArAttackDelivery dashDeliveryPrefab;
    public ArAttackDelivery meteorDeliveryPrefab;

    public ArAttackDelivery shockwaveDeliveryPrefab;
    public ArAttackDelivery mineDeliveryPrefab;
    public ArAttackDelivery gravityDeliveryPrefab;
    public ArAttackDelivery fireDeliveryPrefab;

    public ArDroneController droneAllyPrefab;

    public ArAttackDelivery enemyMeleePrefab;
    public ArAttackDelivery enemyMortarPrefab;
    public ArAttackDelivery enemyBulletPrefab;

    #region dynamic particle prefabs

    /// <summary>
    /// Serializable so the four particle levels of each set can be filled in the Inspector; the
    /// fire and gravity field code in ArAttackDelivery reads only level1.
    /// </summary>
    [Serializable]
    public class ModifierParticlePrefabs
    {
        public Transform level1;
        public Transform level2;
        public Transform level3;
        public Transform level4;
    }
    public ModifierParticlePrefabs fireParticlePrefabs;
    public ModifierParticlePrefabs acidParticlePrefabs;
    public ModifierParticlePrefabs lightningParticlePrefabs;
    public ModifierParticlePrefabs frostParticlePrefabs;
    public ModifierParticlePrefabs gravityParticlePrefabs;

    public ModifierParticlePrefabs debugParticlePrefabs;

    public ModifierParticlePrefabs areaFireParticlePrefabs;
    public ModifierParticlePrefabs areaGravityParticlePrefabs;

    #endregion

    #region other particles

    public ModifierParticlePrefabs flakParticlePrefabs;
    public ModifierParticlePrefabs drainParticlePrefabs;
    public Transform sparkHitParticlePrefab;
    public Transform explosionParticlePrefab;
    public Transform acidExplosionParticlePrefab;
    public Transform fireExplosionParticlePrefab;
    public Transform frostExplosionParticlePrefab;
    public Transform gravityExplosionParticlePrefab;
    public Transform lightningExplosionParticlePrefab;
    public Transform drainExplosionParticlePrefab;

    #endregion

    /// <summary>
    /// Spawned with Instantiate rather than the pool; ArAttackDelivery sets its ArLightningRenderer
    /// ends first.
    /// </summary>
    public GameObject lightningArcPrefab;

    private void Awake()
    {
        ArManagerReferences.attackPrefabs = this;
    }
}
