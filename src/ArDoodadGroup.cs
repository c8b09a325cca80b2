using UnityEngine;

public class ArDoodadGroup : MonoBehaviour {
	
	private static readonly Vector3 VISUALIZER_CUBE_SIZE = Vector3.one;
	private static readonly Vector3 VISUALIZER_CUBE_OFFSET = new Vector3(0,VISUALIZER_CUBE_SIZE.y / 2,0);
	
	public enum RotateType {NONE, ENTRANCE, RANDOM}
	
	public RotateType rotateType;
	public Transform[] contents;	// each of these gameobjects need to be doodad components
	public Vector3[] positions; //all in a 3x3x3 percentage

	
	/// <summary>
	/// contents and positions are parallel arrays; positions needs at least contents.Length
	/// entries.
	/// </summary>
	public void InstantiateChildren(ArGameRoom room) {
		ArDirection rotateDirection = DetermineRotateDirection(rotateType, room);
		for(int i = 0; i < contents.Length; i++) {
			// The prefab's own position is added to the group offset before it is clamped.
			Vector3 newPos = FindPlacerPosition(positions[i] + contents[i].transform.position, rotateDirection);
			GameObject.Instantiate(contents[i],newPos,contents[i].transform.rotation);
		}
	}
	
	private ArDirection DetermineRotateDirection(RotateType rotate, ArGameRoom room) {
		switch(rotate) {
			case RotateType.ENTRANCE:
				return room.directionEntered;
			case RotateType.RANDOM:
				// Maps Random.value onto the first four ArDirection values.
				return (ArDirection)(int)(Random.value*4);
		}
		
		return ArDirection.NONE;
	}
	
	/// <summary>
	/// Finds the placer position. Takes a rotation direction. Only works on directions.
	/// </summary>
	/// <returns>
	/// The placer position.
	/// </returns>
	/// <param name='scaledPos'>
	/// Scaled position that makes sense in a room.
	/// </param>
	/// <param name='rotation'>
	/// Rotation.
	/// </param>
	private Vector3 FindPlacerPosition(Vector3 scaledPos,ArDirection rotation) {
		// Only x and z are clamped to 0..1. y passes through as the height.
		scaledPos.x = Mathf.Clamp01(scaledPos.x); scaledPos.z = Mathf.Clamp01(scaledPos.z);
		Vector3 newPos = Vector3.zero;
		switch(rotation){
			case ArDirection.NORTH:
				// A half turn mirrors both axes: (0.2, 0.1) becomes (0.8, 0.9). EAST and WEST swap
				// the axes for quarter turns. Other directions are unchanged.
				newPos = ArPlacer.DeterminePosition(1 - scaledPos.x,1 - scaledPos.z);

				break;
			case ArDirection.EAST:
				newPos = ArPlacer.DeterminePosition(1 - scaledPos.z, 1 - scaledPos.x);

				break;
			case ArDirection.WEST:
				newPos = ArPlacer.DeterminePosition(scaledPos.z, scaledPos.x);

				break;
			default:
				newPos = ArPlacer.DeterminePosition(scaledPos.x, scaledPos.z);

				break;
		}
		// The height is taken straight from the group data and replaces the y from
		// DeterminePosition.
		newPos.y = scaledPos.y;
		return newPos;
	}
}
