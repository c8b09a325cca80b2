// The helper's scenes: the debug panel (DebugScene), the saved data's keepers with the store and
// the options box they feed (SaveScene), and the demo/test components on plain objects (DemoScene).
// No scene of the game holds these as they are here: each holds only what its components look up.
using System.Collections.Generic;
using SmoothMoves;
using UnityEngine;

namespace GameHost {
	public static partial class Scenes {
		/// <summary>
		/// Layer 0 holds the widgets and layer 20 the world objects. The UI camera draws and takes
		/// events from mask 1 &lt;&lt; 0 = 1, and DebugScene's world camera draws only mask 1
		/// &lt;&lt; 20, so neither camera shows the other's objects. Objects made without a layer,
		/// such as Label and Thing objects, stay on layer 0.
		/// </summary>
		const int UILayer = 0, WorldLayer = 20;

		/// An orthographic UI camera where one world unit is one pixel, screen centre at the origin.
		static Camera UICameraObject() {
			Camera cam = MakeCamera("UI Camera", true, true, 1 << UILayer);
			// An orthographic size is half the visible height in world units. Half the screen
			// height in pixels therefore gives one unit per pixel: a 640-pixel-tall screen gives
			// size 320, spanning y -320 to 320.
			cam.orthographicSize = Settings.ScreenHeight / 2f;
			// UICamera sends clicks only to colliders on layers in this mask, so only Widget
			// objects, which carry a BoxCollider on UILayer, can be clicked.
			cam.gameObject.AddComponent<UICamera>().eventReceiverMask = 1 << UILayer;
			return cam;
		}

		/// A clickable widget: a box collider at (x, y) and a label for the dump.
		static GameObject Widget(string name, Transform parent, float x, float y, string text = null) {
			GameObject go = new GameObject(name);
			go.layer = UILayer;
			// With no parent the widget sits at the scene root, and its local position is also its
			// world position.
			if (parent != null) go.transform.parent = parent;
			go.transform.localPosition = new Vector3(x, y, 0f);
			BoxCollider box = go.AddComponent<BoxCollider>();
			// The boxes are 110 by 36. Buttons are spaced 120 apart across (-300, -180, -60, 60)
			// and rows 40 apart, which leaves gaps of 10 and 4 units so neighbouring colliders
			// never overlap.
			box.size = new Vector3(110f, 36f, 1f);
			// NumberField and PopupList pass no text, then add their own UILabel and hand it to
			// the input or list.
			if (text != null) go.AddComponent<UILabel>().text = text;
			return go;
		}

		/// A label only (not clickable).
		static GameObject Label(string name, Transform parent, float x, float y, string text) {
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.parent = parent;
			go.transform.localPosition = new Vector3(x, y, 0f);
			go.AddComponent<UILabel>().text = text;
			return go;
		}

		/// <summary>
		/// The UINumberInput writes to the label made here. The format string sets the shown
		/// precision, such as "0" for whole numbers and "0.0" for the cooldown.
		/// </summary>
		static UINumberInput NumberField(string name, Transform parent, float x, float y, float value, float max, string format) {
			GameObject go = Widget(name, parent, x, y);
			UINumberInput input = go.AddComponent<UINumberInput>();
			input.label = go.AddComponent<UILabel>();
			input.initialValue = value;
			input.maxValue = max;
			input.format = format;
			return input;
		}

		/// <summary>
		/// The items are copied into a new List, so the caller's array is not the list's storage.
		/// </summary>
		static UIPopupList PopupList(string name, Transform parent, float x, float y, params string[] items) {
			GameObject go = Widget(name, parent, x, y);
			UIPopupList list = go.AddComponent<UIPopupList>();
			list.textLabel = go.AddComponent<UILabel>();
			list.items = new List<string>(items);
			return list;
		}

		/// <summary>
		/// Returns the added component, so a caller can set a field such as index or DEBUGTween in
		/// the same expression.
		/// </summary>
		static T Button<T>(string name, Transform parent, float x, float y, string text) where T : Component {
			return Widget(name, parent, x, y, text).AddComponent<T>();
		}

		/// The debug panel: the Debug button slides the DEBUG panel in, Return slides it out. The
		/// editor's fields are found by name (ArDebugEditor, ArRandomLoadout).
		static void DebugPanel() {
			GameObject panel = new GameObject("DEBUG");
			// With one unit per pixel, x 2000 is off screen for any screen narrower than 4000
			// pixels, so the panel starts hidden to the right.
			Vector3 hidden = new Vector3(2000f, 0f, 0f);
			panel.transform.localPosition = hidden;
			TweenPosition tween = panel.AddComponent<TweenPosition>();
			tween.from = hidden;
			tween.to = Vector3.zero;
			tween.duration = 0.3f;
			// Disabled so the slide does not play at start; the buttons below are handed this
			// tween to run it.
			tween.enabled = false;
			Transform p = panel.transform;

			// The Debug button has no parent, so it stays on screen while the panel is hidden. The
			// Return button is a child of the panel and slides in and out with it; both share one
			// tween.
			Button<ArDebugButtons>("Debug (Button)", null, -420f, 290f, "DEBUG").DEBUGTween = tween;
			Button<ArDebugButtons>("Return (Button)", p, -420f, 250f, "RETURN").DEBUGTween = tween;

			// module editor
			PopupList("Module Type", p, -300f, 250f, "Slash", "Bullet", "Uppercut", "Shotgun", "Closeburst", "Downslam", "Drone", "Boomerang", "Meteor", "Shockwave");
			NumberField("Damage Value", p, -300f, 210f, 100f, 9999f, "0");
			NumberField("Cooldown Value", p, -300f, 170f, 3f, 99f, "0.0");
			NumberField("Use Value", p, -300f, 130f, 3f, 99f, "0");
			string[] modifierNames = { "None", "Knockback", "Launch", "Fire", "Lightning", "ExplodeOnDeath", "Gravity", "AreaDamage", "Frost", "Stun", "Acid", "Multistrike", "Cross", "Pierce", "Drain" };
			// Four modifier rows step down 40 each: i = 0 gives y 250 and i = 3 gives 250 - 120 =
			// 130. Each row pairs a modifier list at x -180 with a rank list at x -60.
			for (int i = 0; i < 4; i++) {
				PopupList("Modifier List " + (i + 1), p, -180f, 250f - 40f * i, modifierNames);
				PopupList("Modifier Rank " + (i + 1), p, -60f, 250f - 40f * i, "I", "II", "III");
			}
			for (int i = 0; i < 4; i++) {
				// Slot buttons sit at x -300, -180, -60 and 60, with index 0 to 3.
				Button<ArDebugSlotButton>("Slot " + (i + 1), p, -300f + 120f * i, 80f, "SLOT " + (i + 1)).index = i;
			}

			// plugin editor
			GameObject plugins = new GameObject("PLUGINS");
			plugins.transform.parent = p;
			// The plugin group is raised 20, so its row at local y 0 sits at panel y 20, between
			// the slot row (80) and the loadout buttons (-40).
			plugins.transform.localPosition = new Vector3(0f, 20f, 0f);
			PopupList("Plugin Type", plugins.transform, -300f, 0f, "Offensive", "Defensive", "Utility", "Drone", "Singleuse");
			NumberField("Plugin Rank", plugins.transform, -180f, 0f, 1f, 20f, "0");
			for (int i = 0; i < 2; i++) {
				// Two plugin slots, index 0 and 1, at x -60 and 60 inside the group.
				Button<ArDebugPluginButton>("Plugin Slot " + (i + 1), plugins.transform, -60f + 120f * i, 0f, "PLUGIN " + (i + 1)).index = i;
			}

			// loadout buttons
			Button<ArDebugClearButton>("Clear", p, -300f, -40f, "CLEAR");
			Button<ArDebugSaveButton>("Save", p, -180f, -40f, "SAVE");
			Button<ArDebugLoadButton>("Load", p, -60f, -40f, "LOAD");
			Button<ArDebugStashButton>("Stash", p, 60f, -40f, "STASH");
			// The rank field takes 1 to 20 and starts at 1, the same range as the plugin rank
			// field.
			NumberField("Random Rank", p, -300f, -80f, 1f, 20f, "0");
			Button<ArRandomLoadout>("Random Loadout", p, -180f, -80f, "RANDOM");

			// tier starts
			Button<ArCheatButtons>("Sunset", p, -300f, -120f, "SUNSET").myTier = ArCheatButtons.CheatTier.SUNSET;
			// Each cheat button differs from the others only in its myTier value.
			Button<ArCheatButtons>("Glitch", p, -180f, -120f, "GLITCH").myTier = ArCheatButtons.CheatTier.GLITCH;
			Button<ArCheatButtons>("Cpu", p, -60f, -120f, "CPU").myTier = ArCheatButtons.CheatTier.CPU;
		}

		/// The keepers of saved gear: the loadout (saved on every change), the stash and the unique
		/// drop mask.
		static void SaveKeepers() {
			GameObject keepers = new GameObject("Save Keepers");
			// All four keepers share one object, so a component on it can reach the others through
			// GetComponent. DebugScene and SaveScene both build this same set.
			keepers.AddComponent<ArSaveManager>();
			keepers.AddComponent<ArLoadout>();
			keepers.AddComponent<ArInventory>();
			keepers.AddComponent<ArUniqueDropTable>();
		}

		/// The debug panel over the loadout, the generator screens (keys), a movable object
		/// (ArDebugMove), a door (OpenDoor, key B) and ArDebug.
		[Scene]
		public static void DebugScene() {
			UICameraObject();
			SaveKeepers();
			DebugPanel();

			GameObject moduleGen = new GameObject("Module Gen");
			// Each generator gets a GUIText on its own object as its display.
			moduleGen.AddComponent<ArDebugModuleGen>().debugDisplay = moduleGen.AddComponent<GUIText>();
			GameObject pluginGen = new GameObject("Plugin Gen");
			pluginGen.AddComponent<ArDebugPluginGen>().debugDisplay = pluginGen.AddComponent<GUIText>();

			// a perspective camera on the world objects, so their moves show on screen
			Camera world = MakeCamera("World Camera", false, false, 1 << WorldLayer);
			// Depth -1 draws this camera before any camera of greater depth, so those later
			// cameras draw over the world view.
			world.depth = -1f;
			GameObject mover = new GameObject("Mover");
			mover.layer = WorldLayer;
			// The mover and the door stand 4 units apart, at x -2 and x 2 on either side of the
			// origin.
			mover.transform.position = new Vector3(-2f, 0f, 0f);
			mover.AddComponent<ArDebugMove>();

			GameObject door = new GameObject("Door");
			door.layer = WorldLayer;
			door.transform.position = new Vector3(2f, 0f, 0f);
			door.AddComponent<BoxCollider>();
			Rigidbody body = door.AddComponent<Rigidbody>();
			// The body stays non-kinematic but without gravity, so the door does not fall.
			body.useGravity = false;
			door.AddComponent<OpenDoor>();

			new GameObject("ArDebug").AddComponent<ArDebug>();
		}

		/// The keepers, the store (slots 0-2 modules, 3 a plugin, its respin button), the
		/// error-feedback option box, the menu's first-visit mark, and the debug panel to make gear
		/// to save.
		[Scene]
		public static void SaveScene() {
			UICameraObject();
			SaveKeepers();
			new GameObject("Menu Initializer").AddComponent<ArMenuInitializer>();

			GameObject store = new GameObject("STORE");
			// The store sits 200 below centre, and its children inherit that offset.
			store.transform.localPosition = new Vector3(0f, -200f, 0f);
			GameObject items = new GameObject("ITEMS");
			items.transform.parent = store.transform;
			GameObject itemGrid = new GameObject("Item Grid");
			itemGrid.transform.parent = items.transform;
			GameObject priceGrid = new GameObject("Price Grid");
			priceGrid.transform.parent = items.transform;
			for (int i = 0; i < 4; i++) {
				// The four items sit at x 200, 280, 360 and 440. Each item's price label sits 40
				// below it in the price grid.
				GameObject item = Widget("Item " + (i + 1), itemGrid.transform, 200f + 80f * i, 0f);
				item.AddComponent<ArDragSource>();
				item.AddComponent<ArPosition>();
				ArEquipmentHolder holder = item.AddComponent<ArEquipmentHolder>();
				holder.source = ArEquipmentHolder.Source.STANDALONE;
				// Slots 0 to 2 hold modules; slot 3 (i = 3) holds a plugin.
				holder.type = i < 3 ? ArEquipment.EquipmentType.MODULE : ArEquipment.EquipmentType.PLUGIN;
				Label("Price " + (i + 1), priceGrid.transform, 200f + 80f * i, -40f, "");
			}
			GameObject respin = Widget("RE-SPIN", store.transform, 200f, -80f, "RE-SPIN");
			respin.AddComponent<ArRespinButton>();
			// This label is a child of the respin button, so it sits 40 below the button, at store
			// position (200, -120).
			Label("reSpin_price", respin.transform, 0f, -40f, "");
			store.AddComponent<ArStoreManager>();

			// The error-feedback box has no parent, so (300, 250) is its place on screen, top
			// right of centre.
			GameObject feedback = Widget("Error Feedback", null, 300f, 250f);
			feedback.AddComponent<UICheckbox>();
			Label("Label", feedback.transform, 0f, 0f, "");
			feedback.AddComponent<ArErrorFeedbackButton>();

			DebugPanel();
		}

		/// <summary>
		/// Places the object at z 0 in world space, with no parent and the default layer.
		/// </summary>
		static GameObject Thing(string name, float x, float y) {
			GameObject go = new GameObject(name);
			go.transform.position = new Vector3(x, y, 0f);
			return go;
		}

		static MeshRenderer Painted(GameObject go) {
			MeshRenderer r = go.AddComponent<MeshRenderer>();
			// Each call makes a new material and assigns it as the shared one, so setting its
			// colour touches only this object.
			r.sharedMaterial = new Material(Shader.Find("Diffuse"));
			return r;
		}

		/// The demo and test components, each on a plain object of its own.
		[Scene]
		public static void DemoScene() {
			MakeCamera("Main Camera", true, false);
			// A blank object made a prefab. The prefab array and the five sphere makers all use it
			// as their prefab.
			GameObject sphere = Engine.MakePrefab(new GameObject("Sphere"));

			GameObject spinner = Thing("Spinner", -6f, 3f);
			Rigidbody body = spinner.AddComponent<Rigidbody>();
			body.useGravity = false;
			// The child starts at the spinner's position, so its local offset is zero once
			// parented.
			Thing("Spinner Child", -6f, 3f).transform.parent = spinner.transform;
			spinner.AddComponent<AddSomeForce>();

			Thing("Storage Cube", -4f, 3f).AddComponent<AdditionalDataStorage>();

			ArrayOfPrefabs array = Thing("Prefab Array", -2f, 3f).AddComponent<ArrayOfPrefabs>();
			array.style = new GUIStyle();
			array.prefabs = new[] { sphere.transform };
			array.aTextAsset = new TextAsset("a text asset");

			// The pointer stands at the origin, between ball 1 at (0, 3) and ball 2 at (2, 1).
			Transform ball1 = Thing("Ball 1", 0f, 3f).transform, ball2 = Thing("Ball 2", 2f, 1f).transform;
			CentreAndPointMe pointer = Thing("Pointer", 0f, 0f).AddComponent<CentreAndPointMe>();
			pointer.ball1 = ball1;
			pointer.ball2 = ball2;

			GameObject colour = Thing("Colour Cube", 4f, 3f);
			Painted(colour).sharedMaterial.color = Color.white;
			colour.AddComponent<UniqueIdentifier>();
			colour.AddComponent<ColorMe>();

			for (int i = 0; i < 5; i++) {
				// The sphere makers stand 2 apart along y -1, at x -6, -4, -2, 0 and 2.
				Thing("Sphere Maker " + (i + 1), -6f + 2f * i, -1f).AddComponent<CreateChildSphere>().prefab = sphere.transform;
			}

			GameObject textureMaker = Thing("Texture Maker", -6f, -3f);
			Painted(textureMaker);
			CreateTexture createTexture = textureMaker.AddComponent<CreateTexture>();
			createTexture.referenceTexture = Blank("Reference");
			KeepAReference keeper = Thing("Keeper", -4f, -3f).AddComponent<KeepAReference>();
			// The keeper holds the texture maker both as a GameObject and as its CreateTexture
			// component.
			keeper.reference = textureMaker;
			keeper.createTextureTest = createTexture;

			GameObject deleter = Thing("Deleter", -2f, -3f);
			deleter.AddComponent<DeletedComponent>();
			deleter.AddComponent<DeleteComponent>();

			GameObject check = Thing("Deserializing Check", 0f, -3f);
			check.AddComponent<UniqueIdentifier>();
			check.AddComponent<IsDeserializing>();

			Thing("Event Test", 2f, -3f).AddComponent<EventTest>();

			GameObject interactible = Thing("Test Interactible", 4f, -3f);
			interactible.AddComponent<ArPosition>();
			interactible.AddComponent<TestInteractible>();

			ArEquipmentHolder holder = Thing("Holder Flipper", 6f, -3f).AddComponent<ArEquipmentHolder>();
			holder.source = ArEquipmentHolder.Source.STANDALONE;
			holder.draggable = false;
			holder.gameObject.AddComponent<TestModulePluginHolder>();

			// the fist's strike is a close-burst delivery from the pool, with its launch sound
			GameObject managers = new GameObject("Managers");
			ArSoundManager sound = managers.AddComponent<ArSoundManager>();
			sound.lowPrioritySource = managers.AddComponent<AudioSource>();
			sound.hiPrioritySource = managers.AddComponent<AudioSource>();
			sound.menuSource = managers.AddComponent<AudioSource>();
			// At 44100 samples a second, 4410 mono samples make a 0.1 s clip. Only the close-burst
			// slot of the attack clips is set.
			sound.attackClips = new ArSoundManager.Attacks { closeBurst = new ArSoundManager.SoundClip { clip = new[] { AudioClip.Create("CloseBurst", 4410, 1, 44100, false, false) } } };
			GameObject burst = new GameObject("CloseBurst Delivery");
			burst.AddComponent<ArPosition>();
			burst.AddComponent<SphereCollider>().isTrigger = true;
			burst.AddComponent<BoneAnimation>().AddClip("Burst", 0.5f, false);
			burst.AddComponent<ArBoneAnimation>();
			ArAttackDelivery delivery = burst.AddComponent<ArAttackDelivery>();
			delivery.lifeTime = 0.5f;
			// The burst lives 0.5 s, the same length as its "Burst" clip.
			delivery.forceFromCenter = true;
			managers.AddComponent<ArAttackPrefabs>().closeBurstDeliveryPrefab = delivery;
			// The delivery is made a prefab only after all its components are set, so the prefab
			// carries the full setup.
			Engine.MakePrefab(burst);

			GameObject fist = Thing("Demo Fist", -3f, 0f);
			// Moved 4 along z, so the fist stands at (-3, 0, 4).
			fist.transform.position += new Vector3(0f, 0f, 4f);
			fist.layer = ArTypes.Layers.ENEMY;
			BoneAnimation fistClips = fist.AddComponent<BoneAnimation>();
			fistClips.AddClip("Idle", 1f, true);
			fistClips.AddClip("Tell", 2f, false);
			// The "AttackTag" trigger fires half way through the 1 s punch, after a 2 s tell clip.
			fistClips.AddClip("Punch", 1f, false, (0.5f, "AttackTag"));
			fist.AddComponent<ArBoneAnimation>();
			fist.AddComponent<ArCharacter>().health = 100f;
			fist.AddComponent<ArAttacker>();
			fist.AddComponent<DemoFist>();

			GameObject statue = Thing("Demo Statue", 3f, 0f);
			statue.transform.position += new Vector3(0f, 0f, 4f);
			statue.layer = ArTypes.Layers.ENEMY;
			BoneAnimation statueClips = statue.AddComponent<BoneAnimation>();
			statueClips.AddClip("Idle", 1f, true);
			statueClips.AddClip("WantsGame", 1f, true);
			statueClips.AddClip("Fight", 1f, true);
			// Both escape tags fire at 0.9 s of their 1 s clips, near each clip's end.
			statueClips.AddClip("Exit", 1f, false, (0.9f, "EscapeStartTag"));
			statueClips.AddClip("Escape", 1f, false, (0.9f, "EscapeEndTag"));
			statue.AddComponent<ArBoneAnimation>();
			// Health is 1000 here, against the fist's 100.
			statue.AddComponent<ArCharacter>().health = 1000f;
			statue.AddComponent<DemoPunchingStatue>();
		}
	}
}
