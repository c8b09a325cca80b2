/*
 * Tracks the player's combo level and a hyper meter from event callbacks. Each combo raises the
 * static comboLevel and fills the meter. The meter decays in Update only once 9.5 s pass with no
 * new combo. A player hit zeroes the level, and after a room is cleared the level steps down one
 * at a time while the player stays out of combat. Each change is broadcast through OnComboChanged,
 * and UseHyper spends a full meter.
 */
using UnityEngine;
using System.Collections;

public class ArComboTracker : MonoBehaviour {
    /// <summary>
    /// Meter units lost per second while decaying, so a meter at 0.5 empties in 6.25 s.
    /// </summary>
    public const float DECREMENT_RATE = 0.08f;
    private const float COMBO_SCRAP_MULTIPLIER = 0.1f;
    
    private const float HYPER_DECAY_TIME = 9.5f;
    private const float COMBO_BEGIN_DECAY_TIME = 5f;
    private const float BASE_COMBO_CONTINUE_DECAY_TIME = 1f;

	public float meter;
	public int currCombos;
    public bool decrementHyper;
    public bool decrementCombo;
    public int maxCombo;
    
    private ArPlayerController _player;
    
    public static int comboLevel = 0;
    /// <summary>
    /// Scrap multiplier from the current combo level; level 5 gives 1 + 5 * 0.1 = 1.5.
    /// </summary>
    public static float scrapMod { 
        get {
            return 1 + comboLevel * COMBO_SCRAP_MULTIPLIER;
        }
    }
    
	void Awake() {
		_player = GetComponent<ArPlayerController>();
	}

	void OnEnable() {
        ArEventManager.Player.OnHit += OnPlayerHit;
		ArEventManager.Combat.OnComboIncreased += AddCombo;
        ArEventManager.Combat.OnRoomCleared += OnRoomCleared;

        // comboLevel is static, so every tracker shares it, and it is reset here whenever any
        // tracker is enabled.
        comboLevel = 0;
	}

	void OnDisable() {
        ArEventManager.Player.OnHit -= OnPlayerHit;
		ArEventManager.Combat.OnComboIncreased -= AddCombo;
        ArEventManager.Combat.OnRoomCleared -= OnRoomCleared;
	}

    public bool UseHyper() {
        if(meter >= 1f) {
            meter = 0;

            if(ArEventManager.Combat.OnComboChanged != null) {
                    ArEventManager.Combat.OnComboChanged(this);
                }

            return true;
        }

        return false;
    }

    void Update()
    {
        //Decrement combo
		if (this.decrementHyper && this.meter < 1f && this.meter > 0f) {
            meter -= DECREMENT_RATE * Time.deltaTime;

            if (this.meter < 0f) {
                this.meter = 0f;
            } 

            if(ArEventManager.Combat.OnComboChanged != null) {
                ArEventManager.Combat.OnComboChanged(this);
            }
        }

    }
    
    private void AddCombo(float amount) {
        this.StartCoroutine(Combo(amount));
    }

	/// <summary>
	/// currCombos counts combos still inside their 9.5 s window, and hyper decay resumes only when
	/// the last one expires, so a steady stream of combos keeps the meter from draining.
	/// </summary>
	private IEnumerator Combo(float amount) {
		// While hyper is active, combos still raise the level but add nothing to the meter.
		if (!_player.hyperActive) {
			this.meter += amount;
		}

        //Set maxcombo and bestcomboever
        currCombos++;
        comboLevel++;

        if (comboLevel > maxCombo) {
            maxCombo = comboLevel;
        }

        if (maxCombo > ArWhiteBoard.session.bestCombo) {
            ArWhiteBoard.session.bestCombo = maxCombo;
        }

        this.decrementHyper = false;
        this.decrementCombo = false;

        if(ArEventManager.Combat.OnComboChanged != null) {
            ArEventManager.Combat.OnComboChanged(this);
        }

        yield return new WaitForSeconds(HYPER_DECAY_TIME);
		if(--currCombos == 0) {
            this.decrementHyper = true;
        }
	}

    private void OnPlayerHit(ArCharacter player) {
        comboLevel = 0;
        // decrementCombo is true only while this broadcast runs, so listeners can tell a hit reset
        // from other changes.
        this.decrementCombo = true;

        if(ArEventManager.Combat.OnComboChanged != null) {
            ArEventManager.Combat.OnComboChanged(this);
        }

        this.decrementCombo = false;

    }

    private void OnRoomCleared(ArCombatRoom combat) {
        this.StartCoroutine(StartDecrementCombo());
    }

    private IEnumerator StartDecrementCombo() {
        yield return new WaitForSeconds(COMBO_BEGIN_DECAY_TIME);

        // Decay starts only if combat has not resumed during the 5 s wait.
        if(!ArManagerReferences.combatManager.inCombat) {
            this.StartCoroutine(DecrementCombo());
        }
    }

    /// <summary>
    /// Lowers the level by one, then schedules itself again until the level reaches 0 or combat
    /// resumes.
    /// </summary>
    private IEnumerator DecrementCombo() {
        this.decrementCombo = true;
        comboLevel--;
        
        if (comboLevel < 0) {
            comboLevel = 0;
        }
        
        if(ArEventManager.Combat.OnComboChanged != null) {
            ArEventManager.Combat.OnComboChanged(this);
        }
        
        //Continue decaying combo (if not 0)
        if(comboLevel > 0) {
            // The delay shrinks as the level grows. At level 10 it is sqrt(1 - 0.2), about 0.89 s.
            // At level 42 the root reaches 0.4, so levels from 42 to 50 are held at the 0.4 s
            // floor.
            var secondsToWait = BASE_COMBO_CONTINUE_DECAY_TIME * Mathf.Max(Mathf.Sqrt(1f - (((float)comboLevel)/50.0f)), 0.4f);

            yield return new WaitForSeconds(secondsToWait);

            //Decay next combo if still not in combat
            if(!ArManagerReferences.combatManager.inCombat) {
                this.StartCoroutine(DecrementCombo());
            }
        }

    }
}
