/*
 * Drives the raid setup panel, where a ten-step round slider and three tier buttons write the
 * chosen round count to ArWhiteBoard.raidRounds and the chosen depth to
 * ArWhiteBoard.session.depth. Awake caches the child widgets by path. OnEnable and OnDisable
 * attach and detach the change handlers. Start shows round 1 and locks every tier beyond
 * ArProgress.farthestTeir.
 */
using UnityEngine;

public class ArRaidOptions : MonoBehaviour {
	private const string FIND_ROUND_SLIDER = "Round Slider (Raid)";
	private const string FIND_ROUND_BOX = "Round Number (Raid)";
	private const string FIND_TIER_1_BUTTON = "Tier Radio Buttons (Raid)/Tier 1";
	private const string FIND_TIER_2_BUTTON = "Tier Radio Buttons (Raid)/Tier 2";
	private const string FIND_TIER_3_BUTTON = "Tier Radio Buttons (Raid)/Tier 3";
	private const string FIND_TIER_1_LABEL = "Tier Radio Buttons (Raid)/Tier 1/Label";
	private const string FIND_TIER_2_LABEL = "Tier Radio Buttons (Raid)/Tier 2/Label";
	private const string FIND_TIER_3_LABEL = "Tier Radio Buttons (Raid)/Tier 3/Label";

	/// <summary>
	/// The slider snaps to this many positions, which UpdateRoundNumber maps to rounds 1 through
	/// 10.
	/// </summary>
	private const int NUMBER_OF_STEPS_ROUND = 10;

	/// <summary>
	/// Depth written to the session when the matching tier button turns on.
	/// </summary>
	private const int TIER_1 = 1;
	private const int TIER_2 = 6;
	private const int TIER_3 = 11;

	private UISlider _roundSlider;

	private UILabel _roundBox;

	private BoxCollider[] _tierCollider;
	private UICheckbox[] _tierButton;
	private UILabel[] _tierLabel;

	private int _roundNumber;

	/// <summary>
	/// Runs before OnEnable, so the arrays are filled before handlers are attached to them; a wrong
	/// child path makes Find return null and the GetComponent call on it throw.
	/// </summary>
	void Awake(){

		this._tierButton = new UICheckbox[3];
		this._tierLabel = new UILabel[3];
		this._tierCollider = new BoxCollider[3];

		Transform thisTransform = this.transform;
		this._roundSlider = thisTransform.Find(FIND_ROUND_SLIDER).GetComponent<UISlider>();
		this._roundBox = thisTransform.Find(FIND_ROUND_BOX).GetComponent<UILabel>();
		this._tierButton[0] = thisTransform.Find(FIND_TIER_1_BUTTON).GetComponent<UICheckbox>();
		this._tierButton[1] = thisTransform.Find(FIND_TIER_2_BUTTON).GetComponent<UICheckbox>();
		this._tierButton[2] = thisTransform.Find(FIND_TIER_3_BUTTON).GetComponent<UICheckbox>();
		this._tierLabel[0] = thisTransform.Find(FIND_TIER_1_LABEL).GetComponent<UILabel>();
		this._tierLabel[1] = thisTransform.Find(FIND_TIER_2_LABEL).GetComponent<UILabel>();
		this._tierLabel[2] = thisTransform.Find(FIND_TIER_3_LABEL).GetComponent<UILabel>();

		// Colliders are cached so UnlockTiers can switch each button on or off.
		for(int i = 0; i < this._tierButton.Length; i++){
			_tierCollider[i] = _tierButton[i].GetComponent<BoxCollider>();
		}
	}

	void Start () {
		this._roundSlider.numberOfSteps = ArRaidOptions.NUMBER_OF_STEPS_ROUND;
		this._roundSlider.sliderValue = 0.0f;
		this._roundBox.text = (1).ToString();
		this._roundNumber = 1;

		UnlockTiers();
	}

	void OnEnable () {
		this._roundSlider.onValueChange += this.UpdateRoundNumber;
		this._tierButton[0].onStateChange += this.UpdateTierNumber1;
		this._tierButton[1].onStateChange += this.UpdateTierNumber2;
		this._tierButton[2].onStateChange += this.UpdateTierNumber3;
    }

    void OnDisable () {
    	this._roundSlider.onValueChange -= this.UpdateRoundNumber;
		this._tierButton[0].onStateChange -= this.UpdateTierNumber1;
		this._tierButton[1].onStateChange -= this.UpdateTierNumber2;
		this._tierButton[2].onStateChange -= this.UpdateTierNumber3;
    }

    private void UpdateRoundNumber(float newValue){
    	// Maps the slider fraction onto rounds 1 to 10: 1.0 gives floor(1.0 * 9) + 1 = 10, and 0
    	// gives 1.
    	this._roundNumber = (int)(Mathf.Floor(newValue*(ArRaidOptions.NUMBER_OF_STEPS_ROUND - 1)) + (1.0f));
    	this._roundBox.text = this._roundNumber.ToString();
    	ArWhiteBoard.raidRounds = this._roundNumber;
    }

    private void UpdateTierNumber1(bool active){
    	// Only a button turning on writes the depth; the call for a button turning off is ignored.
    	if(active){
    		ArWhiteBoard.session.depth = TIER_1;
    	}
    }

    private void UpdateTierNumber2(bool active){
    	if(active){
    		ArWhiteBoard.session.depth = TIER_2;
    	}
    }

    private void UpdateTierNumber3(bool active){
    	if(active){
    		ArWhiteBoard.session.depth = TIER_3;
    	}
    }

    private void UnlockTiers() {
    	// Zero-based tier i is open when farthestTier - 1 >= i, so a farthest tier of 2 opens the
    	// first two buttons with their campaign names and gives the third the CAMPAIGN[4] label
    	// with its collider disabled.
    	int farthestTier = ArProgress.farthestTeir;
    	for(int i = 0; i < this._tierButton.Length; i++){
    		if(farthestTier - 1 >= i){
    			this._tierLabel[i].text = ArTypes.MainMenu.ButtonNames.CAMPAIGN[i];
    			this._tierCollider[i].enabled = true;
    		}
    		else {
    			this._tierLabel[i].text = ArTypes.MainMenu.ButtonNames.CAMPAIGN[4];
    			this._tierCollider[i].enabled = false;
    		}
    	}
    }
}
