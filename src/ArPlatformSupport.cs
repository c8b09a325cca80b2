/*
 * Builds a single textured quad for a platform support when the object starts. Awake caches the
 * MeshFilter first, so the filter is in place before Start calls MakeMesh.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class ArPlatformSupport : MonoBehaviour
{
	  private const float HEIGHT = 554f;
	
	  private const float WIDTH = 234f;
	
	  private const float WORLD_WIDTH = 5f;

      public static readonly Vector3 MESH_DEPTH_OFFSET = new Vector3(0f, -2f, 2f);
		
	  private MeshFilter _meshFilter;
		
	  private Vector2[] _uvs = new Vector2[]
	  {
	    new Vector2(1f, 1f),
	    new Vector2(1f, 0f),
	    new Vector2(0f, 0f),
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

      private void Awake()
	  {
		this._meshFilter = base.GetComponent<MeshFilter>();
	  }
		
	  private void Start ()
	  {
		this.MakeMesh();
	  }
		
	  public void MakeMesh()
	  {
        Mesh mesh = new Mesh();
        // Equals 5 * 554 / 234: the world width times the texture's HEIGHT / WIDTH ratio, so the
        // quad keeps the texture's proportions.
        float num = 11.8376064f;
        // The quad hangs downward from the origin and is 5 wide; vertex 0 at the top right maps to
        // UV (1, 1).
        Vector3[] vertices = new Vector3[]
        {
            new Vector3(5f, 0f, 0f),
            new Vector3(5f, -num, 0f),
            new Vector3(0f, -num, 0f),
            new Vector3(0f, 0f, 0f)
        };
        mesh.vertices = vertices;
        mesh.uv = this._uvs;
        mesh.triangles = this._triangles;
        mesh.RecalculateNormals();
        this._meshFilter.sharedMesh = mesh;
        mesh.RecalculateBounds();
	  }
}
