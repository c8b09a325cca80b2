/*
 * Legs for a stationary enemy: Initialize makes the character infinitely heavy and unpushable, and
 * Move does nothing.
 */
using UnityEngine;

public class ArTurretLegs : ArEnemyLegs {
    #region MonoBehaviour

    protected override void Awake() {
        shadowLegsScale = 1f;
        base.Awake();
    }

    #endregion
    
    #region ArEnemyLegs

    protected override void Initialize() {
        controller.character.mass = Mathf.Infinity;
        controller.character.cantBePushed = true;
        base.Initialize();
    }

    public override void Move() {
        // turret does not move
    }

    #endregion ArEnemyLegs
}
