/*
 * Floor panel that cycles through OFF, READY and ON and damages characters standing on it while
 * ON. Start runs StartUp, which waits initializeDelay. After that, PanelReady, PanelOn and
 * PanelOff each set the state, sprite and sounds, wait their own time, and start the next step,
 * forming a loop of 1 s ready, 2 s on and 3 s off by default. Update plays or stops the turnOn
 * particles according to the state, and OnTriggerStay applies damage. Clearing the room stops the
 * loop and leaves the panel off.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(ArDoodadComponent))]
[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(ArPosition))]
public class LightningHazard : MonoBehaviour {
    private const int OFF_SPRITE_ID = 1;
    private const int ON_SPRITE_ID = 2;
    private const ArEnemyHealth DAMAGE_VALUE = ArEnemyHealth.WEAK;
    private const float DAMAGE_SCALE = .08f;
    private const float DAMAGE_REPEAT_TIME = .3f;
    private const float ENEMY_DAMAGE_NERF = .25f;

    public float damageValue;
    public bool ChunkDamage;
    public float timeOff = 3;
    public float timeReady = 1;
    public float onTime = 2;
    public ParticleSystem turnOn;
    /// <summary>
    /// Seconds spent in OFF before the first READY.
    /// </summary>
    public float initializeDelay;

    private tk2dSprite _sprite;
    private List<ArCharacter> collisionList;

    private enum PanelStates { OFF, READY, ON };
    PanelStates _currState;

    #region MonoBehaviour

    private void Start() {
        _sprite = GetComponent<tk2dSprite>();
        StartCoroutine(StartUp());
    }

    private void Awake() {
        collisionList = new List<ArCharacter>();
    }

    private void OnEnable() {
        ArEventManager.Combat.OnRoomCleared += PowerDown;
    }

    private void OnDisable() {
        ArEventManager.Combat.OnRoomCleared -= PowerDown;
    }

    private void Update() {
        switch (_currState) {
            case PanelStates.OFF:
                turnOn.Stop(true);
                break;
            case PanelStates.ON:
                turnOn.Play(true);
                break;
            case PanelStates.READY:
                break;
        }
    }

    public void OnTriggerStay(Collider other) {
        if (other == null) {
            return;
        }

        ArCharacter otherChar = other.GetComponent<ArCharacter>();

        if (otherChar != null) {
            // Base damage is 8% of depth-scaled weak enemy health. It is recomputed on each
            // contact, even when the panel is not ON.
            damageValue = ArMath.CalcEnemyHealth(ArWhiteBoard.session.depth, DAMAGE_VALUE) * DAMAGE_SCALE;

            if (_currState == PanelStates.ON) {
                // ChunkDamage applies damage on every physics step the character stays inside.
                // Otherwise each character is hit at most once per 0.3 s through collisionList.
                if (ChunkDamage) {
                    // Layer 9 characters that are not stunned take a quarter of the damage.
                    if (otherChar.gameObject.layer == 9 && !otherChar.isStunned) {
                        damageValue *= ENEMY_DAMAGE_NERF;
                    }
                    otherChar.Damage(damageValue, Vector3.zero, ArTypes.Colors.MODIFIER_TINTS[(int)ArModifier.Type.GRAVITY]);
                }
                else {
                    if (!collisionList.Contains(otherChar)) {
                        if (otherChar.gameObject.layer == 9 && !otherChar.isStunned) {
                            damageValue *= ENEMY_DAMAGE_NERF;
                        }
                        otherChar.Damage(damageValue, ArTypes.Colors.MODIFIER_TINTS[(int)ArModifier.Type.GRAVITY]);
                        collisionList.Add(otherChar);
                        StartCoroutine(DamageListTimer(DAMAGE_REPEAT_TIME, otherChar));
                    }
                }
            }
        } else {
            return;
        }
    }
    #endregion

    public IEnumerator StartUp() {
        _currState = PanelStates.OFF;
        yield return new WaitForSeconds(initializeDelay);
        StartCoroutine(PanelReady());
    }

    public IEnumerator PanelOff() {
        ArManagerReferences.soundManager.StopSingletonSound(ArManagerReferences.soundManager.effectClips.electricPanelOn, this, true);
        _currState = PanelStates.OFF;
        _sprite.spriteId = OFF_SPRITE_ID;
        yield return new WaitForSeconds(timeOff);
        StartCoroutine(PanelReady());
    }

    public IEnumerator PanelReady() {
        ArManagerReferences.soundManager.StopSingletonSound(ArManagerReferences.soundManager.effectClips.electricPanelOn, this, true);
        ArManagerReferences.soundManager.PlaySingletonSound(ArManagerReferences.soundManager.effectClips.electricPanelReady, this, true);
        _currState = PanelStates.READY;
        // READY already shows the on sprite; only PanelOff and PowerDown switch to the off sprite.
        _sprite.spriteId = ON_SPRITE_ID;
        yield return new WaitForSeconds(timeReady);
        StartCoroutine(PanelOn());
    }

    public IEnumerator PanelOn() {
        ArManagerReferences.soundManager.PlaySingletonSound(ArManagerReferences.soundManager.effectClips.electricPanelOn, this, true);
        _currState = PanelStates.ON;
        yield return new WaitForSeconds(onTime);
        StartCoroutine(PanelOff());
    }

    public void PowerDown(ArCombatRoom room) {
        ArManagerReferences.soundManager.StopSingletonSound(ArManagerReferences.soundManager.effectClips.electricPanelOn, this, true);
        _currState = PanelStates.OFF;
        _sprite.spriteId = OFF_SPRITE_ID;
        // Stopping all coroutines ends the cycle, and nothing here restarts it.
        StopAllCoroutines();
    }

    private IEnumerator DamageListTimer(float time, ArCharacter affectedCharacter) {
        yield return new WaitForSeconds(time);
        collisionList.Remove(affectedCharacter);
    }
}
