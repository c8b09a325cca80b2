/*
 * Drives the player character, turning move and attack requests into runs, dashes and attacks, and
 * handling hyper mode, stagger invincibility, healing saves and death. The flags _attackAvailable,
 * _moveAvailable, _isTeleporting and moveState gate CanAttack and CanMove, and each action clears
 * and later restores them. Update calls UpdateMove every frame while moveState is not NONE, and
 * UpdateMove calls EndMove once the target is reached. A melee attack aimed out of range is
 * deferred: TryAttack stores the module, StartMove dashes toward the target, and EndMove fires the
 * attack when the dash stops. Character and global event subscriptions are made in OnEnable and
 * removed in OnDisable, and an animation keyframe tagged TeleportOK releases the teleport lock set
 * in Start.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using static ArModuleData;

[RequireComponent(typeof(ArPosition))]
[RequireComponent(typeof(ArCharacter))]
public class ArPlayerController : MonoBehaviour {
    /// <summary>
    /// Run speed in units per second, before the character's speed modifier and Time.deltaTime are
    /// applied in UpdateMove.
    /// </summary>
    private const float RUN_SPEED = 22.0f;
    /// <summary>
    /// Squared distance, so StartMove ignores targets within 1 unit, and UpdateMove stops a plain
    /// move once it is closer than 1 unit.
    /// </summary>
    private const float MIN_MOVE_SQDIST = 1.0f;
    /// <summary>
    /// Seconds, divided by the speed modifier, between the end of a dash and movement being allowed
    /// again.
    /// </summary>
    private const float DASH_END_DELAY = 0.1f;
    /// <summary>
    /// Seconds that isDodging stays set after a dash ends, unless a new dash has started by then.
    /// </summary>
    private const float DODGE_BUFFER_TIME = 0.3f;
    /// <summary>
    /// Its only use is in Awake, where it is assigned to the position's halfHeight.
    /// </summary>
    private const float MELEE_MAX_SQDIST = 2.5f;
   
    /// <summary>
    /// Dash speed is this base plus DASH_DIST_RATIO_SPEED times the remaining distance, so with 10
    /// units left it is 25 + 50 = 75 units per second, easing off as the target nears.
    /// </summary>
    private const float DASH_BASE_SPEED = 25.0f;
    private const float DASH_DIST_RATIO_SPEED = 5.0f;

    /// <summary>
    /// Seconds after a stagger ends before invincibility is removed, unless hyper mode is holding
    /// it.
    /// </summary>
    private const float STAGGER_INVINCIBILITY_BUFFER_TIME = 1.2f;
    /// <summary>
    /// Fixed-update frames to wait before stagger invincibility begins; at 0 the wait loop body
    /// never runs and invincibility starts at once.
    /// </summary>
    private const int STAGGER_INVINCIBILITY_DELAY_FRAMES = 0;
    /// <summary>
    /// Length of each transparent flash; the flashing loop repeats every 0.14 seconds, so the mesh
    /// is hidden about half the time.
    /// </summary>
    private const float STAGGER_INVINCIBILITY_FLASH_RATE = 0.07f;

    /// <summary>
    /// The next four values go to SetTimescale when a module enters cooldown; the call passes
    /// fade-in before fade-out.
    /// </summary>
    private const float COMBO_SLOWDOWN_TIMESCALE = 0.25f;
    private const float COMBO_SLOWDOWN_DURATION = 0.4f;
    private const float COMBO_SLOWDOWN_FADEOUT = 0.25f;
    private const float COMBO_SLOWDOWN_FADEIN = 0.15f;

    /// <summary>
    /// At or below a third of max health the wounded idle plays; with max health 90 that is 30 or
    /// less.
    /// </summary>
    private const float PLAYER_IDLE_THRESHOLD = 1.0f / 3.0f;
    private const float PLAYER_HEIGHT = 5.0f;

    /// <summary>
    /// Weight used to mix an exhaust modifier's tint with the base cooldown flash, giving an even
    /// average of the two colours.
    /// </summary>
    private const float COOLDOWN_FLASH_MOD_COLOR_RATIO = 0.5f;
    /// <summary>
    /// Used both for the hyper attack flash and for the hurt flash in OnTakeDamage.
    /// </summary>
    private const float FLOURISH_FLASH_DURATION = 0.2f;
    private const float COOLDOWN_FLASH_DURATION = 0.3f;
    /// <summary>
    /// Seconds between the death burst and loading the results scene.
    /// </summary>
    private const float DEATH_NEXT_SCENE_WAIT_TIME = 1.0f;

    private static readonly Color FLOURISH_FLASH_COLOR = new Color(1f, 1f, 0.6f);
    private static readonly Color COOLDOWN_FLASH_BASE_COLOR = new Color(1f, 1f, 0.9f);
    
    /// <summary>
    /// Channel matrix given to the sprite channels while hyper is active; RunHyper puts the
    /// identity matrix back when hyper ends.
    /// </summary>
    private static readonly Matrix4x4 HYPER_SPRITE_CHANNELS = new Matrix4x4() {
        m02 = 1f,
        m10 = 0.57f,
        m11 = 0.43f,
        m20 = 1f,
        m33 = 1f
    };

    /// <summary>
    /// Filled in Awake from the required ArPosition component.
    /// </summary>
    [HideInInspector]
	public ArPosition _position;
    /// <summary>
    /// Cleared when an attack starts and set again after the attack time, or when a dash ends in
    /// EndDash.
    /// </summary>
    private bool _attackAvailable;
    /// <summary>
    /// Cleared by attacks and by the whole of a dash; restored after the attack time or after the
    /// dash end delay.
    /// </summary>
    private bool _moveAvailable;
    /// <summary>
    /// True from the start of RunHyper until StopHyper or the end of its timer; the hyper getters
    /// return -1 while it is false.
    /// </summary>
    private bool _hyperActive;
    /// <summary>
    /// Keeps only one stagger flashing loop running; RunHyper clears it so a running loop stops.
    /// </summary>
    private bool _flashInvincibility;
    /// <summary>
    /// Set by Start and PlayerTeleporting and cleared only by the TeleportOK keyframe; blocks both
    /// attacking and moving.
    /// </summary>
    private bool _isTeleporting;

    /// <summary>
    /// Melee module waiting for a dash to reach range; it also raises the stop distance in
    /// UpdateMove, and EndMove or a stagger clears it.
    /// </summary>
    private ArModule _meleeModule;
    private MoveState moveState;
    /// <summary>
    /// Target with its height flattened to the player's height at StartMove.
    /// </summary>
    private Vector3 _moveTarget;
    /// <summary>
    /// Squared distance from the previous frame, so UpdateMove can tell when the player stops
    /// closing in.
    /// </summary>
    private float _movePrevSqDist;

    /// <summary>
    /// Bone used as the origin for attacks, cooldown particles and death effects.
    /// </summary>
    private Transform _deliveryAnchor;

    private ArCharacter _character;
    private ArAttacker _attackGenerator;
    private ArBoneAnimation _boneAnimation;
    private ArTintableBones _tintableBones;
    private ArSpriteChannels _spriteChannels;
    private ArLoadout _loadout;
    private ArAttackPrefabs _attackPrefabs;
    private ArDroneController[] _drones;
    private ArCameraEffects _cameraEffects;
    /// <summary>
    /// Real seconds elapsed in the current hyper; -1 outside hyper.
    /// </summary>
    private float _hyperTime = -1f;
    /// <summary>
    /// Length of the current hyper in real seconds, including passive bonuses.
    /// </summary>
    private float _hyperDuration = -1f;
    private Transform _deathParticles;

    public bool hyperActive {
        get {
            return this._hyperActive;
        }
    }

    public float hyperTime {
        get {
            if(this._hyperActive) {
                return this._hyperTime;
            }

            return -1f;
        }
    }

    public float hyperDuration {
        get {
            if(this._hyperActive) {
                return this._hyperDuration;
            }

            return -1f;
        }
    }

    /// <summary>
    /// RUN and DASH make Update call UpdateMove; NONE means no movement is in progress.
    /// </summary>
    private enum MoveState {
        RUN,
        DASH,
        NONE
    }

    /// <summary>
    /// Caches components and sets the starting flags; global references are fetched again in Start.
    /// </summary>
    void Awake() {
		this._position = GetComponent<ArPosition>();
		this._character = GetComponent<ArCharacter>();

        this._attackGenerator = GetComponent<ArAttacker>();
        this._boneAnimation = GetComponent<ArBoneAnimation>();
        this._tintableBones = GetComponent<ArTintableBones>();
        this._spriteChannels = GetComponent<ArSpriteChannels>();
        this._loadout = ArManagerReferences.loadout;

        // Two drone slots, matching plugin indices 0 and 1 checked in SetDrones.
        this._drones = new ArDroneController[2];
        for(int i = 0; i < 2; ++i) {
            this._drones[i] = null;
        }

        this._attackAvailable = true;
        this._moveAvailable = true;
        this._hyperActive = false;
        this._flashInvincibility = false;
        this.moveState = ArPlayerController.MoveState.NONE;

        this._position.halfHeight = MELEE_MAX_SQDIST;
        this._character.hasSecondWind = true;

        this._meleeModule = null;

        // Health carried from the session is applied only when below max; DeathQuit stores
        // int.MaxValue there, so a new run keeps the character's own starting health.
        if(ArWhiteBoard.session.playerHealth < this._character.maxHealth) {
            this._character.health = ArWhiteBoard.session.playerHealth;
        }
    }

    /// <summary>
    /// Runs after every Awake, so manager references and bone transforms are read here, and the
    /// passives present at start are applied once.
    /// </summary>
    void Start() {
        this._loadout = ArManagerReferences.loadout;
        this._attackPrefabs = ArManagerReferences.attackPrefabs;
        this._deliveryAnchor = this.GetComponent<SmoothMoves.BoneAnimation>().GetBoneTransform("DeliveryAnchor");
        SmoothMoves.BoneAnimation _sm_bonny = this.GetComponent<SmoothMoves.BoneAnimation>();
        this._character.StatusBoneInitialize(_sm_bonny);

        this._cameraEffects = (ArCameraEffects)GameObject.FindObjectOfType(typeof(ArCameraEffects));

        //Passives present at start
        ArPassive tempPassive = null;
        tempPassive = ArManagerReferences.loadout.GetAvailablePassive(ArPassive.Type.DEFENSE_BOOST);
        if(tempPassive != null && tempPassive.rank > 0) {
            // Defense is set to rank times impact, replacing any earlier value instead of adding
            // to it.
            this._character.defense = tempPassive.rank * PassiveData.getPassiveImpact(ArPassive.Type.DEFENSE_BOOST);
        }

        tempPassive = ArManagerReferences.loadout.GetAvailablePassive(ArPassive.Type.LUCK);
        if(tempPassive != null && tempPassive.rank > 0) {
            // Luck is written to a shared global, so it affects more than this player object.
            ArWhiteBoard.currentLuck = tempPassive.rank * PassiveData.getPassiveImpact(ArPassive.Type.LUCK);
        }

        ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.utilityClips.teleporterDown);
        // Plays the arrival animation; _isTeleporting blocks input until the animation's
        // TeleportOK keyframe fires.
        this._boneAnimation.PlayAnimation(ArBoneAnimation.TELEPORT_DOWN, false);
        this._isTeleporting = true;
    }

    /// <summary>
    /// Each subscription here is matched by a removal in OnDisable, so the player stops reacting
    /// while disabled.
    /// </summary>
    void OnEnable() {
        this._character.OnStaggerStart += this.OnStaggerStart;
        this._character.OnStaggerEnd += this.OnStaggerEnd;
        this._character.OnTakeDamage += this.OnTakeDamage;
        this._character.OnHeal += this.OnHeal;

        this._character.OnDeath += this.OnDeath; 

        ArEventManager.Dungeon.OnFloorExit += this.OnFloorExit;
        ArEventManager.Dungeon.OnRoomEntered += this.OnRoomEntered; 

        ArEventManager.Loadout.OnChanged += this.SetDrones;
        ArEventManager.Combat.OnRoomCleared += this.OnRoomCleared;
        ArEventManager.Game.OnGameUnpaused += this.OnGameUnpaused; 

        this._boneAnimation.RegisterKeyframeTriggerDelegate(this.KeyframeTriggerHandler);
    }

    /// <summary>
    /// Raises the global heal event and saves health to the session so it carries across scenes.
    /// </summary>
    void OnHeal() {
        if(ArEventManager.Player.OnHeal != null) {
            ArEventManager.Player.OnHeal(this.gameObject);
        }
        ArWhiteBoard.session.playerHealth = this._character.health;
    }

    void OnDisable() {
        this._character.OnStaggerStart -= this.OnStaggerStart;
        this._character.OnStaggerEnd -= this.OnStaggerEnd;
        this._character.OnTakeDamage -= this.OnTakeDamage;
        this._character.OnHeal -= this.OnHeal; 

        this._character.OnDeath -= this.OnDeath;

        ArEventManager.Dungeon.OnFloorExit -= this.OnFloorExit;
        ArEventManager.Dungeon.OnRoomEntered -= this.OnRoomEntered;

        ArEventManager.Loadout.OnChanged -= this.SetDrones; 
        ArEventManager.Combat.OnRoomCleared -= this.OnRoomCleared;
        ArEventManager.Game.OnGameUnpaused -= this.OnGameUnpaused;
    }

    /// <summary>
    /// Idle plays when no animation is running, or when the upward damage animation is still
    /// playing after the player has come back down to height 0.
    /// </summary>
    void Update () {
        if(!this._character.isDead) {
            if(this.moveState != MoveState.NONE) {
                this.UpdateMove();
            }
            if(!this._boneAnimation.IsPlaying ||
               (this._boneAnimation.AnimationPlaying(ArBoneAnimation.DAMAGE_UP) && this._position.position.y == 0f)) {
                this.PlayIdleAnimation();
            }
        }
    }

    /// <summary>
    /// Each call destroys any existing drones and spawns new ones for the plugins that have a drone
    /// module, at the player's position; it runs on loadout changes and on entering a room. Before
    /// Start has set _attackPrefabs, no drones spawn.
    /// </summary>
    void SetDrones() {
        for(int i = 0; i < 2; i++) {
            if(this._drones[i] != null) {
                this._drones[i].Die();
                this._drones[i] = null;
            }
            if(ArWhiteBoard.plugins[i] != null && this._drones[i] == null && this._attackPrefabs != null && ArWhiteBoard.plugins[i].DroneSlot != null) {
                this._drones[i] = (ArDroneController)Instantiate(this._attackPrefabs.droneAllyPrefab, this._position.position, Quaternion.identity);
                this._drones[i].setModule(ArWhiteBoard.plugins[i].DroneSlot);
            }
        }
    }

    /// <summary>
    /// Chooses the wounded or normal idle from current health against PLAYER_IDLE_THRESHOLD.
    /// </summary>
    private void PlayIdleAnimation() {
        if(this._character.health <= this._character.maxHealth * ArPlayerController.PLAYER_IDLE_THRESHOLD) {
            this._boneAnimation.PlayAnimation(ArBoneAnimation.WOUNDED, false);
        }
        else {
            this._boneAnimation.PlayAnimation(ArBoneAnimation.IDLE, false);
        }
    }

    /// <summary>
    /// An attack also requires that no run or dash is in progress.
    /// </summary>
    public bool CanAttack() {
        return this._attackAvailable && !this._character.isStaggered && !this._character.isDead &&
            this.moveState == MoveState.NONE && !this._isTeleporting;
    }

    /// <summary>
    /// Stun blocks moving but not attacking, while stagger blocks both.
    /// </summary>
    public bool CanMove() {
        return this._moveAvailable && !this._character.isStaggered && !this._character.isStunned && !this._character.isDead &&
            !this._isTeleporting;
    }

    // Sets the target world position of a movement action.
    // Accepts dash and moveCursor as optional parameters.
    // parameters:
    // target - world position to move to
    // dash - is dash move? (default false)
    // moveCursor - show move cursor? (default true)     
    public void StartMove(Vector3 target, bool dash = false, bool moveCursor = true) {
        if(!this.CanMove()) {
            return; //can't move at this time
        }
        // Squared comparison, so a target within 1 unit of the player is ignored.
        if((this._position.position - target).sqrMagnitude <= ArPlayerController.MIN_MOVE_SQDIST) {
            return; //selected point is too close
        }

        //clamp move target to within room bounds
        if(ArManagerReferences.floorManager != null) {
            // Clamping happens before the distance and facing are taken, so the player faces and
            // moves toward the clamped point.
            target = ArManagerReferences.floorManager.ClampPositionToBounds(target);
        }

        this._moveTarget = target;
        // Flattening the height makes UpdateMove measure only horizontal distance.
        this._moveTarget.y = this._position.position.y;

        // Starting at MaxValue means the first UpdateMove frame is never read as moving away from
        // the target.
        this._movePrevSqDist = float.MaxValue;

        //Face movement direction
        Vector3 moveVec = target - this._position.position;
        this._boneAnimation.FaceDirection(moveVec);

        //Move move target cursor to target
        if(moveCursor) {
            if(ArManagerReferences.cursorManager != null) {
                ArManagerReferences.cursorManager.PositionMoveCursor(this._moveTarget);
            }
        }

        //Play running animation
        if(!dash) {
            this._boneAnimation.PlayAnimation(ArBoneAnimation.RUN, false);
            this.moveState = MoveState.RUN;
        }
        else {
            this._boneAnimation.PlayAnimation(ArBoneAnimation.DASH_INTRO, false);
            this._boneAnimation.PlayAnimation(ArBoneAnimation.DASH_LOOP, true);
            this.moveState = MoveState.DASH;
            // A dash locks movement until EndDash's delay and marks the player as dodging until
            // EndDodgeAfterDash.
            this._moveAvailable = false;
            this._character.isDodging = true;
        }
    }

    // Ends any currently running movement action
    public void EndMove() {
        // When dead, only moveState is reset; no animation, events or cursor changes happen.
        if(!this._character.isDead) {
            //Play idle animation ONLY if still running
            if(this._boneAnimation.AnimationPlaying(ArBoneAnimation.RUN)) {
                this.PlayIdleAnimation();
            }

            if(this.moveState == MoveState.DASH) {
                // A dash end raises the dash event and, when a melee module was pending, starts
                // that attack at the stored target without checking CanAttack.
                this.StartCoroutine(EndDash());
                if(ArEventManager.Player.OnPlayerDash != null) {
                    ArEventManager.Player.OnPlayerDash();
                }
                if(this._meleeModule != null) {
                    this.StartCoroutine(this.Attack(this._meleeModule, this._moveTarget));
                    this._meleeModule = null;
                }
            }
            else {
                if(ArEventManager.Player.OnPlayerMove != null) {
                    ArEventManager.Player.OnPlayerMove();
                }
            }

            if(ArManagerReferences.cursorManager != null) {
                ArManagerReferences.cursorManager.ShowMoveCursor(false);
            }
        }

        // Reset in every case, dead or alive, so UpdateMove stops being called.
        this.moveState = MoveState.NONE;
    }


    /// <summary>
    /// Attacking is allowed again immediately, but movement only after the delay, so a dash can
    /// flow straight into an attack.
    /// </summary>
    private IEnumerator EndDash() {
        this._boneAnimation.PlayAnimation(ArBoneAnimation.DASH_END, false);
        this._attackAvailable = true;

        this.StartCoroutine(this.EndDodgeAfterDash());

        float speedMod = this._character.GetSpeedModifier();
        // A zero speed modifier would divide by zero, so the delay's own value is used as the
        // divisor: 0.1 / 0.1 waits 1 second, while a modifier of 2 waits 0.05 seconds.
        if(speedMod == 0f) {
            speedMod = ArPlayerController.DASH_END_DELAY;
        }
        yield return new WaitForSeconds(ArPlayerController.DASH_END_DELAY / speedMod);
        this._moveAvailable = true;
    }

    /// <summary>
    /// The flag is cleared only if no new dash is running, so dashes chained within 0.3 seconds
    /// keep the player dodging.
    /// </summary>
    private IEnumerator EndDodgeAfterDash() {
        yield return new WaitForSeconds(ArPlayerController.DODGE_BUFFER_TIME);
        if(this.moveState != ArPlayerController.MoveState.DASH) {
            this._character.isDodging = false;
        }
    }
	
    /// <summary>
    /// Needs both attack and move availability, so attacks are refused while stunned or mid-dash.
    /// </summary>
    public void TryAttack(ArModule module, Vector3 target)
    {
        ArModule moduleLogic = module;
        if(!this.CanAttack() || !this.CanMove()) {
            return;
        }

        // For melee, the squared distance to the target is compared with the module's minimum
        // attack distance; if it is farther, the player dashes there and EndMove fires the attack
        // on arrival.
        if(moduleLogic.IsMelee() && Vector3.SqrMagnitude(target - this._character.position.position) > ModuleStats.getMinAttackDist(moduleLogic.moduleType)) {
            this._meleeModule = module;
            this.StartMove(target, true, true);
        }
        else {
            if(this.moveState != MoveState.NONE)
            {
                this.EndMove();
            }
            this.StartCoroutine(this.Attack(module, target));
        }
	}

    /// <summary>
    /// Locks attack and movement, spends one use, records weapon favour, starts a cooldown when
    /// uses run out, then spawns the attack delivery and unlocks after the module's attack time.
    /// </summary>
    public IEnumerator Attack(ArModule module, Vector3 target)
    {
        // A dead player does nothing, and none of the flags are changed.
        if (this._character.isDead)
        {
            yield break;
        }

        this._attackAvailable = false;
        this._moveAvailable = false;
        ArModule attackModule = module;
        Vector3 attackDir = target - this._character.position.position;
        this.PlayAttackAnimation(attackModule, attackDir);
        module.usesRemaining -= 1;

        // Each attack adds 1/uses of favour, so a module with 4 uses gains 0.25 per attack and 1.0
        // per full cycle; the favourite check runs only on later uses, not on the first.
        if(!ArWhiteBoard.session.weaponFavor.ContainsKey(module.id))
        {
            ArWhiteBoard.session.weaponFavor.Add(module.id, 1f / module.uses);
        }
        else
        {
            ArWhiteBoard.session.weaponFavor[module.id] = ArWhiteBoard.session.weaponFavor[module.id] + (1f / module.uses);
            if (ArWhiteBoard.session.weaponFavor[module.id] > ArWhiteBoard.session.favoriteCount)
            {
                ArWhiteBoard.session.favoriteCount = ArWhiteBoard.session.weaponFavor[module.id];
                ArWhiteBoard.session.favoriteModule = module.ToConfig();
            }
        }

        // The cooldown starts only when uses are spent and no cooldown is already running.
        if(module.usesRemaining <= 0 && module.currCooldown <= 0) {

            ArPassive tempPassive = null;
            // Each matching passive cuts the already reduced value: a cooldown of 10 with impact
            // 0.1 at rank 2 becomes 10 - 10 * 0.2 = 8, and a module in two categories gets both
            // cuts applied in turn.
            float cooldownValue = attackModule.cooldown;
            if(attackModule.IsMelee()) {
                tempPassive = ArManagerReferences.loadout.GetAvailablePassive(ArPassive.Type.DECREASE_MELEE_COOLDOWN);
                if(tempPassive != null && tempPassive.rank > 0) {
                    cooldownValue = cooldownValue - (cooldownValue * PassiveData.getPassiveImpact(ArPassive.Type.DECREASE_MELEE_COOLDOWN) * tempPassive.rank);
                }
            }
            if(attackModule.IsBullet())
            {
                tempPassive = ArManagerReferences.loadout.GetAvailablePassive(ArPassive.Type.DECREASE_RANGED_COOLDOWN);
                if(tempPassive != null && tempPassive.rank > 0)
                {
                    cooldownValue = cooldownValue - (cooldownValue * PassiveData.getPassiveImpact(ArPassive.Type.DECREASE_RANGED_COOLDOWN) * tempPassive.rank);
                }
            }
            if(attackModule.IsExplosive() || attackModule.HasModofType(ArModifier.Type.AREADAMAGE) != null)
            {
                tempPassive = ArManagerReferences.loadout.GetAvailablePassive(ArPassive.Type.DECREASE_EXPLOSIVE_COOLDOWN);
                if(tempPassive != null && tempPassive.rank > 0)
                {
                    cooldownValue = cooldownValue - (cooldownValue * PassiveData.getPassiveImpact(ArPassive.Type.DECREASE_EXPLOSIVE_COOLDOWN) * tempPassive.rank);
                }
            }
            //play an audio cue that module cooldown can be reset
            ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.utilityClips.cooldownRelease);
            //flash tint on cooldown module
            Color cooldownColor = COOLDOWN_FLASH_BASE_COLOR;
            // With an exhaust-type modifier, the flash and particle colour is the average of that
            // modifier's tint and the base colour.
            ArModifier exhaustMod = module.GetTopModifier(true, false); //find if weapon has exhaust mod and mix colors
            if(exhaustMod != null) {
                cooldownColor = ArTypes.Colors.MODIFIER_TINTS[(int)exhaustMod.type];
                cooldownColor = cooldownColor * COOLDOWN_FLASH_MOD_COLOR_RATIO + COOLDOWN_FLASH_BASE_COLOR * COOLDOWN_FLASH_MOD_COLOR_RATIO;
            }
            this._tintableBones.FlashMeshColor(cooldownColor, ArPlayerController.COOLDOWN_FLASH_DURATION);

            //play particles on character for weapon cooldown
            this._character.statusEffectVisual.cooldown.startColor = cooldownColor;
            this._character.statusEffectVisual.cooldown.transform.position = this._deliveryAnchor.position;
            this._character.statusEffectVisual.cooldown.Play();
            module.currCooldown = cooldownValue;
            //slow down the game a bit to simulate a combo, unless hypering
            if(!this._hyperActive && ArManagerReferences.timeManager != null && ArProgress.seenCooldownPopup) {
                ArManagerReferences.timeManager.SetTimescale(ArPlayerController.COMBO_SLOWDOWN_TIMESCALE, ArPlayerController.COMBO_SLOWDOWN_DURATION, ArPlayerController.COMBO_SLOWDOWN_FADEIN, ArPlayerController.COMBO_SLOWDOWN_FADEOUT);
            }
            if (ArEventManager.Combat.OnCooldown != null) {
                ArEventManager.Combat.OnCooldown(module);
            }
        }

        if (ArEventManager.Combat.OnAttack != null) {
            ArEventManager.Combat.OnAttack(module);
        }
        
        //Hyper a special tint
        if(this._hyperActive) {
            this._tintableBones.FlashMeshColor(ArPlayerController.FLOURISH_FLASH_COLOR, FLOURISH_FLASH_DURATION);
        }

        // The delivery is spawned one frame later, after the attack animation has started.
        yield return new WaitForEndOfFrame();

        //Offset target based on delivery anchor height
        if(module.moduleType != ArModule.Type.BULLET &&
           module.moduleType != ArModule.Type.SHOTGUN) {
            if(module.moduleType == ArModule.Type.METEOR ||
               module.moduleType == ArModule.Type.SHOCKWAVE) {
                target.y = 0;
            }
            else {
                target.y = this._deliveryAnchor.position.y;
            }
        }

        ArAttackDelivery attackDeliv = this._attackGenerator.Attack(this._deliveryAnchor.position, target, attackModule, 14, 1, true, 1, _hyperActive);
        // Links the spawned delivery to its module in the loadout.
        this._loadout.SetDeliveryModule(attackDeliv, module);

        // A melee delivery faces the way the player faces, not the exact aim direction.
        if(module.IsMelee()) {
            Vector3 faceDir = Vector3.right;
            if(this._boneAnimation.facingRight == false) {
                faceDir = Vector3.left;
            }
            attackDeliv.deliveryAnimation.FaceDirection(faceDir);
        }

        // The attack time shrinks with the speed modifier; a base time of 0.5 with a modifier of 2
        // unlocks after 0.25 seconds.
        yield return new WaitForSeconds(ModuleStats.getBaseAttackTime(attackModule.moduleType) / this._character.GetSpeedModifier());
        this._attackAvailable = true;
        this._moveAvailable = true;
	}

    /// <summary>
    /// Melee and close-burst attacks keep the current facing, which a preceding dash has already
    /// set toward the target.
    /// </summary>
    private void PlayAttackAnimation(ArModule module, Vector3 dir) {
        if(!module.IsMelee() && module.moduleType != ArModule.Type.CLOSEBURST) {
            this._boneAnimation.FaceDirection(dir);
        }
        
        //cancel dash
        if(this._boneAnimation.AnimationPlaying(ArBoneAnimation.DASH_END)) {
            this._boneAnimation.StopAnimation(ArBoneAnimation.DASH_END);
        }

        //play animation
        int attackAnimation = ArBoneAnimation.IDLE;
        switch(module.moduleType) {
            case ArModule.Type.SLASH:
            case ArModule.Type.BOOMERANG:
                attackAnimation = ArBoneAnimation.MELEE;
                break;
            case ArModule.Type.UPPERCUT:
                attackAnimation = ArBoneAnimation.MELEE_UPPERCUT;
                break;
            case ArModule.Type.DOWNSLAM:
            case ArModule.Type.SHOCKWAVE:
                attackAnimation = ArBoneAnimation.MELEE_DOWNSLAM;
                break;
            case ArModule.Type.BULLET:
            case ArModule.Type.SHOTGUN:
                // A positive z direction picks the shooting-north pose; anything else shoots
                // south.
                if(dir.z > 0) {
                    attackAnimation = ArBoneAnimation.SHOOT_NORTH;
                }
                else {
                    attackAnimation = ArBoneAnimation.SHOOT_SOUTH;
                }
                break;
            case ArModule.Type.CLOSEBURST:
                attackAnimation = ArBoneAnimation.MELEE_EXPLODE;
                break;
            case ArModule.Type.METEOR:
                attackAnimation = ArBoneAnimation.MELEE_METEOR;
                break;
            default:
                break;
        }
        //if already playing same animation, restart when playing new animation
        if(this._boneAnimation.AnimationPlaying(attackAnimation)) {
            this._boneAnimation.StopAnimation(attackAnimation);
        }
        this._boneAnimation.PlayAnimation(attackAnimation, false);
    }

    /// <summary>
    /// Moves the player one frame's worth toward _moveTarget, or ends the move.
    /// </summary>
    private void UpdateMove() {
        if(this._character.isDead) {
            return;
        }

        float currSqDist = Vector3.SqrMagnitude(this._moveTarget - this._position.position); //remaining distance

        //limit move/dash distance to melee attack range
        float minDist = ArPlayerController.MIN_MOVE_SQDIST;
        // With a pending melee attack, the move stops at the module's attack range instead of at
        // the target itself.
        if(this._meleeModule != null) {
            minDist = ModuleStats.getMinAttackDist(this._meleeModule.moduleType);
        }

        //if move reach destination, is moving away from destination, or is stunned, then move ends
        if(currSqDist < minDist || currSqDist >= this._movePrevSqDist || this._character.isStunned) {
            this.EndMove();
        }
        else {
            // Moving along a normalized direction keeps the speed the same at any distance, except
            // for the dash bonus below.
            Vector3 moveVec = this._moveTarget - this._position.position;
            Vector3 moveDir = moveVec.normalized;
            moveDir.y = 0f;

            float speed;
            if(this.moveState == MoveState.DASH) {
                speed = ArPlayerController.DASH_BASE_SPEED;
            }
            else {
                speed = ArPlayerController.RUN_SPEED;
            }

            float dynamicSpeed = speed;

            if(this.moveState == MoveState.DASH) {
                // The dash bonus uses the current remaining distance, so the dash is fastest at
                // the start and slows near the target.
                dynamicSpeed += moveVec.magnitude * ArPlayerController.DASH_DIST_RATIO_SPEED;
            }

            // Scaling by Time.deltaTime and the speed modifier keeps movement frame-rate
            // independent and follows slow and haste effects.
            this._position.Translate(moveDir * dynamicSpeed * this._character.GetSpeedModifier() * Time.deltaTime);
            this._movePrevSqDist = currSqDist;
        }
    }

    /// <summary>
    /// Locks input while the departure animation plays; only a TeleportOK keyframe releases it.
    /// </summary>
    public void PlayerTeleporting() {
        this._isTeleporting = true;
        this._boneAnimation.PlayAnimation(ArBoneAnimation.TELEPORT_UP, false);
    }

    /// <summary>
    /// Ignored when hyper is already running, so only one RunHyper coroutine exists.
    /// </summary>
    public void StartHyper() {
        if(this._hyperActive) {
            return;
        }

        this.StartCoroutine(this.RunHyper());
    }

    /// <summary>
    /// Clearing the flag ends RunHyper's loop on its next frame, and its closing steps still
    /// restore speed, pitch and colours.
    /// </summary>
    public void StopHyper() {
        if(this._hyperActive) {
            ArManagerReferences.timeManager.ResetTimescale();
            this._hyperActive = false;
        }
    }

    /// <summary>
    /// Hyper runs only when a time manager exists; otherwise the coroutine exits without changes.
    /// </summary>
    private IEnumerator RunHyper() {
        if(!this._hyperActive && ArManagerReferences.timeManager != null) {
            // Removes statuses, makes the player invincible and stops any stagger flashing loop.
            this._character.RemoveAllStatuses();
            this._character.isInvincible = true;
            this._flashInvincibility = false;

            this._hyperActive = true;

            this._spriteChannels.channelMatrix = ArPlayerController.HYPER_SPRITE_CHANNELS;

            if(this._cameraEffects != null) {
                this._cameraEffects.StartHyper();
            }

            //module reset
            foreach(ArModule module in ArWhiteBoard.loadout) {
                if(module != null) {
                    module.ResetUsesAndCooldown();
                    ArEventManager.Loadout.OnChanged();
                }
            }

            // Base hyper lasts 6 real seconds; a lifetime passive with impact 0.25 at rank 2 gives
            // 6 + 6 * 0.5 = 9 seconds.
            this._hyperDuration = 6f;
            this._hyperTime = 0;

            ArPassive tempPassive = ArManagerReferences.loadout.GetAvailablePassive(ArPassive.Type.HYPER_LIFETIME);

            if(tempPassive != null && tempPassive.rank > 0) {
                this._hyperDuration += this._hyperDuration * PassiveData.getPassiveImpact(ArPassive.Type.HYPER_LIFETIME) * tempPassive.rank;
            }

            if(ArEventManager.Combat.OnHyperStart != null) {
                ArEventManager.Combat.OnHyperStart();
            }

            // Slows the world to a quarter speed for the hyper duration.
            ArManagerReferences.timeManager.SetTimescale(0.25f, hyperDuration, 0f, 0.23f);

            //HYPER IN SOUND
            if(ArManagerReferences.soundManager != null) {
                ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.playerClips.hyperIn);
            }

            //adjust animation, audio speed
            float baseSpeed = this._character.baseSpeedModifier; //cache base speed modifier to apply during hyper
            float prevScale = 0;
            // The timer advances with real time, so the duration is in real seconds despite the
            // slowdown, and it does not advance while the timescale is zero.
            while(this._hyperActive && this._hyperTime < this._hyperDuration) {
                //scale player speed by inverse timescale
                if(Time.timeScale > 0f) {
                    // At timescale 0.25 the inverse is 4, so the player's speed and animations run
                    // four times faster and look normal in real time while the world is slow;
                    // pitch is clamped to 0.5.
                    float inverseScale = 1 / Time.timeScale;
                    // Speed, animation and pitch are updated only when the timescale changes, not
                    // every frame.
                    if(inverseScale != prevScale) {
                        this._character.baseSpeedModifier = baseSpeed * inverseScale;
                        //adjust player animation speed (so the animation look consistent during reduced timescale)
                        this._boneAnimation.ScaleAnimationSpeeds(inverseScale);
                        //adjust sound pitch (lower pitch to sound better)  
                        prevScale = inverseScale;
                        float pitch = Mathf.Clamp(Time.timeScale, 0.5f, 1f);
                        if(ArManagerReferences.soundManager != null) {
                            ArManagerReferences.soundManager.SetPitch(pitch);
                        }

                        //adjust global pitch
                        if(ArManagerReferences.musicManager != null) {
                            ArManagerReferences.musicManager.SetPitch(pitch);
                        }
                    }
                    //count down timer
                    this._hyperTime += ArTimeManager.deltaRealTime;
                }

                yield return null;
            }

            if(this._cameraEffects != null) {
                this._cameraEffects.EndHyper();
            }

            //HYPER OUT SOUND
            if(ArManagerReferences.soundManager != null) {
                ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.playerClips.hyperOut);
            }

            //ALLOW 0.x HYPER ANIMATION TO RUN
            yield return new WaitForSeconds(0.23f);

            // Restores invincibility, speed, animation speed, sprite channels, pitch and
            // timescale, then raises the hyper end event.
            this._character.isInvincible = false;
            this._hyperActive = false;
            this._hyperTime = -1;

            //reset speed, pitch
            this._character.baseSpeedModifier = baseSpeed;
            this._boneAnimation.ScaleAnimationSpeeds(1f);
            this._spriteChannels.channelMatrix = ArSpriteChannels.IDENTITY_MATRIX;

            if(ArManagerReferences.soundManager != null) {
                ArManagerReferences.soundManager.SetPitch(1f);
            }

            //reset global pitch
            if(ArManagerReferences.musicManager != null) {
                ArManagerReferences.musicManager.SetPitch(1f);
            }

            //reset timescale
            ArTimeManager.GetInstance().ResetTimescale();

            if(ArEventManager.Combat.OnHyperEnd != null) {
                ArEventManager.Combat.OnHyperEnd();
            }
        }
    }

    /// <summary>
    /// When a hit leaves the player alive with zero health or less, one Phoenix Drive plugin is
    /// used up to revive them, then the hurt sound, flash and health save follow.
    /// </summary>
    private void OnTakeDamage(float damagePoints) {
        if(!this._character.isDead) {
            if(this._character.health <= 0) {
                bool hasPhoenix = false;
                // hasPhoenix stops after the first matching plugin, so only one is used up per
                // lethal hit, and plugins of type NONE are skipped.
                for(int i = 0; i < ArWhiteBoard.plugins.Length; ++i) {
                    if(ArWhiteBoard.plugins[i] != null && ArWhiteBoard.plugins[i].HasPassiveofType(ArPassive.Type.PHOENIX_DRIVE)) {
                        if(!hasPhoenix && ArWhiteBoard.plugins[i].pluginType != ArPlugin.Type.NONE) {
                            hasPhoenix = true;
                            // The plugin is removed from the stash and its slot and saved at once,
                            // so it stays gone after a reload.
                            ArWhiteBoard.pluginStash.Remove(ArWhiteBoard.plugins[i]);
                            ArWhiteBoard.plugins[i] = null;

                            ArInventory.SavePlugins(ArWhiteBoard.pluginStash);
                            ArLoadout.Save();
                            ArEventManager.Loadout.OnChanged();
                            ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.utilityClips.healthPickup);
                            //add heal status (with particles)
                            ArPosition playerPos = GameObject.FindGameObjectWithTag("Player").GetComponent<ArPosition>();
                            Vector3 effectPos = new Vector3(playerPos.center.x, playerPos.center.y, playerPos.center.z - 1f);
                            GameObject newParticleObj = ArPoolManager.instance.Activate(ArManagerReferences.miscPrefabs.healingParticlePrefab.gameObject, effectPos, ArManagerReferences.miscPrefabs.healingParticlePrefab.transform.rotation);
                            Transform newParticles = newParticleObj.transform;
                            newParticles.parent = playerPos.transform;
                            ArBoneAnimation playerAnim = playerPos.GetComponent<ArBoneAnimation>();
                            playerAnim.childTransforms.Add(newParticles);
                        }
                    }
                }
                if(hasPhoenix) {
                    // Revived health is max health times the passive's impact, and raising OnHeal
                    // also saves it to the session.
                    this._character.health = this._character.maxHealth * PassiveData.getPassiveImpact(ArPassive.Type.PHOENIX_DRIVE);
                    if(this._character.OnHeal != null) {
                        this._character.OnHeal();
                    }
                }
            }
            ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.playerClips.playerHurt);
            this._tintableBones.FlashMeshColor(ArTypes.Colors.HURT_TINT, ArPlayerController.FLOURISH_FLASH_DURATION);

            ArWhiteBoard.session.playerHealth = this._character.health; //save health
        }

        // The hit event is raised even when the player is already dead.
        if(ArEventManager.Player.OnHit != null) {
            ArEventManager.Player.OnHit(this._character);
        }
    }

    /// <summary>
    /// Cancels movement and any pending melee dash and plays a damage animation, then starts
    /// invincibility flashing.
    /// </summary>
    private void OnStaggerStart(Vector3 velocity) {
        if(!this._character.isDead) {
            if(ArManagerReferences.cursorManager != null) {
                ArManagerReferences.cursorManager.ShowMoveCursor(false);
            }

            //Pause and stop slow-mo mechanic, but allow unpause to slow time.
            if(ArManagerReferences.timeManager != null && ArManagerReferences.pauseManager != null && !ArManagerReferences.pauseManager.paused) {
                if(!this._hyperActive) {
                    ArManagerReferences.timeManager.ResetTimescale();
                }
            }

            this.moveState = MoveState.NONE;
            this._meleeModule = null;

            //Play correct stagger animation
            if(velocity.y > 0f) {
                this._boneAnimation.PlayAnimation(ArBoneAnimation.DAMAGE_UP, false);
            }
            else {
                this._boneAnimation.PlayAnimation(ArBoneAnimation.DAMAGE_DOWN, false);
            }
        }

        if (ArEventManager.Player.OnStaggerStart != null) {
            ArEventManager.Player.OnStaggerStart(velocity);
        }

        // Started even if dead; the _flashInvincibility flag keeps a second loop from starting.
        this.StartCoroutine(this.RunStaggerInvincibility());
    }

    private void OnStaggerEnd() {
        this.StartCoroutine(this.EndStagger());
    }

    /// <summary>
    /// Removing invincibility after the buffer also ends the flashing loop, except during hyper,
    /// which keeps the player invincible.
    /// </summary>
    private IEnumerator EndStagger() {
        if(!this._character.isDead) {
            this.PlayIdleAnimation();
            yield return new WaitForSeconds(ArPlayerController.STAGGER_INVINCIBILITY_BUFFER_TIME);
            if(!this._hyperActive) {
                this._character.isInvincible = false;
            }
        }
    }
	
	/// <summary>
	/// Invincibility and dodging are set so further hits are ignored during the death sequence.
	/// </summary>
	private void OnDeath(){
        ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.playerClips.playerDeath);
        this._boneAnimation.PlayAnimation(ArBoneAnimation.DEATH, false);
        this._character.isInvincible = true;
        this._character.isDodging = true;
        
        if(ArEventManager.Player.OnDeath != null) {
            ArEventManager.Player.OnDeath(this.gameObject);
        }
        this.StartCoroutine(this.EndGame());
	}
    
    /// <summary>
    /// Flashes the mesh transparent every 0.14 seconds until EndStagger clears invincibility or
    /// RunHyper clears the flag, then restores white.
    /// </summary>
    private IEnumerator RunStaggerInvincibility() {
        if(this._flashInvincibility) {
            yield break;
        }

        this._flashInvincibility = true;
        int freezeFrames = ArPlayerController.STAGGER_INVINCIBILITY_DELAY_FRAMES;
        while(freezeFrames-- > 0) {
            yield return new WaitForFixedUpdate();
        }
        this._character.isInvincible = true;
        while(this._character.isInvincible && this._flashInvincibility) {
            this._tintableBones.FlashMeshColor(ArTypes.Colors.TRANSPARENT, ArPlayerController.STAGGER_INVINCIBILITY_FLASH_RATE);
            yield return new WaitForSeconds(0.14f);
        }
        this._flashInvincibility = false;
        this._tintableBones.SetMeshColor(Color.white);
    }

    /// <summary>
    /// Plays death particles that follow the delivery anchor until the death animation finishes,
    /// then spawns an enlarged close-burst with maximum damage, hides the player and loads the
    /// results scene after a delay.
    /// </summary>
    private IEnumerator EndGame() {
        //play death particles
        this._deathParticles = ArPoolManager.instance.Activate(ArManagerReferences.miscPrefabs.playerDeathParticlePrefab.gameObject, this._deliveryAnchor.position, ArManagerReferences.miscPrefabs.playerDeathParticlePrefab.transform.rotation).transform;
        this._deathParticles.GetComponent<ArDeliveryParticles>().AssignTransformAnchor(this._deliveryAnchor);
        while(this._boneAnimation.AnimationPlaying(ArBoneAnimation.DEATH)) {
            yield return new WaitForEndOfFrame();
        }
        ArPoolManager.instance.Deactivate(this._deathParticles.gameObject);

        GameObject aoeObject = ArManagerReferences.attackPrefabs.closeBurstDeliveryPrefab.gameObject;

        ArAttackDelivery aoeDelivery = ArPoolManager.instance.Activate(aoeObject, this._deliveryAnchor.position, aoeObject.transform.rotation).GetComponent<ArAttackDelivery>();
        aoeDelivery.gameObject.layer = 12;
        aoeDelivery.attackDamage = float.MaxValue;
        aoeDelivery.attacker = this._attackGenerator;
        // The burst is four times its prefab scale.
        aoeDelivery.transform.localScale = aoeDelivery.transform.localScale * 4;
        
        this._tintableBones.SetMeshColor(ArTypes.Colors.TRANSPARENT);
        yield return new WaitForSeconds(ArPlayerController.DEATH_NEXT_SCENE_WAIT_TIME);

		this.DeathQuit();
    }

    /// <summary>
    /// Storing int.MaxValue makes the next run's Awake check fail, so the player starts at full
    /// health.
    /// </summary>
    private void DeathQuit() {
        //reset player health
        ArWhiteBoard.session.playerHealth = int.MaxValue;

        ArWhiteBoard.session.victory = false;
        ArApplication.LoadLevel("ResultsScene", "LoadingScene");
    }
    
    /// <summary>
    /// Entering a room respawns drones at the player's new position.
    /// </summary>
    private void OnRoomEntered(ArRoomData room) {
        this.SetDrones();
    }

    /// <summary>
    /// Clearing a room ends hyper early.
    /// </summary>
    private void OnRoomCleared(ArCombatRoom room) {
        this.StopHyper();
    }

    /// <summary>
    /// Health is saved on leaving a floor so the next floor starts with it.
    /// </summary>
    private void OnFloorExit() {
        ArWhiteBoard.session.playerHealth = this._character.health;
    }

    /// <summary>
    /// Hyper is excluded so its slow motion survives a pause.
    /// </summary>
    private void OnGameUnpaused() {
        //reset timescale in case time manager was not unpaused
        if(!this._hyperActive) {
            ArManagerReferences.timeManager.ResetTimescale();
        }
    }

    /// <summary>
    /// Downslam and close-burst keyframes shake the screen in opposite directions, and TeleportOK
    /// releases the teleport lock.
    /// </summary>
    protected virtual void KeyframeTriggerHandler(SmoothMoves.UserTriggerEvent triggerEvent) {
        if(triggerEvent.tag == "DownslamTag") {
            if(ArEventManager.Combat.OnScreenShake != null) {
                ArEventManager.Combat.OnScreenShake(Vector3.down);
            }
        }
        else if(triggerEvent.tag == "CloseBurstTag") {
            if(ArEventManager.Combat.OnScreenShake != null) {
                ArEventManager.Combat.OnScreenShake(Vector3.up);
            }
        }
        else if(triggerEvent.tag == "TeleportOK") {
            this._isTeleporting = false;
        }
    }
}
