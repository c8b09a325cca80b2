// RaidScene: one arena room (ArRaidManager, ArRaidRoom) fighting ArWhiteBoard.raidRounds rounds of
// waves, with the HUD round counter, then the ArRaidChest reward. Also the enemy prefabs the raid
// waves and the tutorial rooms spawn, and the combat prefabs their deaths and hits hand out, where
// the gameplay builders leave a slot empty.
using System;
using System.Collections.Generic;
using System.Reflection;
using SmoothMoves;
using UnityEngine;

namespace GameHost {
	public static partial class Scenes {
		/// J27: the raid arena, loaded from the menu's raid setup.
		[Scene]
		public static void RaidScene() {
			// The raid starts from the menu, which holds the saved loadout.
			StartingLoadout();
			ArLoadout.Load();
			GameObject managers = Managers();
			CombatPieces(managers);
			ArCombatPrefabs combat = managers.GetComponent<ArCombatPrefabs>();
			// One kind in a fixed group size: CreateEnemies and GenerateMiniboss pick with an
			// unseeded System.Random, so only a single choice keeps the waves the same run to run.
			GameObject[] pool = { EnemyPrefab("Gun Turret", typeof(ArGunBody), typeof(ArTurretLegs), ArModule.Type.BULLET) };
			foreach (FieldInfo f in typeof(ArCombatPrefabs).GetFields())
				if (f.Name.StartsWith("enemiesFloor")) f.SetValue(combat, pool);
			Cameras();
			GameObject hudRoot = Hud();
			Popups(hudRoot);
			CombatPlayer();
			UnityEngine.Object.Instantiate(FloorManagerPrefab());
			RaidRoom();
		}

		/// The arena: ArGameRoom with ArRaidRoom (its Start must run before the manager's, which
		/// starts round 1) and ArRaidManager, and the reward chest prefab.
		public static ArRaidManager RaidRoom() {
			GameObject go = new GameObject("Raid Room");
			go.AddComponent<ArPosition>();
			ArGameRoom room = go.AddComponent<ArGameRoom>();
			room.maximapIcon = "map_start";
			ArRaidRoom raid = go.AddComponent<ArRaidRoom>();
			raid.chestPrefab = RaidChestPrefab();
			return go.AddComponent<ArRaidManager>();
		}

		/// The reward chest: a bouncing interactible whose bone rig raises "ChestOpen".
		public static ArRaidChest RaidChestPrefab() {
			GameObject go = new GameObject("Raid Chest");
			go.layer = ArTypes.Layers.INTERACTIBLE;
			go.AddComponent<ArPosition>();
			go.AddComponent<BoxCollider>().size = new Vector3(6f, 4f, 6f);
			go.AddComponent<ArCharacter>().health = 100f;
			go.AddComponent<ArAttacker>();
			BoneAnimation rig = go.AddComponent<BoneAnimation>();
			rig.AddClip("Idle", 1f, true);
			rig.AddClip("Open", 0.6f, false, (0.4f, "ChestOpen"));
			rig.AddClip("Opened", 1f, true);
			go.AddComponent<ArBoneAnimation>();
			go.AddComponent<ArBouncy>();
			go.AddComponent<ArRaidChest>();
			return Engine.MakePrefab(go).GetComponent<ArRaidChest>();
		}

		// ---------------------------------------------------------------- combat pieces

		/// The prefabs enemies need when they spawn, are hit and die: the health ring and its
		/// panel, the scrap, health and module drops. Only slots the gameplay builders left empty.
		public static void CombatPieces(GameObject managers) {
			ArAttackPrefabs attacks = managers.GetComponent<ArAttackPrefabs>();
			ArAttackDelivery delivery = null;
			foreach (FieldInfo f in typeof(ArAttackPrefabs).GetFields())
				if (f.FieldType == typeof(ArAttackDelivery) && f.GetValue(attacks) == null)
					f.SetValue(attacks, delivery = delivery ?? DeliveryPrefab("Delivery"));
			Transform particles = null;
			foreach (FieldInfo f in typeof(ArAttackPrefabs).GetFields())
				if (f.FieldType == typeof(Transform) && f.GetValue(attacks) == null)
					f.SetValue(attacks, particles = particles ?? Particles("Hit Particles").transform);
			ArMiscPrefabs misc = managers.GetComponent<ArMiscPrefabs>();
			if (misc.healthRingPrefab == null) {
				if (GameObject.FindGameObjectWithTag("RingHealthPanel") == null) new GameObject("Ring Health Panel").tag = "RingHealthPanel";
				GameObject ring = new GameObject("Health Ring");
				ring.AddComponent<UIFilledSprite>();
				ArHealthRing r = ring.AddComponent<ArHealthRing>();
				r.colors = new[] { Color.red, Color.yellow, Color.green };
				misc.healthRingPrefab = Pooled(ring).GetComponent<ArHealthRing>();
			}
			ArItemDropPrefabs items = managers.GetComponent<ArItemDropPrefabs>();
			if (items.scrapDrop == null) {
				GameObject scrap = Sprite("Scrap");
				scrap.AddComponent<ArPosition>();
				scrap.AddComponent<SphereCollider>().isTrigger = true;
				scrap.AddComponent<ArBouncy>();
				items.scrapDrop = scrap.AddComponent<ArScrap>();
				items.scrapDrop.scrapPickupParticles = Particles("ScrapPickupParticles");
				Pooled(scrap);
			}
			if (items.healthDrop == null) {
				GameObject health = Sprite("Health");
				health.AddComponent<ArPosition>();
				health.AddComponent<SphereCollider>().isTrigger = true;
				health.AddComponent<ArBouncy>();
				items.healthDrop = health.AddComponent<ArHealthCollectible>();
				items.healthDrop.healthPickupParticles = Particles("HealthPickupParticles");
				Pooled(health);
			}
		}

		/// The player, with the combo tracker its hits report to when the gameplay builder has
		/// not given it one.
		public static GameObject CombatPlayer() {
			GameObject player = Player();
			if (player.GetComponent<ArComboTracker>() == null) player.AddComponent<ArComboTracker>();
			return player;
		}

		/// An attack delivery: a trigger sphere with its rig (the "DeliveryAnimation" bone the
		/// attacker hides or shows) and tintable bones; the attacker sets the rest per shot.
		public static ArAttackDelivery DeliveryPrefab(string name) {
			GameObject go = new GameObject(name);
			go.AddComponent<ArPosition>();
			SphereCollider sphere = go.AddComponent<SphereCollider>();
			sphere.radius = 1.5f;
			sphere.isTrigger = true;
			Rigidbody body = go.AddComponent<Rigidbody>();
			body.isKinematic = true;
			body.useGravity = false;
			BoneAnimation rig = go.AddComponent<BoneAnimation>();
			rig.AddClip("Deliver", 0.5f, true);
			rig.AddBone(ArTypes.SmoothMoves.Bones.Explosion.DELIVERY_ANIMATION);
			go.AddComponent<ArBoneAnimation>();
			go.AddComponent<ArTintableBones>().tintBoneNames = new string[0];
			ArAttackDelivery d = go.AddComponent<ArAttackDelivery>();
			d.speed = 40f;
			d.lifeTime = 1f;
			d.destroyOnCollision = true;
			Pooled(go);
			return d;
		}

		/// An enemy: the controller (ArCharacter, ArShadow, ArPopulatable) with its body and legs
		/// prefabs. Body clips in ArTypes...Enemy order, the attack clip raising "AttackTag"; the
		/// bones the code asks for (DeliveryAnchor, Status on the body, BodyAnchor on the legs).
		public static GameObject EnemyPrefab(string name, Type bodyType, Type legsType, params ArModule.Type[] modules) {
			GameObject go = new GameObject(name);
			go.layer = ArTypes.Layers.ENEMY;
			go.AddComponent<ArPosition>().halfHeight = 2f;
			CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
			capsule.center = new Vector3(0f, 2f, 0f);
			capsule.isTrigger = true;
			Rigidbody body = go.AddComponent<Rigidbody>();
			body.isKinematic = true;
			body.useGravity = false;
			go.AddComponent<ArCharacter>().health = 100f;
			go.AddComponent<ArShadow>();
			ArPopulatable pop = go.AddComponent<ArPopulatable>();
			pop.difficultyValue = 1;
			pop.minSpawnNumber = 2;
			pop.maxSpawnNumber = 3;
			pop.rangeValue = ArPopulatable.RangeValue.MID;
			ArEnemyController c = go.AddComponent<ArEnemyController>();
			c.health = ArEnemyHealth.VERY_WEAK;
			c.speed = 4f;
			c.resultsName = name;
			c.bodyPrefab = (ArEnemyBody)EnemyPart(name + " Body", bodyType, true).GetComponent(bodyType);
			c.bodyPrefab.supportedModules = modules;
			c.legsPrefab = (ArEnemyLegs)EnemyPart(name + " Legs", legsType, false).GetComponent(legsType);
			return Engine.MakePrefab(go);
		}

		static GameObject EnemyPart(string name, Type type, bool body) {
			GameObject go = new GameObject(name);
			go.layer = ArTypes.Layers.ENEMY;
			CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
			capsule.radius = 1.5f;
			capsule.height = 4f;
			capsule.isTrigger = true;
			BoneAnimation rig = go.AddComponent<BoneAnimation>();
			rig.AddClip("Idle", 1f, true);
			rig.AddClip("Hurt", 0.4f, false);
			if (body) rig.AddClip("Attack", 0.6f, false, (0.3f, "AttackTag"));
			else rig.AddClip("Move", 0.6f, true);
			rig.AddClip("InAir", 0.5f, true);
			rig.AddClip("Dead", 0.5f, false);
			rig.AddClip("Reverse", 0.6f, true);
			rig.AddClip("MoveUp", 0.6f, true);
			if (body) {
				rig.AddBone(ArTypes.SmoothMoves.Bones.Enemy.DELIVERY_ANCHOR).localPosition = new Vector3(0f, 2f, 0f);
				rig.AddBone(ArTypes.SmoothMoves.Bones.Status.STATUS_ANCHOR).localPosition = new Vector3(0f, 4f, 0f);
				go.AddComponent<ArAttacker>();
			} else {
				rig.AddBone(ArTypes.SmoothMoves.Bones.Enemy.BODY_ANCHOR).localPosition = new Vector3(0f, 1f, 0f);
			}
			go.AddComponent<ArBoneAnimation>();
			go.AddComponent<ArTintableBones>().tintBoneNames = new string[0];
			go.AddComponent(type);
			return Pooled(go);
		}
	}
}
