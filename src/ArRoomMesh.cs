/*
 * Builds the current room's floor as a trapezoid in the XZ plane whose far edge narrows toward a
 * fixed vanishing point, and attaches a front strip, two supports and door signs to it. SetRoom is
 * the entry point: it rebuilds the mesh for the room's dimensions and world position, applies UVs,
 * then replaces the door signs. The floor mesh, strip and supports are created once and reused,
 * while signs are destroyed and recreated for each room. Sizes derive from the main camera's
 * orthographic size.
 */
using UnityEngine;
using System.Collections.Generic;
using Random = UnityEngine.Random;

[RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
public class ArRoomMesh : MonoBehaviour
{
	  private const int WIDTH_SEGMENTS = 15;
		
	  private const int LENGTH_SEGMENTS = 15;
		
	  public static Vector3 OLD_ROOM_MESH_WORLD_POSITION
	  {
		get
		{
		  return ArGameRoom.BASE_ROOM_CENTER_POSITION + ArRoomMesh.MESH_DEPTH_OFFSET;
		}
	  }
		
	  public ArGameRoom currGameRoom;
		
	  public static readonly Vector3 MESH_DEPTH_OFFSET = new Vector3(0f, -1f, 1f);
		
	  public static readonly Vector3 LEFT_SUPPORT_OFFSET = new Vector3(6f, -3f, -0.5f);
		
	  public static readonly Vector3 RIGHT_SUPPORT_OFFSET = new Vector3(-0.5f, -3f, -0.5f);
		
	  public static readonly Vector2 VANISHING_POINT = new Vector2(0f, 15f);
		
	  public const float ROOM_WIDTH_MOD = 1.3f;
		
	  public const float ROOM_HEIGHT_MOD = 0.5f;
		
	  public const float OLD_GENERIC_BEND_AMOUNT = 5f;
		
	  private Mesh _mesh;
		
	  private MeshFilter _meshFilter;
		
	  private MeshRenderer _meshRenderer;
		
	  private List< ArDoorSign > signs = new List< ArDoorSign >();
		
	  private ArRoomBottomMesh _bottom;
		
	  public ArDoorSign doorSignPrefab;
		
	  public ArRoomBottomMesh roomBottomPrefab;

	  public ArPlatformSupport[] supports;
		
	  public ArPlatformSupport platSupportPrefab;
		
	  public float bendAmount;
		
	  [HideInInspector]
	  public float width;
		
	  public Transform transf;
		
	  public Vector3 offset = Vector3.zero;
		
	  public ArRenderQueue renderQueue;
		
	  [HideInInspector]
	  public float length;
		
	  /// <summary>
	  /// Half-width of the far edge.
	  /// </summary>
	  public float shortWidth
	  {
		get
		{
		  return this.width - this.bendAmount;
		}
	  }

	  protected virtual void Awake ()
	  {
		this._meshFilter = base.GetComponent< MeshFilter >();
		this._meshRenderer = base.GetComponent< MeshRenderer >();
		this.renderQueue = base.GetComponent< ArRenderQueue >();
		this.transf = base.transform;
		this.supports = new ArPlatformSupport[2];
	  }
		
	  /// <summary>
	  /// Half-width and half-length of a 1 by 1 room, at 1.3 and 0.5 times the orthographic size;
	  /// an orthographic size of 5 gives 6.5 by 2.5.
	  /// </summary>
	  public static Vector2 CalculateBounds ()
	  {
        return new Vector2(Camera.main.orthographicSize * 1.3f, Camera.main.orthographicSize * 0.5f);
	  }
		
	  /// <summary>
	  /// Scales those base half-extents by the room's dimensions.
	  /// </summary>
	  public Vector2 CalcBounds (Vector2 dims)
	  {
        Vector2 result = ArRoomMesh.CalculateBounds();
        result.x *= dims.x;
        result.y *= dims.y;
        return result;
	  }
		
	  /// <summary>
	  /// Takes the near-left corner in world XZ and works out how far x must move inward over the
	  /// full depth 2 * length to stay on that corner's line to VANISHING_POINT. Example: centred
	  /// at the origin with 6.5 by 2.5, the corner is (-6.5, -2.5). The rise is 17.5 over a run of
	  /// 6.5, a tangent of 2.69, so the bend is 5 / 2.69, about 1.86.
	  /// </summary>
	  private void SetBend ()
	  {
        Vector2 lhs = new Vector2(-this.width + this.transf.position.x, -this.length + this.transf.position.z);
        float num = Mathf.Atan2(ArRoomMesh.VANISHING_POINT.y - lhs.y, ArRoomMesh.VANISHING_POINT.x - lhs.x);
        this.bendAmount = this.length * 2f / Mathf.Tan(num);
	  }

	  public void MakeMesh (ArGameRoom gRoom)
	  {
        this._meshRenderer.material = ArManagerReferences.floorManager.GetFloorMesh(ArWhiteBoard.session.depth);
        Vector2 vector;
        if (gRoom == null)
        {
            vector = ArRoomMesh.CalculateBounds();
        }
        else
        {
            vector = this.CalcBounds(gRoom.data.roomDimensions);
            // The position is set before SetBend, which reads it.
            this.transf.position = ArRoomMesh.MESH_DEPTH_OFFSET + gRoom.data.worldCenterPosition;
        }
        this.width = vector.x;
        this.length = vector.y;
        this.SetBend();
        // The first call creates the mesh; later calls pass the existing mesh to ArMath.MakeMesh
        // with the same corners and 15 by 15 segments.
        if (this._mesh == null)
        {
            this._mesh = ArMath.MakeMesh(new Vector3(-this.width, 0f, -this.length), new Vector3(this.width, 0f, -this.length), new Vector3(-this.width + this.bendAmount, 0f, this.length), new Vector3(this.width - this.bendAmount, 0f, this.length), 15, 15, 0);
        }
        else
        {
            this._mesh = ArMath.MakeMesh(new Vector3(-this.width, 0f, -this.length), new Vector3(this.width, 0f, -this.length), new Vector3(-this.width + this.bendAmount, 0f, this.length), new Vector3(this.width - this.bendAmount, 0f, this.length), 15, 15, 0, this._mesh);
        }
        this._meshFilter.sharedMesh = this._mesh;
        this._mesh.RecalculateBounds();
        if (this._bottom == null)
        {
            this._bottom = (UnityEngine.Object.Instantiate(this.roomBottomPrefab, base.transform.position + ArRoomBottomMesh.MESH_DEPTH_OFFSET, this.roomBottomPrefab.transform.rotation) as ArRoomBottomMesh);
            this._bottom.transform.parent = base.transform;
        }
        // The strip spans the full near-edge width and is moved to local z = -length, the near
        // edge.
        this._bottom.MakeMesh(-this.width, this.width, this.length);
        Transform transform = this._bottom.transform;
        Vector3 localPosition = transform.localPosition;
        localPosition.z = -this.length;
        transform.localPosition = localPosition;
        // Both supports are recreated if either one is missing.
        if (this.supports[0] == null || this.supports[1] == null)
        {
            this.supports[0] = (UnityEngine.Object.Instantiate(this.platSupportPrefab) as ArPlatformSupport);
            this.supports[0].transform.parent = this.transf;
            this.supports[1] = (UnityEngine.Object.Instantiate(this.platSupportPrefab) as ArPlatformSupport);
            this.supports[1].transform.parent = this.transf;
            this.PlaceSupports();
        }
        this.renderQueue.Apply();
	  }
		
	  private void PlaceSupports ()
	  {
		// Assigned as world positions, not relative to the room.
		this.supports[0].transform.position = ArRoomMesh.LEFT_SUPPORT_OFFSET;
		this.supports[1].transform.position = ArRoomMesh.RIGHT_SUPPORT_OFFSET;
	  }
		
	  public void SetRoom (ArGameRoom gRoom)
	  {
		this.currGameRoom = gRoom;
		this.MakeMesh(gRoom);
		// UVs are applied after the mesh is rebuilt for this room, using the room's rotate flag.
		ArMath.SetMeshUVs(this._mesh, 15, 15, this.currGameRoom.data.rotate);
		this.DoorSigns();
	  }
		
	  public void DoorSigns ()
	  {
		// Walks backward so that removal does not skip entries.
		for (int i = this.signs.Count - 1; i >= 0; i--)
		{
		  if (this.signs[i] != null)
		  {
			UnityEngine.Object.Destroy(this.signs[i].gameObject);
			this.signs.RemoveAt(i);
		  }
		}
		for (int j = 0; j < 4; j++)
		{
		  // Slot j is treated as direction j. The door's slot j holds the room beyond it, and that
		  // room's prefab icon decides whether a sign appears.
		  if (this.currGameRoom.data.doors[j] != null && this.currGameRoom.data.doors[j].rooms[j].prefab.icon != null)
		  {
			ArDoorSign arDoorSign = UnityEngine.Object.Instantiate(this.doorSignPrefab) as ArDoorSign;
			this.signs.Add(arDoorSign);
			arDoorSign.parentMesh = this;
			arDoorSign.transform.parent = base.transform;
			Vector3 position = new Vector3(this.transf.position.x, this.transf.position.y, this.transf.position.z);
			position += ArDoorSign.MESH_DEPTH_OFFSET;
			// North and south move the sign to the far or near edge. East and west use width -
			// bendAmount / 2, the midpoint of the slanted side, which runs from width at the near
			// edge to width - bendAmount at the far edge.
			switch ((ArDirection)j)
			{
			case ArDirection.NORTH:
				position.z += this.length;
				break;
			case ArDirection.SOUTH:
				position.z -= this.length;
				break;
			case ArDirection.EAST:
				position.x += this.width - this.bendAmount / 2f;
				break;
			case ArDirection.WEST:
				position.x -= this.width - this.bendAmount / 2f;
				break;
			}
			arDoorSign.transform.position = position;
			arDoorSign.MakeMesh((ArDirection)j, this.currGameRoom.data.doors[j].rooms[j].prefab.icon, this);
		  }
		}
	  }
}
