// RaidScene: one arena room (ArRaidManager, ArRaidRoom) fighting ArWhiteBoard.raidRounds rounds of
// waves drawn from the gameplay floors' enemy pools, with the HUD round counter, then the ArRaidChest
// reward. Also the enemy prefabs the tutorial rooms spawn.
using System;
using System.Collections.Generic;
using SmoothMoves;
using UnityEngine;

namespace GameHost {
	public static partial class Scenes {
		/// The raid arena, loaded from the menu's raid setup.
		[Scene]
		public static void RaidScene() {
			Managers();
			Cameras();
			GameObject hudRoot = Hud();
			Popups(hudRoot);
			CombatPlayer();
			UnityEngine.Object.Instantiate(FloorManagerPrefab());
			RaidRoom();
			RoomBackground(Camera.main);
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


		// ---------------------------------------------------------------- drag and drop

		/// ArDragDropControls picking drag sources through the game and HUD cameras and dragging
		/// on the HUD camera, and the four loadout module slots it drops onto (when the HUD has
		/// no loadout holders of its own).
		public static ArDragDropControls DragDrop(GameObject hudRoot) {
			Camera hud = GameObject.FindGameObjectWithTag("HudCamera").GetComponent<Camera>();
			GameObject go = new GameObject("Drag Drop Controls");
			ArDragDropControls dd = go.AddComponent<ArDragDropControls>();
			dd.sourceCameras = new List<Camera> { Camera.main, hud };
			dd.dragDropCamera = hud;
			bool hasLoadout = false;
			foreach (ArEquipmentHolder h in hudRoot.GetComponentsInChildren<ArEquipmentHolder>(true))
				if (h.source == ArEquipmentHolder.Source.LOADOUT) hasLoadout = true;
			if (!hasLoadout) {
				GameObject loadout = Ui("Loadout", hudRoot);
				ArDraggable draggable = EquipmentDraggable<ArEquipmentDraggable>("Module Draggable", ArEquipment.EquipmentType.MODULE, HudPixel);
				for (int i = 0; i < 4; i++) LoadoutSlot(loadout, "Module Slot " + i, new Vector3(-330f + 110f * i, 270f, 0f), ArEquipment.EquipmentType.MODULE, i, draggable);
			}
			return dd;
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
		public static GameObject EnemyPrefab<TBody, TLegs>(string name, params ArModule.Type[] modules) where TBody : ArEnemyBody where TLegs : ArEnemyLegs {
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
			c.bodyPrefab = CombatPart<TBody>(name + " Body", true);
			c.bodyPrefab.supportedModules = modules;
			c.legsPrefab = CombatPart<TLegs>(name + " Legs", false);
			return Engine.MakePrefab(go);
		}
	}
}
