// TutorialScene: the gameplay scene's managers, cameras, HUD, popups and player, with the tutorial
// floor (ArTutorialGenerator's four rooms), the tutorial popup chain and the loadout backup.
using System;
using System.Collections.Generic;
using SmoothMoves;
using UnityEngine;

namespace GameHost {
	public static partial class Scenes {
		/// The tutorial floor, entered from the intro cutscene.
		[Scene]
		public static void TutorialScene() {
			Managers();
			Cameras();
			RoomBackground(Camera.main);
			GameObject hudRoot = Hud();
			Popups(hudRoot);
			DragDrop(hudRoot);
			TutorialManagers(hudRoot);
			CombatPlayer();
			TutorialGenerator();
		}

		/// ArTutorialPopupManager with the help button it shows on the first close, and
		/// ArTutorialLoadout.
		public static void TutorialManagers(GameObject hudRoot) {
			GameObject go = new GameObject("Tutorial");
			go.AddComponent<ArTutorialLoadout>();
			ArTutorialPopupManager popups = go.AddComponent<ArTutorialPopupManager>();
			GameObject anchor = Ui("Help Anchor", hudRoot);
			GameObject help = Button("Help Button", anchor, new Vector3(-400f, 280f, 0f));
			help.AddComponent<ArHelpButton>();
			help.SetActive(false);
			anchor.SetActive(false);
			popups.help = help;
			popups.helpAnchor = anchor;
		}

		/// ArTutorialGenerator: the start room (ArTutorialIntroRoom), the gun turret room
		/// (ArLearnBulletRoom), the scuttle blade room (ArLearnBladeRoom) and the teleporter room.
		public static ArTutorialGenerator TutorialGenerator() {
			GameObject go = new GameObject("Tutorial Generator");
			ArTutorialGenerator gen = go.AddComponent<ArTutorialGenerator>();
			gen.floorManPrefab = FloorManagerPrefab();
			gen.startingRoomPrefab = TutorialRoom<ArTutorialIntroRoom>("Tutorial Intro Room", "map_start", null);
			GameObject turret = EnemyPrefab<ArGunBody, ArTurretLegs>("Gun Turret", ArModule.Type.BULLET);
			gen.gunTurretRoomPrefab = TutorialRoom<ArLearnBulletRoom>("Learn Bullet Room", "map_basic", r => r.bulletEnemyPrefab = turret);
			gen.scuttleBladeRoomPrefab = TutorialRoom<ArLearnBladeRoom>("Learn Blade Room", "map_basic", r => {
				r.bladeEnemyPrefab = EnemyPrefab<ArBladeBody, ArScuttleLegs>("Scuttle Blade", ArModule.Type.SLASH);
				r.ambushEnemies = new[] { turret };
			});
			gen.teleporterRoomPrefab = TutorialRoom<ArTutorialTeleporterRoom>("Tutorial Teleporter Room", "map_exit", r => Teleporter<ArTutorialTeleporter>("Tutorial Teleporter", r.gameObject));
			return gen;
		}

		static ArGameRoom TutorialRoom<T>(string name, string icon, Action<T> setup) where T : ArTutorialRoom {
			ArGameRoom room = RoomPrefab(name, false, icon, false);
			T t = room.gameObject.AddComponent<T>();
			if (setup != null) setup(t);
			Engine.MakePrefab(room.gameObject);
			return room;
		}
	}
}
