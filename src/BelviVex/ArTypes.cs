using UnityEngine;

namespace BelviVex {
	///
	/// A static class that manages all Application-specific types and reference constants
	public static class ArTypes {
		////////////////////////////////
		////		STATIC
		/// Layers in which objects will reside, used for collision detection alongside Layer Matrix settings
		public static class Layers {
			/// Unused, Unity default layer, mostly visual objects, be wary if running raycasts
			public const int IGNORE_RAYCAST = 0x2;
			/// Player projectile hits here
			public const int PLAYER = 0x8;
			/// Enemy projectile hits here
			public const int ENEMY = 0x9;
			/// Generic intangible non-colliding layer
			public const int POWERUP = 0xA;
			/// Use this for floors or walls, everything hits here
			public const int INTERACTIBLE = 0xB;
			/// Can be hit by all projectiles
			public const int ATTACK_TARGET_ALL = 0xC;
			/// Only can be hit by player projectiles
			public const int ATTACK_TARGET_PLAYER = 0xD;
			/// Only can be hit by enemy projectiles
			public const int ATTACK_TARGET_ENEMY = 0xE;
			public const int DESTRUCTIBLE = 0xF;
			/// All enemies and the player use this for proper contact damage
			public const int DRONE = 0x10;
			
			/// Layers that don't correspond to collision events
			public const int DRAGGABLE = 0x1E;
			/// <summary>
			/// Layer 31 is the highest layer Unity has and the upper bound GetBitmask accepts. Its
			/// mask, 1 &lt;&lt; 31, is int.MinValue when read as a signed int.
			/// </summary>
			public const int HUD = 0x1F;
			/// <summary>
			/// An empty mask matches no layer. The value -1 has all 32 bits set, so it matches
			/// every layer.
			/// </summary>
			public const int BITMASK_NONE = 0x0;
			public const int BITMASK_ALL = -1;
		
			/// <summary>
			/// Returns the bitmask of the target layer for use in addition to create a bitmask of desired layers
			/// </summary>
			/// <param name="layer">Layer.</param>
			public static int GetBitmask(int layer) {
				// A layer outside 0..31, negative ones included, yields BITMASK_ALL rather than a
				// shifted bit. A bad layer therefore widens a query to every layer instead of
				// narrowing it to none.
				if(layer < 0 || layer > Layers.HUD) {
					return Layers.BITMASK_ALL;
				}
				// Each layer gets one bit, so masks combine by addition or OR as long as each
				// layer is added only once. For example, PLAYER gives 1 << 8 = 256 and ENEMY gives
				// 1 << 9 = 512, which together make 768.
				return ((int) 0x1 << layer);
			}
		}

		/// <summary>
		/// The integers below are clip indices passed to ArBoneAnimation.PlayAnimation. Each one
		/// follows the clip order of its own animation, so the same value can stand for different
		/// clips in different classes.
		/// </summary>
		public static class SmoothMoves {
			public static class Animations {
				public static class Transition {
					public const int BLANK = 0;
					public const int FADE_IN = 1;
					public const int FADE_OUT = 2;
					/// <summary>
					/// This is indexed by direction in the order north, south, east, west, blank.
					/// ArCutsceneManager reads index 2, the east entry, which plays clip 5, so
					/// reordering this array changes the cutscene transition.
					/// </summary>
					public static readonly int[] DIR_ANIMATIONS = {
						3,	// NORTH
						4,	// SOUTH
						5,	// EAST
						6,	// WEST
						0,	// BLANK
					};
				}
				public static class Attack {
					public const int ANIMATION = 0;
				}
				public static class Barrel {
					public const int IDLE = 0;
					public const int EXPLODING = 1;
					public const int DEATH = 2;
				}
				public static class Chest {
					public const int CHEST_IDLE = 0;
					public const int CHEST_OPEN = 1;
					public const int CHEST_IDLE_OPEN = 2;
				}
				/// <summary>
				/// East and West carry the same indices, so both sides play the same three clips.
				/// </summary>
				public static class Door {
					public const int NORTH_RETRACT = 4;
					public const int EAST_RETRACT = 1;
					public const int SOUTH_RETRACT = 7;
					public const int WEST_RETRACT = 1;
					public const int NORTH_EXTEND = 3;
					public const int EAST_EXTEND = 0;
					public const int SOUTH_EXTEND = 6;
					public const int WEST_EXTEND = 0;
					public const int NORTH_IDLE = 5;
					public const int EAST_IDLE = 2;
					public const int SOUTH_IDLE = 8;
					public const int WEST_IDLE = 2;
				}
				public static class Drone {
					public const int IDLE = 0;
					public const int ATTACK = 1;
					/// <summary>
					/// MOVE and ATTACK are both 1, so they play the same clip.
					/// </summary>
					public const int MOVE = 1;
					public const int HAPPY = 2;
				}
				public static class Enemy {
					public const int IDLE = 0;
					public const int HURT = 1;
					public const int ATTACK = 2;
					/// <summary>
					/// MOVE shares clip 2 with ATTACK.
					/// </summary>
					public const int MOVE = 2;
					public const int INAIR = 3;
					public const int DEAD = 4;
					public const int REVERSE = 5;
				 	/// <summary>
				 	/// INTRO shares clip 5 with REVERSE.
				 	/// </summary>
				 	public const int INTRO = 5;
					public const int MOVE_UP = 6;
				}
				public static class Laser {
					public const int BLINK_ON = 0;
					public const int IDLE = 1;
					public const int ON = 2;
				}
				public static class Nurse {
					public const int IDLE = 0;
					public const int FLY = 1;
				}
				public static class Player {
					public const int IDLE = 0;
					public const int DEAD = 1;
					public const int RUN = 2;
					public const int HURT = 3;
					public const int SLASH = 4;
					public const int DASH_INTRO = 5;
					public const int DASH = 6;
					public const int DASH_OUTRO = 7;
					public const int AIR = 8;
					public const int BULLET = 9;
					public const int BULLET_BACK = 10;
					public const int UPPERCUT = 11;
					public const int DOWNSLAM = 12;
					public const int CLOSEBURST = 13;
					public const int MORTAR = 14;
					public const int TELEIN = 15;
					public const int TELEOUT = 16;
					public const int IDLELOW = 17;
				}
				public static class PunchingStatue {
					public const int HEALTH_HIGH = 0;
					public const int HEALTH_MED = 1;
					public const int HEALTH_LOW = 2;
					public const int CLOCK = 3;
					public const int ESCAPE = 4;
				}
				public static class TimeWhale {
					public const int IDLE = 0;
					public const int ESCAPE = 1;
					public const int FAILURE = 2;
					public const int CLOCK = 3;
				}
				public static class Wreckursion {
					public static class Body { // wreckursion body
						public const int IDLE = 0;
						public const int VULNERABLE_OUT = 1;
						public const int VULNERABLE = 2;
						public const int VULNERABLE_IN = 3;
						public const int OPEN_MORTAR = 4;
						public const int MORTAR_OPEN_IDLE = 5;
						public const int CLOSE_MORTAR = 6;
						public const int OPEN_GUN = 7;
						public const int GUN_FIRING = 8;
						public const int CLOSE_GUN = 9;
						public const int RAGE_MODE = 10;
						public const int DEATH = 11;
						public const int VULNERABLE_RAGE = 12;
						public const int ARRIVAL = 13;
						public const int TRUE_DEATH = 14;
					}
					public static class Fist { // wreckursion hand
						public const int IDLE = 0;
						public const int RAISE = 1;
						public const int ATTACK = 2;
						public const int DIE = 3;
					}
				}
			}
			public static class Bones {
				public static class Attacks {
					public const string PARTICLE_ANCHOR = "ParticleAnchor";
					public const string DELIVERY_ANIMATION = "DeliveryAnimation";
					public const string DELIVERY_ANIMATION_B = "DeliveryAnimationB";
				}
				public static class Enemy {
					public const string BODY_ANCHOR = "BodyAnchor";
					public const string DELIVERY_ANCHOR = "DeliveryAnchor";
				}
				public static class Explosion {
					public const string PARTICLE_ANCHOR_A = "ParticleAnchorA";
					public const string PARTICLE_ANCHOR_B = "ParticleAnchorB";
					public const string DELIVERY_ANIMATION = "DeliveryAnimation";
					public const string DELIVERY_ANIMATION_B = "DeliveryAnimationB";
				}
				public static class Player {
					public const string DELIVERY_ANCHOR = "DeliveryAnchor";
				}
				public static class Status {
					public const string STATUS_ANCHOR = "Status";
				}
				public static class TimeWhale {
					public const string CAGE = "Cage";
					public static class TextureNames {
						public const string ATLAS = "TimeWhaleAtlas";
						/// <summary>
						/// The texture number rises with damage: LOW_DMG uses Cage1 and HIGH_DMG
						/// uses Cage3.
						/// </summary>
						public const string LOW_DMG = "Cage1";
						public const string MED_DMG = "Cage2";
						public const string HIGH_DMG = "Cage3";
					}
				}
				public static class Wreckursion {
					public static class Body {
						public const string MISSILE_DELIVERY_ANCHOR = "MissileDeliveryAnchor";
						public const string BULLET_DELIVERY_ANCHOR = "BulletDeliveryAnchor";
						public const string LEFT_GUN_COLLIDER = "LeftGun";
						public const string RIGHT_GUN_COLLIDER = "RightGun";
						public const string LEFT_MORTAR_COLLIDER = "mortarLeft";
						public const string RIGHT_MORTAR_COLLIDER = "othermortarleft";
					}
					public static class Fist {
						public const string DELIVERY_ANCHOR = "DeliveryAnchor";
					}
				}
			}
			
			/// <summary>
			/// These are tags set on SmoothMoves user keyframe triggers. ArCutsceneManager compares
			/// trigger.tag against them with ==, so the text must match the keyframe tag exactly,
			/// case included.
			/// </summary>
			public static class TriggerTags {
				public static class Chest {
					public const string CHEST_OPEN_TAG = "ChestOpen";
				}
				public static class Combat {
					public const string DOWNSLAM_TAG = "DownslamTag";
					public const string CLOSEBURST_TAG = "CloseBurstTag";
				}
				public static class Cutscenes {
					public const string NEXT_SCENE = "SceneEndTag";
				}
				public static class Doors {
					public const string START_UPDATE_COLORS_TAG = "StartUpdateColorsTag";
					public const string STOP_UPDATE_COLORS_TAG = "StopUpdateColorsTag";
				}
				public static class Enemy {
					public const string ATTACK_TAG = "AttackTag";
				}
				public static class LaserHazard {
					public const string LASER_ON_TRIGGER = "LaserTriggerOn";
				}
				public static class Nurse {
					public const string NURSE_EXIT_TAG = "NurseExit";
					public const string NURSE_FLY_TAG = "NurseFly";
				}
				public static class PunchingStatue {
					public const string ESCAPE_START_TAG = "EscapeStartTag";
					public const string ESCAPE_END_TAG = "EscapeEndTag";
					public const string SUCCESS_TAG = "TimewhaleEscape";
				}
				public static class Teleport {
					public const string TELEPORT_OK = "TeleportOK";
				}
				public static class Transition {
					public const string ROOM_CHANGE_TAG = "RoomChangeTag";
				}
				public static class Wreckursion {
					public static class Body {
						public const string DEATH_TAG = "DeathTag";
						public const string ARRIVAL_FINISH_TAG = "ArrivedTag";
					}
					public static class Fist {
						/// <summary>
						/// This has the same text as Enemy.ATTACK_TAG, so a handler comparing
						/// against either constant accepts both.
						/// </summary>
						public const string ATTACK_TAG = "AttackTag";
					}
				}
			}
		}
		
		/// Color information
		public static class Colors {
			/// <summary>
			/// The hurt flash keeps full red and halves green and blue. HURT_TINT_DURATION gives
			/// its length in seconds.
			/// </summary>
			public static readonly Color HURT_TINT = new Color(1.0f, 0.5f, 0.5f);
			public const float HURT_TINT_DURATION = 0.2f;
			public static readonly Color PLAYER_DYING_TINT = new Color(1.0f, 1.0f, 1.0f);
			/// <summary>
			/// White at zero alpha.
			/// </summary>
			public static readonly Color TRANSPARENT = new Color(1.0f, 1.0f, 1.0f, 0f);
			/// <summary>
			/// Grey at 20% opacity.
			/// </summary>
			public static readonly Color INVENTORY_EQUIPPED_TINT = new Color(0.7f, 0.7f, 0.7f, 0.2f);
			
			/// HUD Representations of ArModule.Modifier's
			public static readonly Color[] MODIFIER_TINTS = {
					new Color(1.0f, 0.98f, 0.7f), // KNOCKBACK
					new Color(1.0f, 0.98f, 0.7f),// LAUNCH
					new Color(0.77f, 0.03f, 0.01f), // FIRE
					new Color(0.3f, 0.95f, 1.00f), // LIGHTNING
					new Color(0.19f, 0.04f, 0.09f), // BULLETONKILL
					new Color(0.10f, 0.00f, 0.18f), // GRAVITY
					Color.white, // AREADAMAGE
					new Color(0.72f, 0.95f, 1.00f), // FROST
					new Color(1.0f, 0.98f, 0.7f), // STUN
					new Color(0.64f, 1.00f, 0.34f), // ACID
					Color.white, // MULTISTRIKE
					Color.white, // CROSS
					Color.white, // PIERCE
					new Color(1.0f, 0.8f, 0.8f), // DRAIN
					Color.white,
				};
			/// Needs slightly darker tints for the module icons since the background is much lighter
			public static readonly Color[] MODULE_ICON_MODIFIER_TINTS = {
					new Color (1.52f, 0.50f, 0.19f),
					new Color (0.52f, 0.50f, 0.19f),
					new Color (0.56f, 0.04f, 0.02f),
					new Color (0.30f, 0.95f, 1.00f),
					new Color (0.41f, 0.03f, 0.10f),
					new Color (0.05f, 0.00f, 0.10f),
					Color.grey,// AREADAMAGE
					new Color (0.11f, 0.48f, 0.51f),//FROST
					new Color (0.52f, 0.50f, 0.19f),//STUN
					new Color (0.37f, 0.73f, 0.07f),//ACID
					Color.grey,//MULTI
					Color.grey,//CROSS
					Color.grey,//PIERCE
					new Color (1.0f, 0.75f, 0.75f),// DRAIN
					new Color (0.63f, 0.63f, 0.63f),//HAMMER
				};
			/// Tints for the color representation of plugin types
			public static readonly Color[] PLUGIN_TYPE_TINTS = {
					new Color(0.8f, 0.2f, 0.2f),
					new Color(0.2f, 0.2f, 0.8f),
					new Color(0.6f, 0.6f, 0.3f),
					new Color(0.63f, 0.63f, 0.63f),
					new Color(0.8f, 0.7f, 0.6f),
					Color.white,
				};
			/// Module icon quad tints that represent rarity
			public static readonly Color[] MODULE_ICON_RARITY_COLORS = {
					new Color(0.14f, 0.83f, 0.25f),
					new Color(0.2f, 0.41f, 0.9f),
					new Color(0.47f, 0.08f, 0.51f),
					new Color(1f, 0.64f, 0),
					new Color(0.9f, 0.1f, 0.1f),
				};
			/// Colors for the ScrapLabels in the HUD
			public static readonly Color[] SCRAP_TINT_COLORS = {
				new Color(1, 1, 1), new Color(1, 0.91f, 0.25f), new Color(0.26f, 1, 0.98f),
			};
		}
		
		/// Initial scene and inventory layout
		public static class MainMenu {
			/// Button text names
			public static class ButtonNames {
				public static readonly string[] MAIN = {
					"PLAY",
					"SCRAP.CO",
					"OPTIONS",
					"TUTORIAL",
				};
				public static readonly string[] CAMPAIGN = {
					"SUNSET FALLS",
					"GLITCH-LIGHT DISTRICT",
					"C.P.U.",
					"QUICK PLAY",
					"LOCKED",
				};
			}
		
			/// Slider manipulators
			public enum SoundType {
				SOUND,
				MUSIC,
			}
		}
		
		/// Basic popup types
		public static class Popup {
			/// Generic popups displayed when prompted
			public static class Generic {
				/// Button naming convention
				public static readonly string[] YES_NO_STRINGS = {"Yes", "No"};
				/// Button naming convention
				public static readonly string[] OK_STRING = {"OK"};
				/// Call this to remove the popup
				public static readonly System.Action[] OK_ACTION = {DoNothing};
				/// <summary>
				/// Despite its name, this hides the current popup. OK_ACTION holds it as its only
				/// entry, matching the single label in OK_STRING, and every popup ArUnlocker builds
				/// passes that pair.
				/// </summary>
				public static void DoNothing ()
				{
					ArManagerReferences.popupManager.HidePopup();
				}
			}
			/// These popups are displayed only once per game installation
			public static class Progression {
				/// Enemy plugin text
				public const string PLUGIN_TEXT = "Plugins provide a passive bonus to your other abilities! Some plugins will even summon some extra help for you.";
				/// Enemy plugin header
				public const string PLUGIN_HEADER = "PLUGIN";
				/// Hyper filled meter text
				public const string HYPER_FILLED_TEXT = "Attacking enemies fills the Hyper bar on the left.\nTap the Hyper bar when it's full to enter Hyper Mode!";
				/// Hyper usage text
				public const string HYPER_USED_TEXT = "Hyper Mode slows down time around you.\nBetter yet, it makes you invincible and supercharges all your attacks!";
				/// Low health popup text
				public const string HEALTH_LOW_TEXT = "Your health is low! If you lose it all you will die and lose any unsaved Modules.";
				/// Low health tutorial popup text
				public const string HEALTH_LOW_TUTORIAL_TEXT = "\nIn this simulation I will refill it for you. Refilling...";
				/// Threshold for displaying low health text
				public const float HEALTH_LOW_THRESHOLD = 500f;
				/// Text displayed when a Module is encountered for the first time
				public const string COOLDOWN_TEXT1 = "Modules overheat after a certain number of\nuses. ";
				/// <summary>
				/// TEXT1 ends with a space and TEXT2 starts with one, so a module name placed
				/// between them reads as one sentence, for example TEXT1 + "EZ Kill Blaster" +
				/// TEXT2.
				/// </summary>
				public const string COOLDOWN_TEXT2 = " will be unusable for a few seconds while it cools down.";
				/// <summary>
				/// There are ten entries in the order slash, bullet, uppercut, shotgun, burst,
				/// hammer, drone, boomerang, mortar, shockwave. The drone slot is filler that keeps
				/// the later entries on their index. MODULE_HEADERS uses the same order and length.
				/// </summary>
				public static readonly string[] MODULE_TEXTS = new string[] {
					"This Module enables your sword systems.\nSwipe across enemies to activate this attack.", // slash
					"This Module enables your bullet systems.\nTap enemies to fire bullets in their direction.", // bullet
					"This Module enables your uppercut systems.\nSwipe up on enemies to launch them into the air.", // uppercut
					"This Module enables your shotgun systems.\nTap an enemy to launch a cone of bullets at them.", // shotgun
					"This Module enables your close burst systems.\nTap yourself to do close-ranged area damage.",//burst
					"This Module enables your hammer systems.\nSwipe downward on enemies to unleash a stunning strike.",//hammer
					"This shouldn't be printing out!\nThis is drone ability and must be used as a placeholder for array indexing!!",//drone
					"This Module enables your boomerang systems.\nSwipe across yourself to throw out deadly disks.",//boomerang
					"This Module enables your mortar systems.\nPress and hold on a location to decimate it from above.",//meteor
					"This Module enables your shockwave systems.\nPress and hold on a location to create a powerful line blast.",//shockwave
				};
				/// Text displayed when a Module is encountered for the first time
				public static readonly string[] MODULE_HEADERS = new string[] {
					"SLASH-TYPE", // slash
					"BULLET-TYPE", // bullet
					"UPPERCUT-TYPE", // uppercut
					"SHOTGUN-TYPE", // shotgun
					"CLOSEBURST-TYPE",//burst
					"HAMMER-TYPE",//hammer
					"IGNORE-DRONE",//drone
					"BOOMERANG-TYPE",//boomerang
					"METEOR-TYPE",//mortar
					"SHOCKWAVE-TYPE",//shockwave
				};
			}
		}
		
		/// Sprite atlas sprite references
		public static class Sprites {
			/// HUD Reps for ArModule.Modifier's through an Atlas
			public static readonly string[] MODIFIER_SPRITE_REFERENCES = {
					"modifier_KNOCKBACK", // KNOCKBACK
					"modifier_LAUNCH", // LAUNCH
					"modifier_FIRE", // FIRE
					"modifier_LIGHTNING", // LIGHTNING
					"modifier_BULLETONKILL", // BULLETONKILL
					"modifier_GRAVITY", // GRAVITY
					"modifier_AREADAMAGE", // AREA DAMAGE
					"modifier_FROST", // FROST
					"modifier_STUN", // STUN
					"modifier_ACID", // ACID
					"modifier_MULTISTRIKE", // MULTISTRIKE
					"modifier_CROSS", // CROSS
					"modifier_PIERCE", // PIERCE
					"modifier_DRAIN", // DRAIN
			};
			/// Sprite frame names in Input Atlas
			public static readonly string[] GESTURE_SPRITE_REFERENCES = {
					"FlickSideEnemy", // slash
					"TapEnemy", // bullet
					"FlickUpEnemy", // uppercut
					"TapEnemy", // shotgun
					"TapPlayer",//burst
					"FlickDownEnemy",//hammer
					"TapEnemy",//drone
					"FlickSidePlayer",//boomerang
					"Hold",//mortar
					"Hold",//shockwave
					"TapPlayer",//NONE
				};
			/// Sprite frame names in HUD Atlas
			public static readonly string[] MODULE_TYPE_SPRITE_REFERENCES = {
					"module_SLASH", // slash
					"module_BULLET", // bullet
					"module_UPPERCUT", // uppercut
					"module_SHOTGUN", // shotgun
					"module_CLOSEBURST", // burst
					"module_DOWNSLAM", // hammer
					"module_drone", // drone
					"module_BOOMERANG", // boomer
					"module_METEOR", // mortar
					"module_SHOCKWAVE", // shockwaver
					"module_NONE", // none
				};
			/// Sprite frame names in HUD atlas
			public static readonly string[] PLUGIN_TYPE_SPRITE_REFERENCES = {
					"plugin_offense", // OFFENSE
					"plugin_defense", // DEFENSE
					"plugin_utility", // UTILITY
					"plugin_drone", // DRONE
					"plugin_life",//LIFE
					"module_NONE",//NONE
				};
		}
		
		/// General text label constants
		public static class Labels {
			/// Boss used for title card aesthetic
			public const string WRECKURSION_NAME = "WRECKURSION";
			/// Modifier names for the explain popup
			public static readonly string[] EXPLAIN_MODIFIER_STRINGS = {
				"Knockback",
				"Launch",
				"Fire",
				"Lightning",
				"Flak",
				"Gravity",
				"AoE",
				"Frost",
				"Stun",
				"Acid",
				"Multi-Hit",
				"Cross",
				"Pierce",
				"Drain",
			};
			/// Passive names for the explain popup
			public static readonly string[] EXPLAIN_PASSIVE_STRINGS = {
				"Melee Cooldown",
				"Ranged Cooldown",
				"Explosive Cooldown",
				"Melee Damage",
				"Ranged Damage",
				"Explosive Damage",
				"Fire Potency",
				"Acid Potency",
				"Lightning Potency",
				"Frost Potency",
				"Damage from Combo",
				"Phoenix Drive",
				"Defense Boost",
				"Hyper Boost",
				"Luck Boost",
				"DRONE PLACEHOLDER",
			};
			/// Gesture names for the explain popup
			public static readonly string[] EXPLAIN_GESTURE_STRINGS = {
				"Horizontal Flick\n(Enemy)", // slash
				"Tap\n(Enemy)", // bullet
				"Upwards Flick\n(Enemy)", // uppercut
				"Tap\n(Enemy)", // shotgun
				"Tap\n(Player)",//closeburst
				"Downwards Flick\n(Enemy)",//hammer
				"Tap\n(Enemy)",//drone
				"Horizontal Flick\n(Player)",//boomerang
				"Tap and Hold\n(Space)",//mortar
				"Tap and Hold\n(Space)",//shockwave
				"Passive",//NONE
			};
			/// Module names for the explain popup
			public static readonly string[] EXPLAIN_MODULE_STRINGS = {
				"Slash",
				"Bullet",
				"Uppercut",
				"Shotgun",
				"Close-burst",
				"Hammer",
				"Drone",
				"Boomerang",
				"Mortar",
				"Shockwave",
				"None",
			};
			/// Quality names for the explain popup
			public static readonly string[] EXPLAIN_RARITY_STRINGS = {
				"Common",
				"Uncommon",
				"Rare",
				"Legendary",
				"Unique",
			};
			/// Subtitles under WRECKURSION for the title scene
			public static readonly string[] WRECKURSION_SUBTITLES = {
				"MANIACAL ROBOTIC GENERAL",
				"TWISTED VIRAL DICTATOR",
				"DESPERATE CYBER EMPEROR",
			};
		}
			
		/// Consolidated constants used for HYPER meter-related mechanics
		public static class Hyper {
			/// Hyper duration in seconds
			public const float BASE_HYPER_DURATION = 6f;
			/// Time in seconds to fade back from HYPER
			public const float HYPER_FADE_TIME = .23f;
			/// How slow time will be to the player
			public const float HYPER_TIMESCALE = .25f;
			/// <summary>
			/// These are slow-motion factors: 0.2 runs time five times slower, while
			/// HYPER_TIMESCALE runs it four times slower.
			/// </summary>
			public const float DEATH_TIMESCALE = .2f;
			public const float HYPER_PITCH = 0.5f;
		}
		
		/// Used to organize the inventory and loadout
		public static class Inventory {
			/// A sentinel value to check if a Module is not in the inventory
			public const int NULL_INVENTORY_SLOT_ID = -1;
			/// Minimum possible inventory slot id
			public const int MIN_INVENTORY_SLOT_ID = 0;
			/// Maximum possible id
			public const int MAX_INVENTORY_SLOT_ID = int.MaxValue;
		}
		
		/// Constants that pertain to the Player's module loadout
		public static class Loadout {
			/// A sentinel value to check if a Module is not in the loadout
			public const int NULL_LOADOUT_SLOT_ID = -1;
			/// Used for checking if the loadout is full
			public const int MAX_LOADOUT_SIZE = 4;
			/// Minimum possible inventory slot id
			public const int MIN_LOADOUT_SLOT_ID = 0;
			/// Maximum possible id
			public const int MAX_LOADOUT_SLOT_ID = 3;
			/// NULL Plugin slot id
			public const int NULL_PLUGIN_SLOT_ID = -1;
			/// Maximum size of the plugin loadout
			public const int MAX_PLUGIN_SIZE = 2;
			/// Min plugin id
			public const int MIN_PLUGIN_SLOT_ID = 0;
			/// Max plugin id
			public const int MAX_PLUGIN_SLOT_ID = 1;
		}
		
		/// Scenes labeled by String ID's, for easier loading in ArApplication.cs
		public static class Scenes {
			/// Main menu scene const
			public const string MAIN_MENU_SCENE = "MainMenuScene";
			/// Results scene ID
			public const string RESULTS_SCENE = "ResultsScene";
			/// The three level loading scenes
			public const string SUNSET_LOADING_SCENE = "SunsetLoadingScene";
			public const string GLITCHLIGHT_LOADING_SCENE = "GlitchlightLoadingScene";
			public const string CPU_LOADING_SCENE = "CpuLoadingScene";
			/// <summary>
			/// This is the same text as the "LoadingScene" literal that ArCutsceneManager passes to
			/// ArApplication.LoadLevel, so renaming the scene means changing both.
			/// </summary>
			public const string LOADING_SCENE = "LoadingScene";
			/// <summary>
			/// ArUnlocker compares Application.loadedLevelName with this to decide whether to add
			/// the refill sentence to the low-health popup.
			/// </summary>
			public const string TUTORIAL_SCENE = "TutorialScene";
			/// Gameplay scene label
			public const string GAMEPLAY_SCENE = "GameplayScene";
			public const string RAID_SCENE = "RaidScene"; 
			/// Intro Cutscene label
			public const string INTRO_CUTSCENE = "IntroCutscene";
			/// Outro cutscene label
			public const string ENDING_CUTSCENE = "EndingCutscene";
			public const string RESUME_CHECKER = "ResumeChecker";
		}
		
		/// <summary>
		/// These are the stats for the first two modules. An enum type is allowed in a const
		/// because enum values are compile-time constants.
		/// </summary>
		public static class StartingModules {
			public static class SBullet {
				public const ArModule.Type MOD_TYPE = ArModule.Type.BULLET;
				public const int RANK = 1;
				public const float DAMAGE = 70.0f;
				public const float COOLDOWN = 3.0f;
				public const int USES = 6;
				public const string NEW_NAME = "EZ Kill Blaster";
			}
			public static class SSlash {
				public const ArModule.Type MOD_TYPE = ArModule.Type.SLASH;
				public const int RANK = 1;
				public const float DAMAGE = 90.0f;
				public const float COOLDOWN = 2.5f;
				public const int USES = 4;
				public const string NEW_NAME = "My First Slasher";
			}
		}
		
		/// <summary>
		/// Unity tags must also be defined in the project's Tag Manager; these strings only name
		/// them.
		/// </summary>
		public static class Tags {
			/// Player's tag
			public const string PLAYER_TAG = "Player";	
			public const string TIMEWHALE_TAG = "TimeWhale";
			public const string HUD_CAMERA_TAG = "HudCamera";
		}
		
		/// Level tier names
		public static class TierNames {
			/// <summary>
			/// Two of these differ from MainMenu.ButtonNames.CAMPAIGN only in letter case, for
			/// example "Sunset Falls" and "SUNSET FALLS".
			/// </summary>
			public const string SUNSET = "Sunset Falls";
			public const string GLITCH = "Glitch-light District";
			public const string CPU = "C.P.U.";
			public const string TUTORIAL = "Tutorial VR-Room";
			public const string RAID = "Combat VR-Room";
		}
	}
}
