/*
 * Links two rooms of a dungeon floor through a four-slot array indexed by direction, and moves the
 * player from one to the other. A door is created from a source room. The source goes in the slot
 * opposite the direction the door opens toward, and the source stores the door in its own slot for
 * that direction, so each side points at the other. The grid-taking Initialize also builds the
 * room on the far side. getOpenDirection reports which slot on the door's axis is still empty, and
 * the Disconnect methods clear the links on teardown.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class ArDoorData
{
		
	  public ArDoorData.DoorType type;

      public float weight;
		
	  public bool locked;
		
	  public int id;
		
	  /// <summary>
	  /// Shared by every door; each Initialize call takes the current value as its id and then
	  /// increments it.
	  /// </summary>
	  public static int nextId = 0;
		
	  /// <summary>
	  /// Indexed by direction cast to int; a door leading NORTH from its source holds that source
	  /// in the SOUTH slot.
	  /// </summary>
	  public ArRoomData[] rooms = new ArRoomData[4];
		
	  public int cost = 1;
		
	  public ArGameDoor gameDoor;
		
	  private ArGameRoom _changingRoom;
		
	  private ArDirection _changingDir;

      /// <summary>
      /// The new room is initialized only after the source side is linked and the axis type is set,
      /// so the door already holds its source slot and type at that point. Returns that new room.
      /// </summary>
      public ArRoomData Initialize(ArRoomData source, ArDirection dir, ArFloor grid)
      {
        this.id = ArDoorData.nextId++;
        ArDirection dir2 = ArMath.opp(dir);
        this.weight = source.weight;
        ArRoomData arRoomData = new ArRoomData();
        this.rooms[(int)dir2] = source;
        source.doors[(int)dir] = this;
        // North or south puts the door on the north-south axis; any other direction gives
        // EAST_WEST.
        if (dir == ArDirection.NORTH || dir == ArDirection.SOUTH)
        {
            this.type = ArDoorData.DoorType.NORTH_SOUTH;
        }
        else
        {
            this.type = ArDoorData.DoorType.EAST_WEST;
        }
        arRoomData.Initialize(this, grid);
        return arRoomData;
      }
		
	  public void Initialize (ArRoomData source, ArDirection dir, ArRoomData connection)
	  {
        this.id = ArDoorData.nextId++;
        ArDirection dir2 = ArMath.opp(dir);
        this.weight = source.weight;
        this.rooms[(int)dir2] = source;
        source.doors[(int)dir] = this;
        if (dir == ArDirection.NORTH || dir == ArDirection.SOUTH)
        {
            this.type = ArDoorData.DoorType.NORTH_SOUTH;
        }
        else
        {
            this.type = ArDoorData.DoorType.EAST_WEST;
        }
	  }
		
	  /// <summary>
	  /// Checks only the two slots on the door's axis: slot 0 then 1 for north-south, slot 2 then 3
	  /// for east-west. Returns NONE when both are filled.
	  /// </summary>
	  public ArDirection getOpenDirection ()
	  {
        if (this.type == ArDoorData.DoorType.NORTH_SOUTH)
        {
            if (this.rooms[0] == null)
            {
                return ArDirection.NORTH;
            }
            if (this.rooms[1] == null)
            {
                return ArDirection.SOUTH;
            }
        }
        else
        {
            if (this.rooms[2] == null)
            {
                return ArDirection.EAST;
            }
            if (this.rooms[3] == null)
            {
                return ArDirection.WEST;
            }
        }
        return ArDirection.NONE;
	  }
		
	  public void Use (ArGameRoom room, ArDirection dir)
	  {
        // Exit callbacks run while the old room object still exists; only then is it destroyed and
        // the room in slot dir entered with the same direction.
        room.OnPlayerExit(room.data);
        ArEventManager.Dungeon.OnRoomExited(room.data);
        UnityEngine.Object.Destroy(room.gameObject);
        this.rooms[(int)dir].OnRoomEnter(dir);
	  }
		
	  public void DisconnectOne ()
	  {
        // For each filled slot i, the room there holds this door at the opposite index, so that
        // entry is cleared together with the slot.
        for (int i = 0; i < this.rooms.Length; i++)
        {
            if (this.rooms[i] != null)
            {
                this.rooms[i].doors[(int)ArMath.opp((ArDirection)i)] = null;
                this.rooms[i] = null;
            }
        }
	  }
		
	  public void Disconnect (ArDirection from)
	  {
		// Hands teardown to the room in slot from, then clears every slot; from must index a
		// filled slot.
		this.rooms[(int)from].Disconnect(from);
		for (int i = 0; i < this.rooms.Length; i++)
		{
		  this.rooms[i] = null;
		}
	  }

	  public enum DoorType
	  {
		NORTH_SOUTH,
		EAST_WEST
	  }
}
