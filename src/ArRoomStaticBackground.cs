/*
 * Builds a fixed background quad at Start that covers the main camera's view with a 10 percent
 * margin and shows the whole texture once. Awake caches the filter and camera before that.
 */
using UnityEngine;

public class ArRoomStaticBackground : MonoBehaviour
{
	  private const float SCREEN_SIZE_RATIO = 1.1f;
		
	  private MeshFilter _meshFilter;
		
	  private Camera _mainCamera;

	  private void Awake ()
	  {
		this._meshFilter = base.GetComponent< MeshFilter >();
		Camera main = Camera.main;
		this._mainCamera = main;
	  }
		
	  private void Start ()
	  {
		this.MakeMesh();
	  }
		
	  private void MakeMesh ()
	  {
        Mesh mesh = new Mesh();
        this._meshFilter.sharedMesh = mesh;
        float aspect = Camera.main.aspect;
        // Orthographic size is the half-height; x uses aspect times it for the half-width.
        float num = this._mainCamera.orthographicSize * 1.1f;
        Vector3[] vertices = new Vector3[]
        {
            new Vector3(aspect * -num, -num),
            new Vector3(aspect * -num, num),
            new Vector3(aspect * num, num),
            new Vector3(aspect * num, -num)
        };
        int[] triangles = new int[]
        {
            0,
            1,
            2,
            2,
            3,
            0
        };
        mesh.vertices = vertices;
        mesh.triangles = triangles;
        // Full 0 to 1 UVs in the same corner order as the vertices, set after them because the
        // counts must match.
        Vector2[] uv = new Vector2[]
        {
            new Vector2(0f, 0f),
            new Vector2(0f, 1f),
            new Vector2(1f, 1f),
            new Vector2(1f, 0f)
        };
        this._meshFilter.sharedMesh.uv = uv;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
	  }
}
