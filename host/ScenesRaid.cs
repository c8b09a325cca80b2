// RaidScene: one arena room (ArRaidManager, ArRaidRoom) fighting ArWhiteBoard.raidRounds rounds of
// waves, with the HUD round counter, then the ArRaidChest reward. Also the enemy prefabs the raid
// waves and the tutorial rooms spawn.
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
			ArCombatPrefabs combat = managers.GetComponent<ArCombatPrefabs>();
			// One kind in a fixed group size: CreateEnemies and GenerateMiniboss pick with an
			// unseeded System.Random, so only a single choice keeps the waves the same run to run.
			GameObject[] pool = { EnemyPrefab<ArGunBody, ArTurretLegs>("Gun Turret", ArModule.Type.BULLET) };
			foreach (FieldInfo f in typeof(ArCombatPrefabs).GetFields())
				if (f.Name.StartsWith("enemiesFloor")) f.SetValue(combat, pool);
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

		public const int DragDropLayer = 30;
		public static readonly Vector3 HudOffset = new Vector3(0f, 1000f, 0f);

		/// ArDragDropControls picking drag sources through the game and HUD cameras and dragging
		/// on the HUD camera, and the four loadout module slots it drops onto (when the HUD has
		/// no loadout holders of its own).
		public static ArDragDropControls DragDrop(GameObject hudRoot) {
			Camera hud = GameObject.FindGameObjectWithTag("HudCamera").GetComponent<Camera>();
			// Both cameras pick drag sources and drop spots on one layer: the HUD and its camera
			// stand away from the world, so a ray through the HUD meets only HUD colliders.
			if (hudRoot.transform.position == Vector3.zero) {
				hudRoot.transform.position += HudOffset;
				hud.transform.position += HudOffset;
			}
			GameObject go = new GameObject("Drag Drop Controls");
			ArDragDropControls dd = go.AddComponent<ArDragDropControls>();
			dd.sourceCameras = new List<Camera> { Camera.main, hud };
			dd.dragDropCamera = hud;
			bool hasLoadout = false;
			foreach (ArEquipmentHolder h in hudRoot.GetComponentsInChildren<ArEquipmentHolder>(true))
				if (h.source == ArEquipmentHolder.Source.LOADOUT) hasLoadout = true;
			if (!hasLoadout) {
				GameObject loadout = Ui("Loadout", hudRoot);
				ArDraggable draggable = EquipmentDraggable();
				for (int i = 0; i < 4; i++) {
					GameObject slot = Ui("Module Slot " + i, loadout);
					slot.layer = DragDropLayer;
					slot.transform.localPosition = new Vector3(-330f + 110f * i, 270f, 0f);
					slot.AddComponent<BoxCollider>().size = new Vector3(90f, 70f, 1f);
					slot.AddComponent<ArDropSpot>();
					slot.AddComponent<ArDragSource>().dragObjectPrefab = draggable;
					slot.AddComponent<ArModuleIconSpawner>().iconPrefab = ModuleIconPrefab().transform;
					ArEquipmentHolder holder = slot.AddComponent<ArEquipmentHolder>();
					holder.source = ArEquipmentHolder.Source.LOADOUT;
					holder.type = ArEquipment.EquipmentType.MODULE;
					holder.slotId = i;
					holder.droppable = true;
				}
			}
			return dd;
		}

		/// The icons of the progression popup's equipment holder (a new module type equipped shows
		/// it), when the popup builder has not given it any.
		public static void ProgressionIcons(ArPopupManager popups) {
			GameObject equip = popups.progressionPieces.transform.Find("Progression Equip").gameObject;
			if (equip.GetComponent<ArModuleIconSpawner>() != null || equip.GetComponentsInChildren<ArModuleIcon>(true).Length > 0) return;
			equip.AddComponent<ArModuleIconSpawner>().iconPrefab = ModuleIconPrefab().transform;
			equip.AddComponent<ArPluginIconSpawner>().iconPrefab = PluginIconPrefab().transform;
		}

		/// What the finger carries: a collider and rigidbody with a module icon.
		public static ArDraggable EquipmentDraggable() {
			GameObject go = new GameObject("Equipment Draggable");
			go.layer = DragDropLayer;
			go.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.2f);
			Rigidbody body = go.AddComponent<Rigidbody>();
			body.isKinematic = true;
			body.useGravity = false;
			EquipmentIcon<ArModuleIcon>("ModuleIcon", go);
			ArEquipmentDraggable d = go.AddComponent<ArEquipmentDraggable>();
			Engine.MakePrefab(go);
			return d;
		}

		public static GameObject ModuleIconPrefab() { return Engine.MakePrefab(EquipmentIcon<ArModuleIcon>("ModuleIcon", null)); }

		public static GameObject PluginIconPrefab() { return Engine.MakePrefab(EquipmentIcon<ArPluginIcon>("PluginIcon", null)); }

		/// An equipment icon: its icon group of background, type, overlay and border sprites.
		static GameObject EquipmentIcon<T>(string name, GameObject parent) where T : ArEquipmentIcon {
			GameObject go = Ui(name, parent);
			GameObject group = Ui("Icon Group", go);
			T icon = go.AddComponent<T>();
			icon.iconGroup = group.transform;
			icon.backgroundSprite = Ui("Background", group).AddComponent<UIFilledSprite>();
			icon.typeSprite = Ui("Type", group).AddComponent<UISlicedSprite>();
			icon.overlaySprite = Ui("Overlay", group).AddComponent<UISlicedSprite>();
			icon.borderSprite = Ui("Border", go).AddComponent<UISprite>();
			ArModuleIcon module = icon as ArModuleIcon;
			if (module != null) {
				module.cooldownInt = Ui("Cooldown Int", group).AddComponent<UILabel>();
				module.cooldownDec = Ui("Cooldown Dec", group).AddComponent<UILabel>();
			}
			return go;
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
