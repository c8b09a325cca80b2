/*
 * Interactible character that fully heals the player once. When the walk handled by ArInteractible
 * ends, Trigger heals only if the nurse is still activated and unused and the player is below
 * maximum health; otherwise it plays an error sound. Healing marks the nurse used and inactive,
 * spawns pooled particles, and starts animation 1. Keyframe events from the bone animation then
 * shrink the shadow (NurseFly) and destroy the object (NurseExit).
 */
using UnityEngine;

[RequireComponent(typeof(ArCharacter))]
[RequireComponent(typeof(ArDoodadComponent))]
public class ArNurse : ArInteractible {
    private const float BASE_SHADOW_SIZE = 1f;
    private const float SHADOW_LERP_TIME = .5f;

    private ArCharacter _char;
    
    public ParticleSystem healthPickupParticles;
    public ParticleSystem healthHealingParticles;

    public ArBoneAnimation _bone;
    private ArShadow _shadow;
    
    #region MonoBehaviour

    protected override void Awake() {
        base.Awake();
        _char = GetComponent<ArCharacter>();
        _bone = GetComponent<ArBoneAnimation>();
        _shadow = GetComponent<ArShadow>();
    }

    //the nurse also has the duty of healing the player	
    private void HealPlayer(ArCharacter player) {
        player.Heal(player.maxHealth);
        ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.utilityClips.healthPickup);
        ArPoolManager.instance.Activate(healthPickupParticles.gameObject, _transform.position, healthPickupParticles.transform.rotation);

        ArPosition playerPos = player.position;
        // The healing particles sit one unit toward negative z from the player's center and are
        // parented to the player so they follow it.
        Vector3 particlePosition = new Vector3(playerPos.center.x, playerPos.center.y, playerPos.center.z - 1.0f);
        ParticleSystem particles = ArPoolManager.instance.Activate(healthHealingParticles.gameObject, particlePosition, healthHealingParticles.transform.rotation).GetComponent<ParticleSystem>();
        Transform particleTransform = particles.transform;
        
        particleTransform.parent = playerPos.transform;
        activated = false;
    }

    public override void Start() {
        base.Start();
        _bone.PlayAnimation(0, false);
        _char.cantBePushed = true;
        _bone.RegisterKeyframeTriggerDelegate(KeyframeTriggerHandler, false, false);
    }

    protected override void Trigger() {
        // _player comes from the Player-tagged object found in ArInteractible.Start.
        ArCharacter player = _player.GetComponent<ArCharacter>();
        if (activated && !used) {
            // A player at full health gets the error sound, and the nurse stays available for
            // later.
            if (player.health < player.maxHealth) {
                used = true;
                HealPlayer(player);
                ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.utilityClips.teleporterUp);
                _bone.PlayAnimation(1, false);
            }
            else {
                ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.utilityClips.errorSound);
            }
        }
    }

    private void SetShadow(float scale) {
        // The scale is multiplied by BASE_SHADOW_SIZE, which is 1.
        _shadow.SetScale(scale * BASE_SHADOW_SIZE);
    }

    #endregion MonoBehaviour

    protected virtual void KeyframeTriggerHandler(SmoothMoves.UserTriggerEvent triggerEvent) {
        if (triggerEvent.tag == "NurseExit") {
            Destroy(gameObject);
        }
        else if (triggerEvent.tag == "NurseFly") {
            // Drives SetShadow from 1 down to 0 through the time manager, with SHADOW_LERP_TIME
            // used for both timing arguments.
            ArManagerReferences.timeManager.LerpOverTime(SetShadow, 1f, 0f, SHADOW_LERP_TIME, SHADOW_LERP_TIME, 0, 0);
        }
    }
}
