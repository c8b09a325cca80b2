using UnityEngine;
using System.Collections.Generic;

/******************************************************************************
 * OVERVIEW: Manages the day-to-day combat of the game like keeping track of
 * combat rooms.
 * 
 */

public class ArCombatManager : MonoBehaviour {

	/* PUBLIC FIELDS & PROPERTIES */
	public bool inCombat;
	public List<ArRepellant> repellants = new List<ArRepellant>();



	
	void Awake(){
		ArManagerReferences.combatManager = this;
	
		if (ArWhiteBoard.firstTimeInGame){
			ArWhiteBoard.firstTimeInGame = false;
		}
	}	// End Awake


	void OnEnable(){
		ArEventManager.Dungeon.OnRoomEntered    += OnRoomEntered;
		ArEventManager.Combat.OnRoomCleared     += OnRoomCleared;
	}	// End OnEnable


	/// <summary>
	/// Time only accrues while timeScale is above 0. Scaled deltaTime also counts slow motion at
	/// its slowed rate.
	/// </summary>
	void Update(){
		if (Time.timeScale > 0){
			ArWhiteBoard.session.timePlayed += Time.deltaTime;
		}
	}	// End Update

	
	/// <summary>
	/// Only uncleared rooms with a combat start a fight.
	/// </summary>
	void OnRoomEntered(ArRoomData room){
		if (room.gameRoom.combat != null && !room.complete){
			inCombat = true;
		}
	}	// End OnRoomEntered
	
	void OnRoomCleared(ArCombatRoom combat){
		inCombat = false;
	}	// End OnRoomCleared
	

	
}	// End Class
