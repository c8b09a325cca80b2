/*
 * Holds the room data behind one map icon; the HUD manager sets it.
 */
using UnityEngine;

public class ArMinimapScript : MonoBehaviour {
	public ArRoomData room;
}
