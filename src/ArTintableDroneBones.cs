/*
 * Chooses the bone tint for a drone part from the main modifier on the drone body's weapon, and
 * uses red when the lookup gives white.
 */
using UnityEngine;
using SmoothMoves;
using System;


public class ArTintableDroneBones : ArTintableBones {

    static readonly Color DRONE_BONE_TINT = new Color(1,0,0);

    protected override void Initialize() {
        ArDroneController drone = null;

        ArDroneLegs dLeg = GetComponent<ArDroneLegs>();
        if (dLeg != null) {
            drone = dLeg.controller;
        }
        else {
            ArDroneBody dBody = GetComponent<ArDroneBody>();
            if (dBody != null) {
                drone = dBody.controller;
            }
        }

        // A legs part takes its controller from the legs; otherwise it takes it from the body.
        // With no top modifier, the type is NONE.
        ArModifier.Type first = drone.droneBody.weapon.GetTopModifier(true,false,ArModifier.Type.NONE) != null ? drone.droneBody.weapon.GetTopModifier(true,false,ArModifier.Type.NONE).type :  ArModifier.Type.NONE;
        SetDroneTint( first );
        
        base.Initialize();
    }
    
    public void SetDroneTint(ArModifier.Type mainModifierType){
        // MODIFIER_TINTS is indexed by the enum value, so it needs an entry for every
        // ArModifier.Type, including NONE.
        var color = ArTypes.Colors.MODIFIER_TINTS[(int)mainModifierType];

        if (color == Color.white) {
            boneTint = DRONE_BONE_TINT;
        }
        else {
            boneTint = color;
        }
    }
}
