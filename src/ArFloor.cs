/*
 * Generates one floor's room layout on a fixed 10 by 8 grid by growing outward from a starting
 * room. Initialize must run first. Each AddBranch or AddLeaf call then picks a room from the open
 * list by weight, asks it to create a connected room, stores that room in the grid and widens the
 * min/max bounds. A room counts as open while it still reports open directions, and the list is
 * pruned before and after each placement. Branches join the open list and become the favoured
 * last-placed room; leaves do neither and clear it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class ArFloor
{
		
	  public const int MAX_WIDTH = 10;
		
	  public const int MAX_HEIGHT = 8;
		
	  public const float BASE_LAST_ROOM_MUX = 2f;
		
	  public int depth;
		
	  /// <summary>
	  /// Indexed [x, y] with x below MAX_WIDTH and y below MAX_HEIGHT; empty cells are null.
	  /// </summary>
	  public ArRoomData[,] grid;
		
	  private List< ArRoomData > openRooms;
		
	  public ArRoomData startingRoom;
		
	  private ArRoomData lastPlacedRoom;
		
	  public int minX;
		
	  public int minY;
		
	  public int maxX;
		
	  public int maxY;
		
	  /// <summary>
	  /// Scales the weight total in ChooseRoom whenever a last-placed room exists; the extra share
	  /// goes to that room.
	  /// </summary>
	  public float lastRoomMux;

      /// <summary>
      /// Inclusive span of occupied columns: minX 3 and maxX 5 give 3.
      /// </summary>
      public int width
      {
          get
          {
              return this.maxX - this.minX + 1;
          }
      }
		
	  public int height
	  {
		get
		{
		  return this.maxY - this.minY + 1;
		}
	  }

      public void Initialize(int depth)
      {
        this.depth = depth;
        this.grid = new ArRoomData[10, 8];
        this.openRooms = new List<ArRoomData>();
        this.startingRoom = new ArRoomData();
        this.startingRoom.Initialize(this);
        this.grid[this.startingRoom.floorX, this.startingRoom.floorY] = this.startingRoom;
        this.openRooms.Add(this.startingRoom);
        this.lastPlacedRoom = this.startingRoom;
        this.minX = (this.maxX = this.startingRoom.floorX);
        this.minY = (this.maxY = this.startingRoom.floorY);
        // Drawn once per floor from the base factor plus a random deviation from ArMath.
        this.lastRoomMux = 2f * (1f + ArMath.Deviation(1f));
      }

      public ArRoomData AddBranch()
      {
        ArRoomData arRoomData = this.AddRoom();
        // Only branches enter the open list, so only they can have later rooms grown from them.
        this.openRooms.Add(arRoomData);
        this.lastPlacedRoom = arRoomData;
        return arRoomData;
      }
		
	  public ArRoomData AddLeaf ()
	  {
		ArRoomData result = this.AddRoom();
		// Clearing this removes the bias toward the previous room for the next pick.
		this.lastPlacedRoom = null;
		return result;
	  }

      public ArRoomData AddRoom()
      {
        // Pruning first keeps rooms with no open directions out of the draw.
        this.RefreshOpens();
        ArRoomData arRoomData = this.ChooseRoom(this.openRooms);
        if (arRoomData != null)
        {
            arRoomData = arRoomData.CreateConnection(this);
            this.grid[arRoomData.floorX, arRoomData.floorY] = arRoomData;
            this.CheckLimits(arRoomData.floorX, arRoomData.floorY);
            this.DebugPrintFloor();
            // The new room may have closed directions of rooms that were open, so the list is
            // pruned again.
            this.RefreshOpens();
            return arRoomData;
        }
        return null;
      }
		
	  /// <summary>
	  /// Weighted draw over rooms. When a last-placed room exists, the total is scaled by
	  /// lastRoomMux, and any draw past the plain weight sum falls through to that room. Example:
	  /// two rooms of weight 1 and a multiplier of 3 give a total of 6. Draws below 1 pick the
	  /// first room, draws from 1 to 2 pick the second, and draws from 2 to 6 return the
	  /// last-placed room. An empty list returns lastPlacedRoom, which may be null.
	  /// </summary>
	  public ArRoomData ChooseRoom (List< ArRoomData > rooms)
	  {
        float num = 0f;
        foreach (ArRoomData current in rooms)
        {
            num += current.weight;
        }
        if (this.lastPlacedRoom != null)
        {
            num *= this.lastRoomMux;
        }
        float num2 = Random.value * num;
        foreach (ArRoomData current2 in rooms)
        {
            if (num2 < current2.weight)
            {
                return current2;
            }
            num2 -= current2.weight;
        }
        return this.lastPlacedRoom;
	  }

      private void RefreshOpens()
      {
          // Walks backward so that RemoveAt does not shift entries not yet visited.
          for (int index = this.openRooms.Count - 1; index >= 0; --index)
          {
              if (!this.openRooms[index].HasOpenDirections(this))
              {
                  // A last-placed room with no open directions can no longer grow, so the bias
                  // toward it is dropped.
                  if ((object)(this.openRooms[index]) == (object)(this.lastPlacedRoom))
                      this.lastPlacedRoom = (ArRoomData)null;
                  this.openRooms.RemoveAt(index);
              }
          }
      }
		
	  private void CheckLimits (int x, int y)
	  {
		// else-if is enough because min never exceeds max, so one coordinate cannot be both below
		// min and above max.
		if (x < this.minX)
		{
		  this.minX = x;
		}
		else if (x > this.maxX)
		{
		  this.maxX = x;
		}
		if (y < this.minY)
		{
		  this.minY = y;
		}
		else if (y > this.maxY)
		{
		  this.maxY = y;
		}
	  }
		
	  public void Destruct ()
	  {
		// Teardown of the connected rooms is handed to the starting room, with NONE as the
		// direction.
		this.startingRoom.Disconnect(ArDirection.NONE);
	  }
		
	  public void ApplyToRooms (ArFloor.ApplyFunction func)
	  {
		this.startingRoom.Apply(ArDirection.NONE, func);
	  }
		
	  public void AttachRoom (ArRoomData room)
	  {
	  }
		
	  /// <summary>
	  /// Empties the grid cell and unlinks every door of the room on both of its sides.
	  /// </summary>
	  public void RemoveRoom (ArRoomData room)
	  {
		this.grid[room.floorX, room.floorY] = null;
		for (int i = 0; i < room.doors.Length; i++)
		{
		  if (room.doors[i] != null)
		  {
			room.doors[i].DisconnectOne();
		  }
		}
	  }

      private void DebugPrintFloor()
      {
          string str = string.Empty;
          // Builds a text map with the top row (y 7) first; each cell shows the room id or x.
          for (int index1 = 7; index1 >= 0; --index1)
          {
              for (int index2 = 0; index2 < 10; ++index2)
              {
                  if (this.grid[index2, index1] != null)
                      str = str + (object)this.grid[index2, index1].id + " ";
                  else
                      str += "x ";
              }
              str += "\n";
          }
      }

	  public delegate void ApplyFunction (ArRoomData room);
}
