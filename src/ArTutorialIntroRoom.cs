/*
 * Runs the first tutorial room. On the first visit it marks the session as a tutorial, raises
 * OnTutorialBegin, wipes the loadout, closes the doors, and shows the welcome popup after a 1.75 s
 * pause. It counts player moves through the OnPlayerMove event. After three moves it shows the
 * bridge popup and raises OnRoomCleared exactly once. Every frame it also calls the base
 * TestPlayerHealth check.
 */
using UnityEngine;
using System.Collections;

public class ArTutorialIntroRoom : ArTutorialRoom
{
    // Member Fields
    
    private const float    PAUSE_DURATION = 1.75f;
    private const int      NUM_VALID_MOVES = 3;
    
    private bool      _roomCompleted;
    private int       _validMoves;
    
    // Unity Callbacks
    
    void OnEnable()
    {
        // The handler is removed in OnDisable, so a disabled or destroyed room stops counting and
        // isn't kept alive by the static event.
        ArEventManager.Player.OnPlayerMove += CountMoves;
    }
    
    void OnDisable()
    {
        ArEventManager.Player.OnPlayerMove -= CountMoves;
    }
    
    void Start()
    {
        if ( _room.data.visited == false )
        {
            ArWhiteBoard.session.tutorial = true;
            
            // Null-checked because OnTutorialBegin has no handler unless something subscribed.
            if ( ArEventManager.Tutorial.OnTutorialBegin != null )
            {
                ArEventManager.Tutorial.OnTutorialBegin();
            }
    
            ArManagerReferences.tutorialLoadout.WipeLoadout();
            ArManagerReferences.tutorialPopups.Reset();
            
            ArEventManager.Dungeon.CloseDoors();
            
            StartCoroutine( PauseThenPopup() );
        }
    }
    
    IEnumerator PauseThenPopup()
    {
        yield return new WaitForSeconds(PAUSE_DURATION);
        ArManagerReferences.tutorialPopups.WelcomePopup();
    }
    
    void Update()
    {
        // On the third move _validMoves reaches 3, and the next Update fires once; _roomCompleted
        // keeps it from firing again.
        if ( _room.data.visited == false && _validMoves >= NUM_VALID_MOVES && _roomCompleted == false)
        {
            _roomCompleted = true;
            
            ArManagerReferences.tutorialPopups.BridgePopup();
            ArEventManager.Combat.OnRoomCleared( ArManagerReferences.floorManager.currRoom.gameRoom.combat );
        }
        
        TestPlayerHealth();
    }
    
    // Used to count the number of player moves (Callback to Event Manager)
    private void CountMoves()
    {
        // Moves made after the room is marked visited are ignored.
        if ( _room.data.visited == false )
        {
            _validMoves++;
        }
    }
}
