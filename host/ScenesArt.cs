// The scenes' art components, with blank placeholder art: the room backgrounds (remade with the
// rooms in GameplayScene, TutorialScene and RaidScene, one fixed quad on the loading screens), the
// gameplay sky, the pool warmer and the starting room's props, the HUD foreground (built with the
// HUD), and the menu's computer screen and exit.
using System;
using UnityEngine;

namespace GameHost {
	public static partial class Scenes {
		/// GameplayScene's art, added once its managers, camera, player and floor generator are built.
		public static void GameplayArt() {
			PoolWarmer(GameObject.Find("Managers"));
			Camera game = Camera.main;
			RoomBackground(game);
			Sky(game, GameObject.FindGameObjectWithTag("Player").transform);

			// the starting room's doodads: the props spawner
			ArGameRoom start = GameObject.Find("Floor Generator").GetComponent<ArFloorGenerator>().startingRoomPrefab;
			start.specialContents = start.gameObject.AddComponent<ArDoodadGroup>();
			start.specialContents.contents = new[] { PropSpawner().transform };
			start.specialContents.positions = new[] { new Vector3(0.3f, 0f, 0.7f) };
		}

		/// A component whose Awake reads its inspector values: set while the object is inactive, as
		/// Unity's serializer sets them before Awake.
		public static T Inspected<T>(GameObject go, Action<T> values) where T : Component {
			bool active = go.activeSelf;
			go.SetActive(false);
			T c = go.AddComponent<T>();
			values(c);
			go.SetActive(active);
			return c;
		}

		/// ArPoolWarmer on the managers: the bullets, damage text, scrap and shadows the first
		/// fight takes from the pools.
		static ArPoolWarmer PoolWarmer(GameObject managers) {
			ArAttackPrefabs attacks = managers.GetComponent<ArAttackPrefabs>();
			ArPoolWarmer warmer = managers.AddComponent<ArPoolWarmer>();
			GameObject[] prefabs = { attacks.bulletDeliveryPrefab.gameObject, attacks.enemyBulletPrefab.gameObject,
				managers.GetComponent<ArGameplayText>().damageText.gameObject, managers.GetComponent<ArItemDropPrefabs>().scrapDrop.gameObject,
				managers.GetComponent<ArMiscPrefabs>().shadowPrefab };
			warmer.objectsToWarm = new ArPoolWarmer.WarmingData[prefabs.Length];
			for (int i = 0; i < prefabs.Length; i++)
				warmer.objectsToWarm[i] = new ArPoolWarmer.WarmingData { prefab = prefabs[i], amountToAllocate = 8 };
			return warmer;
		}

		/// The backdrop behind the rooms (ArRoomBackground, its mesh and render queue), far down
		/// the game camera's view: the shear draws points of equal y + z at one screen point.
		public static ArRoomBackground RoomBackground(Camera game) {
			GameObject go = new GameObject("Room Background");
			go.transform.parent = game.transform;
			go.transform.localPosition = new Vector3(0f, -180f, 180f);
			go.AddComponent<MeshRenderer>().sharedMaterial = Mat("Background");
			go.AddComponent<MeshFilter>();
			go.AddComponent<ArRenderQueue>().renderQueue = ArRenderQueue.RenderQueue.BACKGROUND;
			return go.AddComponent<ArRoomBackground>();
		}

		/// The sky before the backdrop, drifting with the player at a tenth of its moves: the
		/// clouds (ArCloudGenerator) with their lightning and sparkles, lit by depth.
		static ArCloudGenerator Sky(Camera game, Transform player) {
			GameObject sky = new GameObject("Sky");
			sky.transform.parent = game.transform;
			sky.transform.localPosition = new Vector3(0f, -170f, 170f);
			Inspected<ArFollowMotion>(sky, f => { f.target = player; f.followRatio = 0.1f; });
			ParticleSystem clouds = Child<ParticleSystem>(sky, "Clouds");
			clouds.startLifetime = 60f;
			ArCloudGenerator generator = clouds.gameObject.AddComponent<ArCloudGenerator>();
			generator.lightning = Child<ParticleSystem>(clouds.gameObject, "Lightning");
			generator.sparkles = Child<ParticleSystem>(clouds.gameObject, "Sparkles");
			generator.lightning.gameObject.SetActive(false);
			generator.sparkles.gameObject.SetActive(false);
			return generator;
		}

		/// The full-screen frame over the gameplay HUD: a texture 640 high, as wide as the screen
		/// (ArScaleWidth), dimmed while a popup is open (ArHudForeground).
		public static ArHudForeground HudForeground(GameObject gameplayHud) {
			GameObject go = Ui("Foreground", gameplayHud);
			go.transform.localScale = new Vector3(640f, 640f, 1f);
			UITexture texture = go.AddComponent<UITexture>();
			texture.material = Mat("HudForeground");
			texture.mainTexture = Blank("HudForeground");
			go.AddComponent<ArScaleWidth>();
			return go.AddComponent<ArHudForeground>();
		}

		/// A spawner scattering three props about its spot: rocks bobbing in the air or fans with
		/// spinning blades.
		static ArDoodadSpawner PropSpawner() {
			GameObject go = new GameObject("Prop Spawner");
			ArDoodadSpawner s = go.AddComponent<ArDoodadSpawner>();
			s.objs = new[] {
				Prop<ArBobMotion>("Floating Rock", b => { b.bobHeight = 0.5f; b.bobTime = 2f; }),
				Prop<ArRotateMotion>("Fan", r => { r.speed = 6f; r.axis = Vector3.forward; })
			};
			s.count = 3;
			s.varianceX = s.varianceZ = 4f;
			Engine.MakePrefab(go);
			return s;
		}

		/// A doodad with its art above it, moved by T: bobbing half a unit every 2 s, or turning
		/// 6 degrees a frame about the view axis.
		static ArPosition Prop<T>(string name, Action<T> motionValues) where T : Component {
			GameObject go = new GameObject(name);
			ArPosition position = go.AddComponent<ArPosition>();
			go.AddComponent<ArDoodadComponent>();
			T motion = Child<T>(go, name + " Art");
			motion.transform.localPosition = new Vector3(0f, 2f, 0f);
			motion.gameObject.AddComponent<tk2dSprite>();
			motionValues(motion);
			Engine.MakePrefab(go);
			return position;
		}

		/// A loading screen's backdrop: one fixed quad filling the view (ArRoomStaticBackground).
		public static ArRoomStaticBackground StaticBackground() {
			GameObject go = new GameObject("Background");
			go.transform.position = new Vector3(0f, 0f, 10f);
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>().sharedMaterial = Mat("LoadingBackground");
			return go.AddComponent<ArRoomStaticBackground>();
		}

		/// The menu's art: the ship's computer screen on the backdrop, swapping its picture every
		/// 10 s behind a squash (TweenScale), and the exit on Escape / back.
		static void MenuArt(GameObject menu, Transform background) {
			GameObject screen = Obj("Computer Screen", background, new Vector3(250f, 150f, -0.5f));
			screen.transform.localScale = new Vector3(200f, 120f, 1f);
			screen.AddComponent<UISprite>().spriteName = "screenCenter_1";
			Tween<TweenScale>(screen, screen.transform.localScale, new Vector3(200f, 0f, 1f), 0.2f);
			screen.AddComponent<ArComputerScreen>();
			menu.AddComponent<ArExit>();
		}
	}
}
