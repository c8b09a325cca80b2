/*
 * Base class for tutorial rooms. Awake caches the ArGameRoom, allocates a four-slot door array,
 * and finds the player by its Player tag. DisableDoors and ReEnableDoors lock or unlock the floor
 * manager's doors at the same indices as this room's non-null door slots. Subclasses call
 * TestPlayerHealth every Update so the player is healed to full whenever health drops below 500.
 */
using UnityEngine;
using System.Collections;

// Attached:
// *  (none)
//
// Usage:
// *  Base Class for tutorial rooms.

[RequireComponent( typeof( ArGameRoom ) )]
public class ArTutorialRoom : MonoBehaviour
{
    protected ArGameRoom       _room;
    
    /// <summary>
    /// Allocated with four null slots; nothing here fills it.
    /// </summary>
    protected ArDoorData[]            _doors;
    
    protected ArCharacter       _playerCharacter;
    
    /// <summary>
    /// Static, so the value is shared by every tutorial room.
    /// </summary>
    protected static bool _refillHealthPopup = false;
    
    // Unity Callbacks
    
    void Awake()
    {
        _room = GetComponent<ArGameRoom>();
        
        _doors = new ArDoorData[ 4 ];
        
        // Needs an object tagged Player with an ArCharacter when Awake runs.
        _playerCharacter = GameObject.FindGameObjectWithTag( "Player" ).GetComponent<ArCharacter>();
    }
    
    // Prevent the player from passing through door openings.
    protected void DisableDoors()
    {
        for ( int index = 0; index < _room.data.doors.Length; index++ )
        {
            if ( _room.data.doors[ index ] != null )
            {
                // Index i of the room's doors maps to index i of floorManager.doors.
                ArManagerReferences.floorManager.doors[ index ].locked = true;
            }
        }
    }
    
    // Allow the player to pass through door openings
    protected void ReEnableDoors()
    {      
        for ( int index = 0; index < _room.data.doors.Length; index++ )
        {
            if ( _room.data.doors[ index ] != null )
            {
                ArManagerReferences.floorManager.doors[ index ].locked = false;
            }
        }     
    }
    
    protected void TestPlayerHealth()
    {
        // This runs on every frame while health is below 500. If health sits at 400 across several
        // frames before a heal lands, several coroutines start and each one heals.
        if(_playerCharacter.health < 500.0f)
        {
            StartCoroutine(HealPlayer());    
        }
    }
    
    private IEnumerator HealPlayer()
    {
        // The heal is delayed until after the next physics step.
        yield return new WaitForFixedUpdate();
        _playerCharacter.Heal(_playerCharacter.maxHealth);
    }
}
