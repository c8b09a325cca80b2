/*
 * A drone body that carries four fixed weapon modules and rotates through them. Start builds the
 * loadout and equips the first module. Each time CoolDownTimer finishes counting the current
 * weapon's cooldown down frame by frame, it moves to the next slot, wrapping from 3 back to 0. It
 * then refills that weapon's uses and hands it to the controller's module property.
 */
using System;
using System.Collections;
using UnityEngine;

public class ArSuperDroneBody : ArDroneBody {
    private int _currWeaponSlot;
    private ArModule[] _weaponLoadout = new ArModule[4];

    public override void Start() {
        base.Start();
        _currWeaponSlot = 0;
        // One modifier array is filled and passed to SetModifiers for each of the four modules,
        // with only its first two entries set.
        var mods = new ArModifier[4];
        _weaponLoadout[0] = new ArModule();
        _weaponLoadout[0].moduleType = ArModule.Type.BULLET;
        _weaponLoadout[0].damage = 520;
        _weaponLoadout[0].cooldown = 2;
        _weaponLoadout[0].uses = 3;
        mods[0] = new ArModifier( ArModifier.Type.ACID, 3);
        mods[1] = new ArModifier( ArModifier.Type.PIERCE, 3);
        _weaponLoadout[0].SetModifiers(mods);

        _weaponLoadout[1] = new ArModule();
        _weaponLoadout[1].moduleType = ArModule.Type.BOOMERANG;
        _weaponLoadout[1].damage = 650;
        _weaponLoadout[1].cooldown = 1.5f;
        _weaponLoadout[1].uses = 1;
        mods[0] = new ArModifier( ArModifier.Type.FROST, 3);
        mods[1] = new ArModifier( ArModifier.Type.GRAVITY, 3);
        _weaponLoadout[1].SetModifiers(mods);

        _weaponLoadout[2] = new ArModule();
        _weaponLoadout[2].moduleType = ArModule.Type.METEOR;
        _weaponLoadout[2].damage = 800;
        _weaponLoadout[2].cooldown = 3.5f;
        _weaponLoadout[2].uses = 2;
        mods[0] = new ArModifier( ArModifier.Type.FIRE, 3);
        mods[1] = new ArModifier( ArModifier.Type.MULTISTRIKE, 2);
        _weaponLoadout[2].SetModifiers(mods);

        _weaponLoadout[3] = new ArModule();
        _weaponLoadout[3].moduleType = ArModule.Type.CLOSEBURST;
        _weaponLoadout[3].damage = 450;
        _weaponLoadout[3].cooldown = 2.5f;
        _weaponLoadout[3].uses = 1;
        mods[0] = new ArModifier( ArModifier.Type.KNOCKBACK, 3);
        mods[1] = new ArModifier( ArModifier.Type.LAUNCH, 3);
        _weaponLoadout[3].SetModifiers(mods);

        weapon = _weaponLoadout[0];
        controller.module = weapon;
    }

    public override IEnumerator CoolDownTimer(float timeLeft) {

        // The countdown uses the weapon just fired, so the wait before a switch is that weapon's
        // own cooldown: 2 s after the first weapon.
        weapon.currCooldown = weapon.cooldown;

        while (weapon.currCooldown > 0) {
            yield return null;
            weapon.currCooldown -= Time.deltaTime;
        }

        //cycle to the next available weapon.
        if (_currWeaponSlot < _weaponLoadout.Length - 1) {
            _currWeaponSlot ++;
        }
        else {
            _currWeaponSlot = 0;
        }
        weapon = _weaponLoadout[_currWeaponSlot];
        weapon.usesRemaining = weapon.uses;
        weapon.currCooldown = 0;
        // Only the controller's module property is set here. The body's own weapon was set just
        // above.
        controller.module = weapon;
    }
}
