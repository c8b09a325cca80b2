/*
 * Drives the end-of-run results screen as a chain of states. Each state plays UI tweens and, once
 * its animation or count-up ends, calls _global.OnClick to signal it is done. Every transition
 * waits on _global.Triggered, so each state advances only through that condition. Awake finds the
 * child objects and builds the states, and Start wires the transitions by session mode. Campaign
 * runs go header, time, combo, top module or enemy, four scrap steps, loot and end; raid runs go
 * from combo to raid scrap, raid loot steps and end. _newTotal carries the running scrap total
 * between states.
 */
using UnityEngine;
using System;
using System.Collections;

public class ArResultsStateManager : MonoBehaviour {
	
	//Game Objects
	const string FIND_GLOBAL_COLLIDER = "global_collider";
	/// <summary>
	/// Paths are relative to this object's transform; if one is missing, Transform.Find returns
	/// null and the GetComponent call in Awake throws.
	/// </summary>
	const string FIND_HEADER_OBJECTS = "GENERAL OBJECTS/HEADER (Right Anchor)";
	const string FIND_COMBO_OBJECTS = "GENERAL OBJECTS/COMBO (Right Anchor)";
	const string FIND_TIME_OBJECTS = "GENERAL OBJECTS/TIME (Right Anchor)";
	const string FIND_SCRAP_OBJECTS = "CAMPAIGN OBJECTS/SCRAP (Left Anchor)";
	/// <summary>
	/// A child of the SCRAP path, so the bonus labels and tweens move with the scrap group's
	/// anchor.
	/// </summary>
	const string FIND_SCRAP_BONUS_OBJECTS = "CAMPAIGN OBJECTS/SCRAP (Left Anchor)/BONUSES";
	const string FIND_TOP_MODULE_OBJECTS = "CAMPAIGN OBJECTS/TOP THING (Right Anchor)/TOP MODULE (WIN)";
	const string FIND_TOP_ENEMY_OBJECTS = "CAMPAIGN OBJECTS/TOP THING (Right Anchor)/TOP ENEMY (LOSE)";
	const string FIND_LOOT_OBJECTS = "CAMPAIGN OBJECTS/LOOT (BotLeft Anchor)";
	const string FIND_RAID_SCRAP_OBJECTS = "RAID OBJECTS/MINISCRAP (Bottom Anchor)";
	const string FIND_RAID_LOOT_OBJECTS = "RAID OBJECTS/TREASURE (Left Anchor)";
	const string FIND_RETURN_BUTTON = "ToShip (Button)/RETURN";
	
	/// <summary>
	/// Its Triggered method is the condition on every transition, and its OnClick is what each
	/// enter handler calls to end its own state.
	/// </summary>
	ArResultsButton _global;
	ArResultsObject _header;
	ArResultsObject _time;
	ArResultsObject _combo;
	ArResultsObject _scrap;
	ArResultsObject _bonuses;
	ArResultsObject _topModule;
	ArResultsObject _topEnemy;
	ArResultsObject _lootObj;
	ArResultsObject _rScrap;
	ArResultsObject _rLoot;
	
	/// <summary>
	/// Local position given to the top enemy's first object once it is shown, both in TopThingEnter
	/// and in TopThingExit.
	/// </summary>
	readonly Vector3 OFFSET_POST_SHOW_ENEMY = new Vector3(-165f, -220f, -10f);
	
	//States
	ArStateMachine _resultsStateMachine;
	/// <summary>
	/// _end is the target of both branches and gets no outgoing transitions, so the machine stays
	/// there.
	/// </summary>
	ArState _header1;
	ArState _header2;
	ArState _header3;
	ArState _maxCombo;
	ArState _end;
	ArState _topThing;
	ArState _scrap1;
	ArState _scrap2;
	ArState _scrap3;
	ArState _scrap4;
	ArState _loot;
	ArState _raidScrap;
	ArState _raidLoot1;
	ArState _raidLoot2;
	ArState _raidLoot3;
	ArState _raidLoot4;
	ArState _raidLoot5;
	ArState _raidLoot6;
	
	//Transitions
	ArTransition _header1ToHeader2;
	/// <summary>
	/// Both _maxComboToTopThing and _maxComboToRaidScrap are built, but Start adds only one of them
	/// to _maxCombo, depending on raidMode.
	/// </summary>
	ArTransition _header2ToHeader3;
	ArTransition _header3ToMaxCombo;
	ArTransition _maxComboToTopThing;
	ArTransition _topThingToScrap1;
	ArTransition _scrap1ToScrap2;
	ArTransition _scrap2ToScrap3;
	ArTransition _scrap3ToScrap4;
	ArTransition _scrap4ToLoot;
	ArTransition _lootToEnd;
	ArTransition _maxComboToRaidScrap;
	ArTransition _raidScrapToRaidLoot;
	ArTransition _raidLoot1ToRaidLoot2;
	ArTransition _raidLoot2ToRaidLoot3;
	ArTransition _raidLoot3ToRaidLoot4;
	ArTransition _raidLoot4ToRaidLoot5;
	ArTransition _raidLoot5ToRaidLoot6;
	ArTransition _raidLoot1ToEnd;
	ArTransition _raidLoot6ToEnd;
	
	//Data
	Session _theInfo;
	/// <summary>
	/// Supplies currentScrap, comboBonus, failPenalty, floorBonus and numMods for the counts and
	/// loops below.
	/// </summary>
	ArResultsScreen _results;
	TweenPosition _returnButton;
	/// <summary>
	/// Running scrap total shared by the scrap states; for example currentScrap 100, comboBonus 20,
	/// floorBonus 2 and globalScrap 500 give 100, 120, 240, then 740, which Scrap4Exit stores.
	/// </summary>
	int _newTotal;
	/// <summary>
	/// Seconds each count-up lasts; the floor bonus label uses a quarter of it.
	/// </summary>
	float _timeToLerp = 1.0f;

	/// <summary>
	/// Only child lookups and state objects are made here; the transitions need _global and the
	/// session, so they are wired in Start.
	/// </summary>
	void Awake () {
		Transform t = transform;
		_global = t.Find(FIND_GLOBAL_COLLIDER).GetComponent<ArResultsButton>();
		_header = t.Find(FIND_HEADER_OBJECTS).GetComponent<ArResultsObject>();
		_time = t.Find(FIND_TIME_OBJECTS).GetComponent<ArResultsObject>();
		_combo = t.Find(FIND_COMBO_OBJECTS).GetComponent<ArResultsObject>();
		_scrap = t.Find(FIND_SCRAP_OBJECTS).GetComponent<ArResultsObject>();
		_bonuses = t.Find(FIND_SCRAP_BONUS_OBJECTS).GetComponent<ArResultsObject>();
		_topModule = t.Find(FIND_TOP_MODULE_OBJECTS).GetComponent<ArResultsObject>();
		_topEnemy = t.Find(FIND_TOP_ENEMY_OBJECTS).GetComponent<ArResultsObject>();
		_lootObj = t.Find(FIND_LOOT_OBJECTS).GetComponent<ArResultsObject>();
		_rScrap = t.Find(FIND_RAID_SCRAP_OBJECTS).GetComponent<ArResultsObject>();
		_rLoot = t.Find(FIND_RAID_LOOT_OBJECTS).GetComponent<ArResultsObject>();
		_returnButton = t.Find(FIND_RETURN_BUTTON).GetComponent<TweenPosition>();
		
		// Each state gets an enter and an exit handler and null for its middle argument.
		_header1 = new ArState(Header1Enter, null, Header1Exit);
		_header2 = new ArState(Header2Enter, null, Header2Exit);
		_header3 = new ArState(Header3Enter, null, Header3Exit);
		_end = new ArState(EndEnter, null, EndExit);
		_maxCombo = new ArState(MaxComboEnter, null, MaxComboExit);
		_topThing = new ArState(TopThingEnter, null, TopThingExit);
		_scrap1 = new ArState(Scrap1Enter, null, Scrap1Exit);
		_scrap2 = new ArState(Scrap2Enter, null, Scrap2Exit);
		_scrap3 = new ArState(Scrap3Enter, null, Scrap3Exit);
		_scrap4 = new ArState(Scrap4Enter, null, Scrap4Exit);
		_loot = new ArState(LootEnter, null, LootExit);
		_raidScrap = new ArState(RaidScrapEnter, null, RaidScrapExit);
		_raidLoot1 = new ArState(RaidLoot1Enter, null, RaidLoot1Exit);
		_raidLoot2 = new ArState(RaidLoot2Enter, null, RaidLoot2Exit);
		_raidLoot3 = new ArState(RaidLoot3Enter, null, RaidLoot3Exit);
		_raidLoot4 = new ArState(RaidLoot4Enter, null, RaidLoot4Exit);
		_raidLoot5 = new ArState(RaidLoot5Enter, null, RaidLoot5Exit);
		_raidLoot6 = new ArState(RaidLoot6Enter, null, RaidLoot6Exit);
	}

	/// <summary>
	/// Start runs after every Awake in the scene, so _global and the states already exist when the
	/// transitions capture them.
	/// </summary>
	void Start () {
		_theInfo = ArWhiteBoard.session;
		_results = (ArResultsScreen)FindObjectOfType(typeof(ArResultsScreen));
		
		// Every transition uses the same condition, so the only difference between paths is which
		// transitions are added to which states below.
		_header1ToHeader2 = new ArTransition(new ArDelegateCondition(_global.Triggered), _header2);
		_header2ToHeader3 = new ArTransition(new ArDelegateCondition(_global.Triggered), _header3);
		_header3ToMaxCombo = new ArTransition(new ArDelegateCondition(_global.Triggered), _maxCombo);
		_maxComboToTopThing = new ArTransition(new ArDelegateCondition(_global.Triggered), _topThing);
		_topThingToScrap1 = new ArTransition(new ArDelegateCondition(_global.Triggered), _scrap1);
		_scrap1ToScrap2 = new ArTransition(new ArDelegateCondition(_global.Triggered), _scrap2);
		_scrap2ToScrap3 = new ArTransition(new ArDelegateCondition(_global.Triggered), _scrap3);
		_scrap3ToScrap4 = new ArTransition(new ArDelegateCondition(_global.Triggered), _scrap4);
		_scrap4ToLoot = new ArTransition(new ArDelegateCondition(_global.Triggered), _loot);		
		_lootToEnd = new ArTransition(new ArDelegateCondition(_global.Triggered), _end);
		_maxComboToRaidScrap = new ArTransition(new ArDelegateCondition(_global.Triggered), _raidScrap);
		_raidScrapToRaidLoot = new ArTransition(new ArDelegateCondition(_global.Triggered), _raidLoot1);
		_raidLoot1ToRaidLoot2 = new ArTransition(new ArDelegateCondition(_global.Triggered), _raidLoot2);
		_raidLoot2ToRaidLoot3 = new ArTransition(new ArDelegateCondition(_global.Triggered), _raidLoot3);
		_raidLoot3ToRaidLoot4 = new ArTransition(new ArDelegateCondition(_global.Triggered), _raidLoot4);
		_raidLoot4ToRaidLoot5 = new ArTransition(new ArDelegateCondition(_global.Triggered), _raidLoot5);
		_raidLoot5ToRaidLoot6 = new ArTransition(new ArDelegateCondition(_global.Triggered), _raidLoot6);
		_raidLoot1ToEnd = new ArTransition(new ArDelegateCondition(_global.Triggered), _end);
		_raidLoot6ToEnd = new ArTransition(new ArDelegateCondition(_global.Triggered), _end);
		
		_header1.transitions.Add(_header1ToHeader2);
		_header2.transitions.Add(_header2ToHeader3);
		_header3.transitions.Add(_header3ToMaxCombo);
		
		// The mode is read once here; changing raidMode or victory later does not rewire the
		// states.
		if (_theInfo.raidMode) {
			_maxCombo.transitions.Add(_maxComboToRaidScrap);
			_raidScrap.transitions.Add(_raidScrapToRaidLoot);
			// A lost raid goes from the first raid loot step straight to the end, so raid loot
			// steps 2 to 6 are shown only on victory.
			if (_theInfo.victory)
				_raidLoot1.transitions.Add(_raidLoot1ToRaidLoot2);
			else
				_raidLoot1.transitions.Add(_raidLoot1ToEnd);
			_raidLoot2.transitions.Add(_raidLoot2ToRaidLoot3);
			_raidLoot3.transitions.Add(_raidLoot3ToRaidLoot4);
			_raidLoot4.transitions.Add(_raidLoot4ToRaidLoot5);
			_raidLoot5.transitions.Add(_raidLoot5ToRaidLoot6);
			_raidLoot6.transitions.Add(_raidLoot6ToEnd);
		} else {
			_maxCombo.transitions.Add(_maxComboToTopThing);
			_topThing.transitions.Add(_topThingToScrap1);
			_scrap1.transitions.Add(_scrap1ToScrap2);
			_scrap2.transitions.Add(_scrap2ToScrap3);
			_scrap3.transitions.Add(_scrap3ToScrap4);
			_scrap4.transitions.Add(_scrap4ToLoot);
			_loot.transitions.Add(_lootToEnd);
		}
		
		// Start sets only the initial state; Update drives everything after that.
		_resultsStateMachine = new ArStateMachine();
		_resultsStateMachine.initialState = _header1;
	}

	void Update () {
		// Called once per frame; the machine's Update result is handed to ArPromise.Seq.
		ArPromise.Seq(_resultsStateMachine.Update());
	}
	
	//Summary Header
	ArPromise Header1Enter () {
		((UITweener)_header.tweenPOS[0]).Play(true);
		((UITweener)_header.tweenPOS[0]).onFinished += delegate(UITweener tween) {
			// Setting onFinished to null removes every handler on this tween, so this one fires
			// once and a later replay of the tween cannot chain again.
			tween.onFinished = null;
			((UITweener)_header.tweenPOS[1]).Play(true);
			((UITweener)_header.tweenPOS[1]).onFinished += delegate(UITweener tween2) {
				tween2.onFinished = null;
				// Ends the state after the second tween; the same two-tween-then-OnClick pattern
				// repeats in the other enter handlers.
				_global.OnClick();
			};
		};
		return null;
	}
	
	/// <summary>
	/// Runs on any exit, including one before the tweens finish, and forces both to their end state
	/// so the layout is final.
	/// </summary>
	ArPromise Header1Exit () {
		_header.ForceComplete(_header.tweenPOS[0]);
		_header.ForceComplete(_header.tweenPOS[1]);
		return null;
	}
	
	//Time
	ArPromise Header2Enter () {
		((UITweener)_time.tweenPOS[0]).Play(true);
		((UITweener)_time.tweenPOS[0]).onFinished += delegate(UITweener tween) {
			tween.onFinished = null;
			((UITweener)_time.tweenALPHA[0]).Play(true);
			((UITweener)_time.tweenALPHA[0]).onFinished += delegate(UITweener tween2) {
				tween2.onFinished = null;
				_global.OnClick();
			};
		};
		return null;
	}
	
	ArPromise Header2Exit () {
		_time.ForceComplete(_time.tweenPOS[0]);
		_time.ForceComplete(_time.tweenALPHA[0]);
		return null;
	}
	
	//Max Combo
	ArPromise Header3Enter () {
		((UITweener)_header.tweenPOS[2]).Play(true);
		((UITweener)_header.tweenPOS[2]).onFinished += delegate(UITweener tween) {
			tween.onFinished = null;
			((UITweener)_header.tweenALPHA[0]).Play(true);
			((UITweener)_header.tweenALPHA[0]).onFinished += delegate(UITweener tween2) {
				tween2.onFinished = null;
				_global.OnClick();
			};
		};
		return null;
	}
	
	ArPromise Header3Exit () {
		_header.ForceComplete(_header.tweenPOS[2]);
		_header.ForceComplete(_header.tweenALPHA[0]);
		return null;
	}
	
	//Max Combo Score
	ArPromise MaxComboEnter () {
		((UITweener)_combo.tweenPOS[0]).Play(true);
		((UITweener)_combo.tweenPOS[0]).onFinished += delegate(UITweener tween) {
			tween.onFinished = null;
			((UITweener)_combo.tweenALPHA[0]).Play(true);
			((UITweener)_combo.tweenALPHA[0]).onFinished += delegate(UITweener tween2) {
				tween2.onFinished = null;
				_global.OnClick();
			};
		};
		return null;
	}
	
	ArPromise MaxComboExit () {
		_combo.ForceComplete(_combo.tweenPOS[0]);
		_combo.ForceComplete(_combo.tweenALPHA[0]);
		return null;
	}
	
	//Top Module/Top Enemy
	ArPromise TopThingEnter () {
		// Victory shows the top module, defeat shows the top enemy; the matching exit handler
		// branches on the same flag.
		if (_theInfo.victory) {
			((UITweener)_topModule.tweenALPHA[0]).Play(true);
			((UITweener)_topModule.tweenALPHA[0]).onFinished += delegate(UITweener tween) {
				tween.onFinished = null;
				_topModule.objects[0].SetActive(true);
				((UITweener)_topModule.tweenALPHA[1]).Play(true);
				((UITweener)_topModule.tweenALPHA[1]).onFinished += delegate(UITweener tween2) {
					tween2.onFinished = null;
					_global.OnClick();
				};
			};
		} else {
			((UITweener)_topEnemy.tweenALPHA[0]).Play(true);
			((UITweener)_topEnemy.tweenALPHA[0]).onFinished += delegate(UITweener tween) {
				tween.onFinished = null;
				_topEnemy.objects[0].SetActive(true);
				_topEnemy.objects[0].transform.localPosition = OFFSET_POST_SHOW_ENEMY;
				_topEnemy.objects[1].SetActive(true);
				((UITweener)_topEnemy.tweenALPHA[1]).Play(true);
				((UITweener)_topEnemy.tweenALPHA[1]).onFinished += delegate(UITweener tween2) {
					tween2.onFinished = null;
					_global.OnClick();
				};
			};
		}
		
		return null;
	}
	
	/// <summary>
	/// It repeats the activation and enemy offset that the tween callbacks do, because an exit
	/// before those callbacks run would otherwise leave the objects hidden.
	/// </summary>
	ArPromise TopThingExit () {
		if (_theInfo.victory) {
			_topModule.ForceComplete(_topModule.tweenALPHA[0]);
			_topModule.ForceComplete(_topModule.tweenALPHA[1]);
			_topModule.objects[0].SetActive(true);
		} else {
			_topEnemy.ForceComplete(_topEnemy.tweenALPHA[0]);
			_topEnemy.ForceComplete(_topEnemy.tweenALPHA[1]);
			_topEnemy.objects[0].SetActive(true);
			_topEnemy.objects[0].transform.localPosition = OFFSET_POST_SHOW_ENEMY;
			_topEnemy.objects[1].SetActive(true);
		}
		return null;
	}
		
	//Current Scrap
	ArPromise Scrap1Enter () {
		// The first scrap step sets the total to the run's scrap, which later steps build on.
		_newTotal = _results.currentScrap;
		((UITweener)_scrap.tweenPOS[0]).Play(true);
		((UITweener)_scrap.tweenPOS[0]).onFinished += delegate(UITweener tween) {
			tween.onFinished = null;
			((UITweener)_scrap.tweenALPHA[1]).Play(true);
			((UITweener)_scrap.tweenALPHA[1]).onFinished += delegate(UITweener tween2) {
				tween2.onFinished = null;
				// trigger is true, so the count-up itself calls OnClick when it reaches
				// currentScrap.
				StartCoroutine(LerpScrapValue(0, _results.currentScrap, _timeToLerp, _scrap.lerpValue[0], true));
			};
		};
		return null;
	}
	
	ArPromise Scrap1Exit () {
		// StopAllCoroutines halts any count-up still running on this component, so it cannot
		// overwrite the label or call OnClick after the state is left.
		StopAllCoroutines();
		_scrap.ForceComplete(_scrap.tweenPOS[0]);
		_scrap.ForceComplete(_scrap.tweenALPHA[1]);
		_scrap.lerpValue[0].text = _results.currentScrap.ToString();
		return null;
	}
	
	//Combo Bonus/Fail Penalty
	ArPromise Scrap2Enter () {
		if (_theInfo.victory) {
			// For example currentScrap 100 and comboBonus 20 give 120.
			_newTotal = _results.currentScrap + _results.comboBonus;
			((UITweener)_bonuses.tweenPOS[0]).Play(true);
			((UITweener)_bonuses.tweenPOS[0]).onFinished += delegate(UITweener tween) {
				tween.onFinished = null;
				((UITweener)_bonuses.tweenALPHA[0]).Play(true);
				((UITweener)_bonuses.tweenALPHA[1]).Play(true);
				((UITweener)_bonuses.tweenALPHA[1]).onFinished += delegate(UITweener tween2) {
					tween2.onFinished = null;
					// The bonus label counts with trigger false; only the total's count-up, of
					// equal length, ends the state.
					StartCoroutine(LerpScrapValue(0, _results.comboBonus, _timeToLerp, _bonuses.lerpValue[0], false));
					StartCoroutine(LerpScrapValue(_results.currentScrap, _newTotal, _timeToLerp, _scrap.lerpValue[0], true));
				};
			};
		} else {
			// For example currentScrap 100 and failPenalty 30 give 70.
			_newTotal = _results.currentScrap - _results.failPenalty;
			((UITweener)_bonuses.tweenPOS[2]).Play(true);
			((UITweener)_bonuses.tweenPOS[2]).onFinished += delegate(UITweener tween) {
				tween.onFinished = null;
				((UITweener)_bonuses.tweenALPHA[4]).Play(true);
				((UITweener)_bonuses.tweenALPHA[5]).Play(true);
				((UITweener)_bonuses.tweenALPHA[5]).onFinished += delegate(UITweener tween2) {
					tween2.onFinished = null;
					StartCoroutine(LerpScrapValue(0, _results.failPenalty, _timeToLerp, _bonuses.lerpValue[2], false));
					StartCoroutine(LerpScrapValue(_results.currentScrap, _newTotal, _timeToLerp, _scrap.lerpValue[0], true));
				};
			};
		}
		
		return null;
	}
	
	/// <summary>
	/// The exit handler writes the final label values, so an early exit shows the same numbers a
	/// finished count-up would.
	/// </summary>
	ArPromise Scrap2Exit () {
		StopAllCoroutines();
		if (_theInfo.victory) {
			_bonuses.ForceComplete(_bonuses.tweenPOS[0]);
			_bonuses.ForceComplete(_bonuses.tweenALPHA[0]);
			_bonuses.ForceComplete(_bonuses.tweenALPHA[1]);
			_bonuses.lerpValue[0].text = _results.comboBonus.ToString();
		} else {
			_bonuses.ForceComplete(_bonuses.tweenPOS[2]);
			_bonuses.ForceComplete(_bonuses.tweenALPHA[4]);
			_bonuses.ForceComplete(_bonuses.tweenALPHA[5]);
			_bonuses.lerpValue[2].text = _results.failPenalty.ToString();
		}
		_scrap.lerpValue[0].text = _newTotal.ToString();
		return null;
	}
	
	//Floor Clear Bonus
	ArPromise Scrap3Enter () {
	
		if (_theInfo.victory) {
			// A multiplier on the combo-adjusted total; for example 120 times 2 gives 240.
			_newTotal = _newTotal * _results.floorBonus;
			((UITweener)_bonuses.tweenPOS[1]).Play(true);
			((UITweener)_bonuses.tweenPOS[1]).onFinished += delegate(UITweener tween) {
				tween.onFinished = null;
				((UITweener)_bonuses.tweenALPHA[2]).Play(true);
				((UITweener)_bonuses.tweenALPHA[3]).Play(true);
				((UITweener)_bonuses.tweenALPHA[3]).onFinished += delegate(UITweener tween2) {
					tween2.onFinished = null;
					// The floor bonus label counts in a quarter of the time; the total counts from
					// currentScrap plus comboBonus, which is _newTotal before the multiply.
					StartCoroutine(LerpScrapValue(0, _results.floorBonus, (_timeToLerp/4), _bonuses.lerpValue[1], false));
					int score = _results.currentScrap + _results.comboBonus;
					StartCoroutine(LerpScrapValue(score, _newTotal, _timeToLerp, _scrap.lerpValue[0], true));
				};
			};
		} else {
			// On defeat there is no floor bonus: _newTotal keeps the Scrap2 value and the state
			// advances at once.
			_global.OnClick();
		}
		
		return null;
	}
	
	/// <summary>
	/// Only the victory branch played anything, so only it needs completing.
	/// </summary>
	ArPromise Scrap3Exit () {
		StopAllCoroutines();
		
		if (_theInfo.victory) {
			_bonuses.ForceComplete(_bonuses.tweenPOS[1]);
			_bonuses.ForceComplete(_bonuses.tweenALPHA[2]);
			_bonuses.ForceComplete(_bonuses.tweenALPHA[3]);
			_bonuses.lerpValue[1].text = _results.floorBonus.ToString();
			_scrap.lerpValue[0].text = _newTotal.ToString();
		}
		return null;
	}
	
	//Global Scrap
	ArPromise Scrap4Enter () {
		// The label starts at the stored global scrap before this run's total is added.
		_scrap.lerpValue[1].text = ArProgress.globalScrap.ToString();
		// For example 240 plus a globalScrap of 500 gives 740, which the count-up below reaches.
		_newTotal = _newTotal + ArProgress.globalScrap;
		((UITweener)_scrap.tweenALPHA[0]).Play(true);
		((UITweener)_scrap.tweenALPHA[0]).onFinished += delegate(UITweener tween) {
			tween.onFinished = null;
			((UITweener)_scrap.tweenPOS[1]).Play(true);
			((UITweener)_scrap.tweenPOS[1]).onFinished += delegate(UITweener tween2) {
				tween2.onFinished = null;
				((UITweener)_scrap.tweenALPHA[2]).Play(true);
				((UITweener)_scrap.tweenALPHA[3]).Play(true);
				((UITweener)_scrap.tweenALPHA[3]).onFinished += delegate(UITweener tween3) {
					tween3.onFinished = null;
					StartCoroutine(LerpScrapValue(ArProgress.globalScrap, _newTotal, _timeToLerp, _scrap.lerpValue[1], true));
				};
			};
		};
		return null;
	}
	
	ArPromise Scrap4Exit () {
		StopAllCoroutines();
		
		_scrap.ForceComplete(_scrap.tweenALPHA[0]);
		_scrap.ForceComplete(_scrap.tweenPOS[1]);
		_scrap.ForceComplete(_scrap.tweenALPHA[2]);
		_scrap.ForceComplete(_scrap.tweenALPHA[3]);
		_scrap.lerpValue[1].text = _newTotal.ToString();
		// The stored global scrap changes only here, when the state is left, so a skip part-way
		// still saves the full total.
		ArProgress.globalScrap = _newTotal;
		return null;
	}
	
	//Loot
	ArPromise LootEnter () {
		// The copy's entries are set to null as each item is shown, which marks progress without
		// touching _lootObj.objects.
		GameObject[] lootToFirework = new GameObject[_lootObj.objects.Length];
		Array.Copy(_lootObj.objects, lootToFirework, _lootObj.objects.Length);

		// Shows the first item not yet shown and plays its matching firework; when none remain, it
		// ends the state.
		Action playNextFirework = delegate() {
			bool endWhenDone = true;
			for (int i = 0; i < lootToFirework.Length; i++) {
				// With three items, the tween's finish shows item 0, firework 0's finish shows
				// item 1, firework 1's shows item 2, and firework 2's finds none and calls
				// OnClick.
				if (lootToFirework[i] != null) {
					lootToFirework[i].SetActive(true);
					_lootObj.fireworks[i].particleSystem.Play(true);
					lootToFirework[i] = null;
					endWhenDone = false;
					break;
				}
			}
			if (endWhenDone) {
				_global.OnClick();
			}
		};
		
		// Every non-null firework gets a one-shot handler, and the tween handler is attached
		// before Play, so each finish step in the chain has a handler.
		foreach (ArParticles particles in _lootObj.fireworks) {
			if (particles != null) {
				particles.onFinished += delegate(ArParticles particles2) {
					particles2.onFinished = null;
					playNextFirework();
				};
			}
		}
		
		((UITweener)_lootObj.tweenALPHA[0]).onFinished += delegate(UITweener tween) {
			tween.onFinished = null;
			playNextFirework();
		};
		((UITweener)_lootObj.tweenALPHA[0]).Play(true);
		return null;
	}
	
	/// <summary>
	/// Shows every item from the original array, not the partly cleared copy, and plays its
	/// firework.
	/// </summary>
	ArPromise LootExit () {
		_lootObj.ForceComplete(_lootObj.tweenALPHA[0]);
		
		for (int i = 0; i < _lootObj.objects.Length; i++) {
			if (_lootObj.objects[i] != null) {
				_lootObj.objects[i].SetActive(true);
				if (_lootObj.fireworks[i] != null) {
					_lootObj.fireworks[i].particleSystem.Play(true);
					// Clearing the handler stops the firework chain from calling OnClick after
					// this state has ended.
					_lootObj.fireworks[i].onFinished = null;
				}
			}
		}
		return null;
	}
	
	//Raid Scrap
	ArPromise RaidScrapEnter () {
		((UITweener)_rScrap.tweenPOS[0]).Play(true);
		((UITweener)_rScrap.tweenPOS[0]).onFinished += delegate(UITweener tween) {
			tween.onFinished = null;
			// A raid victory counts up the raid's scrap, which ends the state; a defeat plays a
			// different fade and advances when it ends.
			if (_theInfo.victory) {
				((UITweener)_rScrap.tweenALPHA[0]).Play(true);
				((UITweener)_rScrap.tweenALPHA[0]).onFinished += delegate(UITweener tween2) {
					tween2.onFinished = null;
					StartCoroutine(LerpScrapValue(0, _results.currentScrap, _timeToLerp, _rScrap.lerpValue[0], true));
				};
			} else {
				((UITweener)_rScrap.tweenALPHA[1]).Play(true);
				((UITweener)_rScrap.tweenALPHA[1]).onFinished += delegate(UITweener tween2) {
					tween2.onFinished = null;
					_global.OnClick();
				};
			}
		};
		return null;
	}
	
	ArPromise RaidScrapExit () {
		StopAllCoroutines();
		
		_rScrap.ForceComplete(_rScrap.tweenPOS[0]);
		if (_theInfo.victory) {
			_rScrap.ForceComplete(_rScrap.tweenALPHA[0]);
			_rScrap.lerpValue[0].text = _results.currentScrap.ToString();
			// The raid's scrap is added to the stored global total here on exit, so it is added
			// once per exit from this state.
			ArProgress.globalScrap += _results.currentScrap;
		} else {
			_rScrap.ForceComplete(_rScrap.tweenALPHA[1]);
		}
		return null;
	}
	
	//Scrap Loot
	ArPromise RaidLoot1Enter () {
		((UITweener)_rLoot.tweenPOS[0]).Play(true);
		((UITweener)_rLoot.tweenPOS[0]).onFinished += delegate(UITweener tween) {
			tween.onFinished = null;
			if (_theInfo.victory) {
				// The firework played is the first one of the campaign loot object, not one under
				// _rLoot.
				_rLoot.objects[0].SetActive(true);
				_lootObj.fireworks[0].particleSystem.Play(true);
				((UITweener)_rLoot.tweenALPHA[0]).Play(true);
				((UITweener)_rLoot.tweenALPHA[0]).onFinished += delegate(UITweener tween2) {
					tween.onFinished = null;
					_global.OnClick();
				};
			} else {
				((UITweener)_rLoot.tweenALPHA[6]).Play(true);
				((UITweener)_rLoot.tweenALPHA[6]).onFinished += delegate(UITweener tween2) {
					tween2.onFinished = null;
					_global.OnClick();
				};
			}
		};
		return null;
	}
	
	/// <summary>
	/// Repeats the activation and firework so an exit before the first tween ends still shows the
	/// first loot item.
	/// </summary>
	ArPromise RaidLoot1Exit () {
		_rLoot.ForceComplete(_rLoot.tweenPOS[0]);
		if (_theInfo.victory) {
			_rLoot.objects[0].SetActive(true);
			_lootObj.fireworks[0].particleSystem.Play(true);
			_rLoot.ForceComplete(_rLoot.tweenALPHA[0]);
		} else {
			_rLoot.ForceComplete(_rLoot.tweenALPHA[6]);
		}
		return null;
	}
	
	//Purple Loot
	ArPromise RaidLoot2Enter () {
		((UITweener)_rLoot.tweenALPHA[1]).Play(true);
		((UITweener)_rLoot.tweenALPHA[2]).Play(true);
		((UITweener)_rLoot.tweenALPHA[2]).onFinished += delegate(UITweener tween) {
			tween.onFinished = null;
			_global.OnClick();
		};
		return null;
	}
	
	/// <summary>
	/// Both fades started on entry are completed, since entry waited only on the second.
	/// </summary>
	ArPromise RaidLoot2Exit () {
		_rLoot.ForceComplete(_rLoot.tweenALPHA[1]);
		_rLoot.ForceComplete(_rLoot.tweenALPHA[2]);
		return null;
	}
	
	//Legendary Loot
	ArPromise RaidLoot3Enter () {
		((UITweener)_rLoot.tweenALPHA[3]).Play(true);
		((UITweener)_rLoot.tweenALPHA[3]).onFinished += delegate(UITweener tween) {
			tween.onFinished = null;
			_global.OnClick();
		};
		return null;
	}
	
	ArPromise RaidLoot3Exit () {
		_rLoot.ForceComplete(_rLoot.tweenALPHA[3]);
		return null;
	}
	
	//Save Count
	ArPromise RaidLoot4Enter () {
		((UITweener)_rLoot.tweenALPHA[4]).Play(true);
		((UITweener)_rLoot.tweenALPHA[4]).onFinished += delegate(UITweener tween) {
			tween.onFinished = null;
			_global.OnClick();
		};
		return null;
	}
	
	ArPromise RaidLoot4Exit () {
		_rLoot.ForceComplete(_rLoot.tweenALPHA[4]);
		return null;
	}
	
	//Bonus Saves
	ArPromise RaidLoot5Enter () {
		// A null slot means there is nothing to fade, so the state advances at once; the exit
		// handler checks the same slot.
		if (_rLoot.tweenALPHA[5] == null) {
			_global.OnClick();			
		} else {
			((UITweener)_rLoot.tweenALPHA[5]).Play(true);
			((UITweener)_rLoot.tweenALPHA[5]).onFinished += delegate(UITweener tween) {
				tween.onFinished = null;
				_global.OnClick();
			};
		}
		return null;
	}
	
	ArPromise RaidLoot5Exit () {
		if (_rLoot.tweenALPHA[5] != null)
			_rLoot.ForceComplete(_rLoot.tweenALPHA[5]);
		return null;
	}
	
	//Recovered Modules
	ArPromise RaidLoot6Enter () {
		// With no recovered modules there is nothing to animate and the state advances
		// immediately.
		if (_results.numMods == 0) {
			_global.OnClick();			
		} else {
			// Slot 0 belongs to RaidLoot1, so modules use slots 1 to numMods; with numMods 3 it
			// plays 1, 2 and 3 and waits on 3.
			for (int i = 1; i <= _results.numMods; i++) {
				((UITweener)_rLoot.tweenPOS[i]).Play(true);
			}
			((UITweener)_rLoot.tweenPOS[_results.numMods]).onFinished += delegate(UITweener tween) {
				tween.onFinished = null;
				_global.OnClick();
			};
		}		
		return null;
	}
	
	ArPromise RaidLoot6Exit () {
		// Uses the same 1 to numMods range as the enter handler.
		for (int i = 1; i <= _results.numMods; i++) {
			_rLoot.ForceComplete(_rLoot.tweenPOS[i]);
		}
		return null;
	}
	
	//Back to Base
	ArPromise EndEnter () {
		// No transitions leave _end, so the collider is disabled and the screen stays here while
		// the return button slides in.
		_global.collider.enabled = false;
		_returnButton.Play(true);
		return null;
	}
	
	/// <summary>
	/// Never reached in practice, since _end has no outgoing transitions.
	/// </summary>
	ArPromise EndExit () {
		return null;
	}
	
	/// <summary>
	/// Counts a label from startScrap to endScrap over totalTime seconds, then calls OnClick if
	/// trigger is set, so a count can end its state.
	/// </summary>
	IEnumerator LerpScrapValue(int startScrap, int endScrap, float totalTime, UILabel scrapText, bool trigger) {
		
		// Nothing to count when the end value is 0 or no change is needed; the label is left as
		// is, but OnClick still runs so the state does not stall.
		if (endScrap == 0 || startScrap == endScrap) {
			if(trigger) {
				_global.OnClick();
			}
			yield break;
		}
		
		float time = 0.0f;
		while (time <= totalTime) {
			// With totalTime 1, start 100 and end 120, at 0.5 seconds the label shows 110; the int
			// cast truncates toward zero.
			float percent = time / totalTime;
			int scrap = (int)Mathf.Lerp(startScrap, endScrap, percent);
			scrapText.text = scrap.ToString();
			yield return new WaitForEndOfFrame();
			// Time advances after the wait, so the first frame always shows startScrap.
			time += Time.deltaTime;
		}
		
		// The loop exits once time passes totalTime without showing percent exactly 1, so the end
		// value is written here.
		scrapText.text = endScrap.ToString();
		if(trigger) {
			_global.OnClick();
		}
	}
}
