/*
 * Builds one random dungeon floor for the session depth and then destroys its own GameObject.
 * Start resets room ids and calls GenerateFloor. GenerateFloor initializes the floor and its
 * manager, sizes the floor in CalculateFloor, and runs Generate, which adds rooms to
 * _unmarkedRooms one at a time, branches first and leaves after. Finish then gives each room a
 * role: the heaviest leaf becomes the boss, more leaves become specials, and the remaining rooms
 * are split into combat difficulties, with miniboss flags spread along the way. The counts from
 * CalculateFloor drive every later step, so it must run before Generate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class ArFloorGenerator : MonoBehaviour
{
    public const float SPECIAL_RATIO = 0.15f;
    public const float SPECIAL_DEVIATION = 0.1f;
    public const float MINIBOSS_RATIO = 0.2f;
    public const float MINIBOSS_DEVIATION = 0.1f;

    public const int BASE_ROOM_NUM = 3;
    public const float ROOMS_PER_FLOOR = 1.5f;
    public const int BOSS_FLOOR_BONUS = 10;
    public const int ROOMS_PER_TIER = 2;
    public const float VARIABLE_ROOMS_PER_DEPTH_MOD = 0.25f;
    public const int FLOORS_PER_TIER = 5; //The number of floors in each tier, not the maximum number of floors on a tier

    public ArFloor floor;

    private List<ArRoomData> _unmarkedRooms;
    private List<ArRoomData> _leafRooms;
    private List<ArRoomData> _lockableRooms;
    private ArRoomData boss;

    public int totalRooms { get { return _totalRooms; } }
    public int specialRooms { get { return _specialRooms; } }
    public int combatRooms { get { return _combatRooms; } }
    public int minibossRooms { get { return _minibossRooms; } }

    public int forceStartFloor = 1;

    public void Awake()
    {
        if (ArWhiteBoard.session.depth < forceStartFloor)
        {
            ArWhiteBoard.session.depth = forceStartFloor;
        }
        ArWhiteBoard.session.raidMode = false;
        ArWhiteBoard.session.tutorial = false;
    }

    public void Start()
    {
        _unmarkedRooms = new List<ArRoomData>();
        _leafRooms = new List<ArRoomData>();
        _lockableRooms = new List<ArRoomData>();
        floor = new ArFloor();

        ArRoomData.nextId = 0;

        GenerateFloor(ArWhiteBoard.session.depth);
    }

    public IEnumerator Generate()
    {
        // Every call adds a room, including the call that finishes, so a _totalRooms of 5 runs
        // AddRoom six times. StartCoroutine runs the new coroutine up to its first yield at once,
        // and that yield comes after the recursive start, so the whole chain runs nested inside
        // the first call.
        if (_numRooms >= _totalRooms)
        {
            AddRoom();
            Finish();
            ArEventManager.Dungeon.OnFloorEntered.Invoke(floor, this);
            Destroy(gameObject);
        }
        else
        {
            AddRoom();
            StartCoroutine(Generate());
        }

        yield return null;
    }

    public void Update()
    {
        if (_totalRooms == 0)
        {
            return;
        }
    }


    //-----------ALL TUNABLE VARS-------------

    private int _totalRooms;
    private int _specialRooms;
    private int _combatRooms;
    private int _minibossRooms;
    private int _minibossRoomsLeft;
    private int _numRooms;

    public virtual ArFloor GenerateFloor(int depth)
    {
        InitializeFloor(depth);
        CalculateFloor(depth);
        StartCoroutine(Generate());

        return floor;
    }

    public ArFloorManager floorManPrefab;

    protected virtual ArFloor InitializeFloor(int depth)
    {
        floor.Initialize(depth);

        floor.startingRoom.SetPrefab(startingRoomPrefab);
        floor.startingRoom.type = ArRoomData.ArRoomType.STARTING;

        ArFloorManager floorMan = Instantiate(floorManPrefab) as ArFloorManager;
        floorMan.Initialize(floor);

        return floor;
    }

    protected virtual ArFloor CalculateFloor(int depth)
    {
        _numRooms = 0;

        // At depth 7, offFloor is 2, which gives roomOffset 3, and the tier term adds (7 / 5) * 2
        // = 2, so the floor gets 8 rooms when the random term is 0. At depth 5, offFloor is 0, so
        // the offset becomes 10 plus 2, giving 15 rooms.
        int offFloor = (depth % FLOORS_PER_TIER);
        int roomOffset = (int)(offFloor * ROOMS_PER_FLOOR);
        if (offFloor == 0)
        {
            roomOffset = BOSS_FLOOR_BONUS;
        }

        roomOffset += (depth / FLOORS_PER_TIER) * ROOMS_PER_TIER;
        roomOffset += (int)(depth * VARIABLE_ROOMS_PER_DEPTH_MOD * ArMath.NormalDistribution());
        // The size is the base count plus the offset computed above.
        _totalRooms = BASE_ROOM_NUM + roomOffset;
        // With a deviation of 0, the special share is 0.15 + 0.1 * 0.5 = 0.2, so 8 rooms give
        // (int)1.6 = 1 special, and the result is never below 1. Minibosses follow the same scheme
        // over the combat rooms: 0.25 of 7 gives 1.
        _specialRooms = Mathf.Max((int)(_totalRooms * (SPECIAL_RATIO + SPECIAL_DEVIATION * (0.5f + ArMath.Deviation(0.5f)))), 1);
        _combatRooms = _totalRooms - _specialRooms;
        _minibossRooms = (int)(_combatRooms * (MINIBOSS_RATIO + MINIBOSS_DEVIATION * (0.5f + ArMath.Deviation(0.5f))));
        _minibossRoomsLeft = _minibossRooms;
        return floor;
    }

    public ArGameRoom startingRoomPrefab;
    public ArGameRoom[] tier1CombatRooms;
    public ArGameRoom[] tier2CombatRooms;
    public ArGameRoom[] tier3CombatRooms;
    public ArGameRoom minibossRoomPrefab;
    public ArGameRoom[] bossRooms;
    public ArSpecialList specialPrefabs;

    public void AddRoom()
    {
        // The post-increment tests the count before this room is added. With 7 combat rooms, calls
        // 1 to 7 add branches and every later call adds a leaf.
        if (_numRooms++ < _combatRooms)
        {
            _unmarkedRooms.Add(floor.AddBranch());
        }
        else
        {
            _unmarkedRooms.Add(floor.AddLeaf());
        }
    }

    private void Finish()
    {
        MarkSpecials();
        MarkCombats();
        floor.startingRoom.OnRoomEnter(ArDirection.NONE); //SETTING THE FIRST ROOM SO PLAYER CAN PLAY
    }

    public void MarkSpecials()
    {
        BuildLeafs();

        // ArRoomData compares by weight, so sorting and then reversing puts the heaviest leaf
        // first, and that leaf becomes the boss.
        _leafRooms.Sort();
        _leafRooms.Reverse();
        boss = _leafRooms[0];
        MarkBoss(boss);
        boss.type = ArRoomData.ArRoomType.BOSS;
        


        _leafRooms.Remove(boss);
        _unmarkedRooms.Remove(boss);

        // Each entry is taken from the front and put back at the end, so each is used once. FAR
        // entries take the heaviest leaf left and all others take the lightest. The loop indexes
        // _leafRooms without checking it, so it needs _specialRooms leaves left after the boss.
        List<ArRoomValues> specials = specialPrefabs.GenerateSpecials(floor.depth, _specialRooms);
        for (int i = 0; i < _specialRooms; i++)
        {
            ArRoomValues room = specials[0];
            specials.RemoveAt(0);
            ArRoomData temp;

            if (room.dist == ArSpecialDistance.FAR)
            {
                temp = _leafRooms[0];
            }
            else
            {
                temp = _leafRooms[_leafRooms.Count - 1];
            }


            _unmarkedRooms.Remove(temp);
            _leafRooms.Remove(temp);
            temp.SetPrefab(room.GetComponent<ArGameRoom>());
            temp.type = ArRoomData.ArRoomType.SPECIAL;
            temp.special = true;

            specials.Add(room);
        }
    }

    private void BuildLeafs()
    {

        foreach (ArRoomData room in _unmarkedRooms)
        {
            if (room.getNumConnections() == 1)
            {
                _leafRooms.Add(room);

            }
            _lockableRooms.Add(room);


        }
    }


    /// <summary>
    /// Set of rooms decided for this floor
    /// Breaking them into three groups helps us have something like a theme in each tier
    /// </summary>
    private ArGameRoom RandomRoomOnFloor(int floor, ArCombatDifficulty diff)
    {
        ArGameRoom[] rooms;
        // Depths 1 to 5 map to tier 1, 6 to 10 to tier 2 and 11 to 15 to tier 3. Integer division
        // truncates toward zero, so depth 0 also maps to tier 1. Any other depth returns null.
        switch ((floor - 1) / 5)
        {
            case 0:
                rooms = tier1CombatRooms;
                break;
            case 1:
                rooms = tier2CombatRooms;
                break;
            case 2:
                rooms = tier3CombatRooms;
                break;
            default:
                return null;
        }

        float total = 0;
        for (int i = 0; i < rooms.Length; i++)
        {
            if (rooms[i].difficulties[(int)diff])
            {
                total = total + rooms[i].weight;
            }

        }
        // Weights are summed over the rooms allowed at diff. With weights 2, 1 and 1 the total is
        // 4, and a Random.value of 0.6 gives an index of 2.4. The first room fails because 2 is
        // not above 2.4, which leaves 0.4, and the second room is returned.
        float index = UnityEngine.Random.value * total;
        for (int i = 0; i < rooms.Length; i++)
        {
            if (rooms[i].difficulties[(int)diff])
            {
                if (rooms[i].weight > index)
                {
                    return rooms[i];
                }
                index -= rooms[i].weight;
            }

        }

        // This is reached only when the weighted walk returns nothing, for example when no room
        // allows diff. It picks any room in the tier uniformly, clamped to the last index.
        return rooms[Mathf.Min((int)(UnityEngine.Random.value * rooms.Length), rooms.Length - 1)];
    }

    public void MarkCombats()
    {
        ArRoomData temp;
        // Rooms are taken from the front as MEDIUM until the count is a multiple of three, so 10
        // unmarked rooms lose one here.
        while ((_unmarkedRooms.Count % 3) != 0)
        {
            temp = _unmarkedRooms[0];
            AssignMiniboss(temp);
            _unmarkedRooms.RemoveAt(0);

            temp.SetPrefab(RandomRoomOnFloor(ArWhiteBoard.session.depth, ArCombatDifficulty.MEDIUM));
            temp.difficulty = ArCombatDifficulty.MEDIUM;
        }

        for (int j = 0; j < 3; j++)
        {
            // Three passes hand out difficulties 0, 1 and 2, with _combatRooms / 3 picks each. A
            // null pick from an empty list is skipped.
            for (int i = 0; i < _combatRooms / 3; i++)
            {
                temp = InvertedWeightedRandomRoom(_unmarkedRooms);
                if (temp == null)
                {
                    continue;
                }

                AssignMiniboss(temp);
                _unmarkedRooms.Remove(temp);

                temp.SetPrefab(RandomRoomOnFloor(ArWhiteBoard.session.depth, (ArCombatDifficulty)j));
                temp.type = ArRoomData.ArRoomType.COMBAT;
                temp.difficulty = (ArCombatDifficulty)j;
            }
        }

    }


    private void AssignMiniboss(ArRoomData temp)
    {
        // The chance is the remaining budget over the rooms still unmarked, counted before this
        // room is removed. Two left among 8 rooms gives 0.25, and an empty budget never marks a
        // room.
        if (UnityEngine.Random.value < ((float)_minibossRoomsLeft / _unmarkedRooms.Count))
        {
            temp.miniboss = true;
            _minibossRoomsLeft--;
        }
    }

    /// <summary>
    /// Sets the destination room as the boss.
    /// </summary>
    /// <param name="room">Desired boss room</param>
    public void MarkBoss(ArRoomData room)
    {
        room.teleporter = true;
        // Every fifth depth takes a boss prefab indexed by tier, so depth 10 uses bossRooms[1].
        // Other depths get the miniboss prefab.
        if ((floor.depth % FLOORS_PER_TIER) == 0)
        {
            room.SetPrefab(bossRooms[(floor.depth - 1) / FLOORS_PER_TIER]);
            room.boss = true;
        }
        else
        {
            room.SetPrefab(minibossRoomPrefab);
            room.miniboss = true;
            room.superMiniboss = true;
        }
    }



    public ArRoomData InvertedWeightedRandomRoom(List<ArRoomData> rooms)
    {
        float total = 0;
        // The chance of a pick is proportional to 1 / weight, so lighter rooms are likelier.
        // Weights 1 and 2 give shares 1 and 0.5 of a 1.5 total, so the first room wins two times
        // in three.
        foreach (ArRoomData room in rooms)
        {
            total = total + (1.0f / room.weight);
        }
        float index = UnityEngine.Random.value * total;
        foreach (ArRoomData room in rooms)
        {
            if (index < (1.0f / room.weight))
            {
                return room;
            }
            index -= (1.0f / room.weight);
        }

        return null;
    }


    [Conditional("DEBUG")]
    public static void DebugPrint(string debug)
    {
        UnityEngine.Debug.Log("FLOOR DEBUG: " + debug);
    }
}
