using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent (typeof (ArAttacker))]
public class ArExplodingBarrel: ArDestructible {
	#region Public Static
	//Damage this does will always be factored through Health MEDIUM
	public const float BARREL_DAMAGE = 0.5f;
	//Random barrel factors
	public List<ArModifier.Type> barrelTypes;
	public bool randomizeBarrel = false;
	#endregion
	
	#region Private Constants
	//Delays
	const float DEATH_DELAY = 0.7f;
	//Damage this does will always be factored through Health MEDIUM
	const ArEnemyHealth DAMAGE_VALUE = ArEnemyHealth.MEDIUM;
	//Explode particle attack rank
	const int PARTICLE_RANK = 3;
	//Random barrel factors
	const float RANDOM_BARREL_CHANCE = .5f;//Chance to set a barrels type for each type contained in barrelTypes.
	#endregion
	
	#region Private Attributes
	//Local components
	ArTintableBones _tintableBones;
	ArAttacker _attacker;
	ArModule _holderModule;
	#endregion
	
	#region Public Attributes
	//Local components
	[HideInInspector] public ArBoneAnimation boneAnimation;
	//Public class members (for melee weapons, specifically), default none, type of modifier
	public ArModifier.Type barrelType = ArModifier.Type.NONE;
	#endregion
	
	#region Subroutines
	public override void Awake() {
		base.Awake();
		//If the barrel type is random, set these values
		if(randomizeBarrel == true) {
			// Each type passes on a 50 percent roll, and later passes overwrite earlier ones. If
			// none pass, the inspector value stays.
			foreach(ArModifier.Type type in barrelTypes) {
				if(UnityEngine.Random.Range(0f, 1f) < RANDOM_BARREL_CHANCE) {
					barrelType = type;
				}
			}
		}
		
		boneAnimation = GetComponent<ArBoneAnimation>();
		_tintableBones = GetComponent<ArTintableBones>();
		_attacker = GetComponent<ArAttacker>();
		//Set barrel skin
		_tintableBones.boneTint = ArTypes.Colors.MODIFIER_TINTS[(int)barrelType];
	}
	
	/// <summary>
	/// Does not call base.Start, so the scrap pool is computed here instead.
	/// </summary>
	public override void Start() {
		//Set up the exploded module
		_holderModule = new ArModule(true);
		// Only slot 0 is filled, and modifiers are set only for a non-NONE type.
		ArModifier[] mods = new ArModifier[4]; //4 just in case we get another modifier for barrels in the future.
		if(barrelType != ArModifier.Type.NONE) {
			mods[0] = new ArModifier(barrelType, PARTICLE_RANK); //First element in the module points to the barrel type, then 3
			_holderModule.SetModifiers(mods);
		}
		_holderModule.moduleType = ArModule.Type.EXPLOSION;
		// For example, if a MEDIUM enemy has 200 health at this depth, the blast deals 100.
		_holderModule.damage = ArMath.CalcEnemyHealth(ArWhiteBoard.session.depth, ArEnemyHealth.MEDIUM) * BARREL_DAMAGE;
		// One use with a long cooldown means the explosion fires once.
		_holderModule.uses = 1;
		_holderModule.cooldown = 10;
		
		boneAnimation.PlayAnimation((int)ArAnimationSets.Destructible.IdleState, false);
		scrapDeathPool = ArMath.scrapValue(healthRating, valueComparedToEnemy, scrapVariance);
		// Applied again after Start in case barrelType was changed after Awake.
		_tintableBones.boneTint = ArTypes.Colors.MODIFIER_TINTS[(int)barrelType];
	}
	
	/// <summary>
	/// Plays the Die animation, then attacks, then plays the Destroyed animation and destroys itself.
	/// </summary>
	public override IEnumerator Die() {
		// Overrides the base Die; OnDeath (the death sound and the scrap) is raised when the blast
		// goes off.
		isDead = true;
		_tintableBones.updateColors = true;
		boneAnimation.PlayAnimation((int)ArAnimationSets.Destructible.DeathState, false);
		// The explosion lands 0.7 s into the death animation, and the object is removed 1.4 s
		// after death.
		yield return new WaitForSeconds(DEATH_DELAY);
		
		_attacker.Attack(position.position, position.position, _holderModule, 12, 1, true);
		
		OnDeath();
		boneAnimation.PlayAnimation((int)ArAnimationSets.Destructible.DestroyedState, false);
		yield return new WaitForSeconds(DEATH_DELAY);
		// Removed from room contents before destruction, so the room's list never holds a
		// destroyed position.
		ArManagerReferences.floorManager.currRoom.gameRoom.contents.Remove(position);
		_tintableBones.updateColors = false;
		Destroy(gameObject);
	}
	#endregion
}
