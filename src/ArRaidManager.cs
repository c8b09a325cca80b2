/*
 * Sets up raid mode on one room. Awake flags the session as a raid. Start loads the module stash
 * when the menu was skipped, builds room data at grid cell 0,0 for the attached room, makes it the
 * floor manager's current room, and raises the raid-begin event. Ending the raid records a victory
 * and loads the results scene.
 */
using UnityEngine;

public class ArRaidManager : MonoBehaviour
{
    public ArGameRoom room;

    private void Awake()
    {
        room = GetComponent<ArGameRoom>();
        ArWhiteBoard.session.raidMode = true;
    }

    private void OnEnable()
    {
        ArEventManager.Raid.OnRaidEnd += EndRaidMode;
    }

    private void OnDisable()
    {
        ArEventManager.Raid.OnRaidEnd -= EndRaidMode;
    }

    private void Start()
    {
        if (!ArWhiteBoard.visitedMenu)
        {
            Debug.Log("Loading loads");
            ArInventory.Load(ArWhiteBoard.moduleStash);
            ArEventManager.Loadout.OnChanged();
        }

        ArManagerReferences.combatPrefabs.SetFloor(ArWhiteBoard.session.depth);

        ArRoomData temp = new ArRoomData();
        temp.floorX = 0;
        temp.floorY = 0;
        temp.gameRoom = room;
        room.Initialize(temp, ArDirection.NONE);

        ArManagerReferences.floorManager.AddToList(temp);
        ArManagerReferences.floorManager.SetCurrRoom(temp);

        ArEventManager.Raid.OnRaidBegin(temp);
    }

    public void EndRaidMode()
    {
        ArWhiteBoard.session.victory = true;
        ArApplication.LoadLevel("ResultsScene", "LoadingScene");
    }
}
