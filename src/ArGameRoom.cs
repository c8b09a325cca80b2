/*
 * Runs one room while the player is in it. Initialize takes the room data, shares the floor
 * manager's room mesh, places the player by entry direction, generates combat, borrows pooled
 * doors and restores stored doodads. It then raises OnRoomEntered. Every Update clamps each
 * tracked object to the room bounds and reports the edge it hit. On exit, doodads are stored back
 * into the room data, other objects are destroyed and the doors go back to the pool. Ambush events
 * turn the room into a combat room, marking it incomplete and closing the doors.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(ArPosition))]
public class ArGameRoom : MonoBehaviour
{
	//// Constants
	public static readonly Vector2 CONSTRAIN_BORDER_WIDTH = new Vector2(2f, 1f);
	public static readonly Vector3 BASE_ROOM_CENTER_POSITION = new Vector3(0f, 0f, -3f);
	
	private const float PLAYER_MOVE_HEIGHT_OFFSET = 3f;
	private const float PLAYER_MOVE_WIDTH_OFFSET = 6f;
	
	public int cost = 1;
	public Color mapColor = new Color(0.68f, 0.68f, 0.68f, 1f);
	public string maximapIcon = "map_basic";
	public Vector2 manualScale = new Vector2(1f,1f);
	public Vector2 manualPlace = new Vector2(0f, 0f);
	public float weight = 1f;
	/// <summary>
	/// Difficulty toggles; their meaning is not read in this class.
	/// </summary>
	public bool[] difficulties = new bool[] { true, true, true };
	
	public List<ArPosition> contents;
	
	public ArCombatRoom combat;
	
	public ArPosition arPos;
	public ArRoomMesh roomMesh;

	[HideInInspector] public ArRoomData data;
	[HideInInspector] public ArGameDoor[] doors;
	
	public ArDirection directionEntered;
	
	public bool customDoor;
	
	public ArDoodadGroup specialContents;
	
	public Material icon;
	
	public void Awake()
	{
		combat = GetComponent<ArCombatRoom>();
		arPos = GetComponent<ArPosition>();
		if (contents == null)
		{
			contents = new List<ArPosition>();
		}
	}
	
	private void OnEnable()
	{
		ArEventManager.Dungeon.OnRoomExited += OnPlayerExit;
		ArEventManager.Combat.OnRoomCleared += CombatCompletionResolution;
		ArEventManager.Enemy.OnDeath += OnEnemyDeath;
		ArEventManager.Population.OnAmbushNumbered += SpawnAmbush;
		ArEventManager.Population.OnAmbushDifficulty += SpawnAmbush;
	}
	
	private void OnDisable()
	{
		ArEventManager.Dungeon.OnRoomExited -= OnPlayerExit;
		ArEventManager.Combat.OnRoomCleared -= CombatCompletionResolution;
		ArEventManager.Enemy.OnDeath -= OnEnemyDeath;
		ArEventManager.Population.OnAmbushNumbered -= SpawnAmbush;
		ArEventManager.Population.OnAmbushDifficulty -= SpawnAmbush;
	}
	
	public void Initialize(ArRoomData room, ArDirection dir)
	{
		directionEntered = dir;
		data = room;
		
		roomMesh = ArManagerReferences.floorManager.roomMesh;
		roomMesh.SetRoom(this);
		
		// Discovery is announced before contents are built, and only while a listener is attached.
		if (!data.discovered && ArEventManager.Dungeon.OnRoomExplored != null)
		{
			ArEventManager.Dungeon.OnRoomExplored(data);
		}
		
		if (!data.complete && specialContents != null)
		{
			specialContents.InstantiateChildren(this);
		}
		
		// The player joins contents, so the per-frame bounds check clamps the player as well.
		ArPosition player = GameObject.FindGameObjectWithTag("Player").GetComponent<ArPosition>();
		AdjustPlayer(player, dir);
		contents.Add(player);
		
		if (combat != null)
		{
			if (!data.complete && !data.boss)
			{
				combat.difficulty = data.difficulty;
				if (data.miniboss)
				{
					combat.GenerateMiniboss(contents);
				}
				combat.GenerateEnemies(contents);
			}
		}
		else
		{
			// A room without an ArCombatRoom counts as complete at once, so its doors open on
			// entry.
			data.complete = true;
		}
		
		BuildDoors();
		
		InitializeDoodads();
		
		// This event is raised last: BuildDoors has already activated the doors, whose OnEnable
		// subscribed them, and data.complete is final, so each door opens or closes to match.
		ArEventManager.Dungeon.OnRoomEntered(data);
	}
	
	void InitializeDoodads()
	{
		foreach (ArDoodadComponent doodad in data.doodads)
		{
			doodad.gameObject.SetActive(true);
			contents.Add(doodad.GetComponent<ArPosition>());
		}
		// The list is cleared because OnPlayerExit refills it with whatever doodads are still
		// active, so none is added twice.
		data.doodads.Clear();
	}
	
	void AdjustPlayer(ArPosition player, ArDirection dir)
	{
		switch (dir)
		{
			case ArDirection.NORTH:
				// The player appears just inside the edge opposite the entry direction. With
				// length 20 and the room at the origin, entering NORTH gives z = -17. The room's z
				// + y is added as its vertical offset, the same way as in ClampPositionToBounds.
				player.position = new Vector3(0f, 0f, -roomMesh.length + PLAYER_MOVE_HEIGHT_OFFSET + arPos.position.z + arPos.position.y);
				break;
			case ArDirection.SOUTH:
				player.position = new Vector3(0f, 0f, roomMesh.length - PLAYER_MOVE_HEIGHT_OFFSET + arPos.position.z + arPos.position.y);
				break;
			case ArDirection.EAST:
				player.position = new Vector3(-roomMesh.width + PLAYER_MOVE_WIDTH_OFFSET, 0f, arPos.position.z + arPos.position.y);
				break;
			case ArDirection.WEST:
				player.position = new Vector3(roomMesh.width - PLAYER_MOVE_WIDTH_OFFSET, 0f, arPos.position.z + arPos.position.y);
				break;
		}
	}
	
	void BuildDoors()
	{
		doors = new ArGameDoor[data.doors.Length];
		for (int i = 0; i < data.doors.Length; i++)
		{
			if (data.doors[i] != null)
			{
				ArManagerReferences.floorManager.doors[i].Activate(data.doors[i], this);
				doors[i] = ArManagerReferences.floorManager.doors[i];
				doors[i].Initialize(roomMesh);
				// The door back toward where the player came from is shown already open. Slots
				// whose door data is null stay null in doors.
				if (i == (int)ArMath.opp(directionEntered))
				{
					doors[i].QuickOpen();
				}
			}
		}
	}
	
	void OnEnemyDeath(GameObject enemy)
	{
		contents.Remove(enemy.GetComponent<ArPosition>());
	}
	
	public void OnPlayerExit(ArRoomData roomData)
	{
		data.visited = true;
		
		foreach (ArPosition position in contents)
		{
			if (position != null && position.gameObject.activeInHierarchy)
			{
				// The player and ArScrap objects are left in place. Doodads are deactivated and
				// stored in the room data for the next visit. Everything else is destroyed, and
				// enemies get DeactivateParts first.
				if (position.GetComponent<ArPlayerController>() != null)
				{
					continue;
				}
				if (position.GetComponent<ArScrap>() != null)
				{
					continue;
				}
				ArDoodadComponent doodad = position.GetComponent<ArDoodadComponent>();
				if (doodad != null)
				{
					position.gameObject.SetActive(false);
					data.doodads.Add(doodad);
				}
				else
				{
					ArEnemyController enemy = position.GetComponent<ArEnemyController>();
					if (enemy != null)
					{
						enemy.DeactivateParts();
					}
					Destroy(position.gameObject);
				}
			}
		}
		foreach (ArGameDoor door in doors)
		{
			if (door != null)
			{
				// A customDoor room destroys its doors; otherwise they are deactivated and
				// returned to the floor manager's pool.
				if (customDoor)
				{
					Destroy(door.gameObject);
				}
				else
				{
					door.Deactivate();
				}
			}
		}
		
		// Only a mesh the room owns is destroyed; the floor manager's shared mesh is kept.
		if (roomMesh != ArManagerReferences.floorManager.roomMesh)
		{
			Destroy(roomMesh.gameObject);		
		}
	}
	
	public void Combatify()
	{
		if (combat == null)
		{
			combat = gameObject.AddComponent<ArCombatRoom>();
		}
		
		// Marking the room incomplete lets later room entries close the doors. The doors are
		// closed now as well.
		data.complete = false;
		if (ArEventManager.Dungeon.CloseDoors != null)
		{
			ArEventManager.Dungeon.CloseDoors();
		}
		
		ArManagerReferences.musicManager.StartCombatOrExploratory(data);
	}
	
	public void SpawnAmbush(ArCombatDifficulty difficulty)
	{
		Combatify();
		
		combat.SpawnAmbush(combat.CreateEnemies(contents, ArManagerReferences.combatPrefabs.GetDifficultyPoints(difficulty)));
	}
	
	public void SpawnAmbush(GameObject[] enemies, int number)
	{
		Combatify();
		// Destroyed entries are dropped from contents before the numbered ambush is added.
		CleanRoom();
		combat.SpawnAmbush(contents, enemies, number);
	}
	
	void CombatCompletionResolution(ArCombatRoom room)
	{
		if (data != null)
		{
			data.complete = true;
		}
	}
	
	public void CheckContentBounds()
	{
		foreach(ArPosition position in contents)
		{
			if (position == null)
			{
				continue;
			}
			ArDirection dir;
			Vector3 tempPos = position.position;
			tempPos = ClampPositionToBounds(tempPos, out dir);
			
			if (dir != ArDirection.NONE)
			{
				position.position = tempPos;
				
				ArCharacter character = position.GetComponent<ArCharacter>();
				ArBouncy bouncy = position.GetComponent<ArBouncy>();
				// A character's OnHitEdge handler takes precedence; a bouncy object is told about
				// the edge only when no such handler exists.
				if (character != null && character.OnHitEdge != null)
				{
					character.OnHitEdge(dir);
				}
				else if (bouncy != null)
				{
					bouncy.BaseOnHitEdge(dir);
				}
			}
		}
	}
	
	public Vector3 ClampPositionToBounds(Vector3 pos)
	{
		ArDirection dir;
		return ClampPositionToBounds(pos, out dir);
	}
	
	public Vector3 ClampPositionToBounds(Vector3 pos, out ArDirection dir)
	{
		dir = ArDirection.NONE;
		float roomVert = arPos.position.z + arPos.position.y;
		// z is kept within length minus the border of the room's vertical centre. Going past the
		// low side reports SOUTH and going past the high side reports NORTH.
		float height = roomMesh.length - CONSTRAIN_BORDER_WIDTH.y;
		if (pos.z < -height + roomVert)
		{
			pos += new Vector3(0f, 0f, -height + roomVert - pos.z);
			dir = ArDirection.SOUTH;
		}
		else if (pos.z > height + roomVert)
		{
			pos += new Vector3(0f, 0f, height + roomVert - pos.z);
			dir = ArDirection.NORTH;
		}
		
		// The allowed half-width narrows with z by a share of bendAmount. With width 20, length 20
		// and bend 4, it is 18 at z = -20, 16 at z = 0 and 14 at z = 20. When x is also clamped,
		// WEST or EAST replaces the z direction.
		float width = roomMesh.width - CONSTRAIN_BORDER_WIDTH.x - roomMesh.bendAmount * ((pos.z + roomMesh.length) / (2 * roomMesh.length));
		if (pos.x < -width + roomMesh.transf.position.x)
		{
			pos.x = -width + roomMesh.transf.position.x;
			dir = ArDirection.WEST;
		}
		else if (pos.x > width + roomMesh.transf.position.x)
		{
			pos.x = width + roomMesh.transf.position.x;
			dir = ArDirection.EAST;
		}
		
		
		return pos;
	}
	
	public void Update()
	{
		CheckContentBounds();
	}
	
	/// <summary>
	/// Calls to this method are compiled in only when the CHEATS symbol is defined.
	/// </summary>
	[System.Diagnostics.Conditional("CHEATS")]
	void Cheats()
	{
		if (Input.GetKeyDown(KeyCode.Space))
		{
			ArApplication.LoadLevel(Application.loadedLevelName, "LoadingScene");
		}
		
		if (Input.GetKeyDown(KeyCode.Return))
		{
			ArEventManager.Special.OnUseTerminal();
		}
		
		
		if (Input.GetKeyDown(KeyCode.G))
		{
			ArWhiteBoard.session.depth++;
			ArApplication.LoadLevel(Application.loadedLevelName, "LoadingScene");
		}
		if (Input.GetKeyDown(KeyCode.W))
		{
			ArWhiteBoard.session.depth = 10;
			ArApplication.LoadLevel(Application.loadedLevelName, "LoadingScene");
		}
		if (Input.GetKeyDown(KeyCode.Q))
		{
			ArWhiteBoard.session.depth = 5;
			ArApplication.LoadLevel(Application.loadedLevelName, "LoadingScene");
		}
		if (Input.GetKeyDown(KeyCode.E))
		{
			ArWhiteBoard.session.depth = 15;
			ArApplication.LoadLevel(Application.loadedLevelName, "LoadingScene");
		}
		
		if (Input.GetKeyDown(KeyCode.UpArrow) && doors[0] != null)
		{
			doors[0].CheatUse();
		}
		else if (Input.GetKeyDown(KeyCode.DownArrow) && doors[1] != null)
		{
			doors[1].CheatUse();
		}
		else if (Input.GetKeyDown(KeyCode.RightArrow) && doors[2] != null)
		{
			doors[2].CheatUse();
		}
		else if (Input.GetKeyDown(KeyCode.LeftArrow) && doors[3] != null)
		{
			doors[3].CheatUse();
		}
		if (Input.GetKeyDown(KeyCode.End))
		{
			ArEventManager.Population.OnAmbushNumbered(ArManagerReferences.combatPrefabs.wreckursionEnemies1, 5);
		}
	}
	
	public void CleanRoom()
	{
		// The loop runs backwards so that RemoveAt does not shift entries that have not been
		// checked yet.
		for (int i = contents.Count-1; i >= 0; --i)
		{
			if (contents[i] == null)
			{
				contents.RemoveAt(i);
			}
		}
	}
}
