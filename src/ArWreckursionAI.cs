using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//For all basic thoughts of enemy AI, use a state machine consisting of a previous state and a current or next state.

/*I consider state machines to be similar to flow control: declarative triggers with potential corresponding actions 
 * are set up at every phase of game flow. Since complicated mechanics generally take place over several frames, 
 * we must find a way to alert Unity of what it is the bosses are doing when we are not instantaneously changing actions.
 * Before that, we check a countless amount of if-statements to essentially check for a flag, which leads to an unreadable,
 * unmaintainable mess of a code. State machines eliminate this by combining checks and flags into a few simple file locations.
 */

//To set a boss's state list, there are a few things you need to know.
//1) States are the location in a boss's code that you want to consistently check for actions.
//2) Actions include any variable changes you want to make whenever to start or end a state, as well as any game object changes.
//3) Game object changes refer to additional functionality we have in attaching scripts to gameobjects, and calling functions
//   from those scripts for places not attached to the object. 

//NOTE: This is similar to how Unity States are handled, as when multiple events are supposed to occur for entering and exiting,
//there are priority issues as to whether or not certain tasks are executed in which order per exit or entrance. Additionally,
//we are explicitly stating when a transition will occur, which can be useful for those looking to understand where the program
//is crapping out in some linear fashion. That being said, this program's goal is to be our way of following logical events, while
//Unity's is to be a flexible environment to process different tasks. 

//Essentially, in the AI scripts, please attempt to use the state manager below to handle state changes.
//Do NOT rely on flags to manage the entire state of the program.
public class ArWreckursionAI : MonoBehaviour
{
    public GameObject fistPrefab;
    public GameObject bodyPrefab;

    private GameObject _leftFist;
    private GameObject _rightFist;
    private GameObject _body;

    //Scripts for each of them
    private ArBossFist _lefty;
    private ArBossFist _righty;
    private ArWreckursionBody _bodyScript;

    //Weapon targeting:
    private const float BULLET_TARGETING_SPREAD = -0.1f;
    private const float SHOTGUN_TARGETING_SPREAD= -0.3f;

    //Define start:
    private Queue<int> _selectedWeaponOrder;
    private bool _oneFistRising;
    private bool _timeForSpawnSlam;
    private bool _startUp; //After intro has played, this enables the handholding

    //Define boolean:
    private bool _attacked;
    private bool _firing;
    private bool _launching;
    private bool _bulleting;
    private bool _handledDeath;
    private bool _seekingSpawnLoc;
    private bool _selectingWeapon;

    private int _encounterID;

    private bool _oneHandDestroyed;
    private bool _hasBeenDamaged;
    private bool _alreadyBothDead;
    private bool _coolDownVulnerable;
    private bool _enteringFinalStage;

    private int _weaponOfChoice;
    private ArAttacker _attacker;
    private ArModule _mortarWeapon;
    private ArModule _shotgunWeapon;
    private ArModule _bulletWeapon;
    private ArBossFist _lastKilledFist;

    //Areas of Battle:
    private static readonly Vector3 LEFT_GUN_SOURCE = new Vector3(-9, 0, -2.5f);
    private static readonly Vector3 RIGHT_GUN_SOURCE = new Vector3(9, 0, -2.5f);

    private static readonly Vector3 LEFT_FIST_START = new Vector3(-7, 25, -3);
    private static readonly Vector3 RIGHT_FIST_START = new Vector3(7, 25, -3);

    private static readonly Vector3 LEFT_FIST_READY = new Vector3(-7, 0, -3);
    private static readonly Vector3 RIGHT_FIST_READY =  new Vector3(7, 0, -3);

    private static readonly Vector3 LEFT_FIST_WITHDRAW = new Vector3(-15, 0, -2);
    private static readonly Vector3 RIGHT_FIST_WITHDRAW = new Vector3(15, 0, -2);

    private static readonly Vector3 LEFT_FIST_SPAWN = new Vector3(-5, 0, -2);
    private static readonly Vector3 RIGHT_FIST_SPAWN =  new Vector3(5, 0, -2);

    private static readonly Vector3 BODY_START = new Vector3(0, 0, -0.5f);

    private float _bulletTargetX;

    /// <summary>
    /// -1 before any pick, which counts as the fist band in SameWeaponSelected.
    /// </summary>
    private int _previous = -1;

    //Constants - used to make the damage/spawn rate etc more modifiable
    private const int MAX_RAND_RANGE = 100;
    private const int MIN_RESULT = 0;

    //Weapon select constants
    private const int MORTAR_UPPER_BOUND = 80;
    private const int FIST_UPPER_BOUND = 55;

    //Room Spawn
    private int currentEnemyCount;
    /// <summary>
    /// The boss body and both fists sit in the same enemy list and count toward this cap.
    /// </summary>
    private const int MAX_ENEMIES_SPAWNED = 8;
    private const float ROOM_X_PERCENTAGE_MAX = 1;
    private const float ROOM_X_PERCENTAGE_MIN = 0;

    //Time constants:
    private const float GLOBAL_SPAWN_ATTACK_TIMER = 10f;
    private const float SECOND_PAUSE = 1f;
    private const float FIST_STUCK_INTERVAL = 2.5f;
    private const float RESET_ANIMATION_INTERVAL = 1.5f;
    private const float DOUBLE_SLAM_TELL_INTERVAL = 1.25f;
    private const float SPAWN_PAUSE_INTERVAL = 0.5f;
    private const float PAUSE_BEFORE_WEAPON_ATTACK = 1.5f;
    private const float MORTAR_FIRING_SEQUENCE_LENGTH_GLITCHLIGHT = 3.5f;
    private const float MORTAR_FIRING_SEQUENCE_LENGTH_CPU = 4.5f;
    private const float MORTAR_FIRING_INTERVAL = 0.35f;
    private const float BULLET_FIRING_SEQUENCE_LENGTH_GLITCHLIGHT = 3.0f;
    private const float BULLET_FIRING_SEQUENCE_LENGTH_CPU = 4.0f;
    private const float BULLET_FIRING_INTERVAL = 0.2f;
    private const float SHOTGUN_FIRING_INTERVAL = 0.5f;
    private const float MORTAR_DAMAGE = 250f;
    private const float SHOTGUN_DAMAGE = 150f;
    private const float BULLET_DAMAGE = 150f;

    public GameObject leftFist
    {
        get { return _leftFist; }
    }

    public GameObject rightFist
    {
        get { return _rightFist; }
    }

    /// <summary>
    /// _encounterID is the session depth. Only 5, 10 and 15 build a transition graph; any other
    /// depth leaves initialState unassigned.
    /// </summary>
    private void Awake()
    {
        _encounterID = ArWhiteBoard.session.depth;

        _leftFist = (GameObject)Instantiate(fistPrefab, LEFT_FIST_START, Quaternion.identity);
        _rightFist = (GameObject)Instantiate(fistPrefab, RIGHT_FIST_START, Quaternion.identity);
        _body = (GameObject)Instantiate(bodyPrefab, BODY_START, Quaternion.identity);

        _lefty = _leftFist.GetComponent<ArBossFist>();
        _righty = _rightFist.GetComponent<ArBossFist>();
        _bodyScript = _body.GetComponent<ArWreckursionBody>();

        //Pass in reference for death events
        _lefty.bossCharacter = _body.GetComponent<ArCharacter>();
        _righty.bossCharacter = _body.GetComponent<ArCharacter>();

        _lefty.side = ArBossFist.Side.LEFT;
        _righty.side = ArBossFist.Side.RIGHT;

        //Weapon System
        _attacker = GetComponent<ArAttacker>();

        _mortarWeapon = new ArModule(true);
        _mortarWeapon.moduleType = ArModule.Type.METEOR;
        _mortarWeapon.damage = MORTAR_DAMAGE;
        _mortarWeapon.cooldown = 1;
        _mortarWeapon.uses = 1;

        _shotgunWeapon = new ArModule(true);
        _shotgunWeapon.moduleType = ArModule.Type.SHOTGUN;
        _shotgunWeapon.damage = SHOTGUN_DAMAGE;
        _shotgunWeapon.cooldown = .01f;
        _shotgunWeapon.uses = 100;

        _bulletWeapon = new ArModule(true);
        _bulletWeapon.moduleType = ArModule.Type.BULLET;
        _bulletWeapon.damage = BULLET_DAMAGE;
        _bulletWeapon.cooldown = .01f;
        _bulletWeapon.uses = 9999;

        /********************************************************************************************************************
         * 
         * Define states:
         * 
         */

        //When both or one hands left
        _floatingFists = new ArState(CheckForOneFist, SeekPlayer, null);
        _prepareSummon = new ArState(null, MoveToSummon, null);

        //Slams
        _singleFistSlam = new ArState(Slam, null, null);
        _doubleFistSlam = new ArState(DoubleSlam, null, null);
        _retreatFistStage = new ArState(IntermediateRetreat, null, null);

        //The selection phase (OnEnter) and attack waiting (OnStay) are invisible to the player
        _weaponAttacksPhase = new ArState(ChooseWeapons, SelectNextAttack, null);
        _mortarRain = new ArState(InitiateMortarSequence, null, null);
        _bulletSpray = new ArState(WelcomeToBulletHell, null, null);

        //Visible after a bit of enrage from having both hands down at once
        _vulnerabilityEndState = new ArState(null, VulnerableState, null);

        _bigbadIntro = new ArState(PlayIntro, MoveFistsIn, null);

        //Define transitions
        _oneFistRaised = new ArTransition(new ArDelegateCondition(CheckForSlam), _singleFistSlam, null);
        // Driven by _timeForSpawnSlam, set by SpawnTimer at depth 5 and by SelectNextAttack at
        // depths 10 and 15.
        _bothFistsRaised = new ArTransition(new ArDelegateCondition(CheckForDoubleSlam), _prepareSummon, null);
        _summonReady = new ArTransition(new ArDelegateCondition(SummonAttackReady), _doubleFistSlam, null);
        // CheckForReset reads _attacked, so this waits for the slam coroutine to finish.
        _backToFloatingFists = new ArTransition(new ArDelegateCondition(CheckForReset), _floatingFists, Reset);

        _mortarAttackSelected = new ArTransition(new ArDelegateCondition(MortarLaunchSelected), _mortarRain, null);
        _bulletAttackSelected = new ArTransition(new ArDelegateCondition(BulletHellSelected), _bulletSpray, null);

        _fromMortarToWeaponSelect = new ArTransition(new ArDelegateCondition(ResetFromMortar), _weaponAttacksPhase, Reset);
        _fromBulletToWeaponSelect = new ArTransition(new ArDelegateCondition(ResetFromBullet), _weaponAttacksPhase, Reset);
        _fromFistsToWeaponSelect = new ArTransition(new ArDelegateCondition(CheckForReset), _weaponAttacksPhase, Reset);

        // Both vulnerability states share enter and stay actions; only this one spawns on exit.
        _temporaryVulnerability = new ArState(MakeBriefAppearance, KeepUpdatingHands, ReturnWithSpawn);
        _secondaryVulnerability = new ArState(MakeBriefAppearance, KeepUpdatingHands, null);

        // FlipSwitch clears _coolDownVulnerable as this fires, so each request fires it once.
        _popOutWhenISaySo = new ArTransition(new ArDelegateCondition(DoISaySo), _secondaryVulnerability, FlipSwitch);
        _oneHandDisabled = new ArTransition(new ArDelegateCondition(CheckIfOneHandRemaining), _temporaryVulnerability, null);
        _backToMainSequence = new ArTransition(new ArDelegateCondition(FirstDamageSequenceBegun), _floatingFists, null);
        _backToWeaponSelect = new ArTransition(new ArDelegateCondition(FirstDamageSequenceBegun), _weaponAttacksPhase, null);

        _attackStateMachine = new ArStateMachine();

        // Depth 5 is fists only: float, slam, summon and revive, ending once both fists are
        // destroyed. Depths 10 and 15 send every attack through weapon select with the same graph.
        // They differ only in destructable parts and in the pick and timing code keyed on the ID.
        switch (_encounterID)
        {
            case 5:
                _bodyScript.destructableParts = 2;
                _handsAreDestroyed = new ArTransition(new ArDelegateCondition(CheckIfHandsDestroyed), _vulnerabilityEndState, OpenUp);
                _revive = new ArTransition(new ArDelegateCondition(ReviveLastFist), _floatingFists, ReviveKilledFist);
                _startTheFight = new ArTransition(new ArDelegateCondition(CanStart), _floatingFists, null);

                //Initialize states
                _bigbadIntro.transitions.Add(_startTheFight);

                _floatingFists.transitions.Add(_bothFistsRaised);
                _floatingFists.transitions.Add(_oneFistRaised);
                _floatingFists.transitions.Add(_handsAreDestroyed);
                _floatingFists.transitions.Add(_oneHandDisabled);
                _floatingFists.transitions.Add(_revive);

                _temporaryVulnerability.transitions.Add(_backToMainSequence);

                _prepareSummon.transitions.Add(_summonReady);
                _prepareSummon.transitions.Add(_handsAreDestroyed); //O: Safe return

                _singleFistSlam.transitions.Add(_backToFloatingFists);
                _singleFistSlam.transitions.Add(_handsAreDestroyed);

                _doubleFistSlam.transitions.Add(_backToFloatingFists);
                _doubleFistSlam.transitions.Add(_handsAreDestroyed);

                _attackStateMachine.initialState = _bigbadIntro;
                break;

            case 10:
                _bodyScript.destructableParts = 4;
                // Here losing both fists leads to a brief reappearance, not the end state; the end
                // comes through _skipToTheEnd.
                _handsAreDestroyed = new ArTransition(new ArDelegateCondition(CheckIfHandsDestroyed), _secondaryVulnerability, null);
                _fistAttackSelected = new ArTransition(new ArDelegateCondition(FistAttackSelected), _floatingFists, null);
                // Replaces the CheckForReset version built above the switch, so the fist stage
                // ends only once the fists are back in place.
                _fromFistsToWeaponSelect = new ArTransition(new ArDelegateCondition(CheckIfHandsRetracted), _weaponAttacksPhase, null);
                _goToRetreat = new ArTransition(new ArDelegateCondition(CheckForReset), _retreatFistStage, Reset);
                _skipToTheEnd = new ArTransition(new ArDelegateCondition(SkipToFinalStage), _vulnerabilityEndState, OpenUp);
                _revive = new ArTransition(new ArDelegateCondition(ReviveLastFist), _weaponAttacksPhase, PseudoRevive);
                _startTheFight = new ArTransition(new ArDelegateCondition(CanStart), _weaponAttacksPhase, null);

                //Initialize states
                _bigbadIntro.transitions.Add(_startTheFight);

                _floatingFists.transitions.Add(_oneFistRaised);

                _singleFistSlam.transitions.Add(_goToRetreat);
                _doubleFistSlam.transitions.Add(_goToRetreat);
                _retreatFistStage.transitions.Add(_fromFistsToWeaponSelect);

                _prepareSummon.transitions.Add(_summonReady);
                _prepareSummon.transitions.Add(_handsAreDestroyed);

                //Weapon select transitions
                _weaponAttacksPhase.transitions.Add(_mortarAttackSelected);
                _weaponAttacksPhase.transitions.Add(_bulletAttackSelected);
                _weaponAttacksPhase.transitions.Add(_fistAttackSelected);
                _weaponAttacksPhase.transitions.Add(_bothFistsRaised);
                _weaponAttacksPhase.transitions.Add(_oneHandDisabled);
                _weaponAttacksPhase.transitions.Add(_popOutWhenISaySo);
                _weaponAttacksPhase.transitions.Add(_revive);
                _weaponAttacksPhase.transitions.Add(_skipToTheEnd);

                //Vulnerability end states
                _temporaryVulnerability.transitions.Add(_backToWeaponSelect);
                _secondaryVulnerability.transitions.Add(_backToWeaponSelect);
                _weaponAttacksPhase.transitions.Add(_handsAreDestroyed);

                //Weapon attack states to finalization
                _mortarRain.transitions.Add(_fromMortarToWeaponSelect);
                _bulletSpray.transitions.Add(_fromBulletToWeaponSelect);

                _attackStateMachine.initialState = _bigbadIntro;
                break;

            case 15:
                _bodyScript.destructableParts = 6;
                _handsAreDestroyed = new ArTransition(new ArDelegateCondition(CheckIfHandsDestroyed), _secondaryVulnerability, null);
                _fistAttackSelected = new ArTransition(new ArDelegateCondition(FistAttackSelected), _floatingFists, null);
                _fromFistsToWeaponSelect = new ArTransition(new ArDelegateCondition(CheckIfHandsRetracted), _weaponAttacksPhase, null);
                _goToRetreat = new ArTransition(new ArDelegateCondition(CheckForReset), _retreatFistStage, Reset);
                _skipToTheEnd = new ArTransition(new ArDelegateCondition(SkipToFinalStage), _vulnerabilityEndState, OpenUp);
                _revive = new ArTransition(new ArDelegateCondition(ReviveLastFist), _weaponAttacksPhase, PseudoRevive);
                _startTheFight = new ArTransition(new ArDelegateCondition(CanStart), _weaponAttacksPhase, null);

                //Initialize states
                _bigbadIntro.transitions.Add(_startTheFight);

                _floatingFists.transitions.Add(_oneFistRaised);

                _singleFistSlam.transitions.Add(_goToRetreat);
                _doubleFistSlam.transitions.Add(_goToRetreat);
                _retreatFistStage.transitions.Add(_fromFistsToWeaponSelect);

                _prepareSummon.transitions.Add(_summonReady);
                _prepareSummon.transitions.Add(_handsAreDestroyed);

                //Weapon select transitions
                _weaponAttacksPhase.transitions.Add(_mortarAttackSelected);
                _weaponAttacksPhase.transitions.Add(_bulletAttackSelected);
                _weaponAttacksPhase.transitions.Add(_fistAttackSelected);
                _weaponAttacksPhase.transitions.Add(_bothFistsRaised);
                _weaponAttacksPhase.transitions.Add(_oneHandDisabled);
                _weaponAttacksPhase.transitions.Add(_popOutWhenISaySo);
                _weaponAttacksPhase.transitions.Add(_revive);
                _weaponAttacksPhase.transitions.Add(_skipToTheEnd);

                //Vulnerability end states
                _temporaryVulnerability.transitions.Add(_backToWeaponSelect);
                _secondaryVulnerability.transitions.Add(_backToWeaponSelect);
                _weaponAttacksPhase.transitions.Add(_handsAreDestroyed);

                //Weapon attack states to finalization
                _mortarRain.transitions.Add(_fromMortarToWeaponSelect);
                _bulletSpray.transitions.Add(_fromBulletToWeaponSelect);

                _attackStateMachine.initialState = _bigbadIntro;
                break;
        }

        _bulletTargetX = 1;
    }

    private void Start()
    {
        ArManagerReferences.floorManager.currRoom.gameRoom.Combatify();
        ArManagerReferences.floorManager.currRoom.gameRoom.combat.enemies.Add(_body);
        ArManagerReferences.floorManager.currRoom.gameRoom.combat.enemies.Add(_leftFist);
        ArManagerReferences.floorManager.currRoom.gameRoom.combat.enemies.Add(_rightFist);

        //Perform unity logic in start:
        if(_encounterID == 5)
        {
            _selectedWeaponOrder = new Queue<int>();
        }
        else
        {
            _selectedWeaponOrder = new Queue<int>();
        }
    }

    /// <summary>
    /// The state machine hands back a queue of actions, which run in order. A null entry stands for
    /// a state or transition built without that callback. The ArPromise results are ignored.
    /// </summary>
    private void Update()
    {
        /*At any given moment, the boss manager needs to call upon each boss to evaluate some state of flags that is reset
         at each call of the Update() function. If an action needs to continue occurring, it must have its necessary variables
         set every tick. Otherwise, we have a forgetful boss.

         To Boss Assigners: Each case for Wreckursion must always return some state possibility. This state is how the boss
         manager tracks each individual boss and its animations/attacks/interactions. INCLUDE MEANINGFUL COMMENTARY EXPLAINING
         OF HOW THE STATE CHANGE OCCURS. Include comments with what each phase OnEnter call, OnStay call, and OnExit call.*/

        Queue<System.Func<ArPromise>> actions = _attackStateMachine.Update();
        foreach (System.Func<ArPromise> action in actions)
        {
            if (action != null)
            {
                action.Invoke(); //calls each thing in the queue
            }
        }
    }

    /********************
     * 
     * 
     * Declare states:
     * 
     */

    ArStateMachine _attackStateMachine;

    /* 
     *  Each one of these games objects represents a state in the boss script. Each one has
     *  a state its possible to move from and a state its possible to move to.
     */
    ArState _floatingFists; //Guarantee two fists are always in existence

    //State for slamming stuff
    ArState _prepareSummon; //O: Call long wait times between attacks
    ArState _singleFistSlam; //Enter this when 1 fist is aiming downward
    ArState _doubleFistSlam; //Enter this when both fists are slamming downward (changes function calls)

    //State for removing boss from play
    ArState _retreatFistStage;

    //State for leading into alternate weapon attack
    ArState _weaponAttacksPhase;
    ArState _mortarRain; //Enter this if the attack is a mortar strike
    ArState _bulletSpray; //Enter this otherwise to activate the bullet gun

    //Vulnerability State
    ArState _vulnerabilityEndState;
    ArState _temporaryVulnerability;
    ArState _secondaryVulnerability;

    //Big Bad Intro State
    ArState _bigbadIntro;

    //Define Transitions
    ArTransition _oneFistRaised; //If only one fist is in vulnerable slam position
    ArTransition _bothFistsRaised; //Boss enters transition if both fists raised into slam position
    ArTransition _summonReady; //Boss enters if the minion spawn code triggers
    ArTransition _backToFloatingFists; //Reenter this for loopy floaty fistin

    //Enter if one/both fists have been destructed
    ArTransition _handsAreDestroyed;
    ArTransition _mortarAttackSelected; //Enter this if the attack is a mortar strike
    ArTransition _bulletAttackSelected; //Enter this otherwise to activate the bullet gun
    ArTransition _fromMortarToWeaponSelect;
    ArTransition _fromBulletToWeaponSelect;
    ArTransition _fromFistsToWeaponSelect;
    ArTransition _goToRetreat;
    ArTransition _fistAttackSelected;

    //Disabled transitions
    ArTransition _oneHandDisabled;
    ArTransition _backToMainSequence;
    ArTransition _backToWeaponSelect;
    ArTransition _popOutWhenISaySo;
    ArTransition _skipToTheEnd;

    //Floating revive
    ArTransition _revive;

    //Initial startup
    ArTransition _startTheFight;

    /********************
     *
     *
     * Define Non-Transition Actions
     * 
     */

    ArPromise PlayIntro()
    {
        _bodyScript.Intro();
        ArManagerReferences.alertManager.AlertBegin(MORTAR_FIRING_SEQUENCE_LENGTH_CPU);

        StartCoroutine(OffsetTransition());

        return null;
    }

    /// <summary>
    /// OnStay of the intro. It pulls both fists from spawn height 25 down to the ready row at y 0.
    /// </summary>
    ArPromise MoveFistsIn()
    {
        _lefty.Retreat(LEFT_FIST_READY, 1);
        _righty.Retreat(RIGHT_FIST_READY, 1);
        return null;
    }

    //Coroutine that handles song duration + how long the intro is allowed to run
    IEnumerator OffsetTransition()
    {
        //Delay transition's start to the room's music
        yield return new WaitForSeconds(5.0f);

        //Fade in names
        ArManagerReferences.alertManager.ToggleBossNames(2);

        yield return new WaitForSeconds(3.0f);

        //Activate alarm
        ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.bossClips.bossDiddy);

        yield return new WaitForSeconds(1f);

        //Begin the minion spawning
        _startUp = true;
 
        if(_encounterID == 5)
        {
            StartCoroutine(SpawnTimer());
        }

        yield return new WaitForSeconds(MORTAR_FIRING_SEQUENCE_LENGTH_GLITCHLIGHT); //Sync with the song

        ArManagerReferences.musicManager.Play();
    }

    /// <summary>
    /// OnStay of the end state, so this runs every frame. The fists are kept withdrawn, and the
    /// death sequence starts once when the body dies.
    /// </summary>
    ArPromise VulnerableState()
    {
        if (!_lefty.withdrawn || !_righty.withdrawn) //Force withdraw, since we're not guaranteed to reset the state
        {
            IntermediateRetreat();
        }

        //Handle death once
        if (!_handledDeath && !_bodyScript.alive)
        {
            StartCoroutine(DelayClear());
            _handledDeath = true;

        }

        return null;
    }

    /// <summary>
    /// The fists are destroyed at once; the body's death is reported 5.9 s later.
    /// </summary>
    IEnumerator DelayClear()
    {
        Destroy(_rightFist.gameObject);
        Destroy(_leftFist.gameObject);
        yield return new WaitForSeconds(5.9f);
        ArEventManager.Enemy.OnDeath(_body);
    }

    /// <summary>
    /// Transition action into the end state at depth 5 and on _skipToTheEnd. Both fists are
    /// reported dead to the event manager before the body opens for the last time.
    /// </summary>
    ArPromise OpenUp()
    {
        ArEventManager.Enemy.OnDeath(_rightFist); 
        ArEventManager.Enemy.OnDeath(_leftFist);
        _bodyScript.FinalVulnerability();

        return null;
    }

    ArPromise MakeBriefAppearance()
    {
        _bodyScript.InitialVulnerability();
        return null;
    }

    /// <summary>
    /// OnStay of both vulnerability states. Live fists hold at their spawn spots, and dead ones
    /// stay withdrawn.
    /// </summary>
    ArPromise KeepUpdatingHands()
    {
        if (_lefty.alive)
        {
            _lefty.Retreat(LEFT_FIST_SPAWN);
        }
        else
        {
            _lefty.Retreat(LEFT_FIST_WITHDRAW, true);
        }

        if (_righty.alive)
        {
            _righty.Retreat(RIGHT_FIST_SPAWN);
        }
        else
        {
            _righty.Retreat(RIGHT_FIST_WITHDRAW, true);
        }
        return null;
    }

    /// <summary>
    /// OnExit of the temporary vulnerability only; the secondary one has no exit action. The summon
    /// slam starts alongside a reset of live fists 2 s later.
    /// </summary>
    ArPromise ReturnWithSpawn()
    {
        StartCoroutine(SpawnAttack());
        StartCoroutine(SimpleReset());
        return null;
    }

    IEnumerator SimpleReset()
    {
        //Wait for slam attack to finish
        yield return new WaitForSeconds(2);

        if (_lefty.alive)
        {
            _lefty.ResetToSeekAnimation();
        }

        if (_righty.alive)
        {
            _righty.ResetToSeekAnimation();
        }
    }

    /// <summary>
    /// The other fist is reset along with the revived one. Damage latches clear only when both
    /// fists end up alive, so CheckIfOneHandRemaining can trigger again.
    /// </summary>
    ArPromise ReviveKilledFist() //Guaranteed to have one hand of the guy
    {
        if(_lastKilledFist != null)
        {
            _bodyScript.ReactivatePart();
            _bodyScript.activateFistRevive = false;

            if (!_lastKilledFist.alive)
            {
                _lastKilledFist.Revive();
            }

            if (_lastKilledFist.side == ArBossFist.Side.LEFT)
            {
                _righty.Reset();
            }
            else
            {
                _lefty.Reset();
            }

            if (_righty.alive && _lefty.alive)
            {
                _oneHandDestroyed = false;
                _hasBeenDamaged = false;
            }
        }

        return null;
    }

    ArPromise IntermediateRetreat()
    {
        if (_lefty.alive)
        {
            _lefty.Retreat(LEFT_FIST_READY);
        }

        if(!_lefty.alive)
        {
            _lefty.Retreat(LEFT_FIST_WITHDRAW, true);
        }

        if (_righty.alive)
        {
            _righty.Retreat(RIGHT_FIST_READY);
        }

        if(!_righty.alive)
        {
            _righty.Retreat(RIGHT_FIST_WITHDRAW, true);
        }

        return null;
    }

    /// <summary>
    /// OnEnter of floating fists. When exactly one fist is dead, it is withdrawn and recorded for
    /// ReviveKilledFist. With both alive or both dead, both are enraged instead.
    /// </summary>
    ArPromise CheckForOneFist()
    {
        if (_lefty.alive && !_righty.alive)
        {
            _lefty.RemoveBoundary();
            _righty.Retreat(RIGHT_FIST_WITHDRAW, true);
            _lastKilledFist = _righty;
        }
        else if (!_lefty.alive && _righty.alive)
        {
            _righty.RemoveBoundary();
            _lefty.Retreat(LEFT_FIST_WITHDRAW, true);
            _lastKilledFist = _lefty;
        }
        else
        {
            //Otherwise, change both fists to enrage
            _lefty.Enrage();
            _righty.Enrage();
        }

        return null;
    }

    /// <summary>
    /// Depth 5 only. Each cycle is 10 s quiet plus 1 s with _timeForSpawnSlam up, so a summon slam
    /// can start at most once every 11 s. _seekingSpawnLoc stays set past the window until
    /// ResetToFloat clears it. The fists are checked at the start of each cycle, and the loop stops
    /// once both are dead.
    /// </summary>
    IEnumerator SpawnTimer()
    {
        while(_lefty.alive || _righty.alive)
        {
            _timeForSpawnSlam = false;
            yield return new WaitForSeconds(GLOBAL_SPAWN_ATTACK_TIMER);
            _timeForSpawnSlam = true;

            //Suspend Seek
            _seekingSpawnLoc = true;

            yield return new WaitForSeconds(SECOND_PAUSE);
        }
    }

    ArPromise MoveToSummon()
    {
        if (_lefty.alive)
        {
            _lefty.PrepareSummon(LEFT_FIST_SPAWN);
        }

        if(!_lefty.alive)
        {
            _lefty.Retreat(LEFT_FIST_WITHDRAW, true);
        }

        if (_righty.alive)
        {
            _righty.PrepareSummon(RIGHT_FIST_SPAWN);
        }

        if(!_righty.alive)
        {
            _righty.Retreat(RIGHT_FIST_WITHDRAW, true);
        }

        return null;
    }

    ArPromise SeekPlayer()
    {
        if (_lefty.alive && !_seekingSpawnLoc)
        {
            _lefty.TrackDownPlayer();
            // _oneFistRising latches on the first fist that reports a tell, so only one fist
            // starts a tell per cycle until ResetToFloat clears it. While _seekingSpawnLoc is set,
            // live fists stop tracking.
            if (!_oneFistRising)
            {
                //The function returns whether or not the tell animation/logic should start up once the player is selected
                _oneFistRising = _lefty.CheckAndBeginTell();
            }
        }

        if(!_lefty.alive)
        {
            _lefty.Retreat(LEFT_FIST_WITHDRAW, true);
        }

        if (_righty.alive && !_seekingSpawnLoc)
        {
            _righty.TrackDownPlayer();
            if (!_oneFistRising)
            {
                //The function returns whether or not the tell animation/logic should start up once the player is selected
                _oneFistRising = _righty.CheckAndBeginTell();
            }
        }

        if(!_righty.alive)
        {
            _righty.Retreat(RIGHT_FIST_WITHDRAW, true);
        }
       
        return null;
    }

     /// <summary>
     /// Left takes priority: if both fists have slamActivated, only the left one attacks.
     /// </summary>
     ArPromise Slam()
     {
         if(_lefty.slamActivated)
         {
             StartCoroutine(Attack(_lefty));
         }
         else if(_righty.slamActivated)
         {
             StartCoroutine(Attack(_righty));
         }

         return null;
     }

    /// <summary>
    /// _attacked goes true only 2.5 s after the strike starts, so CheckForReset holds the slam
    /// state until then.
    /// </summary>
    IEnumerator Attack(ArBossFist fist)
    {
        fist.Attack();
        yield return new WaitForSeconds(FIST_STUCK_INTERVAL); //Enough time for the hand to go slaminninninnnggg
        _attacked = true;
    }

    ArPromise DoubleSlam()
    {
        StartCoroutine(SpawnAttack());
        return null;
    }

    /// <summary>
    /// Timeline: alarm and tell, then 1.25 s, both fists attack, 0.25 s, screen shake, 0.25 s,
    /// minions. Dead fists still get Tell but are pulled back to their withdraw spots.
    /// </summary>
    IEnumerator SpawnAttack()
    {
        //Play the alarm sound
        ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.bossClips.alarmSound);

        //If the thing is in out state, then rage and then close before carrying on
        if (_bodyScript.isOut)
        {
            _bodyScript.RageOut();
            _bodyScript.Withdraw();
            _bodyScript.isOut = false;
        }
        else
        {

            _bodyScript.Rage();
        }

        //Seek spawn overlapping:
        _lefty.Tell();
        _righty.Tell();

        if(!_lefty.alive)
        {
            _lefty.OneCallRetreat(LEFT_FIST_WITHDRAW);
        }

        if(!_righty.alive)
        {
            _righty.OneCallRetreat(RIGHT_FIST_WITHDRAW);
        }

        yield return new WaitForSeconds(DOUBLE_SLAM_TELL_INTERVAL);

        StartCoroutine(Attack(_lefty));
        StartCoroutine(Attack(_righty));
        yield return new WaitForSeconds(0.25f);

        //Ready to summon
        if (ArEventManager.Combat.OnScreenShake != null)
        {
            ArEventManager.Combat.OnScreenShake(Vector3.down);
        }
        yield return new WaitForSeconds(0.25f);

        //Search for the amount of spawns to add if there's anything to add
        currentEnemyCount = ArManagerReferences.floorManager.currRoom.gameRoom.combat.enemies.Count;
        if (currentEnemyCount < MAX_ENEMIES_SPAWNED)
        {
             ArEventManager.Population.OnAmbushNumbered(ArManagerReferences.combatPrefabs.wreckursionEnemies1, MAX_ENEMIES_SPAWNED - currentEnemyCount);
        }

        // Set on both fists, alive or not, so ResetToFloat resets each one after the double slam.
        _lefty.slamActivated = true;
        _righty.slamActivated = true;
        _bodyScript.Idle();
    }

    /// <summary>
    /// Transition action. When both fists are gone, ResetToFloat is skipped and the mortar and
    /// bullet loops are stopped by clearing their flags instead.
    /// </summary>
    ArPromise Reset()
    {
        if (!CheckIfHandsDestroyed())
        {
            StartCoroutine(ResetToFloat());
        }
        else
        {
            _launching = false;
            _bulleting = false;
        }

        return null;
    }

    /// <summary>
    /// Only fists with slamActivated replay the reset animation. _attacked, _oneFistRising and
    /// _timeForSpawnSlam stay set for another 1.5 s while the fists retract.
    /// </summary>
    IEnumerator ResetToFloat()
    {
        if (_lefty.slamActivated)
        {
            _lefty.ResetToSeekAnimation(); //fully uses the animation to reset the state
            _lefty.slamActivated = false;
            _lefty.ResetSpawnMovment();
        }

        if (_righty.slamActivated)
        {
            _righty.ResetToSeekAnimation();
            _righty.slamActivated = false;
            _righty.ResetSpawnMovment();
        }

        //Reset seeking behavior
        _seekingSpawnLoc = false;

        yield return new WaitForSeconds(RESET_ANIMATION_INTERVAL);

        //Let the hand to retract & reset
        _lefty.ResetRetractMovement();
        _righty.ResetRetractMovement();

        _attacked = false;
        _oneFistRising = false;
        _timeForSpawnSlam = false;
    }

    ArPromise FlipSwitch()
    {
        _coolDownVulnerable = false;
        return null;
    }

    /// <summary>
    /// Clears activateFistRevive so ReviveLastFist stops firing. No fist is revived here.
    /// </summary>
    ArPromise PseudoRevive() //Guaranteed to have both hands
    {
        _bodyScript.ReactivatePart();
        _bodyScript.activateFistRevive = false;

        return null;
    }

//----------------------

    private bool SameWeaponSelected(int current, int previous)
    {
        //Fist to fist case:
        if(previous <= FIST_UPPER_BOUND && current <= FIST_UPPER_BOUND)
        {
            return true;
        }

        //Mortar comparisons
        if(previous <= MORTAR_UPPER_BOUND && previous > FIST_UPPER_BOUND && current <= MORTAR_UPPER_BOUND && current > FIST_UPPER_BOUND)
        {
            return true;
        }

        //Gun comparisons
        if(previous > MORTAR_UPPER_BOUND && current > MORTAR_UPPER_BOUND)
        {
            return true;
        }

        return false;
    }

    ArPromise ChooseWeapons()
    {
        //Repopulate the queue first
        if (_bodyScript.alive)
        {
            // Refill only when the queue is empty, so re-entering the phase mid-cycle keeps the
            // remaining count.
            if (_selectedWeaponOrder.Count == 0)
            {
                if (!_alreadyBothDead)
                {
                    int diceRoll = 0;
                    for (int i = 0; i < 6; i++) //O: Tune for boss length
                    {
                        // Random.Range with ints excludes the maximum, so each roll is 0–99.
                        diceRoll = UnityEngine.Random.Range(0, MAX_RAND_RANGE);
                        _selectedWeaponOrder.Enqueue(diceRoll);
                    }
                }
                else
                {
                    int rollCall = 0;
                    for (int i = 0; i < 4; i++) //O: Tune for boss length
                    {
                        // 56 is the first value above FIST_UPPER_BOUND, so these rolls hold only
                        // mortar or bullet values.
                        rollCall = UnityEngine.Random.Range(56, MAX_RAND_RANGE);
                        _selectedWeaponOrder.Enqueue(rollCall);
                    }
                }
            }
        }
        else
        {
            //Player presses vulnerable before Boss Dies
            if (!_handledDeath)
            {
                // Shares the _handledDeath latch with VulnerableState, so the body's death is
                // reported only once, whichever path gets there first.
                ArEventManager.Enemy.OnDeath(_body);
                _handledDeath = true;
            }
        }

        // -1 lies outside every band. FistAttackSelected needs >= 0 and the other two checks need
        // > 55. So no selection transition fires until a pause-and-pick coroutine stores a new
        // value, and the choice from the previous visit is discarded.
        _weaponOfChoice = -1; //With every iteration of the function, reset the weapon of choice
        return null;
    }

    /// <summary>
    /// Runs every frame while the weapon phase is active. The queued values are never read
    /// anywhere; only Count is used. A six-entry refill gives five picks (Count 6→1), and the last
    /// entry triggers a summon slam, or a vulnerability step once both fists are dead. After both
    /// fists die the refill holds four entries, so there are three picks.
    /// </summary>
    ArPromise SelectNextAttack()
    {
        //To avoid animation overlaps:
        if (_selectedWeaponOrder.Count == 6)
        {
            if (_lefty.alive)
            {
                _lefty.ResetToSeekAnimation();
            }

            if (_righty.alive)
            {
                _righty.ResetToSeekAnimation();
            }
        }

        if (_selectedWeaponOrder.Count > 1) //If there are enough weapon phases left
        {
            if (!_selectingWeapon)
            {
                if (_alreadyBothDead)
                {
                    // Once both fists are gone, every new pick also spawns 2 minions.
                    ArEventManager.Population.OnAmbushNumbered(ArManagerReferences.combatPrefabs.wreckursionEnemies1, 2);
                }

                Debug.Log("Selecting weapon");
                _selectingWeapon = true;

                // No pause-and-pick coroutine is started while a summon slam is pending.
                if (!_timeForSpawnSlam)
                {
                    if (_encounterID == 10)
                    {
                        StartCoroutine(PauseThenAttackGlitchLight());
                    }
                    else if (_encounterID == 15)
                    {
                        StartCoroutine(PauseThenAttackCPU());
                    }                   
                }
            }
        }
        else //Initilize spawn time
        {
            if (!_alreadyBothDead) //One call spawn
            {
                Debug.Log("Activate Spawn Attack Here");
                // Count was 1, so this leaves the queue empty and ChooseWeapons refills it with
                // six entries and resets _weaponOfChoice.
                _selectedWeaponOrder.Dequeue();
                ChooseWeapons();
                _timeForSpawnSlam = true;
            }
            else //Two call vulnerable, which can be made to switch later
            {
                Debug.Log("Making Vulnerable now");
                _selectedWeaponOrder.Dequeue();
                ChooseWeapons();
                // With both fists gone, each queue cycle ends with 3 more minions on top of the 2
                // spawned per pick.
                ArEventManager.Population.OnAmbushNumbered(ArManagerReferences.combatPrefabs.wreckursionEnemies1, 3);

                // Parts left = destructableParts - _partsDestroyed. At depth 10 (4 parts) with one
                // part destroyed, 3 remain and the boss only pops out briefly. With two destroyed,
                // 2 remain and the final stage opens. At depth 15 (6 parts) the final stage needs
                // four destroyed.
                if (_bodyScript.destructableParts - _bodyScript._partsDestroyed > 2)
                {                    
                    _coolDownVulnerable = true; //The function only jumps into calling the function once, but its overall timing is unpredictable
                }
                else
                {                    
                    _enteringFinalStage = true;
                }
            }
        }

        //Since the moment this state activates, we have to account for fists flying because of boss transitions out of states
        IntermediateRetreat();

        return null;
    }

    private int GetRandomWeapon(int min, int max)
    {
        return UnityEngine.Random.Range(min, max);
    }

    private int GetNotThisWeaponGlitchLight(int wrongWeapon)
    {
        if(wrongWeapon <= FIST_UPPER_BOUND) //Let hand attack
        {          
            return 65;
        }

        return 45;
    }

    private int GetNotThisWeaponCPU(int wrongWeapon)
    {
        if (wrongWeapon <= FIST_UPPER_BOUND) //Let hand attack
        {
            return GetRandomWeapon(56, MAX_RAND_RANGE);
        }
        else if (FIST_UPPER_BOUND < wrongWeapon && wrongWeapon < MORTAR_UPPER_BOUND) //Change from mortar to bullet
        {
            int flipCoin = UnityEngine.Random.Range(0, MAX_RAND_RANGE);

            //50% for Left to Right case, given both hands remained
            if (flipCoin <= 50)
            {
                if (_lefty.alive || _righty.alive)
                {
                    return 45;
                }
            }

            return 90;
        }
        else //Change from bullet to mortar
        {
            return GetRandomWeapon(0, MORTAR_UPPER_BOUND);
        }
    }

    IEnumerator PauseThenAttackGlitchLight()
    {
        //Give the player a few seconds to regroup before activating another attack
        _lefty.ResetToSeekAnimation();
        _righty.ResetToSeekAnimation();

        yield return new WaitForSeconds(PAUSE_BEFORE_WEAPON_ATTACK);       
        _selectedWeaponOrder.Dequeue(); //Remove waste phase - DO THIS AFTER THE PAUSE SINCE IT WAS CAUSING SOME HEADACHES

        //Randomize the weapon of choice, and ensure that they aren't choosing the one they were just doing
        int choice = 0;
        if(_lefty.alive || _righty.alive)
        {
            // The int upper bound 80 is exclusive, so this roll is 0–79: fist or mortar only. With
            // the 65/45 redirects, depth 10 never picks a bullet attack.
            choice = GetRandomWeapon(0, MORTAR_UPPER_BOUND);
            // _previous starts at -1, which falls in the fist band, so a fist roll on the very
            // first pick counts as a repeat.
            if (SameWeaponSelected(choice, _previous))
            {
                // A repeated fist becomes 65 (mortar), and a repeated mortar becomes 45 (fist).
                choice = GetNotThisWeaponGlitchLight(choice);
            }
        }
        else
        {
            // With no live fist the pick is always 65, a mortar.
            choice = 65;
        }


        _weaponOfChoice = choice;
        _previous = choice;
        _selectingWeapon = false;
        Debug.Log("Weapon selected: " + _weaponOfChoice);
    }

    IEnumerator PauseThenAttackCPU()
    {
        //Give the player a few seconds to regroup before activating another attack
        _lefty.ResetToSeekAnimation();
        _righty.ResetToSeekAnimation();

        yield return new WaitForSeconds(PAUSE_BEFORE_WEAPON_ATTACK);       
        _selectedWeaponOrder.Dequeue(); //Remove waste phase - DO THIS AFTER THE PAUSE SINCE IT WAS CAUSING SOME HEADACHES

        //Randomize the weapon of choice, and ensure that they aren't choosing the one they were just doing

        int choice = 0;
        if (_lefty.alive || _righty.alive)
        {
            choice = GetRandomWeapon(0, MAX_RAND_RANGE);
            // Rerolls until the band differs from the last pick. After a fist, each roll leaves
            // with 44% odds; after a mortar 75%; after a bullet 81%.
            while (SameWeaponSelected(choice, _previous))
            {
                choice = GetRandomWeapon(0, MAX_RAND_RANGE);
            }
        }
        else
        {
            // With no live fist the pick is always 65, a mortar.
            choice = 65;
        }

        _weaponOfChoice = choice;
        _previous = choice;      
        _selectingWeapon = false;
        Debug.Log("Weapon selected: " + _weaponOfChoice);
    }

    ArPromise InitiateMortarSequence()
    {
        //Open mortar
        ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.bossClips.mortarAttack);
        _bodyScript.OpenMortar();

        //Prevent staggering
        _firing = false;
        _launching = true;
        StartCoroutine(MortarAttackSequence());

        return null;
    }

    //One way to sequence actions; the other is to check for an increasing int value every update. 
    //This is more readable and scalable, and its also similar to film scriptwriting in theater.
    IEnumerator MortarAttackSequence() //Muliple launch effects
    {
        // The loop makes two passes. The first starts the volley and the second, one timer later,
        // stops it. The volley lasts 3.5 s at depth 10, 4.5 s at 15 and 1 s otherwise; at 0.35 s
        // per shot that is about 10 or 12 mortars.
        float timer = SECOND_PAUSE;
        if(_encounterID == 10)
        {
            timer = MORTAR_FIRING_SEQUENCE_LENGTH_GLITCHLIGHT; //The song it is synced to is 3.5 seconds long
        }
        else if(_encounterID == 15)
        {
            timer = MORTAR_FIRING_SEQUENCE_LENGTH_CPU;
        }

        while (_launching)
        {
            if(!_lefty.alive)
            {
                _lefty.Retreat(LEFT_FIST_WITHDRAW, true);
            }

            if(!_righty.alive)
            {
                _righty.Retreat(RIGHT_FIST_WITHDRAW, true);
            }

            //Uses a boolean flag to spawn a coroutine
            _firing = !_firing;

            if (_firing)
            {
                StartCoroutine(MortarFiringSequence());
            }
            else
            {
                _launching = false;
                ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.bossClips.mortarRetreat);
                _bodyScript.CloseMortar();
            }

            yield return new WaitForSeconds(timer);
        }
    }

    //A sequence of shots that come down the screen per one call of the _mortarAttackSequence
    IEnumerator MortarFiringSequence()
    {
        float randPercentX = ROOM_X_PERCENTAGE_MIN;
        float randPercentZ = ROOM_X_PERCENTAGE_MIN;

        while (_firing)
        {
            if(!_bodyScript.alive)
            {
                break;
            }
            yield return new WaitForSeconds(MORTAR_FIRING_INTERVAL);

            randPercentX = UnityEngine.Random.Range(ROOM_X_PERCENTAGE_MIN, ROOM_X_PERCENTAGE_MAX);
            randPercentZ = UnityEngine.Random.Range(ROOM_X_PERCENTAGE_MIN, ROOM_X_PERCENTAGE_MAX);
            ArRoomMesh temp = ArManagerReferences.floorManager.currRoom.gameRoom.roomMesh;

            //Vector3.zero Used to spawn meteor directly overhead
            _attacker.Attack(Vector3.zero, ArPlacer.DeterminePosition(temp, randPercentX, randPercentZ, MIN_RESULT) , _mortarWeapon, true);
        }
    }

    ArPromise WelcomeToBulletHell()
    {
        _bodyScript.OpenGun();
        ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.bossClips.gunsExtend);

        //Prevent overlap using two flags
        _firing = false;
        _bulleting = true;
        _bulletTargetX = 1 ;
        StartCoroutine(BulletHellSequence());

        return null;
    }

    IEnumerator BulletHellSequence()
    {
        // Depth 15 fires for 4 s and any other depth for 1 s. Depth 10 never picks bullets, so in
        // practice only depth 15 reaches this.
        float timer = SECOND_PAUSE;
        if (_encounterID == 15)
        {
            timer = BULLET_FIRING_SEQUENCE_LENGTH_CPU;
        }

        yield return new WaitForSeconds(1f);

        while (_bulleting) //Cycles between coroutine that fires two swapping bullets at a time, then eventually mixtures of shotgun blasts.
        {
            _firing = !_firing;
            if (_firing)
            {
                StartCoroutine(BulletFiringSequence());
            }
            else
            {
                _bulleting = false;
                ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.bossClips.gunsRetract);
                _bodyScript.CloseGun();
            }

            yield return new WaitForSeconds(timer);
        }
    }

    /// <summary>
    /// Bullets alternate guns every 0.2 s, left first, while the target x sweeps in 0.1 steps
    /// between 0 and 1 and turns at each edge. From 1 it goes 0.9, 0.8 … 0, then back up, for about
    /// 20 shots in a 4 s volley. The z fraction stays 0.
    /// </summary>
    IEnumerator BulletFiringSequence()
    {
        ArRoomMesh temp = ArManagerReferences.floorManager.currRoom.gameRoom.roomMesh;

        bool leftGun = false;
        StartCoroutine(ShotgunSequence(temp,_bulletTargetX, !leftGun));
        float targetingIncrement = BULLET_TARGETING_SPREAD;
        while (_firing)
        {
            if(!_lefty.alive)
            {
                _lefty.Retreat(LEFT_FIST_WITHDRAW, true);
            }

            if(!_righty.alive)
            {
                _righty.Retreat(RIGHT_FIST_WITHDRAW, true);
            }

            yield return new WaitForSeconds(BULLET_FIRING_INTERVAL);
            leftGun = !leftGun;

            if (!_bodyScript.alive)
            {
                break;
            }

           
            //Move towards targetX as a precondition
            _bulletTargetX += targetingIncrement;


            if (_bulletTargetX <= ROOM_X_PERCENTAGE_MIN)
            {
                targetingIncrement *= -1;
                _bulletTargetX = ROOM_X_PERCENTAGE_MIN;
            }
            else if (_bulletTargetX > ROOM_X_PERCENTAGE_MAX)
            {
                targetingIncrement *= -1;
                _bulletTargetX = ROOM_X_PERCENTAGE_MAX;
            }

            if (!leftGun)
            {
                _attacker.Attack(RIGHT_GUN_SOURCE, ArPlacer.DeterminePosition(temp, _bulletTargetX, ROOM_X_PERCENTAGE_MIN, MIN_RESULT), _bulletWeapon, true);
            }
            else
            {
                _attacker.Attack(LEFT_GUN_SOURCE, ArPlacer.DeterminePosition(temp, _bulletTargetX, ROOM_X_PERCENTAGE_MIN, MIN_RESULT), _bulletWeapon, true);
            }
        }
    }

    /// <summary>
    /// Fires every 0.5 s with a 0.3 step. From 1 it goes 0.7, 0.4, 0.1; then -0.2 is clamped to 0
    /// and the sweep turns. The first shot comes from the right gun, because left is flipped before
    /// each shot.
    /// </summary>
    IEnumerator ShotgunSequence(ArRoomMesh temp, float targetX, bool left)
    {
        //Normal bullet clip - every iteration of this yield statement, the bullet adjusts by inc to asymptote between -x% and +x%. Also,
        //The left and right opposite bullets are compared to the opposite of whatever boolean state shotgun coroutine has
        float targetingX = targetX;
        float increment = SHOTGUN_TARGETING_SPREAD;

        if (_bodyScript.alive)
        {
            while (_firing)
            {
                yield return new WaitForSeconds(SHOTGUN_FIRING_INTERVAL);
                left = !left;

                if(!_bodyScript.alive)
                {
                    break;
                }

                targetingX += increment;

                if (targetingX <= ROOM_X_PERCENTAGE_MIN)
                {
                    increment *= -1;
                    targetingX = ROOM_X_PERCENTAGE_MIN;
                }
                else if (targetingX > ROOM_X_PERCENTAGE_MAX)
                {
                    increment *= -1;
                    targetingX = ROOM_X_PERCENTAGE_MAX;
                }


                if (!left)
                {
                    //From the right gun
                    _attacker.Attack(RIGHT_GUN_SOURCE, ArPlacer.DeterminePosition(temp, targetingX, ROOM_X_PERCENTAGE_MIN, MIN_RESULT), _shotgunWeapon, true);
                }
                else
                {
                    _attacker.Attack(LEFT_GUN_SOURCE, ArPlacer.DeterminePosition(temp, targetingX, ROOM_X_PERCENTAGE_MIN, MIN_RESULT), _shotgunWeapon, true);
                }
            }
        }
    }

    /********************
     *
     *
     * Define Transition Checks
     * 
     */

    private bool CheckForSlam()
    {
        //If one determines the other, they would pass back the same information not worth the computational cost.
        if (_lefty.slamActivated || _righty.slamActivated)
        {
            return true;
        }

        return false;
    }

    private bool CheckForDoubleSlam()
    {
        return _timeForSpawnSlam;
    }

    /// <summary>
    /// One-shot check. It returns true only the first time exactly one fist is dead. If both are
    /// found dead together, it latches _hasBeenDamaged and returns false, so the brief
    /// vulnerability is skipped. ReviveKilledFist clears both latches once both fists live again.
    /// </summary>
    private bool CheckIfOneHandRemaining()
    {
        if (!_hasBeenDamaged && !_oneHandDestroyed) //Only for the first phase after one hand is destroyed, twice if both hands are
        {
            if (!_lefty.alive && !_righty.alive)
            {
                _hasBeenDamaged = true;
                return false;
            }
            else if (!_lefty.alive || !_righty.alive)
            {

                _oneHandDestroyed = true;
                _hasBeenDamaged = true;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Calls Withdraw on every evaluation while the body is temporarily disabled, not just once.
    /// </summary>
    private bool FirstDamageSequenceBegun() //Set when the boss gets a bit of an angy
    {
        if (_bodyScript.temporarilyDisabled)
        {
            _bodyScript.Withdraw();
        }

        return _bodyScript.temporarilyDisabled;
    }

    /// <summary>
    /// With no live fist this stays false, so _prepareSummon can then leave only through
    /// _handsAreDestroyed.
    /// </summary>
    private bool SummonAttackReady()
    {
        //OR the two outcomes together
        if (_lefty.alive && _righty.alive)
        {
            return (_lefty.spawnReady && _righty.spawnReady);
        }
        else if ((!_lefty.alive && _righty.alive) || (_lefty.alive && !_righty.alive))
        {
            if(_lefty.alive)
            {
                return _lefty.spawnReady;
            }

            if(_righty.alive)
            {
                return _righty.spawnReady;
            }
        }

        return false;
    }

    private bool CheckForReset()
    {
        //Check for action complete
        return _attacked;
    }

    private bool ResetFromMortar()
    {
        if (!_launching)
        {
            return true;
        }

        return false;
    }

    private bool ResetFromBullet()
    {
        if (!_bulleting)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// This check has side effects. The first time both fists are dead and withdrawn, it latches
    /// _alreadyBothDead, swaps the remaining queue for four mortar/bullet rolls, and returns true.
    /// Every later call returns false, so _handsAreDestroyed fires at most once. Reset also calls
    /// this, so the latch can be set from there.
    /// </summary>
    private bool CheckIfHandsDestroyed()
    {
        if (!_lefty.alive && !_righty.alive)
        {
            if (_lefty.withdrawn && _righty.withdrawn)//Prevent DetectWeapon from triggering before both fists have moved out
            {
                _lefty.Retreat(LEFT_FIST_WITHDRAW, true);
                _righty.Retreat(RIGHT_FIST_WITHDRAW, true);
                if (!_alreadyBothDead)
                {
                    _alreadyBothDead = true;
                    _selectedWeaponOrder.Clear();
                    ChooseWeapons();
                    return true;
                }
            }         
        }

        return false;
    }

    /// <summary>
    /// Both fists dead counts as retracted at once. A live fist that has not withdrawn yet is sent
    /// back to its ready spot on every call until it has.
    /// </summary>
    private bool CheckIfHandsRetracted() //Only one hand need be destroyed
    {
        if (_lefty.alive && _righty.alive) //While both hands are alive
        {
            if (_lefty.withdrawn && _righty.withdrawn) //Animation is required to guarantee returns to this neutral state
            {
                return true; //Proceed with return to transition
            }
            else //otherwise, reenter the functions of which there is no overlap given the above check
            {
                _lefty.Retreat(LEFT_FIST_READY);
                _righty.Retreat(RIGHT_FIST_READY);
            }
        }

        if (_lefty.alive && !_righty.alive)
        {
            if (_lefty.withdrawn) //Animation is required to guarantee returns to this neutral state
            {
                return true; //Proceed with return to transition
            }
            else //Else, make sure the hands stay in neutral state
            {
                _lefty.Retreat(LEFT_FIST_READY);
                _righty.Retreat(RIGHT_FIST_WITHDRAW, true);
            }
        }

        if (_righty.alive && !_lefty.alive)
        {

            if (_righty.withdrawn) //Animation is required to guarantee returns to this neutral state
            {
                return true; //Proceed with return to transition
            }
            else //Else, make sure the hands stay in neutral state
            {
                _righty.Retreat(RIGHT_FIST_READY);
                _lefty.Retreat(LEFT_FIST_WITHDRAW, true);
            }
        }

        if (!_righty.alive && !_lefty.alive)
        {
            return true;
        }

        //Otherwise, the fistStage Lingers
        return false;
    }

    private bool FistAttackSelected()
    {
        if (_weaponOfChoice >= 0 && _weaponOfChoice <= FIST_UPPER_BOUND)
        {
            return true;
        }

        return false;
    }

    private bool MortarLaunchSelected()
    {
        if (_weaponOfChoice <= MORTAR_UPPER_BOUND && _weaponOfChoice > FIST_UPPER_BOUND)
        {
            return true;
        }

        return false;
    }

    private bool BulletHellSelected()
    {
        if (_weaponOfChoice > MORTAR_UPPER_BOUND)
        {
            return true;
        }

        return false;
    }

    private bool DoISaySo()
    {
        if(_coolDownVulnerable)
        {
            Debug.Log("I say so!");
        }
        return _coolDownVulnerable;
    }

    private bool SkipToFinalStage()
    {
        return _enteringFinalStage;
    }

    /// <summary>
    /// At depth 5 a revive reenters floating fists. At depths 10 and 15 it returns to weapon select
    /// through PseudoRevive, which calls Revive on no fist.
    /// </summary>
    private bool ReviveLastFist()
    {
        //This reenters the floating fist state, if the quantities align
        return (_bodyScript.temporarilyDisabled && _bodyScript.activateFistRevive);
    }

    private bool CanStart()
    {
        return _startUp;
    }
}
