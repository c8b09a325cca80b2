/*
 * On enable, adds this object's ArPosition to the current room's contents once, but only when a
 * floor manager and a current room exist.
 */
using UnityEngine;

[RequireComponent( typeof( ArPosition ) )]
public class ArDoodadComponent : MonoBehaviour {
	private ArPosition _pos;
	
	public void Awake() {
		_pos = GetComponent<ArPosition>();
	}
	
	public void OnEnable() {
		if(ArManagerReferences.floorManager != null) {
			ArRoomData room = ArManagerReferences.floorManager.currRoom;
			if(room != null && !room.gameRoom.contents.Contains(_pos)) {
				room.gameRoom.contents.Add(_pos);
			}
		}
	}
}
