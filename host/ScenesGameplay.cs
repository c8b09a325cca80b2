// GameplayScene: a generated floor of rooms, the player, the HUD and the managers the game code
// registers through ArManagerReferences. Each piece has its own builder so the tutorial and raid
// scenes can reuse them and combat/boss work can extend them.
using System;
using System.Collections.Generic;
using System.Reflection;
using SmoothMoves;
using UnityEngine;

namespace GameHost {
	public static partial class Scenes {
		/// A floor at ArWhiteBoard.session.depth.
		[Scene]
		public static void GameplayScene() {
			Managers().AddComponent<ArCheckpoint>();
			Cameras();
			GameObject hudRoot = Hud();
			Popups(hudRoot);
			BossHud(hudRoot);
			Player();
			FloorGenerator();
			Pickups(hudRoot);
			GameplayArt();
		}

		// ---------------------------------------------------------------- managers

		/// The scene-wide managers and prefab holders, each registering itself in Awake.
		public static GameObject Managers() {
			GameObject go = new GameObject("Managers");
			CombatDeliveries(AttackPrefabs(go));
			CombatPrefabs(go);
			ItemDropPrefabs(go);
			go.AddComponent<ArGameplayText>().damageText = Pooled(TextMesh("DamageText"), typeof(ArDamageText)).GetComponent<tk2dTextMesh>();
			go.AddComponent<ArStatusEffectPrefabs>().status = StatusEffectPrefab();
			MiscPrefabs(go);
			SoundManager(go);
			MusicManager(go);
			go.AddComponent<ArPauseManager>();
			go.AddComponent<ArLoadout>();
			go.AddComponent<ArCombatManager>();
			go.AddComponent<ArMetrics>();
			return go;
		}

		/// Every delivery the attacker spawns (bullets fly and vanish on a hit, the rest are short
		/// areas), and one particle placeholder for every particle slot.
		public static ArAttackPrefabs AttackPrefabs(GameObject holder) {
			ArAttackPrefabs p = holder.AddComponent<ArAttackPrefabs>();
			Filled(p);
			Transform particles = Particles("Delivery Particles").transform;
			foreach (FieldInfo f in typeof(ArAttackPrefabs).GetFields()) {
				if (f.FieldType == typeof(ArAttackDelivery)) {
					bool bullet = f.Name == "bulletDeliveryPrefab" || f.Name == "enemyBulletPrefab";
					f.SetValue(p, bullet ? DeliveryPrefab(f.Name, 60f, 0.8f, 1f, true) : DeliveryPrefab(f.Name, 0f, 0.4f, 3f, false));
				} else if (f.FieldType == typeof(Transform)) {
					f.SetValue(p, particles);
				} else if (f.FieldType == typeof(ArAttackPrefabs.ModifierParticlePrefabs)) {
					ArAttackPrefabs.ModifierParticlePrefabs levels = (ArAttackPrefabs.ModifierParticlePrefabs)f.GetValue(p);
					levels.level1 = levels.level2 = levels.level3 = levels.level4 = particles;
				}
			}
			GameObject arc = new GameObject("Lightning Arc");
			arc.AddComponent<LineRenderer>();
			arc.AddComponent<ArLightningRenderer>();
			p.lightningArcPrefab = Engine.MakePrefab(arc);
			return p;
		}

		/// A delivery: trigger sphere with a kinematic body, its rig (clip 0 and the delivery
		/// bones), moving at speed for lifeTime.
		public static ArAttackDelivery DeliveryPrefab(string name, float speed, float lifeTime, float radius, bool destroyOnCollision) {
			return DeliveryPrefab<ArAttackDelivery>(name, speed, lifeTime, radius, destroyOnCollision);
		}

		/// Enemy pools per floor and the difficulty budgets, 15 floors each.
		public static ArCombatPrefabs CombatPrefabs(GameObject holder) {
			ArCombatPrefabs p = holder.AddComponent<ArCombatPrefabs>();
			GameObject[] enemies = CombatEnemies();
			foreach (FieldInfo f in typeof(ArCombatPrefabs).GetFields())
				if (f.FieldType == typeof(GameObject[])) f.SetValue(p, enemies);
			p.easyDifficultyPoints = Fill(15, 3);
			p.mediumDifficultyPoints = Fill(15, 6);
			p.hardDifficultyPoints = Fill(15, 9);
			p.selectionsPerFloor = Fill(15, 3);
			return p;
		}

		public static ArItemDropPrefabs ItemDropPrefabs(GameObject holder) {
			ArItemDropPrefabs p = holder.AddComponent<ArItemDropPrefabs>();
			p.scrapDrop = ScrapPrefab();
			p.healthDrop = HealthPrefab();
			BossDrops(p);
			return p;
		}

		public static ArMiscPrefabs MiscPrefabs(GameObject holder) {
			ArMiscPrefabs p = holder.AddComponent<ArMiscPrefabs>();
			p.errorCrossPrefab = Pooled(Ui("ErrorCross", null), typeof(tk2dSprite));	// placed through the HUD camera
			p.errorClockPrefab = Pooled(Ui("ErrorClock", null), typeof(tk2dSprite));
			p.shadowPrefab = Pooled(Sprite("Shadow"));
			p.deathParticlePrefab = Particles("DeathParticles");
			p.deathstructibleParticlePrefab = Particles("DeathstructibleParticles");
			p.bossDeathParticlePrefab = Particles("BossDeathParticles");
			p.playerDeathParticlePrefab = Particles("PlayerDeathParticles");
			p.healingParticlePrefab = Particles("HealingParticles");
			p.laserNode = LaserNodePrefab();
			p.healthRingPrefab = HealthRingPrefab();
			return p;
		}

		public static ArSoundManager SoundManager(GameObject holder) {
			GameObject go = new GameObject("Sound Manager");
			go.transform.parent = holder.transform;
			ArSoundManager s = go.AddComponent<ArSoundManager>();
			s.lowPrioritySource = go.AddComponent<AudioSource>();
			s.hiPrioritySource = go.AddComponent<AudioSource>();
			s.menuSource = go.AddComponent<AudioSource>();
			Filled(s);
			return s;
		}

		public static ArMusicManager MusicManager(GameObject holder) {
			GameObject go = new GameObject("Music Manager");
			go.transform.parent = holder.transform;
			go.AddComponent<AudioSource>();
			ArMusicManager m = go.AddComponent<ArMusicManager>();
			m.myPlaylist = new AudioClip[8];
			for (int i = 0; i < m.myPlaylist.Length; i++) m.myPlaylist[i] = Clip("Song" + i);
			return m;
		}

		// ---------------------------------------------------------------- cameras

		/// The game camera (main, oblique) and the NGUI HUD camera tagged "HudCamera", whose events
		/// also reach the loadout buttons on the drag layer.
		public static void Cameras() {
			Camera game = MakeCamera("Game Camera", true, true, ~ArTypes.Layers.GetBitmask(ArTypes.Layers.HUD));
			game.orthographicSize = 20f;
			game.farClipPlane = 200f;
			game.gameObject.AddComponent<ArGameCamera>();

			Camera hud = MakeCamera("HUD Camera", false, true, ArTypes.Layers.GetBitmask(ArTypes.Layers.HUD));
			hud.gameObject.tag = "HudCamera";
			hud.transform.position += HudOffset;
			hud.orthographicSize = 1f;
			hud.depth = 1f;
			hud.gameObject.AddComponent<UICamera>().eventReceiverMask = ArTypes.Layers.GetBitmask(ArTypes.Layers.HUD) | ArTypes.Layers.GetBitmask(DragLayer);
		}

		// ---------------------------------------------------------------- HUD

		/// Where the HUD and its camera stand: away from the world, as the game and HUD cameras
		/// pick drag sources and drop spots on one layer, so a ray through the HUD meets only HUD
		/// colliders.
		public static readonly Vector3 HudOffset = new Vector3(0f, 1000f, 0f);

		/// The HUD root: gameplay HUD (HP bar, floor label, minimap, map button), the map HUD
		/// (maximap, resume and return-to-ship buttons), the room-change transition, the cursor,
		/// alert and tooltip managers. Returns the UIRoot object.
		public static GameObject Hud() {
			GameObject root = Ui("HUD", null);
			root.transform.position = HudOffset;
			root.AddComponent<UIRoot>().manualHeight = 640;
			root.transform.localScale = Vector3.one * HudPixel;

			GameObject gameplayHud = Ui("Gameplay HUD", root);
			GameObject hpBar = HpBar(gameplayHud);
			ComboIndicator(gameplayHud);
			HudForeground(gameplayHud);
			GameObject floor = Ui("Floor Indicator", gameplayHud);
			Ui("Floor Indicator (Label)", floor).AddComponent<UILabel>();
			floor.AddComponent<ArFloorIndicator>();
			GameObject minimap = Ui("Minimap Anchor", gameplayHud);
			minimap.AddComponent<UIAnchor>();
			Button("Map Button", gameplayHud, new Vector3(400f, 280f, 0f)).AddComponent<ArMapButton>();

			GameObject mapHud = Ui("Map HUD", root);
			GameObject maximapPieces = Ui("Maximap Pieces", root);
			GameObject maximap = Ui("Maximap Anchor", maximapPieces);
			maximap.AddComponent<UIAnchor>();
			Button("Resume Button", mapHud, new Vector3(-300f, -250f, 0f)).AddComponent<ArResumeButton>();
			Button("Return To Ship Button", mapHud, new Vector3(300f, -250f, 0f)).AddComponent<ArMainMenuButton>();
			mapHud.SetActive(false);
			maximapPieces.SetActive(false);

			new GameObject("Ring Health Panel").tag = "RingHealthPanel";	// the rings stand in the world, at their characters' feet

			GameObject raidUi = Ui("Raid UI", root);
			Ui("Rounds MinMax", raidUi).AddComponent<UILabel>();
			raidUi.SetActive(false);

			ArHUDManager hud = root.AddComponent<ArHUDManager>();
			hud.hpBar = hpBar.transform;
			hud.prefabHUDRoom = Engine.MakePrefab(MapRoomIcon());
			hud.prefabHUDDoor = Engine.MakePrefab(MapDoorIcon());
			hud.minimapAnchor = minimap;
			hud.maximapAnchor = maximap;
			hud.transitionAnimation = Transition(root);
			hud.raidUI = raidUi;

			CursorManager(root);
			AlertManager(root);
			TooltipManager(root, mapHud, gameplayHud, maximapPieces);
			return root;
		}

		public static GameObject HpBar(GameObject parent) {
			GameObject bar = Ui("HP Bar", parent);
			Ui("mask", bar);
			Ui("bar", bar).AddComponent<UITexture>().material = Mat("HPBar");
			Ui("blink", bar).AddComponent<UITexture>().material = Mat("HPBlink");
			// both textures draw in the health bar's render queue
			foreach (string texture in new[] { "bar", "blink" })
				Inspected<UITextureQueue>(bar.transform.Find(texture).gameObject, q => q.queue = (int)ArRenderQueue.RenderQueue.HEALTH_BAR);
			bar.AddComponent<ArHPBar>().barColors = new[] { Color.red, Color.yellow, Color.green, Color.green };
			return bar;
		}

		/// The full-screen transition: clips by ArTypes...Transition, the direction clips raising
		/// "RoomChangeTag" half way.
		public static ArBoneAnimation Transition(GameObject parent) {
			GameObject go = Ui("Transition", parent);
			BoneAnimation rig = go.AddComponent<BoneAnimation>();
			rig.AddClip("Blank", 0.1f, false);
			rig.AddClip("FadeIn", 0.5f, false);
			rig.AddClip("FadeOut", 0.5f, false);
			foreach (string dir in new[] { "North", "South", "East", "West" })
				rig.AddClip("Transition" + dir, 1f, false, (0.5f, ArTypes.SmoothMoves.TriggerTags.Transition.ROOM_CHANGE_TAG));
			go.AddComponent<ArLetterboxer>();	// drawn for 4:3, grown to a wider screen
			return go.AddComponent<ArBoneAnimation>();
		}

		public static GameObject MapRoomIcon() {
			GameObject go = new GameObject("HUD Room");
			go.layer = ArTypes.Layers.HUD;
			go.AddComponent<UISlicedSprite>();
			go.AddComponent<ArMinimapScript>();
			go.AddComponent<TweenAlpha>().style = UITweener.Style.PingPong;
			return go;
		}

		public static GameObject MapDoorIcon() {
			GameObject go = new GameObject("HUD Door");
			go.layer = ArTypes.Layers.HUD;
			go.AddComponent<UISlicedSprite>();
			return go;
		}

		public static ArCursorManager CursorManager(GameObject hudRoot) {
			ArCursorManager c = hudRoot.AddComponent<ArCursorManager>();
			c.uiCamera = GameObject.FindGameObjectWithTag("HudCamera").GetComponent<UICamera>();
			// the tap cursor and the trail are placed through the HUD camera, the move cursor on the floor
			c.tapCursorPrefab = Pooled(Ui("TapCursor", null), typeof(tk2dSprite));
			GameObject move = new GameObject("MoveCursor");
			tk2dAnimatedSprite anim = move.AddComponent<tk2dAnimatedSprite>();
			c.movementCursorPrefab = anim;
			Engine.MakePrefab(move);
			GameObject trail = Ui("TouchMoveCursor", null);
			c.touchMoveCursorPrefab = trail.AddComponent<TrailRenderer>();
			Pooled(trail);
			return c;
		}

		public static ArAlertManager AlertManager(GameObject hudRoot) {
			GameObject go = Ui("Alerts", hudRoot);
			GameObject left = Ui("Side Swipe Left", go);
			left.AddComponent<UISprite>();
			GameObject right = Ui("Side Swipe Right", go);
			right.AddComponent<UISprite>();
			GameObject alert = Ui("Alert", go);
			GameObject bossName = Ui("Boss Name", go);
			bossName.AddComponent<UILabel>();
			GameObject bossSubtitle = Ui("Boss Subtitle", go);
			bossSubtitle.AddComponent<UILabel>();
			ArAlertManager a = go.AddComponent<ArAlertManager>();
			a.sideSwipeLeft = new[] { Tween<TweenPosition>(left), Tween<TweenPosition>(left) };
			a.sideSwipeRight = new[] { Tween<TweenPosition>(right), Tween<TweenPosition>(right) };
			a.alert = Tween<TweenAlpha>(alert);
			a.bossName = Tween<TweenAlpha>(bossName);
			a.bossSubtitle = Tween<TweenAlpha>(bossSubtitle);
			return a;
		}

		/// The tooltip drop-down (also the map's slide), from above the screen to its middle, and
		/// the tooltip prefab.
		public static ArTooltipManager TooltipManager(GameObject hudRoot, GameObject mapHud, GameObject gameplayHud, GameObject maximapPieces) {
			GameObject go = Ui("Tooltip Manager", hudRoot);
			GameObject dropDown = Ui("Drop Down Anchor", go);
			dropDown.transform.localPosition = new Vector3(0f, 700f, 0f);
			Tween<TweenPosition>(dropDown, dropDown.transform.localPosition, Vector3.zero, 0.3f);
			Ui("Tooltip Unsaved Divot", dropDown);
			GameObject inventoryAnchor = Ui("Inventory Anchor", go);
			GameObject inventoryGrid = Ui("Inventory Grid", go);
			ArTooltipManager t = go.AddComponent<ArTooltipManager>();
			t.tooltipPrefab = TooltipPrefab();
			t.inventoryAnchor = inventoryAnchor.transform;
			t.inventoryGrid = inventoryGrid;
			t.dropDownAnchor = dropDown.transform;
			t.mapHUD = mapHud;
			t.gameplayHUD = gameplayHud;
			t.maximapPieces = maximapPieces;
			return t;
		}

		/// The tooltip with every label and sprite ArTooltip finds by path, and the spawners of the
		/// icons it finds.
		public static ArTooltip TooltipPrefab() {
			GameObject go = Ui("Tooltip", null);
			GameObject module = Ui("Module Pieces", go);
			GameObject plugin = Ui("Plugin Pieces", go);
			foreach (FieldInfo f in typeof(ArTooltip).GetFields(BindingFlags.NonPublic | BindingFlags.Static)) {
				if (!f.IsLiteral || !f.Name.StartsWith("FIND_")) continue;
				string path = (string)f.GetRawConstantValue();
				if (f.Name == "FIND_UNSAVED_DIVOT" || f.Name == "FIND_GESTURE_SPRITE" || path.EndsWith("(Clone)")) continue;
				GameObject parent = f.Name.StartsWith("FIND_PLUGIN") ? plugin : module;
				GameObject leaf = UiPath(parent, path);
				if (leaf.GetComponent<UIWidget>() != null) continue;
				if (path.Contains("Background")) leaf.AddComponent<UISlicedSprite>();
				else if (path.Contains("(Sprite)")) leaf.AddComponent<UISprite>();
				else leaf.AddComponent<UILabel>();
			}
			UiPath(module, "Module/Module Icon").AddComponent<ArModuleIconSpawner>().iconPrefab = EquipmentIcon<ArModuleIcon>().transform;
			UiPath(plugin, "Plugin/Plugin Icon (Anchor)").AddComponent<ArPluginIconSpawner>().iconPrefab = EquipmentIcon<ArPluginIcon>().transform;
			go.AddComponent<BoxCollider>().size = new Vector3(600f, 400f, 1f);
			ArTooltip t = go.AddComponent<ArTooltip>();
			t.modulePieces = module;
			t.pluginPieces = plugin;
			Engine.MakePrefab(go);
			return t;
		}

		// ---------------------------------------------------------------- popups

		/// ArPopupManager with its generic, teleporter/wreckursion and progression pieces.
		public static ArPopupManager Popups(GameObject hudRoot) {
			GameObject go = Ui("Popups", hudRoot);
			GameObject generic = Ui("Generic Pieces", go);
			Ui("Anchor (Buttons)", generic).transform.localPosition = new Vector3(-510f, -100f, 0f);
			GameObject text = Ui("Popup Text", generic);
			text.AddComponent<UILabel>();
			text.AddComponent<UIInputSaved>().enabled = false;

			GameObject teleporter = Ui("Teleporter Pieces", go);
			string[] teleporterButtons = { "Teleporter Button Grid/Button 1/Return Button (Sprite)", "Teleporter Button Grid/Button 2/Continue Button (Sprite)", "Teleporter Button Grid/Button 3/Cancel Button (Sprite)" };
			string[] wreckursionButtons = { "Wreckursion Button Grid/Button 1/Return Button (Sprite)", "Wreckursion Button Grid/Button 2/Continue Button (Sprite)", "Wreckursion Button Grid/Button 3/Cancel Button (Sprite)" };
			for (int i = 0; i < 3; i++) {
				PopupButton(UiPath(teleporter, teleporterButtons[i]), ArPopupButtons.ButtonType.TELEPORTER, new Vector3(-300f + 300f * i, 0f, 0f));
				PopupButton(UiPath(teleporter, wreckursionButtons[i]), ArPopupButtons.ButtonType.TELEPORTER, new Vector3(-300f + 300f * i, 0f, 0f));
			}
			UiPath(teleporter, "Wreckursion Button Grid/Button 1/Return Description (Label)").AddComponent<UILabel>();

			GameObject progression = Ui("Progression Pieces", go);
			Ui("Progression Text", progression).AddComponent<UILabel>();
			Ui("Progression Header", progression).AddComponent<UILabel>();
			ProgressionEquip(Ui("Progression Equip", progression));
			PopupButton(Ui("Progression Button", progression), ArPopupButtons.ButtonType.PROGRESSION, new Vector3(0f, -200f, 0f));

			ArPopupManager p = go.AddComponent<ArPopupManager>();
			p.genericPieces = generic;
			p.teleporterPieces = teleporter;
			p.progressionPieces = progression;
			GameObject button = Ui("Popup Button", null);
			PopupButton(button, ArPopupButtons.ButtonType.GENERIC, Vector3.zero);
			Ui("Label", button).AddComponent<UILabel>();
			GameObject blackout = Ui("Blackout", button);
			blackout.SetActive(false);
			button.GetComponent<ArPopupButtons>().buttonBlackout = blackout;
			p.prefabButton = Engine.MakePrefab(button);
			return p;
		}

		static ArPopupButtons PopupButton(GameObject go, ArPopupButtons.ButtonType type, Vector3 localPosition) {
			go.transform.localPosition = localPosition;
			go.AddComponent<BoxCollider>().size = new Vector3(195f, 80f, 1f);
			ArPopupButtons b = go.AddComponent<ArPopupButtons>();
			b.buttonType = type;
			return b;
		}

		/// The equipment holder the progression popup shows an unlocked module or plugin in.
		static void ProgressionEquip(GameObject go) {
			go.AddComponent<ArPosition>();
			ArEquipmentHolder holder = go.AddComponent<ArEquipmentHolder>();
			holder.source = ArEquipmentHolder.Source.STANDALONE;
			holder.draggable = false;
			UiPath(go, "Left Border/Left Border (Color)").AddComponent<UISlicedSprite>();
			UiPath(go, "Right Border/Right Border (Color)").AddComponent<UISlicedSprite>();
			UiPath(go, "Left Border/Left Border (Sprite)").AddComponent<UISprite>();
			UiPath(go, "Right Border/Right Border (Sprite)").AddComponent<UISprite>();
			go.AddComponent<ArRarityIndicator>();
			IconSpawners(go);
		}

		// ---------------------------------------------------------------- player

		/// The player object: tag "Player", ArPlayerController with its gameplay controls and combo
		/// tracker, ArCharacter, ArAttacker, the bone rig with the player's clips and bones.
		public static GameObject Player() {
			GameObject go = new GameObject("Player");
			go.tag = "Player";
			go.layer = ArTypes.Layers.PLAYER;
			go.transform.position = ArGameRoom.BASE_ROOM_CENTER_POSITION;
			go.AddComponent<ArPosition>();
			CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
			capsule.radius = 1.5f;
			capsule.height = 5f;
			capsule.center = new Vector3(0f, 2.5f, 0f);
			capsule.isTrigger = true;
			Rigidbody body = go.AddComponent<Rigidbody>();
			body.isKinematic = true;
			body.useGravity = false;
			// the tutorial rooms heal a player below 500 and a pickup heals 350: a full bar holds more
			go.AddComponent<ArCharacter>().health = 1000f;
			go.AddComponent<ArAttacker>();
			BoneAnimation rig = PlayerRig(go);
			rig.playAutomatically = false;
			go.AddComponent<ArBoneAnimation>();
			go.AddComponent<ArTintableBones>().tintBoneNames = new string[0];
			go.AddComponent<ArSpriteChannels>();
			go.AddComponent<MeshRenderer>();
			go.AddComponent<ArPlayerController>();
			go.AddComponent<ArGameplayControls>();
			go.AddComponent<ArComboTracker>();
			return go;
		}

		/// Clips in ArTypes.SmoothMoves.Animations.Player order with the tags the player waits on,
		/// and the bones its code asks for.
		public static BoneAnimation PlayerRig(GameObject go) {
			BoneAnimation rig = go.AddComponent<BoneAnimation>();
			rig.AddClip("Idle", 1f, true);
			rig.AddClip("Dead", 1f, false);
			rig.AddClip("Run", 0.5f, true);
			rig.AddClip("Hurt", 0.4f, false);
			rig.AddClip("Slash", 0.3f, false);
			rig.AddClip("DashIntro", 0.1f, false);
			rig.AddClip("Dash", 0.3f, true);
			rig.AddClip("DashOutro", 0.1f, false);
			rig.AddClip("Air", 0.5f, true);
			rig.AddClip("Bullet", 0.3f, false);
			rig.AddClip("BulletBack", 0.3f, false);
			rig.AddClip("Uppercut", 0.4f, false);
			rig.AddClip("Downslam", 0.4f, false, (0.2f, ArTypes.SmoothMoves.TriggerTags.Combat.DOWNSLAM_TAG));
			rig.AddClip("CloseBurst", 0.4f, false, (0.2f, ArTypes.SmoothMoves.TriggerTags.Combat.CLOSEBURST_TAG));
			rig.AddClip("Mortar", 0.4f, false);
			rig.AddClip("TeleIn", 0.6f, false, (0.5f, ArTypes.SmoothMoves.TriggerTags.Teleport.TELEPORT_OK));
			rig.AddClip("TeleOut", 0.6f, false);
			rig.AddClip("IdleLow", 1f, true);
			rig.AddBone("Body").localPosition = new Vector3(0f, 2.5f, 0f);
			rig.AddBone(ArTypes.SmoothMoves.Bones.Player.DELIVERY_ANCHOR, "Body");
			rig.AddBone(ArTypes.SmoothMoves.Bones.Status.STATUS_ANCHOR, "Body").localPosition = new Vector3(0f, 2.5f, 0f);
			return rig;
		}

		// ---------------------------------------------------------------- floor

		/// ArFloorGenerator with the floor manager prefab, room prefabs and special list.
		public static ArFloorGenerator FloorGenerator() {
			GameObject go = new GameObject("Floor Generator");
			ArFloorGenerator gen = go.AddComponent<ArFloorGenerator>();
			gen.floorManPrefab = FloorManagerPrefab();
			gen.startingRoomPrefab = RoomPrefab("Starting Room", false, "map_start");
			gen.tier1CombatRooms = new[] { RoomPrefab("Tier 1 Combat Room", true) };
			gen.tier2CombatRooms = new[] { RoomPrefab("Tier 2 Combat Room", true) };
			gen.tier3CombatRooms = new[] { RoomPrefab("Tier 3 Combat Room", true) };
			gen.minibossRoomPrefab = ExitRoom();
			ArGameRoom boss = BossRoom();
			gen.bossRooms = new[] { boss, boss, boss };
			gen.specialPrefabs = SpecialList(go);
			return gen;
		}

		/// One special room per tier (a blank room with ArRoomValues).
		public static ArSpecialList SpecialList(GameObject holder) {
			ArSpecialList list = holder.AddComponent<ArSpecialList>();
			list.tierOneSpecials = new List<ArRoomValues> { SpecialRoom("Tier 1 Special Room") };
			list.tierTwoSpecials = new List<ArRoomValues> { SpecialRoom("Tier 2 Special Room") };
			list.tierThreeSpecials = new List<ArRoomValues> { SpecialRoom("Tier 3 Special Room") };
			return list;
		}

		public static ArRoomValues SpecialRoom(string name) {
			ArGameRoom room = RoomPrefab(name, false, "map_special", false);
			ArRoomValues values = room.gameObject.AddComponent<ArRoomValues>();
			Engine.MakePrefab(room.gameObject);
			return values;
		}

		/// A room prefab: ArPosition and ArGameRoom, with ArCombatRoom when it holds a fight.
		public static ArGameRoom RoomPrefab(string name, bool combat, string maximapIcon = "map_basic", bool makePrefab = true) {
			GameObject go = new GameObject(name);
			go.AddComponent<ArPosition>();
			ArGameRoom room = go.AddComponent<ArGameRoom>();
			room.maximapIcon = maximapIcon;
			if (combat) {
				go.AddComponent<ArCombatRoom>();
				room.specialContents = DoodadGroup(go);
			}
			if (makePrefab) Engine.MakePrefab(go);
			return room;
		}

		/// The room's doodads: one crate, placed at a fraction of the floor.
		public static ArDoodadGroup DoodadGroup(GameObject room) {
			ArDoodadGroup group = room.AddComponent<ArDoodadGroup>();
			GameObject crate = new GameObject("Crate");
			crate.AddComponent<ArPosition>();
			crate.AddComponent<ArDoodadComponent>();
			Engine.MakePrefab(crate);
			group.contents = new[] { crate.transform };
			group.positions = new[] { new Vector3(0.25f, 0f, 0.75f) };
			return group;
		}

		/// ArFloorManager with one material per tier, its door and room mesh prefabs.
		public static ArFloorManager FloorManagerPrefab() {
			GameObject go = new GameObject("Floor Manager");
			ArFloorManager man = go.AddComponent<ArFloorManager>();
			Material floor = Mat("Floor"), background = Mat("Background"), bottom = Mat("FloorBottom");
			man.floorMeshes = new[] { floor, floor, floor };
			man.backgroundMeshes = new[] { background, background, background };
			man.floorBottomMeshes = new[] { bottom, bottom, bottom };
			man.raidFloorMesh = floor;
			man.raidBackgroundMesh = background;
			man.raidFloorBottomMesh = bottom;
			man.doorPrefab = DoorPrefab();
			man.meshPrefab = RoomMeshPrefab();
			Engine.MakePrefab(go);
			return man;
		}

		/// The room floor mesh with its bottom strip, supports and door sign prefabs.
		public static ArRoomMesh RoomMeshPrefab() {
			GameObject go = new GameObject("Room Mesh");
			go.AddComponent<MeshRenderer>();
			go.AddComponent<MeshFilter>();
			go.AddComponent<ArRenderQueue>();
			ArRoomMesh mesh = go.AddComponent<ArRoomMesh>();
			GameObject bottom = new GameObject("Room Bottom");
			bottom.AddComponent<MeshRenderer>();
			bottom.AddComponent<MeshFilter>();
			mesh.roomBottomPrefab = bottom.AddComponent<ArRoomBottomMesh>();
			Engine.MakePrefab(bottom);
			GameObject support = new GameObject("Platform Support");
			support.AddComponent<MeshRenderer>();
			support.AddComponent<MeshFilter>();
			mesh.platSupportPrefab = support.AddComponent<ArPlatformSupport>();
			Engine.MakePrefab(support);
			GameObject sign = new GameObject("Door Sign");
			sign.AddComponent<MeshRenderer>();
			sign.AddComponent<MeshFilter>();
			mesh.doorSignPrefab = sign.AddComponent<ArDoorSign>();
			Engine.MakePrefab(sign);
			Engine.MakePrefab(go);
			return mesh;
		}

		/// A bridge door: an interactible on the interactible layer, clips in ArTypes...Door order,
		/// tintable support and bridge rigs.
		public static ArGameDoor DoorPrefab() {
			GameObject go = new GameObject("Door");
			go.layer = ArTypes.Layers.INTERACTIBLE;
			go.AddComponent<ArPosition>();
			go.AddComponent<BoxCollider>();
			BoneAnimation rig = go.AddComponent<BoneAnimation>();
			foreach (string axis in new[] { "East", "North", "South" }) {
				rig.AddClip(axis + "Extend", 0.5f, false, (0f, ArTypes.SmoothMoves.TriggerTags.Doors.START_UPDATE_COLORS_TAG), (0.5f, ArTypes.SmoothMoves.TriggerTags.Doors.STOP_UPDATE_COLORS_TAG));
				rig.AddClip(axis + "Retract", 0.5f, false);
				rig.AddClip(axis + "Idle", 1f, true);
			}
			go.AddComponent<ArBoneAnimation>();
			ArGameDoor door = go.AddComponent<ArGameDoor>();
			// The bridge stands outside the floor (the south one 20 up): the player triggers it
			// from the floor's edge.
			door.triggerThreshold = 24f;
			door.supportTintableBones = TintRig("Support", go);
			door.bridgeTintableBones = TintRig("Bridge", go);
			door.supportDepthColors = new[] { Color.white, Color.white, Color.white };
			door.bridgeDepthColors = new[] { Color.white, Color.white, Color.white };
			Engine.MakePrefab(go);
			return door;
		}

		static ArTintableBones TintRig(string name, GameObject parent) {
			GameObject go = new GameObject(name);
			go.transform.parent = parent.transform;
			go.layer = parent.layer;
			go.AddComponent<BoneAnimation>();
			ArTintableBones t = go.AddComponent<ArTintableBones>();
			t.tintBoneNames = new string[0];
			return t;
		}

		// ---------------------------------------------------------------- enemies and pickups

		/// An enemy: ArEnemyController with its body and legs prefabs, ArCharacter, ArShadow and
		/// ArPopulatable, on the enemy layer.
		public static GameObject EnemyPrefab(string name, ArEnemyBody body, ArEnemyLegs legs) {
			GameObject go = new GameObject(name);
			go.layer = ArTypes.Layers.ENEMY;
			go.AddComponent<ArPosition>();
			CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
			capsule.center = new Vector3(0f, 2f, 0f);
			go.AddComponent<ArCharacter>().health = 100f;
			go.AddComponent<ArShadow>();
			ArPopulatable pop = go.AddComponent<ArPopulatable>();
			pop.difficultyValue = 2;
			pop.minSpawnNumber = 1;
			pop.maxSpawnNumber = 3;
			pop.rangeValue = ArPopulatable.RangeValue.MID;
			ArEnemyController enemy = go.AddComponent<ArEnemyController>();
			enemy.resultsName = name;
			enemy.health = ArEnemyHealth.VERY_WEAK;
			enemy.bodyPrefab = body;
			enemy.legsPrefab = legs;
			enemy.coolDown = 3f;
			enemy.damage = 100f;	// ten hits empty the player's bar, as the boss's slams (300) empty it in four
			return Engine.MakePrefab(go);
		}

		public static ArHealthRing HealthRingPrefab() {
			GameObject go = new GameObject("Health Ring");
			go.AddComponent<UIFilledSprite>();
			ArHealthRing ring = go.AddComponent<ArHealthRing>();
			ring.colors = new[] { Color.red, Color.yellow, Color.green };
			Engine.MakePrefab(go);
			return ring;
		}

		public static ArScrap ScrapPrefab() {
			GameObject go = Sprite("Scrap");
			go.AddComponent<ArPosition>();
			go.AddComponent<ArBouncy>();
			ArScrap scrap = go.AddComponent<ArScrap>();
			scrap.scrapPickupParticles = Child<ParticleSystem>(go, "Pickup Particles");
			Engine.MakePrefab(go);
			return scrap;
		}

		public static ArHealthCollectible HealthPrefab() {
			GameObject go = Sprite("Health");
			go.AddComponent<ArPosition>();
			go.AddComponent<SphereCollider>().isTrigger = true;
			go.AddComponent<ArDoodadComponent>();	// listed in the room's contents, so it stays on the floor
			go.AddComponent<ArBouncy>();
			ArHealthCollectible health = go.AddComponent<ArHealthCollectible>();
			health.healthPickupParticles = Child<ParticleSystem>(go, "Pickup Particles");
			Engine.MakePrefab(go);
			return health;
		}

		static T Child<T>(GameObject parent, string name) where T : Component {
			GameObject go = new GameObject(name);
			go.transform.parent = parent.transform;
			go.transform.localPosition = Vector3.zero;
			go.layer = parent.layer;
			return go.AddComponent<T>();
		}

		// ---------------------------------------------------------------- shared prefabs

		/// The status-effect overlay with its particle systems.
		public static GameObject StatusEffectPrefab() {
			GameObject go = new GameObject("Status Effect");
			ArStatusEffectVisual v = go.AddComponent<ArStatusEffectVisual>();
			foreach (FieldInfo f in typeof(ArStatusEffectVisual).GetFields())
				if (f.FieldType == typeof(ParticleSystem)) {
					GameObject child = new GameObject(f.Name);
					child.transform.parent = go.transform;
					f.SetValue(v, child.AddComponent<ParticleSystem>());
				}
			return Pooled(go);
		}

		// ---------------------------------------------------------------- helpers

		/// A prefab the pool manager can hand out (ArPooledObject is added by the pool).
		public static GameObject Pooled(GameObject go, params Type[] components) {
			foreach (Type t in components) go.AddComponent(t);
			return Engine.MakePrefab(go);
		}

		public static GameObject Sprite(string name) {
			GameObject go = new GameObject(name);
			go.AddComponent<tk2dSprite>();
			return go;
		}

		public static GameObject TextMesh(string name) {
			GameObject go = new GameObject(name);
			go.AddComponent<tk2dTextMesh>();
			return go;
		}

		public static ParticleSystem Particles(string name) {
			GameObject go = new GameObject(name);
			ParticleSystem p = go.AddComponent<ParticleSystem>();
			go.AddComponent<ArDeliveryParticles>();
			Engine.MakePrefab(go);
			return p;
		}

		public static Material Mat(string name) {
			Material m = new Material((Shader)null);
			m.name = name;
			return m;
		}

		public static AudioClip Clip(string name) {
			return AudioClip.Create(name, 4410, 1, 44100, false, false);
		}

		/// A HUD object (layer HUD) under parent.
		public static GameObject Ui(string name, GameObject parent) {
			GameObject go = new GameObject(name);
			go.layer = ArTypes.Layers.HUD;
			if (parent != null) {
				go.transform.parent = parent.transform;
				go.transform.localPosition = Vector3.zero;
				go.transform.localScale = Vector3.one;
			}
			return go;
		}

		/// The HUD object at a slash path under parent, made where missing.
		public static GameObject UiPath(GameObject parent, string path) {
			GameObject at = parent;
			foreach (string part in path.Split('/')) {
				Transform child = at.transform.Find(part);
				at = child != null ? child.gameObject : Ui(part, at);
			}
			return at;
		}

		/// A clickable HUD button (collider on the HUD layer) at a local position.
		public static GameObject Button(string name, GameObject parent, Vector3 localPosition) {
			GameObject go = Ui(name, parent);
			go.transform.localPosition = localPosition;
			go.AddComponent<BoxCollider>().size = new Vector3(120f, 80f, 1f);
			go.AddComponent<UISprite>();
			return go;
		}

		public static T Tween<T>(GameObject go) where T : UITweener {
			T t = go.AddComponent<T>();
			t.enabled = false;
			return t;
		}

		static int[] Fill(int count, int value) {
			int[] a = new int[count];
			for (int i = 0; i < count; i++) a[i] = value;
			return a;
		}

		/// What Unity's serializer does for an inspector object: nested [Serializable] classes are
		/// never null, and an audio clip slot holds a blank clip.
		public static T Filled<T>(T target) where T : class {
			Fill(target, 0);
			return target;
		}

		static void Fill(object target, int depth) {
			if (depth > 4) return;
			foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
				Type t = f.FieldType;
				object value = f.GetValue(target);
				if (t == typeof(AudioClip[]) && value != null) {
					AudioClip[] a = (AudioClip[])value;
					for (int i = 0; i < a.Length; i++) if (a[i] == null) a[i] = Clip(f.Name);
				} else if (t.IsClass && !typeof(UnityEngine.Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null) {
					if (value == null) { value = Activator.CreateInstance(t); f.SetValue(target, value); }
					Fill(value, depth + 1);
				}
			}
		}
	}
}
