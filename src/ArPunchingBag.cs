/*
 * Runs a caged time-whale target that cannot be pushed and has large health scaled by depth.
 * Reaching health thresholds pays out rewards. Max health is split into thresholds by
 * HEALTH_TIER_SHARES. Each damage event may pass several of them, and each one fires the next
 * OnReward delegate and swaps the cage texture. The first hit turns the room into combat and lists
 * this object as an enemy. Death or the escape keyframe pays the reward for the tier still in
 * progress.
 */
using UnityEngine;

[RequireComponent (typeof(ArDoodadComponent))]
[RequireComponent( typeof( ArDestructible ) )]
public class ArPunchingBag : MonoBehaviour {
	
	private const int MAX_HEALTH_PACKS = 4;
	private const int MIN_HEALTH_PACKS = 1;
	private const int MAX_SCRAP_PUFF = 30;
	private const int MIN_SCRAP_PUFF = 20;
	private const float PLUGIN_CHANCE = .2f;
	private const float HEALTH_CHANCE = .5f;
	
	/// <summary>
	/// The shares are 1/7, 3/7 and 3/7 and sum to 1, so the thresholds fall at about 6/7, 3/7 and 0
	/// of max health.
	/// </summary>
	private static readonly float[] HEALTH_TIER_SHARES = new float[]{.14285715f, .42857143f, .42857143f};
	private const float HEALTH_MUX = 5.5f;
	
	private ArDestructible _destructible;
	private int _curHealthTier;
	
	public float[] healthTiers;
	
	private ArBoneAnimation _boneAnimation;
	private ArGameRoom _room;
	
	private bool revisit = false;
	
	public System.Action<float> OnTakeDamage;
	
	public System.Action OnDeath;
	
	public System.Action[] OnReward;
	
	private void Awake() {
		revisit = false;
		_boneAnimation = GetComponent<ArBoneAnimation>();
		_destructible = GetComponent<ArDestructible>();
		
		_curHealthTier = 0;
		
		_destructible.cantBePushed = true;
		_destructible.mass = 9999;
		
		_destructible.overrideDamage = false;
		// Health is the very-strong enemy health for the current depth times 5.5.
		_destructible.health = _destructible.maxHealth = ArMath.CalcEnemyHealth(ArWhiteBoard.session.depth, ArEnemyHealth.VERY_STRONG) * HEALTH_MUX;
		SetHealthTiers();
		
		// One slot per tier, indexed by _curHealthTier, which is why healthTiers should have no
		// more than three entries.
		OnReward = new System.Action[3];
	}
	
	private void Start() {
		StartTimewhale();
	}
	
	private void StartTimewhale() {
		ArManagerReferences.soundManager.PlaySingletonSound(ArManagerReferences.soundManager.specialRoomClips.timeWhaleTimer, this);
		_boneAnimation.RegisterKeyframeTriggerDelegate(KeyframeTriggerHandler);
		// Animation 3 is the timer animation. Taking damage or the escape can stop it, and
		// OnDisable always does.
		_boneAnimation.PlayAnimation(3);
		_room = ArManagerReferences.floorManager.currRoom.gameRoom;
		ArManagerReferences.alertManager.ToggleSideSwipe("free", "timewhale");
		Animate();
	}
	
	private void StopTimewhale() {
		_boneAnimation.StopAnimation(3);
	}
	
	private void OnEnable() {
		// Start runs only once, so later re-enables restart the timer here. On first enable, Start
		// handles it.
		if(revisit) {
			StartTimewhale();
		}
		OnTakeDamage += FirstHit;
		OnTakeDamage += TakeDamage;
		// Delegates are immutable, so this adds a copy of the current FirstHit + TakeDamage list.
		// FirstHit must later remove itself from both places.
		_destructible.OnTakeDamage += OnTakeDamage;
		_destructible.OnDeath += Death;
		
		OnReward[0] += Reward0;
		OnReward[1] += Reward1;
		OnReward[2] += Reward2;
	}
	
	private void OnDisable() {
		revisit = true;
		StopTimewhale();
		// Runs before the local handlers are removed so the list being subtracted matches what was
		// added to the destructible.
		_destructible.OnTakeDamage -= OnTakeDamage;
		OnTakeDamage -= FirstHit;
		OnTakeDamage -= TakeDamage;
		_destructible.OnDeath -= Death;
		
		OnReward[0] -= Reward0;
		OnReward[1] -= Reward1;
		OnReward[2] -= Reward2;
	}
	
	
	public void OnDestroy() {
		if (ArEventManager.Enemy.OnDeath != null)
			ArEventManager.Enemy.OnDeath(gameObject);
	}
	
	
	private void SetHealthTiers() {
		// With max health 700, the thresholds become 600, 300 and about 0.
		float cumulativeHealth = _destructible.maxHealth;
		for (int i = 0; i < healthTiers.Length; i++) {
			cumulativeHealth -= _destructible.maxHealth*HEALTH_TIER_SHARES[i];
			healthTiers[i] = cumulativeHealth;
		}
	}
	
	private void ScaleMaxHealth() {
		_destructible.maxHealth *= ArMath.CalcEnemyHealth(ArWhiteBoard.session.depth, ArEnemyHealth.VERY_STRONG);
		_destructible.health = _destructible.maxHealth;
	}
	
	private void TakeDamage(float amount) {
		// Health is held at 1 here instead of dropping further. Animation 1 replaces the timer
		// animation, and the escape keyframes decide the ending.
		if (_destructible.health < 1) {
			_destructible.health = 1;
			_boneAnimation.PlayAnimation(1);
			if(_boneAnimation.AnimationPlaying(3))
				_boneAnimation.StopAnimation(3);
		}
		// A single large hit can cross several thresholds. With max 700, dropping from 650 to 250
		// passes 600 and 300. That fires Reward0 and then Reward1, swaps the cage twice and leaves
		// the tier at 2.
		while (_curHealthTier < healthTiers.Length && _destructible.health < healthTiers[_curHealthTier]) {

			Reward();
			_curHealthTier++;
			Animate();
		}
	}
	
	private void Reward() {
		// Called before the tier is incremented. Death also calls it, paying the reward of
		// whichever tier has not yet been passed.
		OnReward[_curHealthTier]();

	}
	
	private void Animate() {
		// Tiers 0 to 2 show cage frames 1 to 3. Any other tier only replays animation 0.
		switch (_curHealthTier) {
		case 0:
			_boneAnimation.SwapTextures("Cage","TimeWhaleAtlas","Cage1","Cage1");
			break;
		case 1:
			_boneAnimation.SwapTextures("Cage","TimeWhaleAtlas","Cage1","Cage2");
			break;
		case 2:
			_boneAnimation.SwapTextures("Cage","TimeWhaleAtlas","Cage1","Cage3");
			break;
		}
		_boneAnimation.PlayAnimation(0);
	}
	
	private void FirstHit(float amount) {
		_room.Combatify();
		_room.combat.enemies.Add(this.gameObject);
		// Removes itself from both delegates so this setup runs once.
		OnTakeDamage -= FirstHit;
		_destructible.OnTakeDamage -= FirstHit;
	}
	
	private void Death() {
		ArManagerReferences.soundManager.PlayOneShot (ArManagerReferences.soundManager.specialRoomClips.timeWhaleVictory);
		ArManagerReferences.soundManager.StopSingletonSound(ArManagerReferences.soundManager.specialRoomClips.timeWhaleTimer, this);
		Reward();

	}

	protected virtual void KeyframeTriggerHandler (SmoothMoves.UserTriggerEvent triggerEvent)
	{
		// EscapeStartTag plays the defeat sound and escape animation 2. EscapeEndTag destroys the
		// object with no reward. TimewhaleEscape pays out through Death before destroying it.
		if(triggerEvent.tag == "EscapeStartTag") {

				ArManagerReferences.soundManager.PlayOneShot (ArManagerReferences.soundManager.specialRoomClips.timeWhaleDefeat);
				ArManagerReferences.soundManager.StopSingletonSound(ArManagerReferences.soundManager.specialRoomClips.timeWhaleTimer, this);
				_boneAnimation.PlayAnimation(2);
				if(_boneAnimation.AnimationPlaying(3))
					_boneAnimation.StopAnimation(3);
			}
			else
				if(triggerEvent.tag == "EscapeEndTag") {
					Destroy(gameObject);
				} else if(triggerEvent.tag == "TimewhaleEscape") {
					Death();
					Destroy (gameObject);
			}

	}
	
	private void MakeScrapPuff() {
		// Gives 20 to 29 scrap after the int cast.
		int puff = (int)(Random.value * (MAX_SCRAP_PUFF - MIN_SCRAP_PUFF) + MIN_SCRAP_PUFF);
		_destructible.MakeScrap( puff, true, 0 );
	}
	
	private void MakeHealths() {
		// Gives 1 to 3 packs, or 4 only when Random.value is exactly 1.
		int healthCount = (int)(Random.value*(MAX_HEALTH_PACKS-MIN_HEALTH_PACKS))+MIN_HEALTH_PACKS;
		
		for( int i = 0; i < healthCount; i++ ) {
			_destructible.DropHealth();
		}
		
	}
	
	private void MakeMod() {
		var mod = Instantiate(ArManagerReferences.itemPrefabs.moduleDrop, transform.position, Quaternion.identity) as ArDroppedEquipment;
		mod.equipment = ArModuleGen.GenerateModule(ArWhiteBoard.session.depth, ArEquipment.Rarity.RARE);
	}
	
	private void MakePlugin() {
		var plugin = Instantiate(ArManagerReferences.itemPrefabs.plugin, transform.position, Quaternion.identity) as ArDroppedEquipment;
		plugin.equipment = ArPluginGen.GeneratePlugin(ArWhiteBoard.session.depth,ArEquipment.Rarity.RARE);
	}
	
	private void Reward0() {
		MakeScrapPuff();
		// The first reward also raises ambush difficulty to HARD.
		ArEventManager.Population.OnAmbushDifficulty.Invoke(ArCombatDifficulty.HARD);
	}
	
	private void Reward1() {
		MakeScrapPuff();
		MakeHealths();
	}
	
	private void Reward2() {
		MakeScrapPuff();
		// Past depth 5 there is a 20% chance of a plugin. Otherwise a rare module drops.
		if(ArWhiteBoard.session.depth > 5 && Random.value < PLUGIN_CHANCE)
			MakePlugin();
		else
			MakeMod();
	}
}
