/*
 * Builds a flat sign mesh for one door direction: it picks four corner points on the y = 0 plane,
 * passes them to ArMath.MakeMesh, and assigns the result to the MeshFilter along with the given
 * material. Awake caches the filter and renderer, so MakeMesh depends on Awake having run. The
 * parentMesh field must be set before MakeMesh is called, because its width, shortWidth and length
 * are read alongside the bendAmount of the roomMesh argument.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class ArDoorSign : MonoBehaviour
{
	public static readonly Vector3 MESH_DEPTH_OFFSET = new Vector3(0f, 1f, -1f);
	
	private const float SIGN_SIZE = 3f;
	private const int WIDTH_SEGMENTS = 5, HEIGHT_SEGMENTS = 5;
	
	//// Mesh components
	private MeshFilter _meshFilter;
	private MeshRenderer _meshRend;
	
	//// Links to other components
	public ArRoomMesh parentMesh;
	
	private void Awake () 
	{
		_meshFilter = GetComponent<MeshFilter>();
		_meshRend = GetComponent<MeshRenderer>();
	}
	
	public void MakeMesh (ArDirection dir, Material mat, ArRoomMesh roomMesh)
	{
		_meshRend.material = mat;
		
		Vector3[] corners = new Vector3[4];
		
		
		
		// Each case spreads the corners by SIGN_SIZE and adds a term from bendAmount that grows
		// with the bend and shrinks with room length. For example, SOUTH with bendAmount 12 and
		// length 20 gives 12 / 120 = 0.1, so corners[1].x = 3 + 0.1 * 3 = 3.3. With that bend and
		// length, WEST gives 36 / 20 / 4 = 0.45, so corners[0].x = 6.45.
		switch (dir)
		{
			case ArDirection.NORTH:
				
				corners[0] = 
					new Vector3((parentMesh.shortWidth / parentMesh.width) * SIGN_SIZE, 0f, 0f);
				corners[1] = 
					new Vector3(((parentMesh.shortWidth / parentMesh.width) 
						+ (roomMesh.bendAmount / (parentMesh.length * 6))) * SIGN_SIZE, 0f, -SIGN_SIZE);
				corners[2] = 
					new Vector3(-((parentMesh.shortWidth / parentMesh.width) 
						+ (roomMesh.bendAmount / (parentMesh.length * 6))) * SIGN_SIZE, 0f, -SIGN_SIZE);
				corners[3] = 
					new Vector3(-(parentMesh.shortWidth / parentMesh.width) * SIGN_SIZE, 0f, 0f);
				
				break;
			
			case ArDirection.SOUTH:
				
				corners[0] = new Vector3(SIGN_SIZE, 0f, SIGN_SIZE);
				corners[1] = new Vector3(SIGN_SIZE + (roomMesh.bendAmount / (parentMesh.length * 6)) * SIGN_SIZE, 0f, 0f);
				corners[2] = new Vector3(-(SIGN_SIZE + (roomMesh.bendAmount / (parentMesh.length * 6)) * SIGN_SIZE), 0f, 0f);
				corners[3] = new Vector3(-SIGN_SIZE, 0f, SIGN_SIZE);
				
				break;
			
			case ArDirection.WEST:
				
				corners[0] = 
					new Vector3((((roomMesh.bendAmount * SIGN_SIZE) / parentMesh.length) / 4) + 2 * SIGN_SIZE, 0f, SIGN_SIZE/2);
				corners[1] = 
					new Vector3((-((roomMesh.bendAmount * SIGN_SIZE) / parentMesh.length	) / 4) + 2 * SIGN_SIZE, 0f, -SIGN_SIZE/2);
				corners[2] = 
					new Vector3(-((roomMesh.bendAmount * SIGN_SIZE)  / parentMesh.length) / 4, 0f, -SIGN_SIZE/2);
				corners[3] = 
					new Vector3(((roomMesh.bendAmount * SIGN_SIZE)  / parentMesh.length) / 4, 0f, SIGN_SIZE/2);
				
				break;
			
			case ArDirection.EAST:
				
				corners[0] = 
					new Vector3(-((roomMesh.bendAmount * SIGN_SIZE)  / parentMesh.length) / 4, 0f, SIGN_SIZE/2);
				corners[1] = 
					new Vector3(((roomMesh.bendAmount * SIGN_SIZE)  / parentMesh.length) / 4, 0f, -SIGN_SIZE/2);
				corners[2] = 
					new Vector3((((roomMesh.bendAmount * SIGN_SIZE) / parentMesh.length) / 4) - 2 * SIGN_SIZE, 0f, -SIGN_SIZE/2);
				corners[3] = 
					new Vector3((-((roomMesh.bendAmount * SIGN_SIZE) / parentMesh.length) / 4) - 2 * SIGN_SIZE, 0f, SIGN_SIZE/2);
				
				break;
		}
		
		// Corners 2 and 1 go first and corners 3 and 0 last, which pairs the two points sharing
		// one z value ahead of the other pair. The sharedMesh is replaced, so bounds are
		// recalculated only after the new mesh is built.
		Mesh mesh = ArMath.MakeMesh(corners[2], corners[1], corners[3], corners[0], WIDTH_SEGMENTS, HEIGHT_SEGMENTS, 0);
		_meshFilter.sharedMesh = mesh;
		mesh.RecalculateBounds();
	}
}
