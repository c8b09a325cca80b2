/*
 * Owns the floor-level state that rooms share. Awake builds one room mesh and four pooled doors
 * indexed by direction value, and registers this instance in ArManagerReferences. Discovered rooms
 * are collected into exploredRooms, which keeps a bounding box of their floor coordinates and
 * gives every room coordinates relative to that box. Event handlers tear the floor down on exit
 * and fire exploration for rooms when a terminal is used. Depth picks materials in bands of five
 * unless raid mode or the tutorial scene is active.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArFloorManager : MonoBehaviour
{
	public Material[] floorMeshes;
	public Material[] backgroundMeshes;
	public Material[] floorBottomMeshes;
	
	public Material raidFloorMesh;
	public Material raidBackgroundMesh;
	public Material raidFloorBottomMesh;
	
	[HideInInspector] public ArGameDoor[] doors;
	[HideInInspector] public ArRoomMesh roomMesh;
	
	public List<ArRoomData> exploredRooms;
	
	public int exploredMinX, exploredMaxX, exploredMinY, exploredMaxY;
	
	/// <summary>
	/// Inclusive span of the box: min 2 and max 5 gives a width of 4.
	/// </summary>
	public int exploredWidth { get { return exploredMaxX - exploredMinX + 1; } }
	public int exploredHeight { get { return exploredMaxY - exploredMinY + 1; } }
	
	public ArFloor floor;
	
	public ArRoomData currRoom;
	
	public ArGameDoor doorPrefab;
	public ArRoomMesh meshPrefab;
	
	private void Awake()
	{
		// The minimums start high and the maximums start at zero, so the first discovered room
		// pulls both toward itself. A first room at (3, 2) gives min (3, 2) and max (3, 2).
		exploredMinX = 10;
		exploredMinY = 8;
		exploredMaxX = exploredMaxY = 0;
		
		exploredRooms = new List<ArRoomData>();
		ArManagerReferences.floorManager = this;
		roomMesh = Instantiate(meshPrefab) as ArRoomMesh;
		roomMesh.MakeMesh(null);
		// The slot index is cast to ArDirection, so doors[i] serves direction value i.
		// ArGameRoom.BuildDoors depends on this indexing. The doors start inactive until a room
		// activates them.
		doors = new ArGameDoor[4];
		for(int i = 0; i < 4; i++)
		{
			doors[i] = Instantiate(doorPrefab) as ArGameDoor;
			doors[i].Initialize((ArDirection)i, roomMesh);
			doors[i].gameObject.SetActive(false);
		}
	}
	
	private void OnEnable()
	{
		ArEventManager.Dungeon.OnFloorExit += EndFloor;
		ArEventManager.Special.OnUseTerminal += ExploreFloor;	
	}
	
	private void OnDisable()
	{
		ArEventManager.Dungeon.OnFloorExit -= EndFloor;
		ArEventManager.Special.OnUseTerminal -= ExploreFloor;	
	}
	
	public void Initialize(ArFloor floor)
	{
		this.floor = floor;
	}
	
	public void AddToList(ArRoomData room)
	{
		// The discovered flag stops duplicates, so a room enters the list and moves the bounds at
		// most once.
		if (!room.discovered)
		{
			room.discovered = true;
			exploredRooms.Add(room);
			if (room.floorX > exploredMaxX)
				exploredMaxX = room.floorX;
			if (room.floorX < exploredMinX)
				exploredMinX = room.floorX;
			if (room.floorY > exploredMaxY)
				exploredMaxY = room.floorY;
			if (room.floorY < exploredMinY)
				exploredMinY = room.floorY;
			// A new minimum shifts every room's relative coordinates, so all rooms are rewritten,
			// not only the new one.
			RecalcCoords();
		}
	}
	
	void ExploreFloor()
	{
		// Hands ExploreRoom to the current room's Apply with ArDirection.NONE. OnRoomExplored is
		// raised only for rooms that are still undiscovered.
		currRoom.Apply(ArDirection.NONE, ExploreRoom);
	}
	
	void ExploreRoom(ArRoomData room)
	{
		if (!room.discovered)
		{
			ArEventManager.Dungeon.OnRoomExplored(room);
		}
	}
	
	void RecalcCoords()
	{
		foreach(ArRoomData room in exploredRooms)
		{
			room.exploredX = room.floorX - exploredMinX;
			room.exploredY = room.floorY - exploredMinY;
		}
	}

	public void SetCurrRoom(ArRoomData room)
	{
		currRoom = room;
	}
	
	void EndFloor()
	{
		floor.Destruct();
	}
	
	public Vector3 ClampPositionToBounds(Vector3 pos)
	{
		// If there is no current room or it has no game room, the position is returned unchanged.
		if (currRoom == null || currRoom.gameRoom == null)
		{
			return pos;
		}
		return currRoom.gameRoom.ClampPositionToBounds(pos);
	}
	public Vector3 ClampPositionToBounds(Vector3 pos, out ArDirection dir)
	{
		return currRoom.gameRoom.ClampPositionToBounds(pos, out dir);
	}
	
	public Material GetFloorMesh(int depth)
	{
		if (ArWhiteBoard.session.raidMode || Application.loadedLevelName == "TutorialScene")
		{
			return raidFloorMesh;
		}
		// Depth bands of five: depths 1 to 5 use index 0 and depths 6 to 10 use index 1. Depth 0
		// also gives 0, because C# integer division truncates toward zero.
		return floorMeshes[(depth-1)/5];
	}
	
	public Material GetBackgroundMesh(int depth)
	{
		if (ArWhiteBoard.session.raidMode || Application.loadedLevelName == "TutorialScene")
		{
			return raidBackgroundMesh;
		}
		return backgroundMeshes[(depth-1)/5];
	}
	
	public Material GetBottomMesh(int depth)
	{
		if (ArWhiteBoard.session.raidMode || Application.loadedLevelName == "TutorialScene")
		{
			return raidFloorBottomMesh;
		}
		return floorBottomMeshes[(depth-1)/5];
	}
}
