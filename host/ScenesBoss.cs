// GameplayScene's boss and teleporter pieces: the boss room with Wreckursion (its AI, fists and
// body), the exit room's teleporter, the boss HP bar and the boss alert tweens, the unique drop
// table.
using System;
using SmoothMoves;
using UnityEngine;

namespace GameHost {
	public static partial class Scenes {
		// ---------------------------------------------------------------- HUD

		/// The boss HP bar (ArBossHPIndicator's paths) on the gameplay HUD, the alert and boss
		/// name tweens of the alert manager, and the unique drop table.
		public static ArBossHPIndicator BossHud(GameObject hudRoot) {
			GameObject go = Ui("Boss HP Indicator", hudRoot.transform.Find("Gameplay HUD").gameObject);
			GameObject tween = Ui("BOSS HPBAR", go);
			TweenPosition slide = Tween<TweenPosition>(tween);
			slide.from = new Vector3(0f, 400f, 0f);
			slide.to = new Vector3(0f, 260f, 0f);
			tween.transform.localPosition = slide.from;
			GameObject bar = Ui("Boss HP Bar", tween);
			UISlider slider = bar.AddComponent<UISlider>();
			GameObject fg = Ui("Foreground", bar);
			fg.AddComponent<UISlicedSprite>();
			slider.foreground = fg.transform;
			Ui("BossMiniIcon", tween).AddComponent<UISprite>();
			ArBossHPIndicator indicator = go.AddComponent<ArBossHPIndicator>();

			ArAlertManager alerts = hudRoot.GetComponentInChildren<ArAlertManager>();
			if (alerts.alert.GetComponent<UIWidget>() == null) alerts.alert.gameObject.AddComponent<UISprite>();
			alerts.alert.from = 0f;
			alerts.alert.to = 1f;
			alerts.alert.duration = 0.5f;
			alerts.alert.style = UITweener.Style.PingPong;
			alerts.alert.gameObject.SetActive(false);
			foreach (TweenAlpha name in new[] { alerts.bossName, alerts.bossSubtitle }) {
				name.from = 0f;
				name.to = 1f;
				name.duration = 1f;
				name.gameObject.SetActive(false);
			}

			new GameObject("Unique Drop Table").AddComponent<ArUniqueDropTable>();
			return indicator;
		}

		// ---------------------------------------------------------------- rooms

		/// The boss room: its doodad group places Wreckursion (so a cleared room gets none), and
		/// the end-of-tier teleporter stands in it.
		public static ArGameRoom BossRoom() {
			ArGameRoom room = RoomPrefab("Boss Room", true, "map_boss", false);
			room.specialContents.contents = new[] { Wreckursion().transform };
			room.specialContents.positions = new[] { new Vector3(0.5f, 0f, 0.5f) };
			Teleporter<ArEndOfTierTeleporter>("End Of Tier Teleporter", room.gameObject);
			Engine.MakePrefab(room.gameObject);
			return room;
		}

		/// The floor's exit room (the super-miniboss room) with its teleporter.
		public static ArGameRoom ExitRoom() {
			ArGameRoom room = RoomPrefab("Miniboss Room", true, "map_exit", false);
			Teleporter<ArTeleporter>("Teleporter", room.gameObject);
			Engine.MakePrefab(room.gameObject);
			return room;
		}

		/// The teleporter for ArItemDropPrefabs, and the module drop the boss leaves when no one
		/// else has built it.
		public static void BossDrops(ArItemDropPrefabs drops) {
			drops.teleporter = Engine.MakePrefab(Teleporter<ArTeleporter>("Teleporter", null).gameObject).GetComponent<ArTeleporter>();
			if (drops.moduleDrop == null) drops.moduleDrop = DroppedEquipmentPrefab("Module Drop", ArEquipment.EquipmentType.MODULE);
		}

		/// A teleporter (ArTeleporter or the tutorial's ArTutorialTeleporter): an interactible pad
		/// with its on/off sprites and the two particle objects lit when it activates; under a room
		/// it stands in the far right quarter.
		public static T Teleporter<T>(string name, GameObject room) where T : ArInteractible {
			GameObject go = new GameObject(name);
			go.layer = ArTypes.Layers.INTERACTIBLE;
			if (room != null) {
				go.transform.parent = room.transform;
				go.transform.localPosition = new Vector3(12f, 0f, 6f);
			}
			go.AddComponent<ArPosition>();
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.size = new Vector3(5f, 2f, 5f);
			box.center = new Vector3(0f, 1f, 0f);
			tk2dSprite sprite = Child<tk2dSprite>(go, "Teleporter Sprite");
			sprite.collection = new tk2dSpriteCollectionData("TeleporterOff", "TeleporterOn", "RedTeleporterOff", "RedTeleporterOn");
			GameObject dust = Child<ParticleSystem>(go, "Dust Particles").gameObject;
			GameObject ring = Child<ParticleSystem>(go, "Ring Particles").gameObject;
			dust.SetActive(false);
			ring.SetActive(false);
			T t = go.AddComponent<T>();
			dynamic pad = t;	// the two classes hold the same three fields, with no common base
			pad.teleporterSprite = sprite;
			pad.teleporterDustParticles = dust;
			pad.teleporterRingParticles = ring;
			return t;
		}

		// ---------------------------------------------------------------- Wreckursion

		/// The boss: ArWreckursionAI (named so ArBossHPIndicator finds "Wreckursion(Clone)") with
		/// the attacker its guns and mortar fire from, and its fist and body prefabs.
		public static GameObject Wreckursion() {
			GameObject go = new GameObject("Wreckursion");
			go.AddComponent<ArAttacker>();
			ArWreckursionAI ai = go.AddComponent<ArWreckursionAI>();
			ai.fistPrefab = BossFist();
			ai.bodyPrefab = BossBody();
			return Engine.MakePrefab(go);
		}

		/// A fist: clips in ArTypes...Wreckursion.Fist order (the attack clip raises "AttackTag"),
		/// a hit box on a bone, the slam's delivery anchor.
		public static GameObject BossFist() {
			GameObject go = BossPart("Wreckursion Fist", 3500f);
			BoneAnimation rig = go.GetComponent<BoneAnimation>();
			rig.AddClip("Idle", 1f, true);
			rig.AddClip("Raise", 1f, false);
			rig.AddClip("Attack", 0.5f, false, (0.25f, ArTypes.SmoothMoves.TriggerTags.Wreckursion.Fist.ATTACK_TAG));
			rig.AddClip("Die", 1f, false);
			rig.AddBone(ArTypes.SmoothMoves.Bones.Wreckursion.Fist.DELIVERY_ANCHOR);
			HitBone(rig, "Fist", new Vector3(3f, 3f, 3f), 1.5f);
			go.AddComponent<ArAttacker>();
			go.AddComponent<ArBossFist>();
			return Engine.MakePrefab(go);
		}

		/// The body: clips in ArTypes...Wreckursion.Body order (both deaths raise "DeathTag"), the
		/// pilot's out and in clips on a layer of their own (the mech's Idle that ends a summon slam
		/// leaves them playing), the delivery anchors its death particles follow, a hit box on its
		/// `Body` bone that only the pilot's clips out of the mech key on (out, flashing, and the
		/// last stage's rage, which holds until the body dies).
		public static GameObject BossBody() {
			GameObject go = BossPart("Wreckursion Body", 2000f);
			BoneAnimation rig = go.GetComponent<BoneAnimation>();
			rig.AddClip("Idle", 1f, true);
			rig.AddClip("VulnerableOut", 0.5f, false).AddCollider("Body").layer = 1;
			rig.AddClip("Vulnerable", 0.5f, true).AddCollider("Body").layer = 1;
			rig.AddClip("VulnerableIn", 0.5f, false).layer = 1;
			rig.AddClip("OpenMortar", 0.5f, false);
			rig.AddClip("MortarOpenIdle", 1f, true);
			rig.AddClip("CloseMortar", 0.5f, false);
			rig.AddClip("OpenGun", 0.5f, false);
			rig.AddClip("GunFiring", 1f, true);
			rig.AddClip("CloseGun", 0.5f, false);
			rig.AddClip("RageMode", 1f, false);
			rig.AddClip("Death", 3f, false, (3f, ArTypes.SmoothMoves.TriggerTags.Wreckursion.Body.DEATH_TAG));
			rig.AddClip("VulnerableRage", 1f, true).AddCollider("Body").layer = 1;
			rig.AddClip("Arrival", 4f, false);
			rig.AddClip("TrueDeath", 3f, false, (3f, ArTypes.SmoothMoves.TriggerTags.Wreckursion.Body.DEATH_TAG));
			rig.AddBone(ArTypes.SmoothMoves.Bones.Wreckursion.Body.BULLET_DELIVERY_ANCHOR).localPosition = new Vector3(0f, 4f, 0f);
			rig.AddBone(ArTypes.SmoothMoves.Bones.Wreckursion.Body.MISSILE_DELIVERY_ANCHOR).localPosition = new Vector3(0f, 6f, 0f);
			HitBone(rig, "Body", new Vector3(8f, 6f, 4f), 3f);
			go.AddComponent<ArWreckursionBody>();
			return Engine.MakePrefab(go);
		}

		/// What fists and body share: a character on the enemy layer with its rig and tints.
		static GameObject BossPart(string name, float health) {
			GameObject go = new GameObject(name);
			go.layer = ArTypes.Layers.ENEMY;
			go.AddComponent<ArPosition>();
			go.AddComponent<ArCharacter>().health = health;
			go.AddComponent<BoneAnimation>();
			go.AddComponent<ArBoneAnimation>();
			go.AddComponent<ArTintableBones>().tintBoneNames = new string[0];
			return go;
		}

		/// A bone with a box collider on the enemy layer: hits on it reach the part's trigger
		/// collision handler.
		static void HitBone(BoneAnimation rig, string bone, Vector3 size, float height) {
			Transform t = rig.AddBone(bone);
			t.gameObject.layer = ArTypes.Layers.ENEMY;
			BoxCollider box = t.gameObject.AddComponent<BoxCollider>();
			box.size = size;
			box.center = new Vector3(0f, height, 0f);
		}
	}
}
