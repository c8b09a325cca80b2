/*
 * Reads the current room through ArManagerReferences.floorManager to find the enemy or character
 * nearest a point, and builds a display name for the floor from ArWhiteBoard.session.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ArUtil {
	
	/// Returns the position of the closest enemy to this location. Null if they're all dead.
	public static ArPosition NearestEnemy(Vector3 originPos) {
			
		// Each guard returns null before the scan; enemies[0] must be non-null because it seeds
		// the search.
		if ( ArManagerReferences.floorManager.currRoom == null ) {
			return null;
		}
			
		if (ArManagerReferences.floorManager.currRoom.gameRoom.combat == null) {
			return null;
		}
			
		if (ArManagerReferences.floorManager.currRoom.gameRoom.combat.enemies.Count <= 0) {
			return null;
		}
		
		if (ArManagerReferences.floorManager.currRoom.gameRoom.combat.enemies[0] == null) {
			return null;
		}
		
		ArPosition nearestEnemyPos = ArManagerReferences.floorManager.currRoom.gameRoom.combat.enemies[0].GetComponent<ArPosition>();
		
		for (int i = 0; i < ArManagerReferences.floorManager.currRoom.gameRoom.combat.enemies.Count; i++) {
			if (ArManagerReferences.floorManager.currRoom.gameRoom.combat.enemies[i] == null) {
				continue;
			}
			ArPosition testEnemyPos = ArManagerReferences.floorManager.currRoom.gameRoom.combat.enemies[i].GetComponent<ArPosition>();

			// Squared distances keep the same order as real ones; on a tie the earlier enemy
			// stays.
			Vector3 v = (nearestEnemyPos.position - originPos);
			float x = Vector3.SqrMagnitude(v);
			v = (testEnemyPos.position - originPos);
			float y = Vector3.SqrMagnitude(v);
			
			if (x > y) {
				nearestEnemyPos = testEnemyPos;
			}
		}
		
		return nearestEnemyPos;
	}
	
	/// Returns the closest character on the specified layer.
	public static KeyValuePair<ArCharacter, float> NearestCharacter(ArCharacter character, List<ArCharacter> IgnoreList = null, bool anyLayer = false) {
		// The first pass picks a seed: the first non-null entry on character's layer that has an
		// ArCharacter, or on any layer when anyLayer is set.
		ArCharacter closest = null;
		ArCharacter cur = null;
		float dist = float.MaxValue;
		float curDist = float.MaxValue;
		
		if ( ArManagerReferences.floorManager.currRoom.gameRoom == null) {
			return new KeyValuePair<ArCharacter, float>(null, float.MaxValue);
		}
		
		if ( ArManagerReferences.floorManager.currRoom.gameRoom.contents.Count <= 0 ) {
			return new KeyValuePair<ArCharacter, float>(null, float.MaxValue);
		}
		
		for (int i = 0; i < ArManagerReferences.floorManager.currRoom.gameRoom.contents.Count; i++) {		
			if ( ArManagerReferences.floorManager.currRoom.gameRoom.contents[i] == null ) {
				continue;
			}
			if ( ArManagerReferences.floorManager.currRoom.gameRoom.contents[i].gameObject.layer == character.gameObject.layer || anyLayer ) {
				closest = ArManagerReferences.floorManager.currRoom.gameRoom.contents[i].GetComponent<ArCharacter>();
				if ( closest != null ) {
					dist = character.SqrMagnitude(closest);
					break;
				}
			}
		}
		// If no seed is found, character itself stands in with a distance of float.MaxValue; if
		// the seed is character, its distance is reset the same way so any real candidate beats
		// it.
		if ( closest == null ) {

			closest = character;
			dist = float.MaxValue;
		} else if ( closest.Equals(character) ) {
			
			dist = float.MaxValue;
		}
		
		for (int i = 0; i < ArManagerReferences.floorManager.currRoom.gameRoom.contents.Count; i++) {
			
			if ( ArManagerReferences.floorManager.currRoom.gameRoom.contents[i] == null ) {
				continue;
			}

			cur = ArManagerReferences.floorManager.currRoom.gameRoom.contents[i].GetComponent<ArCharacter>();
			if ( closest != null && cur != null ) {
				// Candidates are filtered by the seed's layer; an ignored candidate gets
				// float.MaxValue, and a value of 0 is never taken.
				if (closest.gameObject.layer == cur.gameObject.layer || anyLayer ) {
					curDist = character.SqrMagnitude(cur);
					if ( IgnoreList != null ) {
						foreach(ArCharacter ignoreTarget in IgnoreList) {
							if ( cur.Equals(ignoreTarget) ) {
								curDist = float.MaxValue;
								break;
							}
						}
					}
					
					if ( dist > curDist &&  curDist != 0) {
						closest = cur;
						dist = curDist;
					}
				}
			}
		}
		// When nothing was found, the returned distance is Mathf.Sqrt(float.MaxValue), not
		// float.MaxValue as in the early returns.
		if (dist == float.MaxValue) {
			closest = null;
		}
		
		KeyValuePair<ArCharacter, float> pair = new KeyValuePair<ArCharacter, float>(closest, Mathf.Sqrt(dist));
		return pair;
	}
	
	public static string CreateFloorString() {
		string floorString = string.Empty;
		string numFloorString = string.Empty;
		
		if ( ArWhiteBoard.session.raidMode ) {
			floorString = "Combat VR-Room";
		} else if ( ArWhiteBoard.session.tutorial ) {
			floorString = "Tutorial VR-Room";
		} else {
			numFloorString = "Floor ";
			floorString = ", ";
			
			// Depths 1 to 4 keep their number and a multiple of 5 shows 5, so depth 7 reads
			// "Glitch-light District, Floor 2"; a negative depth matches no case and leaves "Floor
			// " bare.
			switch (ArWhiteBoard.session.depth % 5) {
			case 1: numFloorString += "1"; break;
			case 2: numFloorString += "2"; break;
			case 3: numFloorString += "3"; break;
			case 4: numFloorString += "4"; break;
			case 0: numFloorString += "5"; break;
			default: break;
			}
		
			// A depth outside 1 to 10, including 0, falls to "C.P.U.".
			if ( ArWhiteBoard.session.depth >= 1 && ArWhiteBoard.session.depth <= 5 ) {
				floorString = "Sunset Falls" + floorString;
			} else if ( ArWhiteBoard.session.depth >= 6 && ArWhiteBoard.session.depth <= 10 ) {
				floorString = "Glitch-light District" + floorString;
			} else {
				floorString = "C.P.U." + floorString;
			}
		}
		return floorString + numFloorString;
	}
	
}
