using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Core of a tower floor. 
/// 
/// Contains all data regarding a singular room in the grid, including its doors, position, prefab, and its world position.
/// </summary>
public class ArRoomData : System.IComparable<ArRoomData>
{

    //<summary>
    //Describes what kind of room this is.
    //STARTING is for the "home" room, where youre first dropped off and ran to the teleporter.
    //COMBAT is for a normal combat room that will have normal polulatables.
    //SPECIAL is for rooms like shops, craftsmen, and other such rooms.
    //BOSS is for the rooms with boss fights.
    //</summary>
    public enum ArRoomType { STARTING, COMBAT, SPECIAL, BOSS };
    public ArRoomType type;
    private ArGameRoom _prefab;
    public ArGameRoom prefab { get { return _prefab; } }
    public ArCombatDifficulty difficulty;

    // positions, rotations, door prefabs
    public ArGameRoom gameRoom;
    public ArFloor floor;
    public int floorX;
    public int floorY;

    public bool complete = false;
    public bool discovered = false;
    public bool visited = false;
    public int rotate = 0;

    public bool miniboss = false;
    public bool superMiniboss = false;
    public bool boss = false;
    public bool teleporter = false;
    public bool special = false;


    /// <summary>
    /// Each room built through a door weighs that door's weight plus this step. Weight therefore
    /// grows with distance from the start, and sorting and biasing rely on that.
    /// </summary>
    public const float weightIncrement = .1f;
    public const float MIN_RAN_ROOM_WIDTH = 0.7f;
    public const float MAX_RAN_ROOM_WIDTH = 1f;
    public const float MIN_RAN_ROOM_HEIGHT = 0.7f;
    public const float MAX_RAN_ROOM_HEIGHT = 1f;

    public int id = 0;
    /// <summary>
    /// This counter is shared by every room. ArFloorGenerator.Start resets it for each floor.
    /// </summary>
    public static int nextId = 0;

    public int exploredX;
    public int exploredY;

    public ArDoorData[] doors = new ArDoorData[4];
    public float weight = 1f;
    public List<ArDoodadComponent> doodads = new List<ArDoodadComponent>();

    public Vector3 worldCenterPosition = new Vector3(0, 0, -3f); //POSITIONS ON THE LARGER SCALE
    public Vector2 roomDimensions = new Vector2(1f, 1f);

    public float relativeX
    {
        get
        {
            if (floor == null)
            {
                return 0;
            }
            // This maps the room's column to 0..1, e.g. minX 2, width 5 and floorX 4 give 2 / 4 =
            // 0.5. With width 1 the divisor is zero and the float result is NaN or infinity.
            return ((float)floorX - floor.minX) / (floor.width - 1);
        }
    }

    public float relativeY
    {
        get
        {
            if (floor == null)
                return 0;

            return ((float)floorY - floor.minY) / (floor.height - 1);
        }
    }

    /// <summary>
    /// To be used only for the 1st room
    /// </summary>
    public void Initialize(ArFloor grid)
    {
        floor = grid;
        id = nextId++;
        // The grid is 10 by 8 cells, the same bounds IsDirectionLegal enforces.
        floorX = (int)(10 * Random.value);
        floorY = (int)(8 * Random.value);
        rotate = (int)(Random.value * 4);
    }

    /// <summary>
    /// Creates a room connected through a door upon the passed in door
    /// </summary>
    /// <param name="door">Door to build off of.</param>
    public void Initialize(ArDoorData door, ArFloor grid)
    {
        floor = grid;
        rotate = (int)(Random.value * 4);
        id = nextId++;
        // Determine position based on the door
        ArDirection newRoomDir = door.getOpenDirection();
        ArDirection oldRoomDir = ArMath.opp(newRoomDir);

        // The position starts at the source room's cell. The out arguments below alias floorX and
        // floorY, and each case reads the fields before writing them, so the room moves one cell
        // toward newRoomDir.
        floorX = door.rooms[(int)oldRoomDir].floorX;
        floorY = door.rooms[(int)oldRoomDir].floorY;

        GetXYInDirection(newRoomDir, out floorX, out floorY);

        // The door is shared. It sits in this room's slot facing back, and the door records this
        // room on its far side.
        doors[(int)oldRoomDir] = door;


        door.rooms[(int)newRoomDir] = this;

        weight = door.weight + weightIncrement;
    }


    /// <summary>
    /// Creates a room upon an open door of an already created room
    /// </summary>
    /// <param name="grid">Grid that the room is being created on</param>
    public ArRoomData CreateConnection(ArFloor grid)
    {
        ArRoomData room = null;

        List<ArDirection> directions = GetOpenDirections(grid);
        // This needs at least one open direction; with none, the list is empty and indexing it
        // fails.
        int index = Mathf.Min((int)(directions.Count * Random.value), directions.Count - 1);
        ArDirection directionToCreate = directions[index];

        ArDoorData door = new ArDoorData();
        room = door.Initialize(this, directionToCreate, grid);
        return room;
    }

    public int getNumConnections()
    {
        int count = 0;
        foreach (ArDoorData door in doors)
        {
            if (door != null)
                count++;
        }

        return count;
    }

    /// <summary>
    /// Gets a list of all open doors at this room
    /// </summary>
    /// <param name="grid">The grid that the room is on</param>
    /// <returns>A list of open doors</returns>
    public List<ArDirection> GetOpenDirections(ArFloor grid)
    {
        List<ArDirection> openDirections = new List<ArDirection>();

        for (int i = 0; i < 4; i++)
        {
            if (IsDirectionOpen((ArDirection)i, grid))
            {
                openDirections.Add((ArDirection)i);
            }
        }

        return openDirections;
    }

    /// <summary>
    /// Checks whether or not a room has any free directions
    /// </summary>
    /// <param name="grid">The grid to search on</param>
    /// <returns>True if there is any free directions</returns>
    public bool HasOpenDirections(ArFloor grid)
    {
        for (int i = 0; i < 4; i++)
        {
            if (IsDirectionOpen((ArDirection)i, grid))
            {
                return true;
            }
        }

        return false;
    }

    private bool IsDirectionLegal(ArDirection dir, ArFloor grid)
    {
        int x = 0;
        int y = 0;

        GetXYInDirection(dir, out x, out y);

        // Cells outside 0–9 by 0–7 are illegal whatever grid is passed.
        if (x >= 10 || x < 0 || y >= 8 || y < 0)
        {
            return false;
        }

        return true;
    }

    private bool IsDirectionOpen(ArDirection dir, ArFloor grid)
    {
        return (IsDirectionLegal(dir, grid) && (GetRoomInDirection(dir, grid) == null));
    }

    /// <summary>
    /// Gets the room in a certain direction
    /// </summary>
    /// <param name="dir">Direction to search relative to this room</param>
    /// <param name="grid">Grid to search on</param>
    /// <returns>Room in index on grid</returns>
    public ArRoomData GetRoomInDirection(ArDirection dir, ArFloor grid)
    {
        if (!IsDirectionLegal(dir, grid))
        {
            return null;
        }
        int x = 0;
        int y = 0;

        GetXYInDirection(dir, out x, out y);

        return grid.grid[x, y];
    }

    /// <summary>
    /// Returns an x, y coordinate for a direction from this room
    /// </summary>
    /// <param name="dir">Direction to search in</param>
    /// <param name="x">Out x-coordinate</param>
    /// <param name="y">Out y-soordinate</param>
    public void GetXYInDirection(ArDirection dir, out int x, out int y)
    {
        switch (dir)
        {
            case ArDirection.WEST:
                x = floorX - 1;
                y = floorY;
                break;
            case ArDirection.EAST:
                x = floorX + 1;
                y = floorY;
                break;
            case ArDirection.NORTH:
                x = floorX;
                y = floorY + 1;
                break;
            case ArDirection.SOUTH:
                x = floorX;
                y = floorY - 1;
                break;
            default:
                x = floorX;
                y = floorY;
                break;
        }
    }

    public int CompareTo(ArRoomData other)
    {
        if (other == null)
            return 1;

        // Rooms compare by weight, ascending.
        return weight.CompareTo(other.weight);
    }

    public ArRoomData RoomTowardsStart()
    {
        // This returns the first neighbour through a door lighter than this room. It is null when
        // no door is lighter.
        for (int i = 0; i < doors.Length; i++)
        {
            if (doors[i] != null && doors[i].weight < weight)
                return doors[i].rooms[i];
        }

        return null;
    }

    public ArDoorData DoorToStart()
    {
        foreach (ArDoorData door in doors)
        {
            if (door != null && door.weight < weight)
                return door;
        }

        return null;
    }

    public void OnRoomEnter(ArDirection direction)
    {
        // SetPrefab must have run first. OnRoomExit destroys the instance, so every visit
        // instantiates a fresh one.
        gameRoom = Object.Instantiate(_prefab) as ArGameRoom;
        gameRoom.arPos.position = worldCenterPosition;
        ArManagerReferences.floorManager.currRoom = this;
        gameRoom.Initialize(this, direction);
        gameRoom.directionEntered = direction;
    }

    public void OnRoomExit()
    {
        Object.Destroy(gameRoom.gameObject);
    }

    /// <summary>
    /// Disconnects this room from all rooms other than the one that called it
    /// </summary>
    /// <param name="from">Which room called. Wont iterate on that room.</param>
    public void Disconnect(ArDirection from)
    {
        for (int i = 0; i < doors.Length; i++)
        {
            // The door facing back toward the caller is not recursed into, but every slot, that
            // one included, is cleared.
            if (i != (int)ArMath.opp(from) && doors[i] != null)
            {
                doors[i].Disconnect((ArDirection)i);
            }

            doors[i] = null;
        }
    }

    /// <summary>
    /// Connects another room to this one.
    /// 
    /// Warning: Only for use on boss room.
    /// </summary>
    /// <param name="grid">Grid for search</param>
    /// <param name="room">Room to be connected</param>
    public void ConnectRoom(ArFloor grid, ArRoomData room)
    {
        // open doors
        List<ArDirection> directions = GetOpenDirections(grid);

        // connect first incoming room to open door
        ArDirection connectingDirection = directions[Mathf.Min((int)(Random.value * directions.Count), directions.Count - 1)];

        // Each side gets its own new door object. The connected room's cell and position are
        // overwritten with the chosen neighbour cell.
        ConnectRoom(grid, room, connectingDirection);
        room.ConnectRoom(grid, this, ArMath.opp(connectingDirection));

        // set values on connected rooms
        int x = 0;
        int y = 0;
        GetXYInDirection(connectingDirection, out x, out y);
        grid.grid[x, y] = room;

        room.floorX = x;
        room.floorY = y;
    }

    /// <summary>
    /// Helper method of the above.
    /// </summary>
    private void ConnectRoom(ArFloor grid, ArRoomData room, ArDirection direction)
    {
        // connect rooms
        doors[(int)direction] = new ArDoorData();
        doors[(int)direction].rooms[(int)direction] = room;
    }


    public void Apply(ArDirection dir, ArFloor.ApplyFunction func)
    {
        // This walks away from the side it was entered from and calls func on the farther rooms
        // before this one.
        for (int i = 0; i < doors.Length; i++)
        {
            if (i != (int)ArMath.opp(dir) && doors[i] != null)
            {
                doors[i].rooms[i].Apply((ArDirection)i, func);
            }
        }

        func(this);
    }

    /// <summary>
    /// Sets a prefab on a room
    /// </summary>
    /// <param name="prefab">Prefab to assign to room.</param>
    public void SetPrefab(ArGameRoom prefab)
    {
        _prefab = prefab;
        roomDimensions = _prefab.manualScale;
        // The offsets add to the current position, so every call shifts the room again.
        worldCenterPosition.x = worldCenterPosition.x + _prefab.manualPlace.x;
        worldCenterPosition.z = worldCenterPosition.z + _prefab.manualPlace.y;
    }
}
