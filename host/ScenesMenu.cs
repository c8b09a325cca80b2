// MainMenuScene: the menu's state machine and panels (options, store, raid, inventory, tooltips,
// popups, sharing) built from the game's own components, with blank placeholder art. World units
// are screen pixels: the menu camera is orthographic, 640 high, centred on the screen.
using System;
using System.Reflection;
using UnityEngine;

namespace GameHost {
	public static partial class Scenes {
		/// The layers of the menu's NGUI widgets, of every scene's drag sources, drop spots and
		/// draggables (ArDragDropControls raycasts layer 30), and of the share render that the menu
		/// camera does not draw.
		public const int MenuUILayer = ArTypes.Layers.HUD, DragLayer = ArTypes.Layers.DRAGGABLE, ShareLayer = 29;

		/// <summary>
		/// Builds the whole main menu under one "Menu" object, and the order of the builder calls
		/// matters. MenuBackground must run first because the options and store rooms are parented
		/// to the transform it returns. MenuInventory must run before MenuTooltips, which looks up
		/// "Inventory Panel" and its children by name under the camera. MenuShare needs the manager
		/// that MenuTooltips returns. Depths along z keep the panels apart: popups at 2, tooltips
		/// 3, inventory 5, main and overhead 10, the side panels 20 and the background 500.
		/// </summary>
		[Scene]
		public static void MainMenuScene() {
			GameObject menu = new GameObject("Menu");
			// The state manager, initializer and inventory share the root object; the state
			// manager is the one given the menu camera below.
			ArMenuStateManager state = menu.AddComponent<ArMenuStateManager>();
			menu.AddComponent<ArMenuInitializer>();
			menu.AddComponent<ArInventory>();

			// the menu camera, which NGUI and the drag and drop both go through
			Camera cam = MakeCamera("Menu Camera", true, true, (1 << MenuUILayer) | (1 << DragLayer));
			cam.transform.parent = menu.transform;
			cam.transform.localPosition = Vector3.zero;
			// Half the screen height: with a 640-pixel screen the size is 320, so the view spans y
			// -320 to 320 and one world unit is one pixel.
			cam.orthographicSize = Settings.ScreenHeight / 2f;
			cam.gameObject.layer = MenuUILayer;
			UICamera ui = cam.gameObject.AddComponent<UICamera>();
			// NGUI sends touch and click events only to colliders on the menu UI and drag layers,
			// the same two layers the camera draws.
			ui.eventReceiverMask = (1 << MenuUILayer) | (1 << DragLayer);
			state.menuCamera = ui;
			Transform camT = cam.transform;

			MenuManagers(menu.transform, cam);
			// One set of prefabs is built here and shared by every builder that needs a draggable,
			// holder, popup button or tooltip.
			MenuPrefabs prefabs = new MenuPrefabs();

			Transform background = MenuBackground(camT);
			MenuGrid(camT);
			MenuOverhead(camT, prefabs);
			MenuOptions(camT, background);
			MenuStore(camT, background, prefabs);
			MenuRaid(camT);
			MenuInventory(camT, prefabs);
			ArTooltipManager tooltips = MenuTooltips(menu.transform, camT, prefabs);
			MenuPopups(camT, prefabs);
			MenuShare(menu.transform, tooltips, prefabs);

			// The debug panel holds an unlocks anchor that starts inactive.
			Transform cheats = Obj("!DEBUG Panel", camT, new Vector3(0f, 0f, 10f)).transform;
			Obj("Anchor (Unlocks)", cheats, Vector3.zero).SetActive(false);
			MenuArt(menu, background);
		}

		/// <summary>
		/// Builds the sound, save and drag-and-drop managers on a "Managers" child, plus a looping
		/// music source on its own object. The three sound sources are separate AudioSources on one
		/// object, so each can play independently of the others.
		/// </summary>
		static void MenuManagers(Transform root, Camera cam) {
			GameObject managers = Obj("Managers", root, Vector3.zero);
			ArSoundManager sound = managers.AddComponent<ArSoundManager>();
			sound.lowPrioritySource = managers.AddComponent<AudioSource>();
			sound.hiPrioritySource = managers.AddComponent<AudioSource>();
			sound.menuSource = managers.AddComponent<AudioSource>();
			// 4410 samples at 44100 Hz in one channel make a blank clip of 0.1 seconds, given to
			// every sound slot.
			FillSoundClips(sound, AudioClip.Create("Blank Sound", 4410, 1, 44100, false, false));

			managers.AddComponent<ArSaveManager>();
			ArDragDropControls drag = managers.AddComponent<ArDragDropControls>();
			drag.dragDropCamera = cam;
			// The drag controls use this one camera both to drag through and as their only source
			// camera.
			drag.sourceCameras = new System.Collections.Generic.List<Camera> { cam };

			GameObject music = Obj("Menu Music", root, Vector3.zero);
			AudioSource source = music.AddComponent<AudioSource>();
			// 44100 × 60 samples at 44100 Hz make a 60-second stereo clip; the last argument
			// creates it as a streamed clip.
			source.clip = AudioClip.Create("Menu Theme", 44100 * 60, 2, 44100, false, true);
			source.loop = true;
			music.AddComponent<ArMenuMusicManager>();
		}

		/// Every SoundClip of every group gets the one placeholder clip, as the inspector would hold them.
		static void FillSoundClips(ArSoundManager sound, AudioClip clip) {
			// Every public instance field of the sound manager other than its AudioSources is
			// taken as a group of clips, so its type must have a constructor without arguments for
			// Activator to build the holder.
			foreach (FieldInfo group in typeof(ArSoundManager).GetFields(BindingFlags.Public | BindingFlags.Instance)) {
				if (group.FieldType == typeof(AudioSource)) continue;
				object holder = Activator.CreateInstance(group.FieldType);
				foreach (FieldInfo f in group.FieldType.GetFields(BindingFlags.Public | BindingFlags.Instance)) {
					// Inside a group only fields of type SoundClip are filled; each gets a
					// one-element clip array, and menuSound is true only in the group named
					// "menuClips".
					if (f.FieldType == typeof(ArSoundManager.SoundClip))
						f.SetValue(holder, new ArSoundManager.SoundClip { clip = new[] { clip }, menuSound = group.Name == "menuClips" });
				}
				// The holder is assigned to the manager only after all of its clips are set,
				// replacing whatever the field held.
				group.SetValue(sound, holder);
			}
		}

		// ---- title and background (ArMenuStateManager's FIND_BLASTSHIELD, FIND_TAPTOPLAY, FIND_BACKGROUND_TWEEN)
		static Transform MenuBackground(Transform camT) {
			// The background starts centred at depth 500; its tween, disabled until played, moves
			// it 1368 to the right in half a second. The rooms sit 1368 to either side, so a move
			// of that distance brings one of them to the centre.
			GameObject panel = Obj("Background Panel", camT, new Vector3(0f, 0f, 500f));
			Tween<TweenPosition>(panel, new Vector3(0f, 0f, 500f), new Vector3(1368f, 0f, 500f), 0.5f);

			// The title cover is a screen-sized 960 by 640 collider with a button on it, so a tap
			// anywhere on it reaches that button.
			GameObject title = Obj("BLASTSHIELDS", panel.transform, new Vector3(0f, 0f, -1f));
			Box(title, 960f, 640f);
			title.AddComponent<ArMenuButton>();
			for (int i = 1; i <= 8; i++) {
				// Eight shields stacked 80 apart from the top: i = 1 sits at y 280 and i = 8 at
				// 280 - 7 × 80 = -280.
				float y = 280f - (i - 1) * 80f;
				GameObject shield = Obj("blastShield_" + i, title.transform, new Vector3(0f, y, 0f));
				// Even shields slide out to the right and odd ones to the left, 960 units, a full
				// screen width, in 0.15 seconds.
				Tween<TweenPosition>(shield, new Vector3(0f, y, 0f), new Vector3(i % 2 == 0 ? 960f : -960f, y, 0f), 0.15f);
			}
			GameObject tap = Label(panel.transform, "TAPTOPLAY", new Vector3(0f, -200f, -2f), "TAP TO PLAY");
			// Unlike the builders' tweens this one is left enabled, so the label pulses between
			// alpha 0.2 and 1 from the start.
			TweenAlpha pulse = tap.AddComponent<TweenAlpha>();
			pulse.from = 0.2f; pulse.to = 1f; pulse.style = UITweener.Style.PingPong;
			// The caller parents the options and store rooms to this transform, so they travel
			// with the background.
			return panel.transform;
		}

		// ---- the four grid buttons and the campaign return (ArMenuButtonGrid, FIND_CAMPAIGN_RETURN)
		static void MenuGrid(Transform camT) {
			GameObject main = Obj("Main Panel", camT, new Vector3(0f, 0f, 10f));
			// The left anchor sits 480 left of centre, the left edge of a 960-wide screen, and
			// everything in the grid is placed from there.
			GameObject left = Obj("Anchor (Left)", main.transform, new Vector3(-480f, 0f, 0f));
			// The return button waits at local x -200, world -680, off the left edge, and slides
			// to local 120, world -360.
			MenuReturn(left.transform, new Vector3(-200f, -250f, 0f), new Vector3(120f, -250f, 0f));

			GameObject grid = Obj("Button Grid", left.transform, new Vector3(-600f, 0f, 0f));
			// The grid waits 600 further left and slides in to the anchor over 0.3 seconds.
			Tween<TweenPosition>(grid, new Vector3(-600f, 0f, 0f), Vector3.zero, 0.3f);
			grid.AddComponent<ArMenuButtonGrid>();
			// Four rows 90 apart, from y 150 down to -120.
			float[] rows = { 150f, 60f, -30f, -120f };
			for (int i = 0; i < 4; i++) {
				GameObject button = Obj("Button " + (i + 1), grid.transform, new Vector3(-400f, rows[i], 0f));
				GameObject screen = Obj("SCREEN", button.transform, Vector3.zero);
				Box(screen, 300f, 70f);
				ArMenuButton menuButton = screen.AddComponent<ArMenuButton>();
				// As built, the position tween has both ends at zero and so moves nothing; the
				// alpha tween fades the button in from 0 to 1.
				menuButton.positionTween = Tween<TweenPosition>(screen, Vector3.zero, Vector3.zero, 0.2f);
				menuButton.alphaTween = Fade(screen, 0f, 1f, 0.15f);
				menuButton.textName = Label(screen.transform, "Label", new Vector3(0f, 5f, -5f), "").GetComponent<UILabel>();
				Obj("Screen_bg", screen.transform, Vector3.zero).AddComponent<UISlicedSprite>();
			}
		}

		/// A "Return (Button)": an ArMenuButton that slides in from off the screen.
		static ArMenuButton MenuReturn(Transform parent, Vector3 hidden, Vector3 shown) {
			// The button starts at the hidden position, and its tween runs from hidden to shown
			// over a quarter second, so playing it forward brings the button on screen.
			GameObject button = Obj("Return (Button)", parent, hidden);
			Box(button, 160f, 50f);
			Label(button.transform, "Label", new Vector3(0f, 0f, -1f), "RETURN");
			ArMenuButton menuButton = button.AddComponent<ArMenuButton>();
			menuButton.positionTween = Tween<TweenPosition>(button, hidden, shown, 0.25f);
			return menuButton;
		}

		// ---- the HUD along the top: loadout slots, scrap, the menu help (FIND_HUD_TWEEN, FIND_MAIN_HELP_TWEEN)
		static void MenuOverhead(Transform camT, MenuPrefabs prefabs) {
			// The overhead panel sits 440 below centre, so its children are placed from y -440.
			GameObject overhead = Obj("Overhead Panel", camT, new Vector3(0f, -440f, 10f));
			GameObject hud = Obj("OVERHEAD TWEEN", overhead.transform, new Vector3(0f, 850f, 0f));
			// The HUD starts at local y 850, world 410, above the screen's top at 320, and slides
			// down to local 700, world 260, in half a second.
			Tween<TweenPosition>(hud, new Vector3(0f, 850f, 0f), new Vector3(0f, 700f, 0f), 0.5f);
			GameObject loadout = Obj("Loadout", hud.transform, Vector3.zero);
			for (int i = 0; i < 4; i++) {
				// Four module slots 100 apart at x -330, -230, -130 and -30, with slot indices 0
				// to 3 and the module draggable; each also gets an equipment button and rarity
				// borders.
				GameObject slot = LoadoutSlot(loadout, "Module Slot " + (i + 1), new Vector3(-330f + 100f * i, 0f, 0f), ArEquipment.EquipmentType.MODULE, i, prefabs.moduleDrag, false);
				slot.AddComponent<ArEquipmentButton>();
				RarityBorders(slot);
			}
			// Two plugin slots continue the row at x 70 and 170 with indices 0 and 1, using the
			// plugin draggable and a plugin button instead.
			for (int i = 0; i < 2; i++) LoadoutSlot(loadout, "Plugin Slot " + (i + 1), new Vector3(70f + 100f * i, 0f, 0f), ArEquipment.EquipmentType.PLUGIN, i, prefabs.pluginDrag, false).AddComponent<ArPluginButton>();

			GameObject scrap = Label(hud.transform, "Scrap (Label)", new Vector3(300f, 0f, 0f), "0");
			scrap.AddComponent<ArScrapIndicator>().gameplay = false;

			// At local y 730 the help anchor sits at world y 290, inside the top of the screen;
			// its fade starts disabled.
			GameObject anchor = Obj("Anchor (Help Button)", overhead.transform, new Vector3(440f, 730f, 0f));
			GameObject help = HelpButton(anchor.transform, "Help Button (Menu)", Vector3.zero, ArHelpButton.HelpType.MENU);
			Fade(help, 0f, 1f, 0.3f);
		}

		/// The children ArRarityIndicator finds.
		static void RarityBorders(GameObject go) {
			go.AddComponent<ArRarityIndicator>();
			foreach (string side in new[] { "Left", "Right" }) {
				// The borders sit 45 to either side of the centre, each with a sliced colour
				// sprite and a plain sprite beneath it.
				GameObject border = Obj(side + " Border", go.transform, new Vector3(side == "Left" ? -45f : 45f, 0f, 0f));
				Obj(side + " Border (Color)", border.transform, Vector3.zero).AddComponent<UISlicedSprite>();
				Obj(side + " Border (Sprite)", border.transform, Vector3.zero).AddComponent<UISprite>();
			}
		}

		// ---- options, shown when the background slides left (FIND_OPTIONS_BUTTON)
		static void MenuOptions(Transform camT, Transform background) {
			// The options panel holds only the return button; the controls live on the background,
			// in the room 1368 right of the main view.
			GameObject panel = Obj("Options Panel", camT, new Vector3(0f, 0f, 20f));
			GameObject top = Obj("TOP", Obj("OPTIONS", panel.transform, Vector3.zero).transform, Vector3.zero);
			// Hidden at x -700 and shown at -380, the same two positions the store and raid return
			// buttons use.
			MenuReturn(top.transform, new Vector3(-700f, -250f, 0f), new Vector3(-380f, -250f, 0f));

			// the options room, beside the main one on the background
			Transform room = Obj("OPTIONS ROOM", background, new Vector3(1368f, 0f, -1f)).transform;
			// Sound and music each get a slider and a mute checkbox on one row, y 150 for sound
			// and 100 for music; soundType picks which one each control drives.
			Slider(room, "Sound Slider", new Vector3(100f, 150f, 0f)).AddComponent<ArSoundMusicSlider>().soundType = ArTypes.MainMenu.SoundType.SOUND;
			Slider(room, "Music Slider", new Vector3(100f, 100f, 0f)).AddComponent<ArSoundMusicSlider>().soundType = ArTypes.MainMenu.SoundType.MUSIC;
			Checkbox(room, "Sound Mute", new Vector3(330f, 150f, 0f), false, "MUTE").AddComponent<ArSoundMusicButton>().soundType = ArTypes.MainMenu.SoundType.SOUND;
			Checkbox(room, "Music Mute", new Vector3(330f, 100f, 0f), false, "MUTE").AddComponent<ArSoundMusicButton>().soundType = ArTypes.MainMenu.SoundType.MUSIC;

			GameObject quality = Obj("Quality", room, new Vector3(0f, 40f, 0f));
			quality.AddComponent<ArQualityButtons>();
			// Both quality tiers use the quality object as their radio root, so NGUI keeps only
			// one checked; LOW starts checked.
			Checkbox(quality.transform, "Tier 1", new Vector3(100f, 0f, 0f), true, "LOW", quality.transform);
			Checkbox(quality.transform, "Tier 2", new Vector3(250f, 0f, 0f), false, "HIGH", quality.transform);

			Checkbox(room, "Error Feedback", new Vector3(150f, -10f, 0f), true, "ERROR FEEDBACK").AddComponent<ArErrorFeedbackButton>();
			Button(room, "Credits (Button)", new Vector3(150f, -60f, 0f), "CREDITS").AddComponent<ArCreditsButton>();
			HelpButton(room, "Help Button (Options)", new Vector3(420f, 150f, 0f), ArHelpButton.HelpType.OPTIONS);

			// The login checkboxes start checked and have no label text; their target picks
			// Facebook or Twitter.
			Checkbox(room, "Facebook (Login)", new Vector3(-250f, 150f, 0f), true, "").AddComponent<ArSocialButton>().target = ArShare.Target.FACEBOOK;
			Checkbox(room, "Twitter (Login)", new Vector3(-250f, 100f, 0f), true, "").AddComponent<ArSocialButton>().target = ArShare.Target.TWITTER;
			Button(room, "Facebook (Button)", new Vector3(-250f, 40f, 0f), "FACEBOOK").AddComponent<FacebookButton>();
			Button(room, "Twitter (Button)", new Vector3(-250f, -10f, 0f), "TWITTER").AddComponent<TwitterButton>();
			Button(room, "Share (Button)", new Vector3(-250f, -60f, 0f), "SHARE").AddComponent<ArOldShareButton>();
		}

		// ---- the store, shown when the background slides right (FIND_STORE_BUTTON, ArStoreManager's FIND_*)
		static void MenuStore(Transform camT, Transform background, MenuPrefabs prefabs) {
			GameObject panel = Obj("Store Panel", camT, new Vector3(0f, 0f, 20f));
			GameObject store = Obj("STORE", panel.transform, Vector3.zero);
			MenuReturn(store.transform, new Vector3(-700f, -250f, 0f), new Vector3(-380f, -250f, 0f));

			// The store room sits 1368 left of the main view on the background, mirroring the
			// options room.
			Transform room = Obj("STORE ROOM", background, new Vector3(-1368f, 0f, -1f)).transform;
			GameObject manager = Obj("Store", room, Vector3.zero);
			GameObject items = Obj("ITEMS", manager.transform, Vector3.zero);
			GameObject itemGrid = Obj("Item Grid", items.transform, Vector3.zero);
			GameObject priceGrid = Obj("Price Grid", items.transform, Vector3.zero);
			// Four items 150 apart at x -300, -150, 0 and 150. The first three hold modules and
			// the last a plugin, and that choice also picks which store draggable each one drags.
			for (int i = 0; i < 4; i++) {
				bool module = i < 3;
				Vector3 pos = new Vector3(-300f + 150f * i, 80f, 0f);
				// Items go on the drag layer so the drag controls' raycast can hit them.
				GameObject item = Obj("Item " + (i + 1), itemGrid.transform, pos, DragLayer);
				Box(item, 100f, 80f);
				ArEquipmentHolder holder = item.AddComponent<ArEquipmentHolder>();
				holder.source = ArEquipmentHolder.Source.STANDALONE;
				holder.type = module ? ArEquipment.EquipmentType.MODULE : ArEquipment.EquipmentType.PLUGIN;
				item.AddComponent<ArDragSource>().dragObjectPrefab = module ? prefabs.storeModuleDrag : prefabs.storePluginDrag;
				IconSpawners(item);
				item.AddComponent<ArHolderButton>();
				// Each price label sits 70 below its item, at y 10, in a separate grid.
				Label(priceGrid.transform, "Price " + (i + 1), pos + new Vector3(0f, -70f, 0f), "");
			}
			GameObject respin = Button(manager.transform, "RE-SPIN", new Vector3(300f, -30f, 0f), "RE-SPIN");
			respin.AddComponent<ArRespinButton>();
			Label(respin.transform, "reSpin_price", new Vector3(0f, -30f, 0f), "");
			HelpButton(room, "Help Button (Store)", new Vector3(420f, 150f, 0f), ArHelpButton.HelpType.STORE);
			// The store manager is added last: Unity runs Awake inside AddComponent on an active
			// object, so the items, prices and re-spin button already exist when that happens.
			manager.AddComponent<ArStoreManager>();
		}

		// ---- raid setup (FIND_RAID_RETURN_BUTTON, FIND_RAID_BUTTON, ArRaidOptions' FIND_*)
		static void MenuRaid(Transform camT) {
			GameObject panel = Obj("Raid Panel", camT, new Vector3(0f, 0f, 20f));
			GameObject raid = Obj("RAID", panel.transform, Vector3.zero);
			MenuReturn(raid.transform, new Vector3(-700f, -250f, 0f), new Vector3(-380f, -250f, 0f));
			Button(raid.transform, "Raid Engage (Button)", new Vector3(300f, -250f, 0f), "ENGAGE").AddComponent<ArMenuButton>();

			GameObject options = Obj("Raid Options", raid.transform, Vector3.zero);
			options.AddComponent<ArRaidOptions>();
			Slider(options.transform, "Round Slider (Raid)", new Vector3(150f, -100f, 0f));
			Label(options.transform, "Round Number (Raid)", new Vector3(350f, -100f, 0f), "");
			GameObject tiers = Obj("Tier Radio Buttons (Raid)", options.transform, Vector3.zero);
			// Three tier checkboxes 150 apart at x 0, 150 and 300 share one radio root, so only
			// one stays checked; the first starts checked.
			for (int i = 0; i < 3; i++)
				Checkbox(tiers.transform, "Tier " + (i + 1), new Vector3(150f * i, -190f, 0f), i == 0, "", tiers.transform);
			HelpButton(raid.transform, "Help Button (Raid)", new Vector3(440f, -250f, 0f), ArHelpButton.HelpType.RAID);
		}

		// ---- the inventory drop-down (ArInventoryManager, ArInventoryAccess, paging, trash)
		static void MenuInventory(Transform camT, MenuPrefabs prefabs) {
			// Closed, the panel sits 600 above centre, past the top of the screen; open, it sits
			// at the centre, at depth 5 in both cases.
			Vector3 closed = new Vector3(0f, 600f, 5f), open = new Vector3(0f, 0f, 5f);
			GameObject panel = Obj("Inventory Panel", camT, closed);
			// played in reverse to open, forward to close
			TweenPosition slide = Tween<TweenPosition>(panel, open, closed, 0.3f);

			// The tab hangs 300 below the panel, so with the panel closed it shows at world y 300,
			// just inside the top edge, and it drops to -300 when open.
			GameObject tab = Obj("Inventory Tab", panel.transform, new Vector3(-380f, -300f, 0f));
			Box(tab, 160f, 40f);
			GameObject openText = Label(tab.transform, "Open Text", new Vector3(0f, 0f, -1f), "");
			ArInventoryAccess access = tab.AddComponent<ArInventoryAccess>();
			access._inventoryTween = slide;
			access.tapToOpenLabel = openText.GetComponent<UILabel>();
			// The trash can covers the tab at the same size, offset to z -2 and on the drag layer.
			// It starts inactive and is handed to the manager below.
			GameObject trash = Obj("Trash Can", tab.transform, new Vector3(0f, 0f, -2f), DragLayer);
			Box(trash, 160f, 40f);
			trash.AddComponent<ArTrashDropSpot>();
			trash.SetActive(false);

			GameObject scroll = Obj("Scroll Panel", panel.transform, new Vector3(-300f, 150f, 0f));
			scroll.AddComponent<UIPanel>();
			SpringPanel spring = scroll.AddComponent<SpringPanel>();
			spring.enabled = false;
			GameObject gridObj = Obj("Grid", scroll.transform, Vector3.zero);
			// A vertical grid with four per line fills columns of four cells, each 100 wide and 90
			// tall, so one column is 360 tall.
			UIGrid grid = gridObj.AddComponent<UIGrid>();
			grid.arrangement = UIGrid.Arrangement.Vertical;
			grid.maxPerLine = 4;
			grid.cellWidth = 100f;
			grid.cellHeight = 90f;

			// Only the show list gets items, MODULE and PLUGIN, with MODULE selected; the type
			// list starts empty with no selection.
			UIPopupList show = Popup(panel.transform, "Show Options", new Vector3(-300f, -230f, 0f), "MODULE", "PLUGIN");
			UIPopupList type = Popup(panel.transform, "Type Options", new Vector3(-100f, -230f, 0f));
			UILabel page = Label(panel.transform, "Page (Label)", new Vector3(200f, -270f, 0f), "").GetComponent<UILabel>();
			foreach (string name in new[] { "Back", "Next" }) {
				// Back at x 100 and Next at x 300 both drive the same scroll panel and write to
				// the same page label.
				ArInventoryMovementButtons move = Button(panel.transform, name, new Vector3(name == "Back" ? 100f : 300f, -230f, 0f), name.ToUpper()).AddComponent<ArInventoryMovementButtons>();
				move.inventoryPanel = spring;
				move.pageLabel = page;
			}
			HelpButton(panel.transform, "Help Button (Inventory)", new Vector3(420f, 200f, 0f), ArHelpButton.HelpType.INVENTORY);
			// The inventory tooltip anchor sits 450 below the panel's centre, and MenuTooltips
			// finds it by this exact name.
			Obj("Tooltip Anchor (Inventory)", panel.transform, new Vector3(0f, -450f, -3f));

			// the manager's collider is the drop spot for loadout items, on only while one is dragged
			GameObject managerObj = Obj("Inventory Manager", panel.transform, new Vector3(0f, 0f, -3f), DragLayer);
			// The 900 by 460 collider covers most of the open panel.
			Box(managerObj, 900f, 460f).enabled = false;
			ArInventoryManager manager = managerObj.AddComponent<ArInventoryManager>();
			manager.inventoryModulePrefab = prefabs.inventoryHolder;
			manager.uiGrid = grid;
			manager.showOptions = show;
			manager.typeOptions = type;
			manager.openText = openText;
			manager.trashCan = trash;
			manager.moduleDragPrefab = prefabs.moduleDrag;
			manager.pluginDragPrefab = prefabs.pluginDrag;
			managerObj.AddComponent<ArDropSpot>();
			managerObj.AddComponent<ArInventoryDrop>();
		}

		// ---- tooltips (ArTooltipManager: the drop-down anchor and its divot, the inventory anchor)
		static ArTooltipManager MenuTooltips(Transform root, Transform camT, MenuPrefabs prefabs) {
			// The drop-down sits at depth 3, between the popups at 2 and the inventory at 5.
			GameObject dropDown = Obj("Drop Down Panel", camT, new Vector3(0f, 0f, 3f));
			GameObject anchor = Obj("Tooltip Anchor (Drop Down)", dropDown.transform, new Vector3(0f, 700f, 0f));
			// The drop-down anchor waits 700 above, off the screen, and slides to the centre in
			// 0.3 seconds.
			Tween<TweenPosition>(anchor, new Vector3(0f, 700f, 0f), Vector3.zero, 0.3f);
			Obj("Tooltip Unsaved Divot", anchor.transform, new Vector3(0f, 220f, -1f));

			GameObject go = Obj("Tooltip Manager", root, Vector3.zero);
			ArTooltipManager manager = go.AddComponent<ArTooltipManager>();
			manager.tooltipPrefab = prefabs.tooltip;
			manager.dropDownAnchor = anchor.transform;
			// The panel is looked up by name under the camera; Find returns null, and the lines
			// below throw, if MenuInventory has not run first.
			Transform inventory = camT.Find("Inventory Panel");
			manager.inventoryAnchor = inventory.Find("Tooltip Anchor (Inventory)");
			manager.inventoryGrid = inventory.Find("Scroll Panel").gameObject;
			return manager;
		}

		// ---- popups (ArPopupManager's pieces), the credits beneath it, and the purge button on it
		static void MenuPopups(Transform camT, MenuPrefabs prefabs) {
			GameObject go = Obj("Popup Manager", camT, new Vector3(0f, 0f, 2f));
			GameObject generic = Obj("Generic Pieces", go.transform, Vector3.zero);
			Obj("Anchor (Buttons)", generic.transform, new Vector3(-510f, -60f, -0.5f));
			GameObject text = Label(generic.transform, "Popup Text", new Vector3(0f, 80f, 0f), "");
			// The popup text label also gets a saved input bound to it, and a 1000 by 100
			// collider.
			text.AddComponent<UIInputSaved>().label = text.GetComponent<UILabel>();
			Box(text, 1000f, 100f);

			GameObject teleporter = Obj("Teleporter Pieces", go.transform, Vector3.zero);
			// Two button grids, Teleporter and Wreckursion, are built alike and overlap: three
			// buttons each, at x -300, 0 and 300, named Return, Continue and Cancel.
			foreach (string grid in new[] { "Teleporter", "Wreckursion" }) {
				GameObject g = Obj(grid + " Button Grid", teleporter.transform, Vector3.zero);
				string[] names = { "Return", "Continue", "Cancel" };
				for (int i = 0; i < 3; i++) {
					GameObject b = Obj("Button " + (i + 1), g.transform, new Vector3(-300f + 300f * i, -60f, -0.5f));
					GameObject s = Obj(names[i] + " Button (Sprite)", b.transform, Vector3.zero);
					Box(s, 195f, 60f);
					// The collider and popup button component go on the sprite child, not the
					// button object; only the first button gets a description label 50 below it.
					s.AddComponent<ArPopupButtons>().buttonType = ArPopupButtons.ButtonType.TELEPORTER;
					if (i == 0) Label(b.transform, "Return Description (Label)", new Vector3(0f, -50f, 0f), "");
				}
			}

			GameObject progression = Obj("Progression Pieces", go.transform, Vector3.zero);
			Label(progression.transform, "Progression Header", new Vector3(0f, 150f, 0f), "");
			Label(progression.transform, "Progression Text", new Vector3(0f, 80f, 0f), "");
			GameObject equip = Obj("Progression Equip", progression.transform, new Vector3(0f, 0f, 0f));
			ArEquipmentHolder holder = equip.AddComponent<ArEquipmentHolder>();
			holder.source = ArEquipmentHolder.Source.STANDALONE;
			// The progression item cannot be dragged, and IconSpawners is called with false for
			// it.
			holder.draggable = false;
			IconSpawners(equip, false);
			RarityBorders(equip);
			GameObject ok = Button(progression.transform, "Progression Button", new Vector3(0f, -100f, 0f), "OK");
			ok.AddComponent<ArPopupButtons>().buttonType = ArPopupButtons.ButtonType.PROGRESSION;

			// The manager is added after all three piece groups exist, then pointed at them and at
			// the popup button prefab.
			ArPopupManager popups = go.AddComponent<ArPopupManager>();
			popups.genericPieces = generic;
			popups.teleporterPieces = teleporter;
			popups.progressionPieces = progression;
			popups.prefabButton = prefabs.popupButton;

			// the credits, opened by the options' credits button
			GameObject credits = Obj("CREDITS", go.transform, new Vector3(0f, 0f, -0.8f));
			GameObject texture = Obj("Credits (Texture)", credits.transform, new Vector3(0f, 0f, -0.1f));
			Box(texture, 600f, 400f);
			texture.AddComponent<UITexture>().mainTexture = Blank("Credits Team");
			ArToggleCredits toggle = texture.AddComponent<ArToggleCredits>();
			// The team texture is read back from the UITexture just set, so the toggle and the
			// widget hold the same texture; the contact texture is a second blank.
			toggle.teamTexture = texture.GetComponent<UITexture>().mainTexture;
			toggle.contactTexture = Blank("Credits Contact");
			GameObject away = Obj("Credits Background", credits.transform, Vector3.zero);
			// A screen-sized 960 by 640 collider with ArCreditsAway spans the whole screen around
			// the 600 by 400 texture.
			Box(away, 960f, 640f);
			away.AddComponent<ArCreditsAway>();
			credits.SetActive(false);

			// the purge button sits on the popup manager's own object (RequireComponent)
			BoxCollider purge = Box(go, 150f, 50f);
			// Because the collider belongs to the manager object itself, its centre is moved to
			// (400, -150) instead of the object, and the label is placed at that same spot.
			purge.center = new Vector3(400f, -150f, 0f);
			go.AddComponent<ArPurgeDataButton>();
			Label(go.transform, "Purge (Label)", new Vector3(400f, -150f, -0.1f), "PURGE DATA");
		}

		// ---- sharing: ArShare renders a second tooltip through its own camera
		static void MenuShare(Transform root, ArTooltipManager tooltips, MenuPrefabs prefabs) {
			// The share UI is its own UIRoot, placed 5000 units right of the menu, far outside the
			// menu camera's 960-wide view.
			GameObject shareUI = Obj("Share UI", root, new Vector3(5000f, 0f, 0f), ShareLayer);
			shareUI.AddComponent<UIRoot>();
			shareUI.AddComponent<ArShareUI>();
			Camera cam = MakeCamera("Share Camera", false, true, 1 << ShareLayer);
			cam.transform.parent = shareUI.transform;
			cam.transform.localPosition = Vector3.zero;
			// The share camera uses the same orthographic size as the menu camera, so its render
			// has the same one-unit-per-pixel scale.
			cam.orthographicSize = Settings.ScreenHeight / 2f;
			cam.gameObject.layer = ShareLayer;
			cam.gameObject.AddComponent<ArShareCamera>();
			// This is a copy of the tooltip prefab, renamed and moved wholesale onto the share
			// layer by SetLayer, so only the share camera draws it.
			ArTooltip tooltip = (ArTooltip)UnityEngine.Object.Instantiate(prefabs.tooltip);
			tooltip.name = "Share Tooltip";
			SetLayer(tooltip.transform, ShareLayer);
			tooltip.transform.parent = shareUI.transform;
			tooltip.transform.localPosition = new Vector3(0f, 0f, 10f);

			ArShare share = Obj("Share", root, Vector3.zero).AddComponent<ArShare>();
			share.renderCamera = cam;
			share.shareTooltip = tooltip;
			share.tooltipManager = tooltips;
		}

		// ---- prefabs: draggables, the inventory holder, the popup button, the tooltip
		class MenuPrefabs {
			public GameObject inventoryHolder, popupButton;
			public ArDraggable moduleDrag, pluginDrag, storeModuleDrag, storePluginDrag;
			public ArTooltip tooltip;

			public MenuPrefabs() {
				// Loadout slots and the inventory use ArEquipmentDraggable and the store items use
				// ArStoreDraggable, with one of each per equipment type.
				moduleDrag = EquipmentDraggable<ArEquipmentDraggable>("Module Draggable", ArEquipment.EquipmentType.MODULE);
				pluginDrag = EquipmentDraggable<ArEquipmentDraggable>("Plugin Draggable", ArEquipment.EquipmentType.PLUGIN);
				storeModuleDrag = EquipmentDraggable<ArStoreDraggable>("Store Module Draggable", ArEquipment.EquipmentType.MODULE);
				storePluginDrag = EquipmentDraggable<ArStoreDraggable>("Store Plugin Draggable", ArEquipment.EquipmentType.PLUGIN);

				// The inventory holder template is a 90 by 80 drag-layer collider with the
				// INVENTORY source, a drag source with no drag object prefab set here, icon
				// spawners and a holder button; ArInventoryManager receives it as its module
				// prefab.
				GameObject holderObj = new GameObject("Inventory Holder");
				holderObj.layer = DragLayer;
				Box(holderObj, 90f, 80f);
				ArEquipmentHolder holder = holderObj.AddComponent<ArEquipmentHolder>();
				holder.source = ArEquipmentHolder.Source.INVENTORY;
				holderObj.AddComponent<ArDragSource>();
				IconSpawners(holderObj);
				holderObj.AddComponent<ArHolderButton>();
				inventoryHolder = Engine.MakePrefab(holderObj);

				// The popup button template is a 195 by 60 collider, matching the teleporter
				// sprites, with a label and a blackout sprite that starts inactive and is handed
				// to the button.
				GameObject button = new GameObject("Popup Button");
				button.layer = MenuUILayer;
				Box(button, 195f, 60f);
				Label(button.transform, "Label", new Vector3(0f, 0f, -0.1f), "");
				GameObject blackout = Obj("Blackout", button.transform, new Vector3(0f, 0f, -0.2f));
				blackout.AddComponent<UISlicedSprite>();
				blackout.SetActive(false);
				button.AddComponent<ArPopupButtons>().buttonBlackout = blackout;
				popupButton = Engine.MakePrefab(button);

				tooltip = Tooltip();
			}

			/// The tooltip with every path ArTooltip finds, the share and help buttons on it.
			ArTooltip Tooltip() {
				GameObject go = new GameObject("Tooltip");
				go.layer = MenuUILayer;
				Box(go, 600f, 400f);
				Transform modules = Obj("Module Pieces", go.transform, Vector3.zero).transform;
				// Each path is built with Path, which reuses any segment that already exists, so
				// "Type/Type Rarity (Label)" and "Type/Type Type (Label)" end up under one "Type"
				// object.
				string[] moduleLabels = { "Module/Module Name (Label)", "Rank/Rank Value (Label)", "Type/Type Rarity (Label)", "Type/Type Type (Label)",
					"Points/Stats Grid/Stat 1/Damage Value (Label)", "Points/Stats Grid/Stat 2/Charges Value (Label)", "Points/Stats Grid/Stat 3/Cooldown Value (Label)" };
				// Labels go 30 apart from y 150, so the seventh module label ends at 150 - 6 × 30
				// = -30.
				for (int i = 0; i < moduleLabels.Length; i++) Path(modules, moduleLabels[i], new Vector3(-150f, 150f - 30f * i, -0.1f)).AddComponent<UILabel>();
				Path(modules, "Module/Module Name Background (Sprite)", new Vector3(-150f, 150f, 0f)).AddComponent<UISlicedSprite>();
				for (int i = 1; i <= 4; i++) {
					string m = "Points/Modifiers Grid/Modifier " + i + "/";
					// Modifier rows go 40 apart, from y 110 for i = 1 to y -10 for i = 4. Each row
					// has an icon, the type at +40, the X at +110 and the rank at +120.
					Vector3 p = new Vector3(100f, 150f - 40f * i, -0.1f);
					Path(modules, m + "Modifier Icon (Sprite)", p).AddComponent<UISprite>();
					Path(modules, m + "Modifier Type (Label)", p + new Vector3(40f, 0f, 0f)).AddComponent<UILabel>();
					Path(modules, m + "Modifier Rank (Label)", p + new Vector3(120f, 0f, 0f)).AddComponent<UILabel>();
					Path(modules, m + "Modifier X (Label)", p + new Vector3(110f, 0f, 0f)).AddComponent<UILabel>().text = "X";
				}
				GameObject gesture = Obj("Gesture Sprite (Animated)", modules, new Vector3(200f, -100f, -0.1f));
				gesture.AddComponent<UISprite>();
				gesture.AddComponent<UISpriteAnimation>();
				// The spawner's prefab is the transform of an equipment icon built here.
				Path(modules, "Module/Module Icon", new Vector3(-220f, 100f, -0.1f)).AddComponent<ArModuleIconSpawner>().iconPrefab = EquipmentIcon<ArModuleIcon>().transform;
				Button(modules, "Share Facebook (Button)", new Vector3(-150f, -150f, -1f), "FACEBOOK").AddComponent<ArShareButton>().target = ArShare.Target.FACEBOOK;
				Button(modules, "Share Twitter (Button)", new Vector3(150f, -150f, -1f), "TWITTER").AddComponent<ArShareButton>().target = ArShare.Target.TWITTER;
				HelpButton(modules, "Help Button (Module)", new Vector3(260f, 170f, -1f), ArHelpButton.HelpType.TOOLTIP_MODULE);

				Transform plugins = Obj("Plugin Pieces", go.transform, Vector3.zero).transform;
				string[] pluginLabels = { "Plugin/Plugin Name (Label)", "Rank/Rank Value (Label)", "Type/Type Rarity (Label)", "Type/Type Type (Label)",
					"Flavor/Flavor Quote (Label)", "Flavor/Flavor Author (Label)" };
				// The six plugin labels use the same 30 spacing, ending at 150 - 5 × 30 = 0.
				for (int i = 0; i < pluginLabels.Length; i++) Path(plugins, pluginLabels[i], new Vector3(-150f, 150f - 30f * i, -0.1f)).AddComponent<UILabel>();
				Path(plugins, "Plugin/Plugin Name Background (Sprite)", new Vector3(-150f, 150f, 0f)).AddComponent<UISlicedSprite>();
				for (int i = 1; i <= 3; i++) {
					string p = "Passives/Passive Grid/Passive " + i + "/";
					// Passive rows go 50 apart, with names at y 100, 50 and 0 and each explanation
					// 20 below its name.
					Path(plugins, p + "Passive Name (Label)", new Vector3(100f, 150f - 50f * i, -0.1f)).AddComponent<UILabel>();
					Path(plugins, p + "Passive Explain (Label)", new Vector3(100f, 130f - 50f * i, -0.1f)).AddComponent<UILabel>();
				}
				Path(plugins, "Plugin/Plugin Icon (Anchor)", new Vector3(-220f, 100f, -0.1f)).AddComponent<ArPluginIconSpawner>().iconPrefab = EquipmentIcon<ArPluginIcon>().transform;
				HelpButton(plugins, "Help Button (Plugin)", new Vector3(260f, 170f, -1f), ArHelpButton.HelpType.TOOLTIP_PLUGIN);

				ArTooltip tooltip = go.AddComponent<ArTooltip>();
				tooltip.modulePieces = modules.gameObject;
				tooltip.pluginPieces = plugins.gameObject;
				// SetLayer runs over the whole tree at the end, so every piece, including those
				// made by helpers, is on the menu UI layer.
				SetLayer(go.transform, MenuUILayer);
				// The method returns the ArTooltip component of the object just passed to
				// MakePrefab.
				Engine.MakePrefab(go);
				return tooltip;
			}
		}

		// ---- small builders
		static GameObject Obj(string name, Transform parent, Vector3 localPos, int layer = MenuUILayer) {
			// parent may be null, leaving the object at the scene root; localPosition is set after
			// parenting, so it is measured from the parent.
			GameObject go = new GameObject(name);
			go.layer = layer;
			if (parent != null) go.transform.parent = parent;
			go.transform.localPosition = localPos;
			return go;
		}

		/// Makes the missing objects of a slash path below root; returns the last.
		static GameObject Path(Transform root, string path, Vector3 localPos) {
			Transform t = root;
			string[] parts = path.Split('/');
			for (int i = 0; i < parts.Length; i++) {
				// Transform.Find with a name that has no slash searches only t's direct children,
				// so each segment is matched one level at a time.
				Transform next = t.Find(parts[i]);
				// Missing segments are made at local zero on the root's layer, so intermediate
				// objects add no offset.
				if (next == null) next = Obj(parts[i], t, Vector3.zero, root.gameObject.layer).transform;
				t = next;
			}
			// The last object is placed in world space at localPos taken in root's space, so the
			// depth of the path doesn't change where it lands. "Module/Module Icon" lands at
			// (-220, 100, -0.1) from modules, whatever "Module" holds.
			t.position = root.TransformPoint(localPos);
			return t.gameObject;
		}

		/// <summary>
		/// Sets the layer on t and then, depth first, on every descendant.
		/// </summary>
		static void SetLayer(Transform t, int layer) {
			t.gameObject.layer = layer;
			for (int i = 0; i < t.childCount; i++) SetLayer(t.GetChild(i), layer);
		}

		static BoxCollider Box(GameObject go, float w, float h) {
			BoxCollider box = go.AddComponent<BoxCollider>();
			// Colliders are one unit deep; width and height are in screen pixels.
			box.size = new Vector3(w, h, 1f);
			return box;
		}

		static GameObject Label(Transform parent, string name, Vector3 pos, string text) {
			// Labels take their parent's layer, so a label under a share-layer or drag-layer
			// object stays on that layer; with no parent they go on the menu UI layer.
			GameObject go = Obj(name, parent, pos, parent != null ? parent.gameObject.layer : MenuUILayer);
			go.AddComponent<UILabel>().text = text;
			return go;
		}

		static GameObject Button(Transform parent, string name, Vector3 pos, string text) {
			// Buttons, help buttons, sliders, checkboxes and popups all go on the default menu UI
			// layer, whatever their parent's layer.
			GameObject go = Obj(name, parent, pos);
			Box(go, 180f, 40f);
			Label(go.transform, "Label", new Vector3(0f, 0f, -0.1f), text);
			return go;
		}

		static GameObject HelpButton(Transform parent, string name, Vector3 pos, ArHelpButton.HelpType type) {
			GameObject go = Obj(name, parent, pos);
			Box(go, 40f, 40f);
			go.AddComponent<UISprite>();
			go.AddComponent<ArHelpButton>().helpType = type;
			return go;
		}

		static GameObject Slider(Transform parent, string name, Vector3 pos) {
			GameObject go = Obj(name, parent, pos);
			Box(go, 300f, 30f);
			go.AddComponent<UISlider>();
			return go;
		}

		static GameObject Checkbox(Transform parent, string name, Vector3 pos, bool startsChecked, string text, Transform radio = null) {
			GameObject go = Obj(name, parent, pos);
			Box(go, 120f, 40f);
			// The label sits 40 right of the checkbox's centre.
			Label(go.transform, "Label", new Vector3(40f, 0f, -0.1f), text);
			UICheckbox box = go.AddComponent<UICheckbox>();
			box.startsChecked = startsChecked;
			// A null radio root leaves the checkbox standalone; checkboxes that share one root
			// form a radio group.
			box.radioButtonRoot = radio;
			return go;
		}

		static UIPopupList Popup(Transform parent, string name, Vector3 pos, params string[] items) {
			GameObject go = Obj(name, parent, pos);
			Box(go, 180f, 40f);
			UIPopupList list = go.AddComponent<UIPopupList>();
			list.textLabel = Label(go.transform, "Label", new Vector3(0f, 0f, -0.1f), "").GetComponent<UILabel>();
			list.items = new System.Collections.Generic.List<string>(items);
			// With no items the list stays empty and no selection is set.
			if (items.Length > 0) list.selection = items[0];
			return list;
		}

		/// <summary>
		/// Only TweenPosition and TweenScale take their ends from from and to; any other tweener
		/// gets only the duration. Every tween is returned disabled, so it stays still until
		/// something enables or plays it.
		/// </summary>
		static T Tween<T>(GameObject go, Vector3 from, Vector3 to, float duration) where T : UITweener {
			T tween = go.AddComponent<T>();
			TweenPosition position = tween as TweenPosition;
			if (position != null) { position.from = from; position.to = to; }
			TweenScale scale = tween as TweenScale;
			if (scale != null) { scale.from = from; scale.to = to; }
			tween.duration = duration;
			tween.enabled = false;
			return tween;
		}

		static TweenAlpha Fade(GameObject go, float from, float to, float duration) {
			// Like Tween, this returns the fade disabled, with its ends and duration already set.
			TweenAlpha tween = go.AddComponent<TweenAlpha>();
			tween.from = from;
			tween.to = to;
			tween.duration = duration;
			tween.enabled = false;
			return tween;
		}
	}
}
