/*
 * Shows a screen-filling background quad that displays a sliding window of a larger texture, moved
 * for each room. Handlers subscribed in OnEnable drive it. Entering a floor sets the window size
 * and step from the camera aspect and the floor's extent. Entering a room shifts the window by the
 * room's relative position. A raid sets the step to zero so the window stays at the origin. The
 * mesh is built on the first MakeMesh call; later calls only rewrite UVs.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;

[RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
public class ArRoomBackground : MonoBehaviour
{

	  private const float UV_MESH_HEIGHT = 0.5f;
	
	  private const float SCREEN_SIZE_RATIO = 1.1f;
		
	  private MeshFilter _meshFilter;
		
	  private MeshRenderer _meshRenderer;
		
	  private ArRenderQueue _renderQueue;
		
	  private Camera _mainCamera;
		
	  /// <summary>
	  /// UV width of the visible window; its height is fixed at 0.5.
	  /// </summary>
	  public float _uvMeshWidth;
		
	  /// <summary>
	  /// UV shift per unit of a room's relative position.
	  /// </summary>
	  public float _uvIncrement;

	  public void Awake ()
	  {
		this._meshFilter = base.GetComponent< MeshFilter >();
		this._meshRenderer = base.GetComponent< MeshRenderer >();
		this._renderQueue = base.GetComponent< ArRenderQueue >();
		Camera main = Camera.main;
		this._mainCamera = main;
	  }
		
	  public void OnEnable ()
	  {
		ArEventManager.Dungeon.OnRoomEntered += new Action< ArRoomData >(this.MakeMesh);
		ArEventManager.Dungeon.OnFloorEntered += new Action< ArFloor, ArFloorGenerator >(this.SetValues);
		ArEventManager.Raid.OnRaidBegin += new Action< ArRoomData >(this.SetRaidValues);
	  }
		
	  public void OnDisable ()
	  {
		// Removing with new delegate instances works because delegates compare equal by target and
		// method.
		ArEventManager.Dungeon.OnRoomEntered -= new Action< ArRoomData >(this.MakeMesh);
		ArEventManager.Dungeon.OnFloorEntered -= new Action< ArFloor, ArFloorGenerator >(this.SetValues);
		ArEventManager.Raid.OnRaidBegin -= new Action< ArRoomData >(this.SetRaidValues);
	  }

	  public void SetValues (ArFloor floor, ArFloorGenerator gen)
	  {
		// Half the aspect ratio keeps the 0.5-high window in the screen's proportions.
		this._uvMeshWidth = 0.5f * Camera.main.aspect;
		// Splits the leftover UV space on each axis by the floor's extent in rooms, and the
		// tighter axis sets the step. Example: aspect 16:9 gives a width of 0.889. A floor 4 wide
		// and 3 high then gives a = 0.028 and b = 0.167, so the step is 0.028.
		float a = (1f - this._uvMeshWidth) / (float)floor.width;
		float b = 0.5f / (float)floor.height;
		this._uvIncrement = Mathf.Min(a, b);
		this.MakeMesh(floor.startingRoom);
	  }
		
	  public void SetRaidValues (ArRoomData raidRoom)
	  {
		this._uvMeshWidth = 0.5f * Camera.main.aspect;
		// A zero step puts every room's window at the UV origin.
		this._uvIncrement = 0f;
		this.MakeMesh(raidRoom);
	  }

	  public void MakeMesh (ArRoomData room)
	  {
        // Built once, and the material for the session depth is set at the same time.
        if (this._meshFilter.sharedMesh == null)
        {
            this._meshRenderer.material = ArManagerReferences.floorManager.GetBackgroundMesh(ArWhiteBoard.session.depth);
            this._renderQueue.Apply();
            Mesh mesh = new Mesh();
            this._meshFilter.sharedMesh = mesh;
            float aspect = Camera.main.aspect;
            // Orthographic size is half the screen height, enlarged here by a 10 percent margin; x
            // is scaled by aspect to give the half-width.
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
            // UVs are set after vertices because the UV array must match the vertex count.
            this.SetUVs(room);
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
        }
        else
        {
            this.SetUVs(room);
        }
	  }
		
	  public void SetUVs (ArRoomData room)
	  {
        // Corners follow the vertex order (bottom-left, top-left, top-right, bottom-right), each
        // offset by relative position times the step.
        Vector2[] uv = new Vector2[]
        {
            new Vector2((float)room.relativeX * this._uvIncrement, (float)room.relativeY * this._uvIncrement),
            new Vector2((float)room.relativeX * this._uvIncrement, (float)room.relativeY * this._uvIncrement + 0.5f),
            new Vector2((float)room.relativeX * this._uvIncrement + this._uvMeshWidth, (float)room.relativeY * this._uvIncrement + 0.5f),
            new Vector2((float)room.relativeX * this._uvIncrement + this._uvMeshWidth, (float)room.relativeY * this._uvIncrement)
        };
        this._meshFilter.sharedMesh.uv = uv;
	  }
}
