/*
 * Builds the fixed tutorial floor in place of a random one. Base Start calls this override. After
 * InitializeFloor prepares the starting room and floor manager, it chains the gun turret, scuttle
 * blade and teleporter rooms, each on an open side of the previous room, and then enters the
 * starting room.
 */
using UnityEngine;

public class ArTutorialGenerator : ArFloorGenerator
{
    public ArGameRoom gunTurretRoomPrefab;
    public ArGameRoom scuttleBladeRoomPrefab;
    public ArGameRoom teleporterRoomPrefab;

    /// <summary>
    /// Generate the floor. Depth is ignored for tutorial floor.
    /// </summary>
    public override ArFloor GenerateFloor(int depth)
    {
        InitializeFloor(depth);

        GenerateTutorial();

        floor.startingRoom.OnRoomEnter(ArDirection.NONE); //SETTING THE FIRST ROOM SO PLAYER CAN PLAY
        return floor;
    }

    private void GenerateTutorial()
    {
        ArRoomData currentRoom = floor.startingRoom;
        ArRoomData tempRoom = InitRoom(gunTurretRoomPrefab);
        currentRoom.ConnectRoom(floor, tempRoom);

        currentRoom = tempRoom;
        tempRoom = InitRoom(scuttleBladeRoomPrefab);
        currentRoom.ConnectRoom(floor, tempRoom);

        currentRoom = tempRoom;
        tempRoom = InitRoom(teleporterRoomPrefab);
        currentRoom.ConnectRoom(floor, tempRoom);
    }

    private ArRoomData InitRoom(ArGameRoom prefab)
    {
        ArRoomData newRoom = new ArRoomData();
        // Initialize picks a random grid cell and an id. ConnectRoom later overwrites that cell
        // with the neighbouring position.
        newRoom.Initialize(floor);
        newRoom.SetPrefab(prefab);
        newRoom.type = ArRoomData.ArRoomType.SPECIAL;

        return newRoom;
    }
}
