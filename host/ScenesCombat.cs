// Combat pieces of GameplayScene: loadouts with every gesture's module type, the moving
// deliveries (boomerang, shockwave), and the enemy pool: each body kind on a leg kind, with the
// clips and "AttackTag" triggers their code plays.
using System;
using System.Reflection;
using SmoothMoves;
using UnityEngine;

namespace GameHost {
	public static partial class Scenes {
		// ---------------------------------------------------------------- loadouts

		/// A loadout as the menu would hand it to a run: the named module types in slots 0..3,
		/// built as ArResumeChecker builds the starter modules, with full uses and no cooldown.
		public static void Loadout(params ArModule.Type[] types) {
			Array.Clear(ArWhiteBoard.loadout, 0, ArWhiteBoard.loadout.Length);
			for (int i = 0; i < types.Length && i < ArWhiteBoard.loadout.Length; i++) {
				ArModule module = new ArModule(types[i], 1, 70f, 3f, 3, "Test " + types[i], null, 0, ArEquipment.Rarity.COMMON);
				module.ResetUsesAndCooldown();
				ArWhiteBoard.loadout[i] = module;
			}
		}

		/// "--loadout CLOSEBURST,UPPERCUT,..." on the host's command line.
		public static void Loadout(string spec) {
			string[] names = spec.Split(',');
			ArModule.Type[] types = new ArModule.Type[names.Length];
			for (int i = 0; i < names.Length; i++) types[i] = (ArModule.Type)Enum.Parse(typeof(ArModule.Type), names[i].Trim(), true);
			Loadout(types);
		}

		// ---------------------------------------------------------------- HUD

		/// The combo counter: the value label (ArComboIndicator), the "x" label and the light
		/// sprite, each with the alpha and scale tweens it plays.
		public static ArComboIndicator ComboIndicator(GameObject parent) {
			GameObject value = Ui("Combo Indicator", parent);
			value.transform.localPosition = new Vector3(380f, 180f, 0f);
			value.AddComponent<UILabel>();
			GameObject x = Ui("Combo X", value);
			x.AddComponent<UILabel>().text = "x";
			GameObject light = Ui("Combo Light", value);
			light.AddComponent<UISlicedSprite>();
			ArComboIndicator c = value.AddComponent<ArComboIndicator>();
			c.valueAlphaTween = Tween<TweenAlpha>(value);
			c.xAlphaTween = Tween<TweenAlpha>(x);
			c.lightAlphaTween = Tween<TweenAlpha>(light);
			c.valueScaleTween = Tween<TweenScale>(value);
			c.xScaleTween = Tween<TweenScale>(x);
			c.lightScaleTween = Tween<TweenScale>(light);
			return c;
		}

		// ---------------------------------------------------------------- deliveries

		/// The deliveries that travel: the boomerang flies out and comes back to its owner
		/// (ArBoomerang), the shockwave rolls out from the player. Every delivery's inspector
		/// module is a blank one, as Unity's serializer fills a [Serializable] field: the player's
		/// death burst is activated from the pool without setDeliveryValues and reads it.
		public static ArAttackPrefabs CombatDeliveries(ArAttackPrefabs p) {
			p.boomerangDeliveryPrefab = DeliveryPrefab<ArBoomerang>("boomerangDeliveryPrefab", 30f, 2f, 2f, false);
			p.shockwaveDeliveryPrefab = DeliveryPrefab<ArAttackDelivery>("shockwaveDeliveryPrefab", 30f, 0.6f, 3f, false);
			foreach (FieldInfo f in typeof(ArAttackPrefabs).GetFields())
				if (f.FieldType == typeof(ArAttackDelivery)) ((ArAttackDelivery)f.GetValue(p)).module = new ArModule(false);
			p.enemyBulletPrefab.gameObject.AddComponent<BulletMove>();	// the enemies' bullets zigzag
			return p;
		}

		/// A delivery of kind T (see DeliveryPrefab).
		public static T DeliveryPrefab<T>(string name, float speed, float lifeTime, float radius, bool destroyOnCollision) where T : ArAttackDelivery {
			GameObject go = new GameObject(name);
			go.AddComponent<ArPosition>();
			SphereCollider sphere = go.AddComponent<SphereCollider>();
			sphere.isTrigger = true;
			sphere.radius = radius;
			Rigidbody body = go.AddComponent<Rigidbody>();
			body.isKinematic = true;
			body.useGravity = false;
			BoneAnimation rig = go.AddComponent<BoneAnimation>();
			rig.AddClip("Delivery", lifeTime, false);
			rig.AddBone(ArTypes.SmoothMoves.Bones.Attacks.DELIVERY_ANIMATION);
			rig.AddBone(ArTypes.SmoothMoves.Bones.Attacks.DELIVERY_ANIMATION_B);
			rig.AddBone(ArTypes.SmoothMoves.Bones.Attacks.PARTICLE_ANCHOR);
			go.AddComponent<ArBoneAnimation>();
			go.AddComponent<ArTintableBones>().tintBoneNames = new string[0];
			T d = go.AddComponent<T>();
			d.speed = speed;
			d.lifeTime = lifeTime;
			d.destroyOnCollision = destroyOnCollision;
			Engine.MakePrefab(go);
			return d;
		}

		// ---------------------------------------------------------------- enemies

		/// The enemy pool every floor draws from: each body kind on a leg kind.
		public static GameObject[] CombatEnemies() {
			return new[] {
				CombatEnemy("Gun Turret", CombatPart<ArGunBody>("Gun Body", true), CombatPart<ArTurretLegs>("Turret Legs", false), 40f),
				CombatEnemy("Blade Scuttler", CombatPart<ArBladeBody>("Blade Body", true), CombatPart<ArScuttleLegs>("Scuttle Legs", false), 10f),
				CombatEnemy("Shotgun Tank", CombatPart<ArShotgunBody>("Shotgun Body", true), CombatPart<ArTankLegs>("Tank Legs", false), 30f),
				CombatEnemy("Missile Hover", CombatPart<ArMissileBody>("Missile Body", true), CombatPart<ArHoverLegs>("Hover Legs", false), 40f),
				CombatEnemy("Suicide Rocket", CombatPart<ArSuicideBody>("Suicide Body", true), CombatPart<ArRocketLegs>("Rocket Legs", false), 5f),
				CombatEnemy("Bumper Hopper", CombatPart<ArBumperBody>("Bumper Body", true), CombatPart<ArHopLegs>("Hop Legs", false), 5f),
				CombatEnemy("Aura Leaper", CombatPart<ArAuraBody>("Aura Body", true), CombatPart<ArLeapLegs>("Leap Legs", false), 6f),
			};
		}

		/// An enemy (EnemyPrefab) that walks at speed 6, retargets every 1.5 s and strikes within
		/// reach; the suicide body's fuse and trigger distance, the scuttle and hover arcs.
		public static GameObject CombatEnemy(string name, ArEnemyBody body, ArEnemyLegs legs, float reach) {
			GameObject go = EnemyPrefab(name, body, legs);
			ArEnemyController enemy = go.GetComponent<ArEnemyController>();
			enemy.speed = 6f;
			enemy.retargetTimer = 1.5f;
			enemy.retargetVariance = 0.3f;
			enemy.closeEnough = 2f;
			enemy.minimumAttackDistance = reach;
			enemy.attackTimer = 1f;
			enemy.bodyOther1 = 1f;	// suicide fuse, seconds
			enemy.bodyOther2 = 8f;	// suicide trigger distance
			enemy.legsOther1 = body is ArBladeBody ? 0.7f : 10f;	// scuttle: share of the distance; hover: arc radius
			enemy.legsOther2 = body is ArBladeBody ? 30f : 2f;	// scuttle: arc degrees; hover: radius spread
			return go;
		}

		/// A body or legs rig: clips in ArTypes...Enemy order, the body's attack clip
		/// raising "AttackTag" (the suicide body's sprint clip raises none: its blast is timed),
		/// hover legs with their thruster particles.
		public static T CombatPart<T>(string name, bool body) where T : Component {
			GameObject go = new GameObject(name);
			go.layer = ArTypes.Layers.ENEMY;
			CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
			capsule.radius = 1.5f;
			capsule.height = 4f;
			capsule.center = new Vector3(0f, 2f, 0f);
			BoneAnimation rig = go.AddComponent<BoneAnimation>();
			rig.AddClip("Idle", 1f, true);
			rig.AddClip("Hurt", 0.3f, false);
			if (body && typeof(T) != typeof(ArSuicideBody)) rig.AddClip("Attack", 0.5f, false, (0.25f, ArTypes.SmoothMoves.TriggerTags.Enemy.ATTACK_TAG));
			else rig.AddClip(body ? "Sprint" : "Move", 0.5f, false);
			rig.AddClip("InAir", 0.5f, true);
			rig.AddClip("Dead", 0.5f, false);
			rig.AddClip("Reverse", 0.5f, false);
			rig.AddClip("MoveUp", 0.5f, false);
			if (body) {
				rig.AddBone(ArTypes.SmoothMoves.Bones.Enemy.DELIVERY_ANCHOR).localPosition = new Vector3(0f, 2f, 0f);
				rig.AddBone(ArTypes.SmoothMoves.Bones.Status.STATUS_ANCHOR).localPosition = new Vector3(0f, 4f, 0f);
				go.AddComponent<ArAttacker>();
			} else {
				rig.AddBone(ArTypes.SmoothMoves.Bones.Enemy.BODY_ANCHOR).localPosition = new Vector3(0f, 1f, 0f);
				if (typeof(T) == typeof(ArHoverLegs)) Child<ParticleSystem>(go, "Thruster");
			}
			go.AddComponent<ArBoneAnimation>();
			// the part's armour bone, tinted orange, or by its weapon on a miniboss
			go.AddComponent<ArTintableEnemyBones>().tintBoneNames = new[] { rig.AddBone(body ? "Body" : "Legs").name };
			T part = go.AddComponent<T>();
			if (part is ArEnemyBody) ((ArEnemyBody)(object)part).supportedModules = new[] { ArModule.Type.BULLET };
			Engine.MakePrefab(go);
			return part;
		}
	}
}
