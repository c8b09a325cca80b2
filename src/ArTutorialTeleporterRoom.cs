/*
 * The last tutorial room. On the first visit it resets the popup closed flag and shows the
 * teleporter introduction after 0.75 s. Update raises OnRoomCleared on every frame once the room
 * is marked visited, and keeps the player's health topped up.
 */
using UnityEngine;
using System.Collections;

public class ArTutorialTeleporterRoom : ArTutorialRoom
{
    // Unity Callbacks
    
    void Start()
    {        
        if ( _room.data.visited == false )
        {
            ArManagerReferences.tutorialPopups.Reset();
            
            StartCoroutine( PauseThenPopup() );
        }
    }
    
    IEnumerator PauseThenPopup()
    {
        yield return new WaitForSeconds(0.75f);
        ArManagerReferences.tutorialPopups.IntroduceTeleporterPopup();
    }
    
    void Update()
    {
        if ( _room.data.visited )
        {
            // This is raised again on every frame while visited is true, not just once.
            ArEventManager.Combat.OnRoomCleared( ArManagerReferences.floorManager.currRoom.gameRoom.combat );
        }
        
        TestPlayerHealth();
    }
}
