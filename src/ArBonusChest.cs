/*
 * Runs a loot chest that, when triggered, plays its opening animation and decides once whether it
 * is an ambush. When the animation reaches its ChestOpen keyframe, the chest either spawns a
 * loot-table drop holding a generated module or plugin, or sets the ambush difficulty, fires one
 * explosion at its own position and destroys itself. The explosion's damage is set in Start from
 * the session depth, so deeper sessions hit harder.
 */
using System;
using UnityEngine;
using SmoothMoves;

[RequireComponent(typeof(ArCharacter))]
[RequireComponent(typeof(ArDoodadComponent))]
public class ArBonusChest : ArInteractible
{
	private const float MOD_CHANCE = 0.2f;
	private const float PLUG_CHANCE = 0.2f;
	
	private const float EASY_AMBUSH_CHANCE = 0.2f;
	private const float NOT_HARD_AMBUSH_CHANCE = 0.7f; // anything else is hard
	
	/// <summary>
	/// Scales the depth-based health of a very weak enemy: with health 100 the explosion deals 20.
	/// </summary>
	public const float EXPLODE_DAMAGE = 0.2f; // maximum hp ratio to deal to all attackers
	
	private const float AMBUSH_OPEN_SPEED_MOD = 0.6f;
		
	#region Objects & Components
	private ArBoneAnimation _bone;
	private ArAttacker _attacker;
	
	private ArModule _holderModule; // this holds the delivery for the explosion
	#endregion
	
	#region PublicVariables
	public ArLootTable lootTable;
	
	public float ambushChance = 0.2f;
	#endregion
	
	#region Private Variables
	private bool ambush = false;
	
	private static readonly Vector3 SPAWN_OFFSET = new Vector3(1, 0, -1);
	#endregion
	
	#region Functions
	protected override void Awake ()
	{
		_bone = GetComponent<ArBoneAnimation>();
		_attacker = GetComponent<ArAttacker>();
		
		base.Awake();
	}
	
	public override void Start()
	{		
		// The module is built here rather than in Awake because its damage reads the current
		// session depth.
		_holderModule = new ArModule(true);
		_holderModule.moduleType = ArModule.Type.EXPLOSION;
		_holderModule.damage = ArMath.CalcEnemyHealth(ArWhiteBoard.session.depth, ArEnemyHealth.VERY_WEAK) * EXPLODE_DAMAGE;
		_holderModule.uses = 1;
		_holderModule.cooldown = 10f;
		
		_bone.RegisterKeyframeTriggerDelegate(new UserTriggerDelegate(KeyframeTriggerHandler), false, false);
		GetComponent<ArCharacter>().cantBePushed = true;
		
		base.Start();
	}
	
	public bool IsAmbush() {
		float rand = UnityEngine.Random.value;
		
		// Positive luck raises the roll, which makes an ambush less likely: with ambushChance 0.2
		// and luck 0.1 only raw rolls below 0.1 ambush.
		if (ArWhiteBoard.currentLuck > 0) {
			rand += ArWhiteBoard.currentLuck;
		}
		if (rand < ambushChance) {
			return true;
		}
		return false;
	}
	
	public virtual void MakeContents()
	{					
		if (ambush) {
			MakeAmbush();
		} else {
			MakeReward();
		}
	}
	
	private void MakeReward()
	{
		ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.utilityClips.reward);
		
		// The drop is placed one unit along x and minus one along z from the chest so it doesn't
		// spawn inside it.
		GameObject go = ArPoolManager.instance.Activate(lootTable.GetDrop(), this._position.position + SPAWN_OFFSET, Quaternion.identity);
		ArDroppedEquipment dropped = go.GetComponent<ArDroppedEquipment>();
		if (dropped != null) {
			// The equipment is generated after pooling activation, so the drop has to be filled in
			// here and not by the prefab.
			if (dropped.GetComponentInChildren<ArEquipmentHolder>().type == ArEquipment.EquipmentType.MODULE) {
				dropped.equipment = ArModuleGen.GenerateModule(ArWhiteBoard.session.depth, true, lootTable.GetRarity());
			} else {
				dropped.equipment = ArPluginGen.GeneratePlugin(ArWhiteBoard.session.depth, true, ArPlugin.Type.NONE, lootTable.GetRarity());
			}
		}
	}
	
	private void MakeAmbush()
	{
		// rand == 1 makes it impossible to be easy
		float rand = UnityEngine.Random.value;
		// Here luck is subtracted, pushing the roll toward easier fights: a roll of 0.75 with luck
		// 0.1 becomes 0.65, which is MEDIUM rather than HARD.
		if (ArWhiteBoard.currentLuck > 0) {
			rand -= ArWhiteBoard.currentLuck;
		}
		if (rand < EASY_AMBUSH_CHANCE) {
			ArEventManager.Population.OnAmbushDifficulty(ArCombatDifficulty.EASY);
		}
		else if (rand < NOT_HARD_AMBUSH_CHANCE) {
			ArEventManager.Population.OnAmbushDifficulty(ArCombatDifficulty.MEDIUM);
		} else {
			ArEventManager.Population.OnAmbushDifficulty(ArCombatDifficulty.HARD);
		}
		
		// The chest attacks from and toward its own position with the single-use explosion module,
		// hitting every target layer.
		_attacker.Attack(_position.position, _position.position, _holderModule, 
			ArTypes.Layers.ATTACK_TARGET_ALL, 1, true);
		
		Destroy(this.gameObject);		
	}
	
	protected override void Trigger()
	{	
		// activated is cleared right away, so later triggers on an opened chest do nothing.
		if (activated)
		{
			ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.utilityClips.chestOpen);
			
			_bone.PlayAnimation(1, false);
			activated = false;	
			
			// The result is stored and only read when the ChestOpen keyframe fires, so the content
			// matches what was chosen at open time.
			ambush = IsAmbush();
			if (ambush) {
				ArManagerReferences.floorManager.currRoom.gameRoom.Combatify();
				
				// An ambush opens at 0.6 speed, giving the room time to switch to combat before
				// the explosion.
				_bone.ScaleAnimationSpeeds(AMBUSH_OPEN_SPEED_MOD);
				
				ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.attackClips.mineExplosion);
			}
		}
	}
	
	protected virtual void KeyframeTriggerHandler(UserTriggerEvent triggerEvent)
	{
		// The contents appear at this keyframe of the open animation, after which the chest moves
		// on to its next animation.
		if (triggerEvent.tag == "ChestOpen")
		{
			MakeContents();
			_bone.PlayAnimation(2, false);
		}
	}
	#endregion
}
