using UnityEngine;

public static class ArPlacer {
	public static void Place(ArPosition obj, ArRoomMesh room, float xPercentage, float zPercentage, float yPosition = 0.0f) {
		obj.position = DeterminePosition(room, xPercentage, zPercentage, yPosition);
	}

	/// <summary>
	/// Percentages run from 0 to 1 across the usable room, with 0.5 at the centre. For example, x =
	/// 0.75 maps to 0.5, which is halfway from the centre to the usable edge.
	/// </summary>
	public static Vector3 DeterminePosition(ArRoomMesh room, float xPercentage, float zPercentage, float yPosition = 0.0f) {
		Vector3 placement = Vector3.zero;
		
		// Translate percentages to [-1, 1]
		placement.x = 2 * (xPercentage - 0.5f);
		placement.z = 2 * (zPercentage - 0.5f);
		
		// Constrain the z to the border, since it doesn't matter.
		placement.z *= room.length - ArGameRoom.CONSTRAIN_BORDER_WIDTH.y / 2;
		
		// Redefine x to take z into account, allows use of entire space
		float width = room.width - room.bendAmount * (placement.z + room.length)/(2 * room.length);
		placement.x *= width - ArGameRoom.CONSTRAIN_BORDER_WIDTH.x / 2;
		
		// Offset accordingly
		placement += room.currGameRoom.data.worldCenterPosition;
		
		// Add in yPosition
		placement.y = yPosition;
		
		return placement;
	}
	
	public static Vector3 DeterminePosition(Vector2 roomBounds, float xPercentage, float zPercentage, float yPosition = 0.0f) {
		float xPlacement = 2 * (xPercentage - 0.5f);
		float zPlacement = 2 * (zPercentage - 0.5f);
		
		zPlacement *= roomBounds.y - ArGameRoom.CONSTRAIN_BORDER_WIDTH.y / 2;
		// Same taper as above with a fixed bend of 5, e.g. at the far edge width is roughly
		// roomBounds.x - 5. No room centre is added for x.
		float width = roomBounds.x - 5 * ((zPlacement + roomBounds.y)/(2 * roomBounds.y));
		xPlacement *= width - ArGameRoom.CONSTRAIN_BORDER_WIDTH.x / 2;
		
		// Offset accordingly
		zPlacement += ArGameRoom.BASE_ROOM_CENTER_POSITION.z;
		
		// Add in yPosition
		return new Vector3(xPlacement, yPosition, zPlacement);
	}
	
	public static Vector3 DeterminePosition(float xPercentage, float zPercentage, float yPosition = 0.0f) {
		return DeterminePosition(ArManagerReferences.floorManager.roomMesh, xPercentage, zPercentage, yPosition);
	}
}
