/*
 * Drives one fist of a boss. The fist drifts toward a noisy guess of the player's position, raises
 * itself for a slam when close, and reacts to damage by flashing, draining the boss body and
 * finally exploding. Start caches components, builds the slam weapon and starts two coroutines
 * that share _inaccuracyRadius: ImproveAccuracy narrows the guess every half second, and
 * SlamCountdown toggles canSlam and widens the radius again every 2.5 seconds. The public movement
 * and animation methods act only when called, and report progress through alive, withdrawn,
 * spawnReady and slamActivated.
 */
using UnityEngine;
using System;
using System.Collections;

public class ArBossFist : MonoBehaviour
{

    public enum Side { RIGHT, LEFT };
    private const float SLAM_DAMAGE = 300.0f;
    private static readonly Vector3 FACE_LEFT = new Vector3(1.0f, 0.0f, 0.0f);
    private const float MIN_ATTACK_DIST = 3.5f;
    private const float COUNTDOWN_MAX = 2.5f;
    private const float FIST_RAISE_TIME = 1.0f;
    private const float CROSSFADE_VALUE = 1.0f;
    private const float RADIUS_MAX = 5.0f;
    private const float DECREMENT_INTERVAL = 0.5f;
    private const float INACCURACY_DECREMENT = 0.5f;
    private const float RETREAT_THRESHOLD_RADIUS = 1.5f;
    private const float RETREAT_SPEED_FACTOR = 13.2f;
    private const float ROOM_X_MOVEMENT_BOUNDARY = 1.5f;
    private const float ROOM_X_MAX_MOVEMENT_BOUND = -20.0f;
    private const float MAX_SPEED = 5.5f;
    private const float PING_AMOUNT = 2.5f;

    /// <summary>
    /// Mirrored x limit: a LEFT fist is held at x ≤ -boundary and a RIGHT fist at x ≥ boundary.
    /// Start and Initialize overwrite any Inspector value with 1.5.
    /// </summary>
    public float boundary = ROOM_X_MOVEMENT_BOUNDARY;	//How far the boss hand can go.  Defaulted to half the room size.
    public float speed = 2.5f;	//Speed at which the boss hand moves.
    
    private bool _alive = true;
    private ArBoneAnimation _boneAnimation;
    private ArTintableBones _fistDeathTint;
    private ArAttacker _attacker;
    private ArCharacter _character;
    private ArModule _weapon;
    private float _currentDelivery;

    /// <summary>
    /// Boss body that loses PING_AMOUNT health each time this fist takes damage.
    /// </summary>
    public ArCharacter bossCharacter;

    [HideInInspector]
    public Side side;		//The direction the boss hand goes.  Left for left, right for right.
    [HideInInspector]
    public bool canSlam;		//If this boss hand can or cannot slam.
    [HideInInspector]
    public bool slamActivated;
    
    private ArPosition _transform;	//The transform of the boss hand is assigned during the Start function.
    private ArPosition _target;		//The transform of the player will assigned during the Start function.
    private bool _withdrawn;
    private bool _readyForSpawn;

    private float _inaccuracyRadius;	//The radius of inaccuracy for the boss hand.  Starts out large, gets smaller with time, so that the hand begins targeting the player exactly.
    private Vector3 _movementTarget;
    public bool timerStarted;			//Prevents spawning of multiple coroutines to delay the hand noticing the player.

    /// <summary>
    /// The hit reactions are subscribed here, and _character is looked up here because Start
    /// already uses it.
    /// </summary>
    void OnEnable()
    {
        _character = GetComponent<ArCharacter>();
        _character.OnTakeDamage += FlashFist;
        _character.OnTakeDamage += PingWreckursion;
    }
	
	void Start () 
    {

        boundary = ROOM_X_MOVEMENT_BOUNDARY;
        _boneAnimation = GetComponent<ArBoneAnimation>();
        _attacker = GetComponent<ArAttacker>();
        _fistDeathTint = GetComponent<ArTintableBones>();

        // Slam weapon fired by KeyframeTriggerHandler: a close burst dealing 300 damage with a 1 s
        // cooldown.
        _weapon = new ArModule(true);
        _weapon.moduleType = ArModule.Type.CLOSEBURST;
        _weapon.damage = SLAM_DAMAGE;
        _weapon.cooldown = FIST_RAISE_TIME;
        _weapon.uses = CROSSFADE_VALUE;

        _character.immuneToStatusEffects = true;
        _character.mass = float.MaxValue;

        _boneAnimation.RegisterKeyframeTriggerDelegate(KeyframeTriggerHandler, false, false);
        _boneAnimation.RegisterTriggerCollisionDelegate(TriggerCollisionHandler, false, false);
        
        _inaccuracyRadius = RADIUS_MAX;
        _movementTarget = Vector3.zero;
        _alive = true;
        slamActivated = false;
        canSlam = true;
        timerStarted = false;

        _transform = GetComponent<ArPosition>();
        // An object tagged Player must exist when Start runs, or FindGameObjectWithTag returns
        // null and the GetComponent call throws.
        _target = GameObject.FindGameObjectWithTag("Player").GetComponent<ArPosition>();

        // Both loops end once _alive is false, so Reset starts them again after a revive.
        StartCoroutine(SlamCountdown());
        StartCoroutine(ImproveAccuracy());
	}

    void Update()
    {

        // Only the left fist is turned each frame; the right fist keeps the rig's default facing.
        if(side == Side.LEFT)
            _boneAnimation.FaceDirection(FACE_LEFT);

        // Catches health reaching zero outside FlashFist; the _alive check keeps this branch from
        // starting the explosion twice.
        if(_alive && _character.health <= 0.0f)
        {
            _fistDeathTint.SetMeshColor(new Color(0.5f, 0.5f, 0.5f, 1.0f));
            _alive = false;
            StartCoroutine(DieAnimation());
        }

    }
    
    /// <summary>
    /// Restores the same fields as Start without looking up components, so it only works after
    /// Start has run.
    /// </summary>
    private void Initialize()
    {

        boundary = ROOM_X_MOVEMENT_BOUNDARY;
        _character.immuneToStatusEffects = true;
        _character.mass = float.MaxValue;
        _inaccuracyRadius = RADIUS_MAX;
        _movementTarget = Vector3.zero;
        _alive = true;
        slamActivated = false;
        canSlam = true;
        timerStarted = false;

    }
    
    public IEnumerator ImproveAccuracy()
    {
        //When the fist spawns, it has no idea where the player is.  It only improves its perception of where the player is with time.
        while (_alive)
        {
            // Example: the radius starts at 5 and drops 0.5 per tick, so guesses fall within 5,
            // then 4.5, then 4 units. SlamCountdown puts it back to 5 every 2.5 s, so it drops by
            // about 2.5 at most per cycle.
            yield return new WaitForSeconds(DECREMENT_INTERVAL);
            _movementTarget = GetRandomPositionInRadius(_target, _inaccuracyRadius);
            _inaccuracyRadius -= INACCURACY_DECREMENT;
            // At zero the guess is the player's exact position.
            if (_inaccuracyRadius < 0.0f)
                _inaccuracyRadius = 0.0f;

        }

        yield break;
    }

    public IEnumerator SlamCountdown()
    {
        _boneAnimation.PlayAnimation((int) SeekTellAttackAnimations.SEEK);
        
        while(_alive)
        {
            // Start sets canSlam to true, so this first flip makes it false. The fist cannot slam
            // for the first 2.5 s, then alternates between allowed and blocked windows.
            canSlam = !canSlam;

            if (_inaccuracyRadius < RADIUS_MAX)
                _inaccuracyRadius = RADIUS_MAX;

            yield return new WaitForSeconds(COUNTDOWN_MAX);
        }

        yield break;
    }

    /// <summary>
    /// Started by CheckAndBeginTell. It plays the raise animation, then after FIST_RAISE_TIME arms
    /// slamActivated and clears timerStarted so a later tell can begin.
    /// </summary>
    public IEnumerator TellCoroutine()
    {

        _boneAnimation.PlayAnimation((int) SeekTellAttackAnimations.TELL);
        yield return new WaitForSeconds(FIST_RAISE_TIME);
        slamActivated = true;
        timerStarted = false;
        yield break;
    }

    /// <summary>
    /// Samples a square, not a circle: x and z each get an independent offset in [-radius, radius],
    /// so corners lie about 1.41 times radius away. The y value is the player's own height.
    /// </summary>
    private Vector3 GetRandomPositionInRadius(ArPosition center, float radius)
    {
        float offsetX = UnityEngine.Random.Range(-radius, radius);
        float offsetZ = UnityEngine.Random.Range(-radius, radius);

        return new Vector3(center.position.x + offsetX, center.position.y, center.position.z + offsetZ);
    }
    
    /// <summary>
    /// Both sides set the limit to -20, which lets a LEFT fist reach x up to 20 and a RIGHT fist
    /// down to -20. Speed grows 1.5 times while it is at most 5.5, e.g. 2.5 to 3.75 to 5.625, and
    /// further calls then leave it unchanged.
    /// </summary>
    public void RemoveBoundary()
    {

        if (side == Side.LEFT)
        {

            boundary = ROOM_X_MAX_MOVEMENT_BOUND;
            if (speed <= MAX_SPEED)
                speed *= 1.5f;
            
        }
        
        else
        {

            boundary = ROOM_X_MAX_MOVEMENT_BOUND;
            if (speed <= MAX_SPEED)
                speed *= 1.5f;
            
        }
        
    }

    /// <summary>
    /// Same cap rule with a 10 percent step, so speed can end above MAX_SPEED, e.g. 5.5 becomes
    /// 6.05.
    /// </summary>
    public void Enrage()
    {
        if (speed <= MAX_SPEED)
            speed *= 1.1f;
    }

    /// <summary>
    /// Moves toward the noisy _movementTarget at up to speed units per second with no vertical
    /// motion, then clamps x to this side's half of the room.
    /// </summary>
    public void TrackDownPlayer()
    {

        Vector3 direction = (_movementTarget - _transform.position).normalized;
        direction.y = 0.0f;

        _transform.Translate(direction * Time.deltaTime * speed);

        if (side == Side.LEFT)
            if (_transform.position.x > -boundary)
                _transform.position = new Vector3(-boundary, _transform.position.y, _transform.position.z);
        
        if (side == Side.RIGHT)
            if (_transform.position.x < boundary)
                _transform.position = new Vector3(boundary, _transform.position.y, _transform.position.z);

    }

    /// <summary>
    /// Returns true only on the call that starts a tell. The fist must be alive, inside a slam
    /// window, within 3.5 horizontal units of the true player position and not already telling.
    /// </summary>
    public bool CheckAndBeginTell()
    {

        if (_alive && canSlam)
        {
            Vector3 dist = _target.position - _transform.position;
            dist.y = 0.0f;
            
            if (dist.magnitude < MIN_ATTACK_DIST && !timerStarted)
            {
                timerStarted = true;
                StartCoroutine(TellCoroutine());
                return true;
            }

        }

        return false;

    }

    /// <summary>
    /// Each call covers a fraction Time.deltaTime * speed of the remaining gap on all three axes,
    /// about 4 percent at 60 fps and speed 2.5. Once within 1.5 units it only sets withdrawn and
    /// stops moving.
    /// </summary>
    public void Retreat(Vector3 withdrawLoc)
    {

        if (Vector3.Distance(withdrawLoc, _transform.position) <= RETREAT_THRESHOLD_RADIUS)
        {
            _withdrawn = true;
            return;
        }

        _withdrawn = false;

        if (!_withdrawn)
        {
            Vector3 direction = withdrawLoc - _transform.position;
            direction.y = 0.0f;
            direction = direction.normalized;
            _transform.position = Vector3.Lerp(_transform.position, withdrawLoc, Time.deltaTime * speed);
        }
        
    }
    /// <summary>
    /// Moves exactly as the single-argument overload; the second argument only selects this
    /// overload.
    /// </summary>
    public void Retreat(Vector3 withdrawLoc, int dummy)
    {

        if (Vector3.Distance(withdrawLoc, _transform.position) <= RETREAT_THRESHOLD_RADIUS)
        {
            _withdrawn = true;
            return;
        }

        _withdrawn = false;

        if (!_withdrawn)
        {
            Vector3 direction = withdrawLoc - _transform.position;
            direction = direction.normalized;
            _transform.position = Vector3.Lerp(_transform.position, withdrawLoc, Time.deltaTime * speed);
        }

    }
    public void Retreat(Vector3 withdrawLoc, bool dummy)
    {

        if (Vector3.Distance(withdrawLoc, _transform.position) <= RETREAT_THRESHOLD_RADIUS)
        {
            _withdrawn = true;
            return;
        }

        _withdrawn = false;

        if (!_withdrawn)
        {
            Vector3 direction = withdrawLoc - _transform.position;
            direction.y = 0.0f;
            direction = direction.normalized;
            _transform.position = Vector3.Lerp(_transform.position, withdrawLoc, Time.deltaTime * speed);
        }
        
    }

    public bool alive
    {
        get { return _alive; }
    }

    public bool withdrawn
    {
        get { return _withdrawn; }
    }

    public bool spawnReady
    {
        get { return _readyForSpawn; }
    }

    /// <summary>
    /// Repeats the Retreat lerp once per frame until within 1.5 units, so one start completes the
    /// whole withdrawal. If the fist is already close, it sets withdrawn and ends after one frame.
    /// </summary>
    public IEnumerator RetreatCoroutine(Vector3 withdrawLoc)
    {

        if (Vector3.Distance(withdrawLoc, _transform.position) <= RETREAT_THRESHOLD_RADIUS)
        {
            _withdrawn = true;
            yield return null;
        }
        else
        {
            _withdrawn = false;
        }

        while (!_withdrawn)
        {
            Vector3 direction = withdrawLoc - _transform.position;
            direction.y = 0.0f;
            direction = direction.normalized;
            _transform.position = Vector3.Lerp(_transform.position, withdrawLoc, Time.deltaTime * speed);
            if (Vector3.Distance(withdrawLoc, _transform.position) <= RETREAT_THRESHOLD_RADIUS)
                _withdrawn = true;
            yield return null;
        }

        yield break;

    }

    public void OneCallRetreat(Vector3 location)
    {
        StartCoroutine(RetreatCoroutine(location));
    }


    public void ResetSpawnMovment()
    {
        _readyForSpawn = false;
    }

    public void ResetRetractMovement()
    {
        _withdrawn = false;
    }

    /// <summary>
    /// Same per-frame lerp as Retreat, but reports arrival through spawnReady instead of withdrawn.
    /// </summary>
    public void PrepareSummon(Vector3 withdrawLoc)
    {
        if (Vector3.Distance(withdrawLoc, _transform.position) <= RETREAT_THRESHOLD_RADIUS)
        {
            _readyForSpawn = true;
        }
        else
        {
            _readyForSpawn = false;
        }

        if (!_readyForSpawn)
        {
            Vector3 direction = (withdrawLoc - _transform.position).normalized;
            direction.y = 0.0f;
            _transform.position = Vector3.Lerp(_transform.position, withdrawLoc, Time.deltaTime * speed);
        }
    }


    /// <summary>
    /// Plays the raise sound and animation without touching slamActivated or timerStarted, unlike
    /// TellCoroutine.
    /// </summary>
    public void Tell()
    {
        if(_alive) {
            ArManagerReferences.soundManager.PlaySingletonSound(ArManagerReferences.soundManager.bossClips.fistRaise, this);
            _boneAnimation.PlayAnimation((int) SeekTellAttackAnimations.TELL);
        }
    }

    public void Attack()
    {
        if(_alive) {
            ArManagerReferences.soundManager.PlaySingletonSound(ArManagerReferences.soundManager.bossClips.fistAttack, this);
            _boneAnimation.PlayAnimation((int) SeekTellAttackAnimations.ATTACK);
        }
    }

    public void ResetToSeekAnimation()
    {
        if(_alive) {
			_boneAnimation.CrossfadeAnimation((int) SeekTellAttackAnimations.SEEK, CROSSFADE_VALUE);
        }
    }

    /// <summary>
    /// Crossfades back to SEEK, then half a second later plays the explosion sound and animation.
    /// </summary>
    private IEnumerator DieAnimation()
    {
        _boneAnimation.CrossfadeAnimation((int) SeekTellAttackAnimations.SEEK, CROSSFADE_VALUE);
        yield return new WaitForSeconds(.5f);
        ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.bossClips.fistExploding);
        _boneAnimation.PlayAnimation((int)SeekTellAttackAnimations.EXPLODING);
        yield break;
    }

    /// <summary>
    /// Runs on every OnTakeDamage. It plays the hit sound even when the fist is dead, flashes red
    /// for 0.2 s while alive, and adds 0.075 to the combo per hit. At zero health it also starts
    /// the character's Die coroutine, which the Update path does not.
    /// </summary>
    private void FlashFist(float dummy)
    {
        ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.bossClips.fistHit);
        if (_alive)
        {
            _fistDeathTint.FlashMeshColor(new Color(1.0f, 0.0f, 0.0f), 0.2f);
        }

        if (_character.health <= 0.0f)
        {
            _fistDeathTint.SetMeshColor(new Color(0.5f, 0.5f, 0.5f, 1.0f));
            _alive = false;
            StartCoroutine(DieAnimation());
            StartCoroutine(_character.Die());
        }

        ArEventManager.Combat.OnComboIncreased(0.075f);
    }

    private void PingWreckursion(float dummy)
    {
        // Drains a flat 2.5 per hit, whatever the damage amount.
        bossCharacter.health -= PING_AMOUNT;
    }

    public void Revive()
    {
        _character.health = 3500.0f;
        Reset();
    }

    public void Reset()
    {

        _fistDeathTint.SetMeshColor(new Color(1.0f, 1.0f, 1.0f));
        Initialize();

        StartCoroutine(SlamCountdown());
        StartCoroutine(ImproveAccuracy());

    }

    protected virtual void KeyframeTriggerHandler(SmoothMoves.UserTriggerEvent triggerEvent)
    {

        // Fires the slam weapon, centred on the fist, when the animation reaches the keyframe
        // tagged AttackTag.
        if (triggerEvent.tag == "AttackTag")
        {
            _attacker.Attack(_transform.position, _transform.position, _weapon, 13, 1, true);
        }

    }

    protected virtual void TriggerCollisionHandler(SmoothMoves.ColliderTriggerEvent triggerEvent)
    {

        ArAttackDelivery other = triggerEvent.otherCollider.GetComponent<ArAttackDelivery>();
        if (other != null)
        {
            
            // If this delivery would bring health to zero, attackDamage is lowered to one below
            // current health before AttackCharacter runs, and the fist is marked dead here.
            // Example: health 100 and attackDamage 150 become 99.
            float dummyHealth = _character.health - other.attackDamage;

            if (dummyHealth <= 0.0f)
            {
                other.attackDamage = _character.health - 1;
                if (_alive)
                {
                    _fistDeathTint.SetMeshColor(new Color(0.5f, 0.5f, 0.5f, 1.0f));
                    _alive = false;
                    StartCoroutine(DieAnimation());
                }
            }


            other.AttackCharacter(_character, triggerEvent.otherColliderClosestPointToBone);
            
        }

    }
}
