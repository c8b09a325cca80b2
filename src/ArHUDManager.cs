/*
 * Builds and maintains two NGUI map views of the explored dungeon, a small minimap and a larger
 * maximap, plus the raid round counter. Each explored room, reported by dungeon events, gets a
 * room icon and up to four door icons in both views, stored as MapIcon entries. After every
 * addition, all icons in that view are repositioned from their rooms' explored grid coordinates.
 * Entering a floor rescales both anchors so the floor fits, and entering a room starts the alpha
 * tween on the matching icons. Raid events swap the minimap for the raid UI and update the round
 * label.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArHUDManager : MonoBehaviour {
	/// <summary>
	/// Room counts per axis that fit at scale 1: a floor up to 4 cells wide and 4 high fits the
	/// minimap, and one up to 6 wide and 5 high fits the maximap; larger floors shrink the view.
	/// </summary>
	private static Vector2 MAX_MINIMAP_ICON_SIZE_BEFORE_SCALE = new Vector2(4f, 4f);
	private static Vector2 MAX_MAXIMAP_ICON_SIZE_BEFORE_SCALE = new Vector2(6f, 5f);
	
	private static Vector3 MINIMAP_ANCHOR_OFFSET = new Vector3(-0.11666667f, -0.1f, 0f);
	/// <summary>
	/// Not constant. ScaleMinimap and ScaleMaximap overwrite these static scales, and each later
	/// icon's anchor offset reads the new value. Being static, the value is shared by all instances
	/// and is kept between floors until a floor needs a smaller scale.
	/// </summary>
	private static Vector3 MINIMAP_ANCHOR_SCALE = new Vector3(1f, 1f, 1f);
	/// <summary>
	/// Spacing per explored grid step, so a room at explored (2, -1) sits at (76, -24) on the
	/// minimap.
	/// </summary>
	private static Vector3 MINIMAP_ROOM_ICON_OFFSET = new Vector3(38f, 24f, 0f);
	private static Vector3 MINIMAP_ROOM_ICON_SCALE = new Vector3(28f, 14f, 1f);
	/// <summary>
	/// Door offsets from the room centre; MapIcon.UpdateDoorVectors applies the y part to door
	/// slots 0 and 1 and the x part to slots 2 and 3.
	/// </summary>
	private static Vector2 MINIMAP_DOOR_ICON_OFFSET_EAST_NORTH = new Vector2(18f, 10f);
	private static Vector2 MINIMAP_DOOR_ICON_OFFSET_WEST_SOUTH = new Vector2(-18f, -10f);
	private static Vector3 MINIMAP_DOOR_ICON_SCALE = new Vector3(10f, 10f, 1f);
	
	private static Vector3 MAXIMAP_ANCHOR_OFFSET = new Vector3(-0.0825f, -0.075f, 0f);
	private static Vector3 MAXIMAP_ANCHOR_SCALE = new Vector3(1f, 1f, 1f);
	private static Vector3 MAXIMAP_ROOM_ICON_OFFSET = new Vector3(180f, 100f, 0f);
	private static Vector3 MAXIMAP_ROOM_ICON_SCALE = new Vector3(136f, 76.5f, 1f);
	private static Vector2 MAXIMAP_DOOR_ICON_OFFSET_EAST_NORTH = new Vector2(90f, 50f);
	private static Vector2 MAXIMAP_DOOR_ICON_OFFSET_WEST_SOUTH = new Vector2(-90f, -50f);
	private static Vector3 MAXIMAP_DOOR_ICON_SCALE = new Vector3(51f, 34f, 1f);
	
	private static Color MINIBOSS_ROOM_COLOR = new Color(0.75f,0.09f,0.11f,1.0f);

	private const string FIND_RAID_ROUND_LABEL = "Rounds MinMax";

	private Vector3 _scalarVector;
	private ArFloorManager _floorManager;
	private UIAnchor _minimapAnchor;
	private UIAnchor _maximapAnchor;
	private List<MapIcon> _minimapIcons;
	private List<MapIcon> _maximapIcons;
	private UILabel _raidRoundLabel;
	/// <summary>
	/// Cached components for one room icon and its four door slots in one view; slots with no door
	/// keep a null icon, transform and sprite.
	/// </summary>
	private class MapIcon {
		public GameObject roomIcon;
		public Transform roomTransform;
		public UISlicedSprite roomSprite;
		public ArMinimapScript roomScript;
		public TweenAlpha roomCurrTween;
		public ArDoorData[] roomDoors;
		
		public GameObject[] doorIcons;
		public Transform[] doorTransforms;
		public UISlicedSprite[] doorSprites;
		
		public Vector3[] doorVectors;
		
		/// <summary>
		/// Each array has four slots, indexed the same way as the room's doors array.
		/// </summary>
		public MapIcon() {
			doorIcons = new GameObject[4];
			doorTransforms = new Transform[4];
			doorSprites = new UISlicedSprite[4];
			
			doorVectors = new Vector3[4];
		}
		
		public void SetUpRoomIcon(GameObject roomIcon) {
			this.roomIcon = roomIcon;
			roomTransform = roomIcon.GetComponent<Transform>();
			roomSprite = roomIcon.GetComponent<UISlicedSprite>();
			roomScript = roomIcon.GetComponent<ArMinimapScript>();
			roomCurrTween = roomIcon.GetComponent<TweenAlpha>();
		}
		
		/// <summary>
		/// Passing null clears the slot, so the reposition loops can skip it by checking doorIcons.
		/// </summary>
		public void SetUpDoorIcons(GameObject doorIcon, int index) {
			doorIcons[index] = doorIcon;
			if (doorIcon == null) {
				doorTransforms[index] = null;
				doorSprites[index] = null;
				return;
			}
			
			doorTransforms[index] = doorIcons[index].GetComponent<Transform>();
			doorSprites[index] = doorIcons[index].GetComponent<UISlicedSprite>();
		}
		
		/// <summary>
		/// Rebuilds door positions from the room's current explored coordinates: slot 0 above the
		/// room centre, slot 1 below, slot 2 right and slot 3 left. For a minimap room at explored
		/// (2, -1), the centre (76, -24) puts slot 0 at (76, -14) and slot 2 at (94, -24). Vectors
		/// are filled for all four slots whether or not a door exists.
		/// </summary>
		public void UpdateDoorVectors(bool isMinimap) {
			if (isMinimap) {
				doorVectors[0] = new Vector3(roomScript.room.exploredX * MINIMAP_ROOM_ICON_OFFSET.x, roomScript.room.exploredY * MINIMAP_ROOM_ICON_OFFSET.y + MINIMAP_DOOR_ICON_OFFSET_EAST_NORTH.y, 0f);
				doorVectors[1] = new Vector3(roomScript.room.exploredX * MINIMAP_ROOM_ICON_OFFSET.x, roomScript.room.exploredY * MINIMAP_ROOM_ICON_OFFSET.y + MINIMAP_DOOR_ICON_OFFSET_WEST_SOUTH.y, 0f);
				doorVectors[2] = new Vector3(roomScript.room.exploredX * MINIMAP_ROOM_ICON_OFFSET.x + MINIMAP_DOOR_ICON_OFFSET_EAST_NORTH.x, roomScript.room.exploredY * MINIMAP_ROOM_ICON_OFFSET.y, 0f);
				doorVectors[3] = new Vector3(roomScript.room.exploredX * MINIMAP_ROOM_ICON_OFFSET.x + MINIMAP_DOOR_ICON_OFFSET_WEST_SOUTH.x, roomScript.room.exploredY * MINIMAP_ROOM_ICON_OFFSET.y, 0f);
			} else {
				doorVectors[0] = new Vector3(roomScript.room.exploredX * MAXIMAP_ROOM_ICON_OFFSET.x, roomScript.room.exploredY * MAXIMAP_ROOM_ICON_OFFSET.y + MAXIMAP_DOOR_ICON_OFFSET_EAST_NORTH.y, 0f);
				doorVectors[1] = new Vector3(roomScript.room.exploredX * MAXIMAP_ROOM_ICON_OFFSET.x, roomScript.room.exploredY * MAXIMAP_ROOM_ICON_OFFSET.y + MAXIMAP_DOOR_ICON_OFFSET_WEST_SOUTH.y, 0f);
				doorVectors[2] = new Vector3(roomScript.room.exploredX * MAXIMAP_ROOM_ICON_OFFSET.x + MAXIMAP_DOOR_ICON_OFFSET_EAST_NORTH.x, roomScript.room.exploredY * MAXIMAP_ROOM_ICON_OFFSET.y, 0f);
				doorVectors[3] = new Vector3(roomScript.room.exploredX * MAXIMAP_ROOM_ICON_OFFSET.x + MAXIMAP_DOOR_ICON_OFFSET_WEST_SOUTH.x, roomScript.room.exploredY * MAXIMAP_ROOM_ICON_OFFSET.y, 0f);
			}
		}
	} 
	
	public Transform hpBar;
	public GameObject prefabHUDRoom;
	public GameObject prefabHUDDoor;
	public GameObject minimapAnchor;
	public GameObject maximapAnchor;
	public ArBoneAnimation transitionAnimation;
	public GameObject raidUI;
	
	public TweenPosition debugMenuTween;
	
	[HideInInspector]
	public float hudHeight;
	[HideInInspector]
	public float hudWidth;
	public bool canOpenDebugMenu = true;
	
	/// <summary>
	/// Registers this instance in ArManagerReferences and caches components; hudHeight comes from
	/// the UIRoot's manual height and is the base for hudWidth.
	/// </summary>
	void Awake() {
		ArManagerReferences.hudManager = this;

		hudHeight = GetComponent<UIRoot>().manualHeight;
		_minimapAnchor = minimapAnchor.GetComponent<UIAnchor>();
		_maximapAnchor = maximapAnchor.GetComponent<UIAnchor>();
		_minimapIcons = new List<MapIcon>();
		_maximapIcons = new List<MapIcon>();
		
		// The label is found by child name under raidUI, so renaming that child breaks this
		// lookup.
		_raidRoundLabel = raidUI.transform.Find(FIND_RAID_ROUND_LABEL).GetComponent<UILabel>();
	}
	
	private void OnEnable() {
		ArEventManager.Dungeon.OnRoomExplored += OnRoomExplored;
		ArEventManager.Dungeon.OnRoomEntered += OnRoomEntered;
		ArEventManager.Dungeon.OnFloorEntered += OnFloorEntered;
		ArEventManager.Screen.OnAspectRatioChanged += OnAspectRatioChanged;
		ArEventManager.Raid.OnRaidBegin += OnRaidBegin;
		ArEventManager.Raid.OnRaidRoundChange += OnRaidRoundChange;
	}

	private void OnDisable() {
		ArEventManager.Dungeon.OnRoomExplored -= OnRoomExplored;
		ArEventManager.Dungeon.OnRoomEntered -= OnRoomEntered;
		ArEventManager.Dungeon.OnFloorEntered -= OnFloorEntered;
		ArEventManager.Screen.OnAspectRatioChanged -= OnAspectRatioChanged;
		ArEventManager.Raid.OnRaidBegin -= OnRaidBegin;
		ArEventManager.Raid.OnRaidRoundChange -= OnRaidRoundChange;
	}
	
	/// <summary>
	/// Both scale methods read _floorManager, which is only assigned in OnRoomExplored.
	/// </summary>
	private void OnFloorEntered(ArFloor newFloor, ArFloorGenerator generator) {	
		ScaleMinimap();
		ScaleMaximap();
	}
	
	/// <summary>
	/// The floor manager is found lazily and kept once found. In raid mode, no room is added to the
	/// floor list or to either map.
	/// </summary>
	private void OnRoomExplored(ArRoomData newRoom) {
		if (_floorManager == null) {
			_floorManager = FindObjectOfType(typeof(ArFloorManager)) as ArFloorManager;
		}
		if (ArWhiteBoard.session.raidMode) {
			return;
		}
		if (_floorManager != null) {
			_floorManager.AddToList(newRoom);
			AddNewMinimapIcon(newRoom);
			AddNewMaximapIcon(newRoom);
		}
	}
	
	private void OnRoomEntered(ArRoomData newRoom) {
		UpdateCurrentRoomIcon(newRoom);
	}

	/// <summary>
	/// Gives the HUD width in HUD units at the fixed HUD height, keeping the screen's aspect ratio:
	/// a 1920 by 1080 screen with hudHeight 720 gives 1280.
	/// </summary>
	private void OnAspectRatioChanged() {
		hudWidth = (float)Screen.width/(float)Screen.height * hudHeight;
	}
	
	private void ScaleHPBar() {
		Transform mask = hpBar.Find("Mask");
		Vector3 scalarVector = mask.localPosition;
		scalarVector.x = hudWidth;
		mask.localPosition = scalarVector;
		
		UISlider slider = hpBar.GetComponent<UISlider>();
		slider.fullSize.x = hudWidth;
		slider.ForceUpdate();
		
		Transform back = hpBar.Find("Back");
		Transform front = hpBar.Find("Front");
		
		Vector3 newPos = back.localPosition;
		newPos.x = hudWidth / 2;
		back.localPosition = newPos;
		front.localPosition = newPos;
	}
	
	private void ScaleBackgrounds() {
	}

	/// <summary>
	/// Scales the minimap anchor uniformly by the smaller of the two axis ratios and only ever
	/// shrinks it. The +1 turns the span into a cell count. A floor of 8 rows and 5 columns gives
	/// 4/8 = 0.5 and 4/5 = 0.8, so the scale becomes 0.5. When both ratios are 1 or more, neither
	/// branch runs and the previous scale stays. Equal ratios below 1 take the height branch.
	/// </summary>
	private void ScaleMinimap() {
		float height = _floorManager.floor.maxY - _floorManager.floor.minY + 1;
		float width = _floorManager.floor.maxX - _floorManager.floor.minX + 1;
		
		float heightScalar = (MAX_MINIMAP_ICON_SIZE_BEFORE_SCALE.y / height);
		float widthScalar = (MAX_MINIMAP_ICON_SIZE_BEFORE_SCALE.x / width);
		
		if (heightScalar < 1.0f && heightScalar <= widthScalar) {
			MINIMAP_ANCHOR_SCALE = new Vector3(heightScalar,heightScalar,1f);
			_minimapAnchor.transform.localScale = MINIMAP_ANCHOR_SCALE;
		} else if (widthScalar < 1.0f && widthScalar < heightScalar) {
			MINIMAP_ANCHOR_SCALE = new Vector3(widthScalar,widthScalar,1f);
			_minimapAnchor.transform.localScale = MINIMAP_ANCHOR_SCALE;
		}
	}
	
	/// <summary>
	/// Same rule as ScaleMinimap, with the maximap limits of 6 columns and 5 rows.
	/// </summary>
	private void ScaleMaximap() {
		float height = _floorManager.floor.maxY - _floorManager.floor.minY + 1;
		float width = _floorManager.floor.maxX - _floorManager.floor.minX + 1;
		
		float heightScalar = (MAX_MAXIMAP_ICON_SIZE_BEFORE_SCALE.y / height);
		float widthScalar = (MAX_MAXIMAP_ICON_SIZE_BEFORE_SCALE.x / width);
		
		if (heightScalar < 1.0f && heightScalar <= widthScalar) {
			MAXIMAP_ANCHOR_SCALE = new Vector3(heightScalar,heightScalar,1f);
			_maximapAnchor.transform.localScale = MAXIMAP_ANCHOR_SCALE;
		} else if (widthScalar < 1.0f && widthScalar < heightScalar) {
			MAXIMAP_ANCHOR_SCALE = new Vector3(widthScalar,widthScalar,1f);
			_maximapAnchor.transform.localScale = MAXIMAP_ANCHOR_SCALE;
		}
	}
	
	/// <summary>
	/// Creates the minimap icon and door icons for one explored room, then lays out the whole
	/// minimap again.
	/// </summary>
	private void AddNewMinimapIcon(ArRoomData newRoom) {
		MapIcon mapIcon = new MapIcon();

		GameObject roomIcon = Instantiate(prefabHUDRoom, Vector3.zero, Quaternion.identity) as GameObject;
		mapIcon.SetUpRoomIcon(roomIcon);
		
		mapIcon.roomScript.room = newRoom;
		mapIcon.roomDoors = mapIcon.roomScript.room.doors;
		
		// Miniboss rooms that are not teleporters get the fixed miniboss colour; all other rooms
		// use their prefab's map colour.
		if (newRoom.miniboss && !newRoom.teleporter) {
			mapIcon.roomSprite.color = MINIBOSS_ROOM_COLOR;
		} else {
			mapIcon.roomSprite.color = newRoom.prefab.mapColor;
		}
		mapIcon.roomTransform.parent = minimapAnchor.transform;
		mapIcon.roomTransform.localScale = new Vector3(MINIMAP_ROOM_ICON_SCALE.x,MINIMAP_ROOM_ICON_SCALE.y,0f);
		mapIcon.roomTransform.localPosition = new Vector3(newRoom.exploredX * MINIMAP_ROOM_ICON_OFFSET.x,
			newRoom.exploredY * MINIMAP_ROOM_ICON_OFFSET.y,0f);
		
		// Relies on the room's doors array having at least four entries, one for each door slot.
		for (int i = 0; i < mapIcon.doorIcons.Length; i++) {
			if (mapIcon.roomDoors[i] != null) {
				GameObject doorIcon = Instantiate(prefabHUDDoor, Vector3.zero, Quaternion.identity) as GameObject;
				mapIcon.SetUpDoorIcons(doorIcon,i);

				mapIcon.doorTransforms[i].parent = minimapAnchor.transform;
				mapIcon.doorTransforms[i].localScale = new Vector3(MINIMAP_DOOR_ICON_SCALE.x,MINIMAP_DOOR_ICON_SCALE.y,0f);
				// doorVectors are still all zero here; the RepositionMinimap call at the end
				// computes them and moves each door into place.
				mapIcon.doorTransforms[i].localPosition = mapIcon.doorVectors[i];
				
			} else {
					mapIcon.SetUpDoorIcons(null,i);
			}
		}
		
		// Shifts the anchor by the explored extent minus one, times the per-cell offset and the
		// current scale. With exploredWidth 3 at scale 1, the x offset is 2 × -0.11666667 ≈
		// -0.233; a map one room wide gets no shift.
		_minimapAnchor.relativeOffset = new Vector2((_floorManager.exploredWidth - 1) * MINIMAP_ANCHOR_OFFSET.x * MINIMAP_ANCHOR_SCALE.x,
			(_floorManager.exploredHeight - 1) * MINIMAP_ANCHOR_OFFSET.y * MINIMAP_ANCHOR_SCALE.y);

		_minimapIcons.Add(mapIcon);
		// All icons are repositioned, not just the new one, because earlier rooms' explored
		// coordinates can change as the map grows.
		RepositionMinimap();
	}
	
	/// <summary>
	/// Repositions current icons in the minimap. This should only be called when the
	/// size of the prestine dungeon changes, to compensate for icons that would have
	/// changed room locations.
	/// 
	/// * When a new room is explored along the edge of the current dungeon.
	/// * When a raid room is found (think of a raid room as existing multiple rooms
	/// along the edge of the prestine dungeon).
	/// </summary>
	private void RepositionMinimap() {
		foreach (MapIcon m in _minimapIcons) {
			m.roomTransform.localPosition = new Vector3(m.roomScript.room.exploredX * MINIMAP_ROOM_ICON_OFFSET.x,
				m.roomScript.room.exploredY * MINIMAP_ROOM_ICON_OFFSET.y,0f);
			
			m.UpdateDoorVectors(true);
			
			for (int i = 0; i < m.doorIcons.Length; i++) {
				if (m.doorIcons[i] != null) {

					m.doorTransforms[i].localPosition = m.doorVectors[i];
				}
			}
		}
	}
	
	/// <summary>
	/// Same steps as AddNewMinimapIcon, for the maximap, except that rooms are told apart by sprite
	/// name rather than colour, and sprite depths are set.
	/// </summary>
	private void AddNewMaximapIcon(ArRoomData newRoom) {
		MapIcon mapIcon = new MapIcon();
		
		GameObject roomIcon = Instantiate(prefabHUDRoom, Vector3.zero, Quaternion.identity) as GameObject;
		mapIcon.SetUpRoomIcon(roomIcon);
		
		mapIcon.roomScript.room = newRoom;
		mapIcon.roomDoors = mapIcon.roomScript.room.doors;
		
		if (newRoom.miniboss && !newRoom.teleporter) {
			mapIcon.roomSprite.spriteName = "map_miniboss";
		} else if (newRoom.prefab.maximapIcon == string.Empty) {
			mapIcon.roomSprite.spriteName = "map_basic";
		} else {
			//This is the "special" background for specials like restricted, exit, start, shop, etc...
			mapIcon.roomSprite.spriteName = newRoom.prefab.maximapIcon;
		}
		
		mapIcon.roomTransform.parent = maximapAnchor.transform;
		mapIcon.roomTransform.localScale = new Vector3(MAXIMAP_ROOM_ICON_SCALE.x,MAXIMAP_ROOM_ICON_SCALE.y,0f);
		mapIcon.roomTransform.localPosition = new Vector3(newRoom.exploredX * MAXIMAP_ROOM_ICON_OFFSET.x,
			newRoom.exploredY * MAXIMAP_ROOM_ICON_OFFSET.y,0f);
		
		// Rooms get depth -1 and doors -2; since NGUI draws higher depths on top, door icons sit
		// beneath room icons.
		mapIcon.roomSprite.depth = -1;
		
		for (int i = 0; i < mapIcon.doorIcons.Length; i++) {
			if (mapIcon.roomDoors[i] != null) {
				GameObject doorIcon = Instantiate(prefabHUDDoor, Vector3.zero, Quaternion.identity) as GameObject;
				mapIcon.SetUpDoorIcons(doorIcon,i);

				mapIcon.doorTransforms[i].parent = maximapAnchor.transform;
				mapIcon.doorTransforms[i].localScale = new Vector3(MAXIMAP_DOOR_ICON_SCALE.x,MAXIMAP_DOOR_ICON_SCALE.y,0f);
				mapIcon.doorTransforms[i].localPosition = mapIcon.doorVectors[i];

				mapIcon.doorSprites[i].depth = -2;
			} else {
				mapIcon.SetUpDoorIcons(null,i);
			}
		}
		
		_maximapAnchor.relativeOffset = new Vector2((_floorManager.exploredWidth - 1) * MAXIMAP_ANCHOR_OFFSET.x * MAXIMAP_ANCHOR_SCALE.x,
			(_floorManager.exploredHeight - 1) * MAXIMAP_ANCHOR_OFFSET.y * MAXIMAP_ANCHOR_SCALE.y);
		
		_maximapIcons.Add(mapIcon);
		RepositionMaximap();
	}
	
	/// <summary>
	/// See <see cref="ArHUDManager.RepositionMinimap()"/>.
	/// This is the same thing.
	/// </summary>
	private void RepositionMaximap() {
		foreach (MapIcon m in _maximapIcons) {
			m.roomTransform.localPosition = new Vector3(m.roomScript.room.exploredX * MAXIMAP_ROOM_ICON_OFFSET.x,
				m.roomScript.room.exploredY * MAXIMAP_ROOM_ICON_OFFSET.y,0f);

			m.UpdateDoorVectors(false);

			for (int i = 0; i < m.doorIcons.Length; i++) {
				//Check door, not vector, cause there will always be a vector
				if (m.doorIcons[i] != null) {
					m.doorTransforms[i].localPosition = m.doorVectors[i];
				}
			}
		}
	}
	
	/// <summary>
	/// Marks the entered room in both views by matching room ids. The matching icon's TweenAlpha
	/// runs; every other icon's tween is stopped and its alpha is written directly so it does not
	/// stay part-faded.
	/// </summary>
	private void UpdateCurrentRoomIcon(ArRoomData newRoom) {
		foreach (MapIcon m in _minimapIcons) {
			if (m.roomScript.room.id == newRoom.id) {
				m.roomCurrTween.enabled = true;
			} else {
				m.roomCurrTween.enabled = false;
				m.roomCurrTween.alpha = 255f;
			}
		}
		
		foreach (MapIcon m in _maximapIcons) {
			if (m.roomScript.room.id == newRoom.id) {
				m.roomCurrTween.enabled = true;
			} else {
				m.roomCurrTween.enabled = false;
				m.roomCurrTween.alpha = 255f;
			}
		}
	}

	/// <summary>
	/// Hides the minimap and shows the raid UI; the maximap is left as it is.
	/// </summary>
	private void OnRaidBegin(ArRoomData raidRoom) {
		minimapAnchor.SetActive(false);
		raidUI.SetActive(true);
		_raidRoundLabel.text = "1/" + ArWhiteBoard.raidRounds;
	}

	private void OnRaidRoundChange(int newRound) {
		_raidRoundLabel.text = newRound + "/" + ArWhiteBoard.raidRounds;
	}
}
