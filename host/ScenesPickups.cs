// GameplayScene's pickups, interactibles, hazards, hyper mode and drones: the dropped
// equipment prefabs and the loadout slots they are dragged into, the special rooms (nurse, bonus
// chest, terminal, time whale), hazard rooms, the hyper meter with the camera effects, and the
// drone prefab. Pickups(hudRoot) adds them to the scene GameplayScene builds.
using System.Collections.Generic;
using SmoothMoves;
using UnityEngine;

namespace GameHost {
	public static partial class Scenes {
		/// Called by GameplayScene after the floor generator is built.
		public static void Pickups(GameObject hudRoot) {
			GameObject managers = GameObject.Find("Managers");
			ArItemDropPrefabs drops = managers.GetComponent<ArItemDropPrefabs>();
			drops.moduleDrop = DroppedEquipmentPrefab("Module Drop", ArEquipment.EquipmentType.MODULE);
			drops.plugin = DroppedEquipmentPrefab("Plugin Drop", ArEquipment.EquipmentType.PLUGIN);
			GameplayLoadout(GameObject.Find("HUD/Gameplay HUD"));
			HyperMeter(GameObject.Find("HUD/Gameplay HUD"));
			CameraEffects(Camera.main);
			managers.GetComponent<ArAttackPrefabs>().droneAllyPrefab = DronePrefab();
			DragDropControls(hudRoot);
			ArFloorGenerator gen = GameObject.Find("Floor Generator").GetComponent<ArFloorGenerator>();
			PickupSpecials(gen.specialPrefabs, drops);
			gen.tier2CombatRooms = Append(gen.tier2CombatRooms, HazardRoom("Tier 2 Hazard Room"));
			gen.tier3CombatRooms = Append(gen.tier3CombatRooms, HazardRoom("Tier 3 Hazard Room"));
		}

		static T[] Append<T>(T[] array, T item) {
			T[] a = new T[array.Length + 1];
			array.CopyTo(a, 0);
			a[array.Length] = item;
			return a;
		}

		// ---------------------------------------------------------------- dropped equipment

		/// Equipment lying in a room: ArDroppedEquipment on a standalone holder on the drag layer
		/// (30), which the drag-drop controls pick from the game camera. The holder comes first,
		/// as ArDroppedEquipment.OnEnable reads its drag source.
		public static ArDroppedEquipment DroppedEquipmentPrefab(string name, ArEquipment.EquipmentType type) {
			GameObject go = new GameObject(name);
			go.layer = DragLayer;
			go.AddComponent<ArPosition>();
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.size = new Vector3(4f, 4f, 4f);
			box.center = new Vector3(0f, 2f, 0f);
			ArEquipmentHolder holder = go.AddComponent<ArEquipmentHolder>();
			holder.source = ArEquipmentHolder.Source.STANDALONE;
			holder.type = type;
			go.AddComponent<ArDragSource>().dragObjectPrefab = EquipmentDraggable<ArEquipmentDraggable>(name + " Draggable", type, HudPixel);
			IconSpawners(go);
			GameObject color = new GameObject("ColorSprite");
			color.transform.parent = go.transform;
			color.AddComponent<tk2dSprite>();
			ArDroppedEquipment drop = go.AddComponent<ArDroppedEquipment>();
			drop.startingHolderScale = new Vector3(0.1f, 0.1f, 0.1f);
			drop.scaleHolderTime = 0.3f;
			Engine.MakePrefab(go);
			return drop;
		}

		/// The module and plugin icon spawners of a holder (the other type's icon starts hidden).
		static void IconSpawners(GameObject go, bool border = true) {
			ArModuleIconSpawner module = go.AddComponent<ArModuleIconSpawner>(), plugin = go.AddComponent<ArPluginIconSpawner>();
			module.iconPrefab = EquipmentIcon<ArModuleIcon>().transform;
			plugin.iconPrefab = EquipmentIcon<ArPluginIcon>().transform;
			module.showBorder = plugin.showBorder = border;
		}

		/// An icon prefab, named as the tooltip finds its clone ("ModuleIcon"), with the sprites
		/// ArEquipmentIcon draws, the arrows ArEquipmentButton finds and a module's cooldown labels;
		/// on the widget layer (no collider: the holder's catches the finger).
		static GameObject EquipmentIcon<T>() where T : ArEquipmentIcon {
			GameObject go = Ui(typeof(T).Name.Substring(2), null);
			GameObject group = Ui("Icon Group", go);
			T icon = go.AddComponent<T>();
			icon.iconGroup = group.transform;
			icon.backgroundSprite = Ui("Background (Sprite)", group).AddComponent<UIFilledSprite>();
			icon.typeSprite = Ui("Type (Sprite)", group).AddComponent<UISlicedSprite>();
			icon.overlaySprite = Ui("Overlay (Sprite)", group).AddComponent<UISlicedSprite>();
			icon.borderSprite = Ui("Border (Sprite)", group).AddComponent<UISprite>();
			Ui("weapon_compare+", go).SetActive(false);
			Ui("weapon_compare-", go).SetActive(false);
			ArModuleIcon moduleIcon = icon as ArModuleIcon;
			if (moduleIcon != null) {
				moduleIcon.cooldownInt = Ui("Cooldown Int", group).AddComponent<UILabel>();
				moduleIcon.cooldownDec = Ui("Cooldown Dec", group).AddComponent<UILabel>();
			}
			return Engine.MakePrefab(go);
		}

		/// World units to a HUD pixel (the HUD camera shows the 640 pixels in 2 units).
		public const float HudPixel = 1f / 320f;

		/// What the finger carries: a box and kinematic body on the drag layer with the icon of its
		/// type, sized for a scene of px world units to the pixel.
		static T EquipmentDraggable<T>(string name, ArEquipment.EquipmentType type, float px = 1f) where T : ArEquipmentDraggable {
			GameObject go = new GameObject(name);
			go.layer = DragLayer;
			go.AddComponent<BoxCollider>().size = new Vector3(90f * px, 70f * px, 1f);
			Rigidbody body = go.AddComponent<Rigidbody>();
			body.isKinematic = true;
			body.useGravity = false;
			if (type == ArEquipment.EquipmentType.MODULE) go.AddComponent<ArModuleIconSpawner>().iconPrefab = EquipmentIcon<ArModuleIcon>().transform;
			else go.AddComponent<ArPluginIconSpawner>().iconPrefab = EquipmentIcon<ArPluginIcon>().transform;
			T drag = go.AddComponent<T>();
			drag.flyBackRate = 1500f * px;
			Engine.MakePrefab(go);
			return drag;
		}

		/// A loadout slot: a drop spot and drag source on the drag layer for the equipment of its
		/// type in its slot.
		static GameObject LoadoutSlot(GameObject parent, string name, Vector3 localPosition, ArEquipment.EquipmentType type, int slot, ArDraggable drag, bool border = true) {
			GameObject go = Ui(name, parent);
			go.layer = DragLayer;
			go.transform.localPosition = localPosition;
			go.AddComponent<BoxCollider>().size = new Vector3(90f, 70f, 1f);
			ArEquipmentHolder holder = go.AddComponent<ArEquipmentHolder>();
			holder.source = ArEquipmentHolder.Source.LOADOUT;
			holder.type = type;
			holder.slotId = slot;
			holder.droppable = true;
			go.AddComponent<ArDropSpot>();
			go.AddComponent<ArDragSource>().dragObjectPrefab = drag;
			IconSpawners(go, border);
			return go;
		}

		/// The loadout along the bottom of the gameplay HUD: four weapon buttons and two plugin
		/// buttons, before a bar on the HUD layer, so that a touch on them is not one on the floor.
		public static void GameplayLoadout(GameObject gameplayHud) {
			GameObject loadout = Ui("Loadout", gameplayHud);
			loadout.transform.localPosition = new Vector3(0f, -270f, 0f);
			BoxCollider bar = loadout.AddComponent<BoxCollider>();
			bar.size = new Vector3(760f, 90f, 1f);
			bar.center = new Vector3(0f, 0f, 1f);
			ArDraggable module = EquipmentDraggable<ArEquipmentDraggable>("Module Draggable", ArEquipment.EquipmentType.MODULE, HudPixel);
			ArDraggable plugin = EquipmentDraggable<ArEquipmentDraggable>("Plugin Draggable", ArEquipment.EquipmentType.PLUGIN, HudPixel);
			for (int i = 0; i < 4; i++) LoadoutSlot(loadout, "Weapon Button " + i, new Vector3(-330f + 110f * i, 0f, 0f), ArEquipment.EquipmentType.MODULE, i, module).AddComponent<ArWeaponButton>();
			for (int i = 0; i < 2; i++) LoadoutSlot(loadout, "Plugin Button " + i, new Vector3(200f + 120f * i, 0f, 0f), ArEquipment.EquipmentType.PLUGIN, i, plugin).AddComponent<ArPluginButton>();
		}

		/// Drags start from the game camera (dropped equipment) or the HUD (loadout) and are carried
		/// and dropped on the HUD camera.
		public static ArDragDropControls DragDropControls(GameObject hudRoot) {
			ArDragDropControls c = hudRoot.AddComponent<ArDragDropControls>();
			Camera hud = GameObject.FindGameObjectWithTag("HudCamera").GetComponent<Camera>();
			// the HUD camera draws the loadout slots and the carried item on the drag layer
			hud.cullingMask |= ArTypes.Layers.GetBitmask(DragLayer);
			c.sourceCameras = new List<Camera> { Camera.main, hud };
			c.dragDropCamera = hud;
			return c;
		}

		// ---------------------------------------------------------------- special rooms

		/// The special rooms. Tiers two and three: the nurse, the bonus chest, the terminal (with a
		/// scrap pile and a health spawner) and the time whale, each in its own room. Tier one keeps
		/// a single room, so the first floors are drawn from the same random numbers as before:
		/// it holds the nurse, the chest, the terminal and the time whale together.
		public static void PickupSpecials(ArSpecialList list, ArItemDropPrefabs drops) {
			ArRoomValues tierOne = SpecialRoomWith("Special Room", NursePrefab(), BonusChestPrefab(drops), TerminalPrefab(), PunchingBagPrefab());
			ArDoodadGroup group = tierOne.GetComponent<ArGameRoom>().specialContents;
			group.positions = new[] { new Vector3(0.2f, 0f, 0.7f), new Vector3(0.8f, 0f, 0.7f), new Vector3(0.2f, 0f, 0.2f), new Vector3(0.8f, 0f, 0.2f) };
			list.tierOneSpecials = new List<ArRoomValues> { tierOne };
			List<ArRoomValues> rooms = new List<ArRoomValues> {
				SpecialRoomWith("Nurse Room", NursePrefab()),
				SpecialRoomWith("Chest Room", BonusChestPrefab(drops)),
				SpecialRoomWith("Terminal Room", TerminalPrefab(), ScrapSpawnerPrefab(), HealthSpawnerPrefab()),
				SpecialRoomWith("Time Whale Room", PunchingBagPrefab()),
			};
			list.tierTwoSpecials = new List<ArRoomValues>(rooms);
			list.tierThreeSpecials = new List<ArRoomValues>(rooms);
		}

		/// A special room whose doodad group places its prefabs across the middle of the floor.
		public static ArRoomValues SpecialRoomWith(string name, params GameObject[] contents) {
			ArRoomValues values = SpecialRoom(name);
			ArDoodadGroup group = values.gameObject.AddComponent<ArDoodadGroup>();
			group.contents = new Transform[contents.Length];
			group.positions = new Vector3[contents.Length];
			for (int i = 0; i < contents.Length; i++) {
				group.contents[i] = contents[i].transform;
				group.positions[i] = new Vector3(0.5f + 0.15f * (i % 2 == 0 ? i / 2 : -(i + 1) / 2), 0f, 0.6f - 0.15f * i);
			}
			values.GetComponent<ArGameRoom>().specialContents = group;
			return values;
		}

		/// A pile of ten 1-scrap pieces that spills when the room is entered.
		public static GameObject ScrapSpawnerPrefab() {
			GameObject go = new GameObject("Scrap Spawner");
			go.AddComponent<ArPosition>();
			go.AddComponent<ArScrapSpawner>().scrapOnHitPool = 0;	// nothing hits it: it pays only its pile
			return Engine.MakePrefab(go);
		}

		/// One to four health pickups that spill when the room is entered.
		public static GameObject HealthSpawnerPrefab() {
			GameObject go = new GameObject("Health Spawner");
			go.AddComponent<ArPosition>();
			go.AddComponent<ArHealthSpawner>().scrapOnHitPool = 0;
			return Engine.MakePrefab(go);
		}

		/// A standing doodad character: ArPosition, a capsule on the interactible layer, the
		/// character, doodad and shadow, and a rig with the given clips.
		static GameObject StandingDoodad(string name, int layer, params (string clip, float length, bool loop, (float, string)[] triggers)[] clips) {
			GameObject go = new GameObject(name);
			go.layer = layer;
			go.AddComponent<ArPosition>();
			CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
			capsule.radius = 2f;
			capsule.height = 5f;
			capsule.center = new Vector3(0f, 2.5f, 0f);
			go.AddComponent<ArCharacter>().health = 100f;
			go.AddComponent<ArDoodadComponent>();
			go.AddComponent<ArShadow>();
			BoneAnimation rig = go.AddComponent<BoneAnimation>();
			foreach (var c in clips) rig.AddClip(c.clip, c.length, c.loop, c.triggers);
			rig.AddBone(ArTypes.SmoothMoves.Bones.Status.STATUS_ANCHOR).localPosition = new Vector3(0f, 4f, 0f);
			go.AddComponent<ArBoneAnimation>();
			go.AddComponent<ArTintableBones>().tintBoneNames = new string[0];
			return go;
		}

		/// The nurse: clips Idle and Fly (NurseFly, then NurseExit).
		public static GameObject NursePrefab() {
			GameObject go = StandingDoodad("Nurse", ArTypes.Layers.INTERACTIBLE,
				("Idle", 1f, true, new (float, string)[0]),
				("Fly", 1f, false, new[] { (0.3f, ArTypes.SmoothMoves.TriggerTags.Nurse.NURSE_FLY_TAG), (0.9f, ArTypes.SmoothMoves.TriggerTags.Nurse.NURSE_EXIT_TAG) }));
			ArNurse nurse = go.AddComponent<ArNurse>();
			nurse.triggerThreshold = 6f;
			nurse.healthPickupParticles = Particles("Nurse Pickup Particles");
			nurse.healthHealingParticles = Particles("Nurse Healing Particles");
			return Engine.MakePrefab(go);
		}

		/// The bonus chest: clips Idle, Open (ChestOpen) and IdleOpen; an attacker for the ambush
		/// blast; a loot table of a module or a plugin.
		public static GameObject BonusChestPrefab(ArItemDropPrefabs drops) {
			GameObject go = StandingDoodad("Bonus Chest", ArTypes.Layers.INTERACTIBLE,
				("Idle", 1f, true, new (float, string)[0]),
				("Open", 0.6f, false, new[] { (0.4f, ArTypes.SmoothMoves.TriggerTags.Chest.CHEST_OPEN_TAG) }),
				("IdleOpen", 1f, true, new (float, string)[0]));
			go.GetComponent<BoneAnimation>().AddBone(ArTypes.SmoothMoves.Bones.Enemy.DELIVERY_ANCHOR).localPosition = new Vector3(0f, 2f, 0f);
			go.AddComponent<ArAttacker>();
			ArLootTable loot = go.AddComponent<ArLootTable>();
			loot.drops = new[] { drops.moduleDrop.gameObject, drops.plugin.gameObject };
			loot.chances = new[] { 3f, 1f };
			ArBonusChest chest = go.AddComponent<ArBonusChest>();
			chest.lootTable = loot;
			chest.triggerThreshold = 6f;
			return Engine.MakePrefab(go);
		}

		/// The map terminal (a double tap uses it).
		public static GameObject TerminalPrefab() {
			GameObject go = new GameObject("Terminal");
			go.layer = ArTypes.Layers.INTERACTIBLE;
			go.AddComponent<ArPosition>();
			go.AddComponent<BoxCollider>().size = new Vector3(4f, 5f, 4f);
			go.AddComponent<ArDoodadComponent>();
			go.AddComponent<tk2dSprite>();
			go.AddComponent<ArTerminal>();
			return Engine.MakePrefab(go);
		}

		/// The time whale in its cage (tag TimeWhale): a destructible on the destructible layer;
		/// clips Idle, Escape (TimewhaleEscape: paid), Failure (EscapeEndTag) and Clock
		/// (EscapeStartTag when its time runs out), the clock on its own layer beside the others.
		public static GameObject PunchingBagPrefab() {
			GameObject go = new GameObject("Time Whale");
			go.tag = "TimeWhale";
			go.layer = ArTypes.Layers.DESTRUCTIBLE;
			go.AddComponent<ArPosition>();
			CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
			capsule.radius = 3f;
			capsule.height = 6f;
			capsule.center = new Vector3(0f, 3f, 0f);
			go.AddComponent<ArDoodadComponent>();
			go.AddComponent<ArShadow>();
			BoneAnimation rig = go.AddComponent<BoneAnimation>();
			rig.AddClip("Idle", 1f, true);
			rig.AddClip("Escape", 1f, false, (0.8f, ArTypes.SmoothMoves.TriggerTags.PunchingStatue.SUCCESS_TAG));
			rig.AddClip("Failure", 1f, false, (0.8f, ArTypes.SmoothMoves.TriggerTags.PunchingStatue.ESCAPE_END_TAG));
			rig.AddClip("Clock", 40f, false, (40f, ArTypes.SmoothMoves.TriggerTags.PunchingStatue.ESCAPE_START_TAG)).layer = 1;
			rig.AddBone(ArTypes.SmoothMoves.Bones.Status.STATUS_ANCHOR).localPosition = new Vector3(0f, 4f, 0f);
			go.AddComponent<ArBoneAnimation>();
			go.AddComponent<ArTintableBones>().tintBoneNames = new string[0];
			ArDestructible d = Filled(go.AddComponent<ArDestructible>());
			d.healthRating = ArEnemyHealth.VERY_STRONG;
			d.valueComparedToEnemy = 1f;
			ArPunchingBag bag = go.AddComponent<ArPunchingBag>();
			bag.healthTiers = new float[3];
			return Engine.MakePrefab(go);
		}
	
		// ---------------------------------------------------------------- hazards

		/// A combat room of the deeper tiers whose doodads are hazards: a sweeping laser, a
		/// lightning panel, an exploding barrel, a crate standing on the panel and the danger-room
		/// meteor drone.
		public static ArGameRoom HazardRoom(string name) {
			ArGameRoom room = RoomPrefab(name, true, "map_basic", false);
			ArDoodadGroup group = room.specialContents;
			group.contents = new[] { LaserSpawnerPrefab().transform, LightningPanelSpawnerPrefab().transform, ExplodingBarrelPrefab().transform, CratePrefab().transform, DangerRoomHazardPrefab().transform };
			group.positions = new[] { new Vector3(0.5f, 0f, 0.5f), new Vector3(0.25f, 0f, 0.3f), new Vector3(0.75f, 0f, 0.7f), new Vector3(0.25f, 0f, 0.3f), new Vector3(0.25f, 0f, 0.8f) };
			Engine.MakePrefab(room.gameObject);
			return room;
		}

		/// The laser's end node (ArMiscPrefabs.laserNode): clips BlinkOn (LaserTriggerOn), Idle, On;
		/// a character for the beam renderer to join.
		public static GameObject LaserNodePrefab() {
			GameObject go = new GameObject("LaserNode");
			go.AddComponent<ArPosition>();
			go.AddComponent<ArCharacter>();
			BoneAnimation rig = go.AddComponent<BoneAnimation>();
			rig.AddClip("BlinkOn", 1f, false, (1f, ArTypes.SmoothMoves.TriggerTags.LaserHazard.LASER_ON_TRIGGER));
			rig.AddClip("Idle", 0.5f, false);
			rig.AddClip("On", 1f, true);
			rig.playAutomatically = false;
			go.AddComponent<ArBoneAnimation>();
			go.AddComponent<ArLaserNode>();
			return Engine.MakePrefab(go);
		}

		/// A laser sweeping across the room between two stops, half a turn in 4 s each way.
		public static GameObject LaserSpawnerPrefab() {
			GameObject go = new GameObject("Laser Spawner");
			ArLaserSpawner s = go.AddComponent<ArLaserSpawner>();
			s.centerPosition = new[] { new Vector3(0f, 0f, -4f), new Vector3(0f, 0f, 4f) };
			s.rotations = new[] { Vector3.zero, new Vector3(0f, 180f, 0f) };
			s.timeStep = new[] { 4f, 4f };
			s.radius = 12f;
			GameObject laser = new GameObject("Laser");
			laser.transform.position = new Vector3(0f, 1f, 0f);
			laser.AddComponent<BoxCollider>().isTrigger = true;
			Rigidbody body = laser.AddComponent<Rigidbody>();
			body.isKinematic = true;
			body.useGravity = false;
			laser.AddComponent<LineRenderer>();
			laser.AddComponent<ArLightningRenderer>();
			s.LaserPrefab = laser.AddComponent<ArLaserHazard>();
			Engine.MakePrefab(laser);
			return Engine.MakePrefab(go);
		}

		/// A floor panel: off 3 s, ready 1 s, on 2 s.
		public static GameObject LightningPanelSpawnerPrefab() {
			GameObject go = new GameObject("Lightning Panel Spawner");
			ArLightningPanelSpawner s = go.AddComponent<ArLightningPanelSpawner>();
			s.initializeDelay = 1f;
			GameObject panel = new GameObject("Lightning Panel");
			panel.AddComponent<ArPosition>();
			BoxCollider box = panel.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(8f, 2f, 8f);
			Rigidbody body = panel.AddComponent<Rigidbody>();
			body.isKinematic = true;
			body.useGravity = false;
			panel.AddComponent<ArDoodadComponent>();
			panel.AddComponent<tk2dSprite>();
			LightningHazard hazard = panel.AddComponent<LightningHazard>();
			hazard.turnOn = Child<ParticleSystem>(panel, "Turn On Particles");
			s.hazardPrefab = hazard;
			Engine.MakePrefab(panel);
			return Engine.MakePrefab(go);
		}

		/// A destructible standing doodad on the destructible layer that enemies walk around.
		static GameObject DestructibleDoodad<T>(string name, params (string clip, float length, bool loop)[] clips) where T : ArDestructible {
			GameObject go = new GameObject(name);
			go.layer = ArTypes.Layers.DESTRUCTIBLE;
			go.AddComponent<ArPosition>();
			CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
			capsule.radius = 1.5f;
			capsule.height = 3f;
			capsule.center = new Vector3(0f, 1.5f, 0f);
			go.AddComponent<ArDoodadComponent>();
			go.AddComponent<ArShadow>();
			go.AddComponent<ArRepellant>().strength = 2f;
			BoneAnimation rig = go.AddComponent<BoneAnimation>();
			foreach (var c in clips) rig.AddClip(c.clip, c.length, c.loop);
			rig.AddBone(ArTypes.SmoothMoves.Bones.Status.STATUS_ANCHOR).localPosition = new Vector3(0f, 3f, 0f);
			go.AddComponent<ArBoneAnimation>();
			go.AddComponent<ArTintableBones>().tintBoneNames = new string[0];
			T d = Filled(go.AddComponent<T>());
			d.health = d.maxHealth = 3f;
			d.valueComparedToEnemy = 1f;
			return go;
		}

		/// The exploding barrel: three hits, then its blast (ArAnimationSets.Destructible clips).
		public static GameObject ExplodingBarrelPrefab() {
			GameObject go = DestructibleDoodad<ArExplodingBarrel>("Exploding Barrel", ("Idle", 1f, true), ("Exploding", 0.7f, false), ("Destroyed", 0.7f, false));
			return Engine.MakePrefab(go);
		}

		/// A crate that breaks after three hits.
		public static GameObject CratePrefab() {
			GameObject go = DestructibleDoodad<ArDestructible>("Destructible Crate", ("Idle", 1f, true));
			return Engine.MakePrefab(go);
		}

		/// The danger-room meteor drone: drifts after its target and drops a meteor where it
		/// stops.
		public static GameObject DangerRoomHazardPrefab() {
			GameObject go = new GameObject("Danger Room Hazard");
			go.AddComponent<ArPosition>();
			go.AddComponent<ArHazard>();
			go.AddComponent<ArCharacter>();	// the attacker's owner
			go.AddComponent<ArAttacker>();
			go.AddComponent<ArDangerRoomHazard>();
			return Engine.MakePrefab(go);
		}
	
		// ---------------------------------------------------------------- hyper mode

		/// The hyper meter under the HP bar: its fill sprite, the HYPER and PRESS texts, the
		/// pulse tweens, and a collider so a click on it starts hyper mode.
		public static ArHyperMeter HyperMeter(GameObject gameplayHud) {
			GameObject go = Button("Hyper Meter", gameplayHud, new Vector3(-330f, 200f, 0f));
			GameObject fill = Ui("Hyper Fill", go);
			UIFilledSprite fillSprite = fill.AddComponent<UIFilledSprite>();
			fillSprite.fillAmount = 0f;
			GameObject hyper = Ui("Hyper Text", go);
			hyper.AddComponent<UILabel>().text = "HYPER";
			GameObject press = Ui("Press Text", go);
			press.AddComponent<UILabel>().text = "PRESS!";
			press.SetActive(false);
			ArHyperMeter meter = go.AddComponent<ArHyperMeter>();
			meter.hyperFillSprite = fillSprite;
			meter.fillColorTween = Tween<TweenColor>(fill);
			meter.fillColorTween.style = UITweener.Style.PingPong;
			meter.pressAlphaTween = Tween<TweenAlpha>(press);
			meter.pressAlphaTween.style = UITweener.Style.PingPong;
			meter.hyperTextObject = hyper;
			meter.pressTextObject = press;
			meter.drainColor = Color.cyan;
			return meter;
		}

		/// Hyper's camera effects on the game camera: the post effect and motion blur, and the
		/// low-quality overlay mesh (hidden until hyper starts).
		public static ArCameraEffects CameraEffects(Camera game) {
			GameObject go = game.gameObject;
			go.AddComponent<MotionBlur>();
			go.AddComponent<ArHyperModeEffect>();
			GameObject overlay = new GameObject("Hyper Overlay");
			overlay.transform.parent = go.transform;
			overlay.AddComponent<MeshFilter>();
			MeshRenderer mesh = overlay.AddComponent<MeshRenderer>();
			mesh.material = Mat("HyperOverlay");
			mesh.material.SetVector("_TintColor", new Vector4(1f, 1f, 1f, 0f));
			overlay.SetActive(false);
			ArCameraEffects effects = go.AddComponent<ArCameraEffects>();
			effects.lowQualityHyperMesh = mesh;
			return effects;
		}
	
		// ---------------------------------------------------------------- drones

		/// The ally drone a DRONE plugin brings (ArAttackPrefabs.droneAllyPrefab): controller,
		/// character and shadow on the drone layer, with its body (clips Idle, Attack raising
		/// "AttackTag", Happy; the DeliveryAnchor bone) and legs (clips Idle, Move; BodyAnchor).
		public static ArDroneController DronePrefab() {
			GameObject go = new GameObject("Drone");
			go.layer = ArTypes.Layers.DRONE;
			go.AddComponent<ArPosition>();
			CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
			capsule.radius = 1f;
			capsule.height = 2f;
			capsule.center = new Vector3(0f, 1f, 0f);
			go.AddComponent<ArCharacter>().health = 100f;
			go.AddComponent<ArShadow>();
			ArDroneController drone = go.AddComponent<ArDroneController>();

			GameObject body = new GameObject("Drone Body");
			body.layer = ArTypes.Layers.DRONE;
			BoneAnimation bodyRig = body.AddComponent<BoneAnimation>();
			bodyRig.AddClip("Idle", 1f, true);
			bodyRig.AddClip("Attack", 0.5f, false, (0.25f, ArTypes.SmoothMoves.TriggerTags.Enemy.ATTACK_TAG));
			bodyRig.AddClip("Happy", 1f, true);
			bodyRig.AddBone("DeliveryAnchor").localPosition = new Vector3(0f, 1f, 0f);
			bodyRig.AddBone(ArTypes.SmoothMoves.Bones.Status.STATUS_ANCHOR).localPosition = new Vector3(0f, 2f, 0f);
			body.AddComponent<ArBoneAnimation>();
			body.AddComponent<ArTintableDroneBones>().tintBoneNames = new[] { bodyRig.AddBone("Body").name };
			drone.bodyPrefab = body.AddComponent<ArDroneBody>();
			Engine.MakePrefab(body);

			GameObject legs = new GameObject("Drone Legs");
			legs.layer = ArTypes.Layers.DRONE;
			BoneAnimation legsRig = legs.AddComponent<BoneAnimation>();
			legsRig.AddClip("Idle", 1f, false);
			legsRig.AddClip("Move", 0.5f, false);
			legsRig.AddBone("BodyAnchor").localPosition = new Vector3(0f, 2f, 0f);
			legs.AddComponent<ArBoneAnimation>();
			legs.AddComponent<ArTintableDroneBones>().tintBoneNames = new[] { legsRig.AddBone("Legs").name };
			drone.legsPrefab = legs.AddComponent<ArDroneLegs>();
			Engine.MakePrefab(legs);

			Engine.MakePrefab(go);
			return drone;
		}
	}
}
