/*
 * A bridge door on one side of the shared room mesh. It is built once per direction by the floor
 * manager, then activated with door data and a room each time a room is entered. Initialize picks
 * the animation indices and tint for its direction and places the door at the mesh edge. Event
 * subscriptions made while enabled open or close it as rooms are entered, cleared or put into
 * combat. Using an open door plays the HUD transition animation when there is one, and the room
 * change through _data.Use runs at a tagged keyframe of that animation; otherwise it runs at once.
 */
using UnityEngine;

[RequireComponent(typeof(ArPosition))]
public class ArGameDoor : ArInteractible
{
	private static readonly Vector3 BASE_OFFSET = new Vector3(-12, 0, -3);
	private static readonly Vector3 SOUTH_OFFSET = new Vector3(0, 20, -8);
	
	/// <summary>
	/// Both arrays are indexed by (int)dir, so their entry order must follow the ArDirection values
	/// of the four doors.
	/// </summary>
	private static readonly Vector3[] COLLIDER_CENTERS = 
		{ new Vector3(1.9f, 13.76f, -4f), new Vector3(-2.25f, 13.76f, -4f), new Vector3(-4.5f, 15, -2.9f), new Vector3(4.5f, 15, -2.9f) };
	private static readonly Vector3[] COLLIDER_SIZES =
		{ new Vector3(7.7f, 1.6f, 5f), new Vector3(7.7f, 1.6f, 5f), new Vector3(3.2f, 1.6f, 8.7f), new Vector3(3.2f, 1.6f, 8.7f) };
	public static readonly Vector2 MOVE_CURSOR_OFFSETS = new Vector2(2.5f, 5f);
	
	public ArDoorData _data;
	
	public bool open;
	
	public ArGameRoom gameRoom;
	
	private BoxCollider _collider;
	private ArBoneAnimation _boneAnimation;
	
	public ArDirection dir;
	
	public int extendIndex, retractIndex, idleIndex;
	
	public ArTintableBones supportTintableBones, bridgeTintableBones;
	
	public Color[] supportDepthColors, bridgeDepthColors;
	
	protected override void Awake()
	{
		base.Awake();
		
		_collider = GetComponent<BoxCollider>();
	}
	
	public void Initialize(ArDirection direction, ArRoomMesh mesh)
	{
		dir = direction;
		
		// PickDirection must run first so the animation indices are set before any Open, Close or
		// QuickOpen plays them.
		PickDirection();
		
		_boneAnimation = GetComponent<ArBoneAnimation>();
		_boneAnimation.RegisterKeyframeTriggerDelegate(KeyframeTriggerHandler, false, false);

		// WEST is drawn as EAST mirrored on x, which is why PickDirection gives both the same
		// animation indices.
		if (dir == ArDirection.WEST)
		{
			Vector3 tempScale = _transform.localScale;
			tempScale.x *= -1;
			_transform.localScale = tempScale;
		}
		
		SetColors();
		
		TranslateToMesh(mesh);
	}
	
	void SetColors()
	{
		// Depth is banded by five like the floor materials and clamped to the colour arrays. Depth
		// 12 gives band 2, or the last index if fewer colours are set.
		int depthIndex = Mathf.Clamp(Mathf.FloorToInt((ArWhiteBoard.session.depth - 1) / 5), 0, supportDepthColors.Length - 1);
		supportTintableBones.SetBoneTint(supportDepthColors[depthIndex]);
		bridgeTintableBones.SetBoneTint(bridgeDepthColors[depthIndex]);
	}
	
	public void Initialize(ArRoomMesh mesh)
	{
		// The position is reset to the mesh position before the direction offset is applied, so
		// entering each new room places the door from the same base.
		_position.position = mesh.transf.position;
		
		TranslateToMesh(mesh);
	}
	
	void TranslateToMesh(ArRoomMesh mesh)
	{
		Vector3 offset = BASE_OFFSET;
		
		Vector3 translate = new Vector3();
		
		switch (dir)
		{
			case ArDirection.NORTH:
				
				_cursorOffset.z = MOVE_CURSOR_OFFSETS.y;
				translate.z += mesh.length;
				
				break;
			case ArDirection.SOUTH:
				
				_cursorOffset.z = -MOVE_CURSOR_OFFSETS.y;
				
				translate.z -= mesh.length;
				offset = SOUTH_OFFSET;
				
				break;
			case ArDirection.EAST:
				
				_cursorOffset.x = MOVE_CURSOR_OFFSETS.x;
				
				// East and west doors sit at the mesh half-width minus half the bend. With width
				// 20 and bendAmount 4, the x translation is 18, and adding BASE_OFFSET gives (6,
				// 0, -3). The south door uses SOUTH_OFFSET in place of BASE_OFFSET.
				translate.x += mesh.width - mesh.bendAmount/2f;
				
				break;
			case ArDirection.WEST:
				
				_cursorOffset.x = -MOVE_CURSOR_OFFSETS.x;
				
				translate.x -= mesh.width - mesh.bendAmount/2f;
				
				break;
		}
		
		_position.Translate(translate + offset);
		
		_collider.center = COLLIDER_CENTERS[(int)dir];
		_collider.size = COLLIDER_SIZES[(int)dir];
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
		// Every reactivation starts the door closed; the subscriptions below then let room events
		// set its state.
		open = false;
		ArEventManager.Dungeon.OnRoomEntered += OnRoomEntered;
		ArEventManager.Combat.OnRoomCleared += Open;
		ArEventManager.Dungeon.CloseDoors += Close;
	}
	
	protected override void OnDisable()
	{
		
		base.OnDisable();
		ArEventManager.Dungeon.OnRoomEntered -= OnRoomEntered;
		ArEventManager.Combat.OnRoomCleared -= Open;
		ArEventManager.Dungeon.CloseDoors -= Close;
	}
	
	protected override void Trigger()
	{
		UseDoor();
	}
	
	public void UseDoor()
	{
		if (open)
		{
			ChangeRoom();
		}
	}
	
	public void Activate(ArDoorData door, ArGameRoom room)
	{
		this.gameObject.SetActive(true);
		_data = door;
		gameRoom = room;
	}
	
	public void Deactivate()
	{
		_data = null;
		gameRoom = null;
		this.gameObject.SetActive(false);
	}
	
	public void Open(ArCombatRoom room)
	{
		Open();
	}
	
	public void Open()
	{
		// The locked property reads _data, so Activate must have supplied door data first. The
		// open guard stops the extend sound and animation from replaying when the door is already
		// open.
		if (!locked && !open)
		{
			if (dir == ArDirection.NORTH || dir == ArDirection.SOUTH)
			{
				ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.utilityClips.bridgesExtendShort);
			}
			if (dir == ArDirection.EAST || dir == ArDirection.WEST)
			{
				ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.utilityClips.bridgesExtendLong);
			}
				
			open = true;
			activated = true;
			_boneAnimation.PlayAnimation(extendIndex);
		}
	}
	
	public void QuickOpen()
	{
		// Skips the lock check and the sound, and goes straight to the idle pose. The room uses
		// this for the door the player came through.
		open = true;
		activated = true;
		_boneAnimation.PlayAnimation(idleIndex);
	}
	
	public void Close()
	{		
		// Close has no guard, so it plays the retract sound and animation even when the door is
		// already closed.
		ArManagerReferences.soundManager.PlaySingletonSound(ArManagerReferences.soundManager.utilityClips.bridgesRetract, this);
		
		open = false;
		activated = false;
		_boneAnimation.PlayAnimation(retractIndex);
	}
	
	public void OnRoomEntered(ArRoomData room)
	{
		// A finished room opens its doors, which is still subject to the lock; an unfinished one
		// closes them.
		if (!room.complete)
		{
			Close();
		}
		else
		{
			Open();
		}
	}
	
	public void Lock()
	{
		locked = true;
	}
	
	public void Unlock()
	{
		locked = false;
	}
	
	public void CheatUse()
	{
		ChangeRoom();
	}
	
	public bool locked
	{
		get { return _data.locked; }
		set { _data.locked = value; }
	}
	
	void ChangeRoom()
	{
		if (ArManagerReferences.hudManager != null && dir != ArDirection.NONE)
		{
			ArBoneAnimation transitionAnimation = ArManagerReferences.hudManager.transitionAnimation;
			// While a transition is already playing, further uses are ignored, so one animation
			// cannot trigger two room changes.
			if (!transitionAnimation.IsPlaying)
			{
				int animationIndex = ArTypes.SmoothMoves.Animations.Transition.DIR_ANIMATIONS[(int)dir];
	
				transitionAnimation.RegisterKeyframeTriggerDelegate(TransitionKeyframeTriggerHandler, false, false);
				transitionAnimation.PlayAnimation(animationIndex);
			}
		}
		else
		{
			_data.Use(gameRoom, dir);
		}
	}
	
	protected virtual void TransitionKeyframeTriggerHandler (SmoothMoves.UserTriggerEvent triggerEvent)
	{
		if (triggerEvent.tag == "RoomChangeTag")
		{
			// The room change runs on the RoomChangeTag keyframe instead of when the use starts.
			// The handler is then registered again with both flags set.
			_data.Use(gameRoom, dir);
			ArBoneAnimation transitionAnimation = triggerEvent.boneAnimation.GetComponent<ArBoneAnimation>();
			transitionAnimation.RegisterKeyframeTriggerDelegate(TransitionKeyframeTriggerHandler, true, true);
		}
	}
	
	protected virtual void KeyframeTriggerHandler(SmoothMoves.UserTriggerEvent triggerEvent)
	{
		// Tint updates on the bridge and supports run between the start and stop tags of the
		// door's own animations.
		if (triggerEvent.tag == "StartUpdateColorsTag")
		{
			bridgeTintableBones.updateColors = true;
			supportTintableBones.updateColors = true;
		}
		else if (triggerEvent.tag == "StopUpdateColorsTag")
		{
			bridgeTintableBones.StopColors();
			supportTintableBones.StopColors();
		}
	}
	
	void PickDirection()
	{
		switch (dir)
		{
			case ArDirection.NORTH:
				retractIndex = 4;
				extendIndex = 3;
				idleIndex = 5;
				break;
			case ArDirection.SOUTH:
				retractIndex = 7;
				extendIndex = 6;
				idleIndex = 8;
				break;
			case ArDirection.EAST:
				retractIndex = 1;
				extendIndex = 0;
				idleIndex = 2;
				break;
			case ArDirection.WEST:
				retractIndex = 1;
				extendIndex = 0;
				idleIndex = 2;
				break;
		}
	}
}
