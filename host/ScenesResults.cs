// The results screen: the paths ArResultsScreen and ArResultsStateManager look up, the
// tweens, labels and objects their ArResultsObject arrays hold, the music and the metrics poster,
// with blank placeholder art.
using UnityEngine;

namespace GameHost {
	public static partial class Scenes {
		/// <summary>
		/// Duration, in seconds, shared by every tween that Slide and Fade make, so all results
		/// elements move and fade at the same pace.
		/// </summary>
		const float ResultsTween = 0.5f;
		/// <summary>
		/// The offset each Slide starts from. For example, a label resting at (200, 180, 0) waits
		/// at (800, 180, 0) and moves back to its rest when played.
		/// </summary>
		static readonly Vector3 ResultsSlide = new Vector3(600f, 0f, 0f);

		/// <summary>
		/// Builds the results screen: camera, music, metrics, and a UI tree of general, campaign
		/// and raid groups whose ArResultsObject arrays hold the tweens and objects. The two screen
		/// components are added last.
		/// </summary>
		[Scene]
		public static void ResultsScene() {
			int ui = ArTypes.Layers.HUD;
			// The shift binds tighter than the OR, so the culling mask is the union of the HUD and
			// ENEMY layer bits.
			Camera cam = MakeCamera("UI Camera", true, true, 1 << ui | 1 << ArTypes.Layers.ENEMY);	// and the worst enemy's parts
			// An orthographic size of half the screen height makes one world unit one screen
			// pixel. That is why every position and size below is in pixels.
			cam.orthographicSize = Settings.ScreenHeight / 2f;
			// Only the HUD layer takes UI events, so the enemy parts the camera also draws never
			// catch clicks.
			cam.gameObject.AddComponent<UICamera>().eventReceiverMask = 1 << ui;

			GameObject music = new GameObject("Results Music");
			// Each of the four songs is its own child AudioSource, assigned to the manager field
			// of the same name.
			ArResultsMusicManager musicManager = music.AddComponent<ArResultsMusicManager>();
			musicManager.VictorySong = ResultsSong(music, "VictorySong");
			musicManager.VictoryIntro = ResultsSong(music, "VictoryIntro");
			musicManager.DefeatSong = ResultsSong(music, "DefeatSong");
			musicManager.DefeatIntro = ResultsSong(music, "DefeatIntro");

			new GameObject("Metrics").AddComponent<ArMetrics>();

			// With a null parent, UI leaves the root at the scene top level.
			GameObject root = UI("Results", null, Vector3.zero, ui);
			root.AddComponent<UIRoot>();

			GameObject global = UI("global_collider", root, new Vector3(0f, 0f, -1f), ui);
			// Sized to the whole screen, so a click anywhere hits this ArResultsButton.
			global.AddComponent<BoxCollider>().size = new Vector3(Settings.ScreenWidth, Settings.ScreenHeight, 1f);
			global.AddComponent<ArResultsButton>();
			UI("background_flair_win", root, Vector3.zero, ui).AddComponent<UISprite>();
			UI("background_flair_lose", root, Vector3.zero, ui).AddComponent<UISprite>();

			// GENERAL OBJECTS: header (floor, kills), time, best combo
			GameObject general = UI("GENERAL OBJECTS", root, Vector3.zero, ui);
			UI("WinLose (Sprite)", general, new Vector3(0f, 260f, 0f), ui).AddComponent<UISprite>();
			GameObject header = UI("HEADER (Right Anchor)", general, new Vector3(200f, 180f, 0f), ui);
			ArResultsObject headerObj = header.AddComponent<ArResultsObject>();
			// Each label is placed, then slid: Slide reads its resting position and moves it off
			// screen. The three header labels rest 30 px apart.
			headerObj.tweenPOS = new[] {
				Slide(Label("Summary (Label)", header, Vector3.zero, ui, "RUN SUMMARY")),
				Slide(Label("Floor Finish (Label)", header, new Vector3(0f, -30f, 0f), ui, "")),
				Slide(Label("Enemies Killed (Label)", header, new Vector3(0f, -60f, 0f), ui, "ENEMIES KILLED")),
			};
			// The value sits 150 px right of its title and only fades, while the titles slide.
			headerObj.tweenALPHA = new[] { Fade(Label("Enemies Killed Value (Label)", header, new Vector3(150f, -60f, 0f), ui, "")) };
			GameObject time = UI("TIME (Right Anchor)", general, new Vector3(200f, 100f, 0f), ui);
			ArResultsObject timeObj = time.AddComponent<ArResultsObject>();
			timeObj.tweenPOS = new[] { Slide(Label("Time (Label)", time, Vector3.zero, ui, "TIME")) };
			timeObj.tweenALPHA = new[] { Fade(Label("Time Value (Label)", time, new Vector3(150f, 0f, 0f), ui, "")) };
			GameObject combo = UI("COMBO (Right Anchor)", general, new Vector3(200f, 60f, 0f), ui);
			ArResultsObject comboObj = combo.AddComponent<ArResultsObject>();
			comboObj.tweenPOS = new[] { Slide(Label("Combo (Label)", combo, Vector3.zero, ui, "BEST COMBO")) };
			comboObj.tweenALPHA = new[] { Fade(Label("Combo Value (Label)", combo, new Vector3(150f, 0f, 0f), ui, "")) };

			// CAMPAIGN OBJECTS: loot, scrap with its bonuses, favourite module or worst enemy
			GameObject campaign = UI("CAMPAIGN OBJECTS", root, Vector3.zero, ui);
			GameObject loot = UI("LOOT (BotLeft Anchor)", campaign, new Vector3(-420f, -200f, 0f), ui);
			ArResultsObject lootObj = loot.AddComponent<ArResultsObject>();
			lootObj.tweenALPHA = new[] { Fade(Label("Loot Label", loot, Vector3.zero, ui, "")) };
			GameObject lootGrid = UI("Loot Grid", loot, new Vector3(0f, -60f, 0f), ui);
			lootGrid.AddComponent<UIGrid>().cellWidth = 100f;
			// objects and fireworks share an index: slot i and the firework inside it.
			lootObj.objects = new GameObject[6];
			lootObj.fireworks = new ArParticles[6];
			for (int i = 0; i < 6; i++) {
				// Slots 0–3 are modules and 4–5 are plugins. For example, i = 5 gives "Loot Plugin
				// 2" with slot id 1, and i = 2 gives "Loot 3" with slot id 2.
				bool plugin = i >= 4;
				// Slots are spaced 100 px apart, the same as the grid's cellWidth.
				GameObject slot = UI(plugin ? "Loot Plugin " + (i - 3) : "Loot " + (i + 1), lootGrid, new Vector3(100f * i, 0f, 0f), ui);
				Holder(slot, ArEquipmentHolder.Source.LOADOUT, plugin ? ArEquipment.EquipmentType.PLUGIN : ArEquipment.EquipmentType.MODULE, plugin ? i - 4 : i);
				GameObject firework = UI("Firework", slot, Vector3.zero, ui);
				firework.AddComponent<ParticleSystem>().startLifetime = 0.4f;
				lootObj.objects[i] = slot;
				lootObj.fireworks[i] = firework.AddComponent<ArParticles>();
			}

			GameObject scrap = UI("SCRAP (Left Anchor)", campaign, new Vector3(-420f, 150f, 0f), ui);
			ArResultsObject scrapObj = scrap.AddComponent<ArResultsObject>();
			GameObject found = UI("FOUND", scrap, Vector3.zero, ui);
			Label("Scrap Found (Label)", found, Vector3.zero, ui, "SCRAP FOUND");
			UILabel foundValue = Label("Scrap Found Value", found, new Vector3(200f, 0f, 0f), ui, "");
			GameObject bonuses = UI("BONUSES", scrap, new Vector3(0f, -40f, 0f), ui);
			UIGrid bonusGrid = bonuses.AddComponent<UIGrid>();
			bonusGrid.arrangement = UIGrid.Arrangement.Vertical;
			bonusGrid.cellHeight = 30f;
			ArResultsObject bonusObj = bonuses.AddComponent<ArResultsObject>();
			string[] bonusNames = { "1 Combo Bonus", "2 Floor Bonus", "3 Death Penalty" };
			string[] bonusTitles = { "COMBO BONUS", "FLOOR BONUS", "DEATH PENALTY" };
			bonusObj.tweenPOS = new TweenPosition[3];
			// Six fades for three rows: title at 2i and value at 2i+1. For example, the death
			// penalty title is at 4 and its value at 5.
			bonusObj.tweenALPHA = new TweenAlpha[6];
			bonusObj.lerpValue = new UILabel[3];
			for (int i = 0; i < 3; i++) {
				GameObject bonus = UI(bonusNames[i], bonuses, new Vector3(0f, -30f * i, 0f), ui);
				// The whole row slides, not its labels one by one.
				bonusObj.tweenPOS[i] = Slide(bonus.transform);
				bonusObj.tweenALPHA[2 * i] = Fade(Label("Bonus Label " + (i + 1), bonus, Vector3.zero, ui, bonusTitles[i]));
				UILabel value = Label("Bonus Value " + (i + 1), bonus, new Vector3(200f, 0f, 0f), ui, "");
				bonusObj.tweenALPHA[2 * i + 1] = Fade(value);
				// lerpValue[i] is the same label as the fade at 2i+1.
				bonusObj.lerpValue[i] = value;
			}
			GameObject divider = UI("Divider", scrap, new Vector3(0f, -140f, 0f), ui);
			divider.AddComponent<UISprite>();
			GameObject total = UI("TOTAL", scrap, new Vector3(0f, -170f, 0f), ui);
			UILabel totalTitle = Label("Scrap Total (Label)", total, Vector3.zero, ui, "TOTAL SCRAP");
			UILabel totalValue = Label("Scrap Total Value", total, new Vector3(200f, 0f, 0f), ui, "");
			// found and total are slid only after their labels exist, so the labels move with
			// their parents.
			scrapObj.tweenPOS = new[] { Slide(found.transform), Slide(total.transform) };
			// The divider, found value, total title and total value each fade, in that order.
			scrapObj.tweenALPHA = new[] { Fade(divider.transform), Fade(foundValue), Fade(totalTitle), Fade(totalValue) };
			scrapObj.lerpValue = new[] { foundValue, totalValue };

			GameObject top = UI("TOP THING (Right Anchor)", campaign, new Vector3(200f, -120f, 0f), ui);
			GameObject topWin = UI("TOP MODULE (WIN)", top, Vector3.zero, ui);
			ArResultsObject topModule = topWin.AddComponent<ArResultsObject>();
			GameObject topWeapon = UI("Top Weapon", topWin, new Vector3(0f, -50f, 0f), ui);
			// A standalone holder with slot −1, hidden until shown through topModule.objects.
			Holder(topWeapon, ArEquipmentHolder.Source.STANDALONE, ArEquipment.EquipmentType.MODULE, -1);
			topWeapon.SetActive(false);
			topModule.tweenALPHA = new[] {
				Fade(Label("Top Module (Label)", topWin, Vector3.zero, ui, "FAVOURITE MODULE")),
				Fade(Label("Top Weapon Name", topWin, new Vector3(0f, -100f, 0f), ui, "")),
			};
			topModule.objects = new[] { topWeapon };
			// high enough that ArResultsStateManager's OFFSET_POST_SHOW_ENEMY move keeps the enemy on
			// the screen, its name under its feet
			GameObject topLose = UI("TOP ENEMY (LOSE)", top, new Vector3(0f, 140f, 0f), ui);
			ArResultsObject topEnemy = topLose.AddComponent<ArResultsObject>();
			GameObject enemyHolder = UI("Top Enemy Holder", topLose, new Vector3(0f, -50f, 0f), ui);
			// The enemy name starts hidden. It is listed both as a fade and among the objects.
			UILabel enemyName = Label("Top Enemy Name", topLose, new Vector3(-165f, -250f, 0f), ui, "");
			enemyName.gameObject.SetActive(false);
			topEnemy.tweenALPHA = new[] { Fade(Label("Top Enemy (Label)", topLose, Vector3.zero, ui, "WORST ENEMY")), Fade(enemyName) };
			topEnemy.objects = new[] { enemyHolder, enemyName.gameObject };

			// RAID OBJECTS: scrap of the raid and the treasure
			GameObject raid = UI("RAID OBJECTS", root, Vector3.zero, ui);
			GameObject miniScrap = UI("MINISCRAP (Bottom Anchor)", raid, new Vector3(0f, -250f, 0f), ui);
			ArResultsObject rScrap = miniScrap.AddComponent<ArResultsObject>();
			GameObject miniBar = UI("miniScrap_bar", miniScrap, Vector3.zero, ui);
			miniBar.AddComponent<UISprite>();
			UILabel miniWin = Label("miniScrap_win", miniScrap, new Vector3(100f, 0f, 0f), ui, "");
			// The win and fail labels share one spot and both have fades.
			UILabel miniFail = Label("miniScrap_fail", miniScrap, new Vector3(100f, 0f, 0f), ui, "NO SCRAP RECOVERED");
			rScrap.tweenPOS = new[] { Slide(miniBar.transform) };
			rScrap.tweenALPHA = new[] { Fade(miniWin), Fade(miniFail) };
			rScrap.lerpValue = new[] { miniWin };

			GameObject treasure = UI("TREASURE (Left Anchor)", raid, new Vector3(-420f, 150f, 0f), ui);
			ArResultsObject rLoot = treasure.AddComponent<ArResultsObject>();
			GameObject success = UI("SUCCESS", treasure, Vector3.zero, ui);
			GameObject treasureItem = UI("Treasure", success, Vector3.zero, ui);
			Holder(treasureItem, ArEquipmentHolder.Source.STANDALONE, ArEquipment.EquipmentType.MODULE, -1);
			// Each side of the treasure gets a border with a sliced colour sprite and a plain
			// sprite.
			foreach (string side in new[] { "Left", "Right" }) {
				GameObject border = UI(side + " Border", treasureItem, Vector3.zero, ui);
				UI(side + " Border (Color)", border, Vector3.zero, ui).AddComponent<UISlicedSprite>();
				UI(side + " Border (Sprite)", border, Vector3.zero, ui).AddComponent<UISprite>();
			}
			treasureItem.AddComponent<ArRarityIndicator>();
			// The treasure holder starts hidden, after its borders and rarity indicator are
			// attached.
			treasureItem.SetActive(false);
			UILabel treasureName = Label("treasure_name", success, new Vector3(150f, 0f, 0f), ui, "");
			UILabel treasureRank = Label("treasure_rankValue", success, new Vector3(150f, -30f, 0f), ui, "");
			UILabel treasureRarity = Label("treasure_rarity", success, new Vector3(150f, -60f, 0f), ui, "");
			UILabel treasureType = Label("treasure_type", success, new Vector3(150f, -90f, 0f), ui, "");
			UILabel treasureWith = Label("treasure_with", success, new Vector3(0f, -130f, 0f), ui, "WITH");
			GameObject mods = UI("treasure_MODS", success, new Vector3(0f, -160f, 0f), ui);
			// Index 0 slides the whole SUCCESS block; indices 1–4 slide the modifier rows. For
			// example, MOD 3 rests at y −60, 30 px below MOD 2.
			rLoot.tweenPOS = new TweenPosition[5];
			rLoot.tweenPOS[0] = Slide(success.transform);
			for (int i = 1; i <= 4; i++) {
				GameObject mod = UI("MOD " + i, mods, new Vector3(0f, -30f * (i - 1), 0f), ui);
				Label("modifier", mod, Vector3.zero, ui, "");
				rLoot.tweenPOS[i] = Slide(mod.transform);
			}
			GameObject fail = UI("FAIL", treasure, Vector3.zero, ui);
			// slot 5 (bonus saves) is left empty: RaidLoot5Enter skips the step when it is
			rLoot.tweenALPHA = new[] {
				Fade(treasureName), Fade(treasureRarity), Fade(treasureType), Fade(treasureRank), Fade(treasureWith), null,
				Fade(Label("treasure_failed", fail, Vector3.zero, ui, "NO TREASURE RECOVERED")),
			};
			rLoot.objects = new[] { treasureItem };

			// the way back to the ship, slid in by the last state
			GameObject toShip = UI("ToShip (Button)", root, new Vector3(380f, -260f, 0f), ui);
			// Its collider is 160 by 60 px, so this button only takes clicks inside that area.
			toShip.AddComponent<BoxCollider>().size = new Vector3(160f, 60f, 1f);
			toShip.AddComponent<ArResultsButton>();
			// This slide is kept by no ArResultsObject array.
			Slide(Label("RETURN", toShip, Vector3.zero, ui, "RETURN TO SHIP"));

			// Added after the whole tree exists, so the children these components look up are
			// already in place when they wake.
			root.AddComponent<ArResultsScreen>();
			root.AddComponent<ArResultsStateManager>();
		}

		static AudioSource ResultsSong(GameObject parent, string name) {
			GameObject go = new GameObject(name);
			go.transform.parent = parent.transform;
			AudioSource source = go.AddComponent<AudioSource>();
			// Playing is left to the music manager.
			source.playOnAwake = false;
			// A two-channel, 44.1 kHz clip of 44100 × 30 = 1,323,000 samples per channel, which is
			// 30 seconds. No sample data is written to it here.
			source.clip = AudioClip.Create(name, 44100 * 30, 2, 44100, false, false);
			return source;
		}

		static GameObject UI(string name, GameObject parent, Vector3 localPosition, int layer) {
			GameObject go = new GameObject(name);
			go.layer = layer;
			// The parent is set before the local position, so the position is relative to the
			// parent. A null parent keeps the object at the top level.
			if (parent != null) go.transform.parent = parent.transform;
			go.transform.localPosition = localPosition;
			return go;
		}

		static UILabel Label(string name, GameObject parent, Vector3 localPosition, int layer, string text) {
			// The label's object comes from UI, so it gets the same layer and parent handling.
			UILabel label = UI(name, parent, localPosition, layer).AddComponent<UILabel>();
			label.text = text;
			return label;
		}

		static void Holder(GameObject go, ArEquipmentHolder.Source source, ArEquipment.EquipmentType type, int slot) {
			ArEquipmentHolder holder = go.AddComponent<ArEquipmentHolder>();
			holder.source = source;
			holder.type = type;
			holder.slotId = slot;
			// Results holders only show equipment. They take no drags or clicks.
			holder.draggable = false;
			holder.clickable = false;
		}

		// A slide in from the right to where the object stands; it waits, off screen, for Play.
		static TweenPosition Slide(Component target) {
			TweenPosition tween = target.gameObject.AddComponent<TweenPosition>();
			// The target's current local position becomes the destination, so Slide must run after
			// the object is placed. Calling Slide twice on one object would start the second tween
			// from an already shifted position.
			tween.to = target.transform.localPosition;
			tween.from = tween.to + ResultsSlide;
			tween.duration = ResultsTween;
			// Disabled, so the tween doesn't run until the screen enables it.
			tween.enabled = false;
			// The object is moved to the start right away, so it waits off screen.
			target.transform.localPosition = tween.from;
			return tween;
		}

		// A fade in from clear; it waits, clear, for Play.
		static TweenAlpha Fade(Component target) {
			TweenAlpha tween = target.gameObject.AddComponent<TweenAlpha>();
			tween.from = 0f;
			tween.to = 1f;
			tween.duration = ResultsTween;
			tween.enabled = false;
			// The alpha is set to zero now, so the target stays invisible until its fade runs.
			tween.alpha = 0f;
			return tween;
		}
	}
}
