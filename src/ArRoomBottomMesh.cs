/*
 * Builds the thin front strip under a room floor: a quad lying flat in the XZ plane that spans the
 * given x range and is 3/64 of that span deep. Each MakeMesh call sets the material for the
 * session depth and replaces the mesh.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
public class ArRoomBottomMesh : MonoBehaviour
{
		
	  public static readonly Vector3 MESH_DEPTH_OFFSET = new Vector3(0f, 0f, 0f);
		
	  private const float RATIO = 0.046875f;
		
	  private const float NUDGE = 0.05f;
		
	  private MeshFilter _meshFilter;
		
	  private MeshRenderer _meshRenderer;
		
	  private Vector2[] _uvs = new Vector2[]
	  {
	    new Vector2(1f, 1f),
	    new Vector2(1f, 0.01f),
	    new Vector2(0f, 0.01f),
	    new Vector2(0f, 1f)
	  };
		
	  private int[] _triangles = new int[]
	  {
	    0,
	    1,
	    2,
	    2,
	    3,
	    0
	  };
		
	  private void Awake ()
	  {
		this._meshFilter = base.GetComponent< MeshFilter >();
		this._meshRenderer = base.GetComponent< MeshRenderer >();
	  }
		
	  public void MakeMesh (float startX, float endX, float roomHeight)
	  {
		this._meshRenderer.material = ArManagerReferences.floorManager.GetBottomMesh(ArWhiteBoard.session.depth);
		Mesh mesh = new Mesh();
		float num = endX - startX;
		// Depth is the span times RATIO; a span of 10 gives 0.469.
		float y = num * 0.046875f;
		Vector3[] vertices = new Vector3[]
		{
			new Vector3(endX - 0.05f, 0f, 0f),
			new Vector3(endX - 0.05f, 0f, y),
			new Vector3(startX + 0.05f, 0f, y),
			new Vector3(startX + 0.05f, 0f, 0f)
		};
		mesh.vertices = vertices;
		mesh.uv = this._uvs;
		mesh.triangles = this._triangles;
		mesh.RecalculateNormals();
		this._meshFilter.sharedMesh = mesh;
		mesh.RecalculateBounds();
	  }
}
