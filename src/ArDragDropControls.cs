/*
 * Turns touches into drag-and-drop. A press or move start over an enabled ArDragSource, found by
 * raycasting from each source camera, spawns an ArDraggable that follows that touch. On release, a
 * raycast from the drag camera looks for an ArDropSpot, which is passed to ArDraggable.Drop.
 * _touchId is the shared state: -1 means idle, and any other value ties the drag to one touch.
 * During a drag the UI camera's event mask is zeroed, and dropping restores it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArDragDropControls : MonoBehaviour
{
    /// <summary>
    /// Added to the spawn point, moving a new draggable one unit toward negative z from where its
    /// source appears.
    /// </summary>
    private static readonly Vector3 DRAG_CAMERA_OFFSET = new Vector3(0, 0, -1);

    private ArTouchInput _touchInput;
    private ArDraggable _draggable;
    private Transform _draggableTransform;

    private UICamera _uiCamera;
    /// <summary>
    /// Mask saved in Awake and restored by DropDraggable after a drag has zeroed it.
    /// </summary>
    private LayerMask _uiEventMask = 0;

    public List<Camera> sourceCameras;
    public Camera dragDropCamera;

    public int draggingId { get { return _touchId; } }
    public bool isDragging { get { return _touchId != -1; } }
    private int _touchId = -1;

    public bool canDragDrop = true;

    public void Awake()
    {
        ArManagerReferences.dragDropControls = this;
        if(dragDropCamera != null)
        {
            _uiCamera = dragDropCamera.GetComponent<UICamera>();
        }
        if(_uiCamera != null)
        {
            _uiEventMask = _uiCamera.eventReceiverMask;
        }
    }

    public void Start()
    {
        _touchInput = ArTouchInput.GetInstance();
    }

    public void OnEnable()
    {
        // Handlers are attached while enabled and removed in OnDisable, so a disabled component
        // receives no touch events.
        ArTouchInput.OnPress += OnPress;
        ArTouchInput.OnTouchMove += OnTouchMove;
        ArTouchInput.OnMoveStart += OnMoveStart;
        ArTouchInput.OnTouchUp += OnTouchUp;
    }

    public void OnDisable()
    {
        ArTouchInput.OnPress -= OnPress;
        ArTouchInput.OnTouchMove -= OnTouchMove;
        ArTouchInput.OnMoveStart -= OnMoveStart;
        ArTouchInput.OnTouchUp -= OnTouchUp;
    }

    public void Update()
    {
        _touchInput.Update();
        if(_draggable != null)
        {
            // Ends a drag when drag-drop is switched off or the touch id was cleared without a
            // drop.
            if(!canDragDrop || _touchId == -1)
            {
                DropDraggable();
            }
        }

        if(_touchId != -1 && _uiCamera != null && _uiCamera.eventReceiverMask != 0)
        {
            _uiCamera.eventReceiverMask = 0;
        }
    }

    public void SetDrag(ArDraggable draggable, ArTouch touch)
    {
        // Only one draggable at a time: an existing one is dropped before the new one is taken.
        if(_draggable != null)
        {
            DropDraggable();
        }

        _draggable = draggable;
        _draggableTransform = _draggable.transform;
        _touchId = touch.id;

        if(_uiCamera != null && _uiCamera.eventReceiverMask != 0)
        {
            _uiCamera.eventReceiverMask = 0;
        }
    }

    private void DropDraggable()
    {
        if(_uiCamera != null)
        {
            _uiCamera.eventReceiverMask = _uiEventMask;
        }

        if(_draggable == null)
        {
            return;
        }
        
        ArDropSpot dropSpot = null;
        RaycastHit raycastHit;
        Vector2 position = dragDropCamera.WorldToScreenPoint(_draggableTransform.position);
        Ray ray = dragDropCamera.ScreenPointToRay(position);
        int currLayer = _draggable.gameObject.layer;
        // Layer 2 is Unity's Ignore Raycast layer, so the draggable's own collider cannot be the
        // hit; its layer is restored right after.
        _draggable.gameObject.layer = 2;

        // Ray length spans the camera's far minus near distance, masked to layer 30 as in
        // TryNewTouch.
        if(Physics.Raycast(ray, out raycastHit, dragDropCamera.far - dragDropCamera.near, ArTypes.Layers.GetBitmask(30)))
        {
            dropSpot = raycastHit.collider.GetComponent<ArDropSpot>();
        }

        _draggable.gameObject.layer = currLayer;

        // Fallback that sweeps the draggable's rigidbody along the ray direction, catching a drop
        // spot its shape would hit even though the centre ray missed.
        if(dropSpot == null && _draggable.dragRigidbody.SweepTest(ray.direction, out raycastHit, dragDropCamera.far - dragDropCamera.near))
        {
            dropSpot = raycastHit.collider.GetComponent<ArDropSpot>();
        }

        // Disabled spots count as no spot; Drop is still called with null so the draggable can fly
        // back or be destroyed.
        if(dropSpot != null && !dropSpot.enabled)
        {
            dropSpot = null;
        }

        _draggable.Drop(dropSpot);
        _touchId = -1;
        _draggable = null;
    }

    private void TryNewTouch(ref ArTouch touch)
    {
        if(_touchId == -1)
        {
            // There is no break after a hit, so a later camera hitting another source calls
            // SetDrag again, which drops the first draggable.
            foreach(Camera camera in sourceCameras)
            {
                Ray ray;
                ArGameCamera gameCamera = camera.GetComponent<ArGameCamera>();
                if(gameCamera != null)
                {
                    ray = gameCamera.ScreenPointToRay(touch.startPosition);
                }
                else
                {
                    ray = camera.ScreenPointToRay(touch.startPosition);
                }
                RaycastHit raycastHit;

                if(Physics.Raycast(ray, out raycastHit, camera.far - camera.near, ArTypes.Layers.GetBitmask(30)))
                {
                    ArDragSource dragSource = raycastHit.collider.GetComponent<ArDragSource>();
                    if(dragSource != null && dragSource.enabled)
                    {
                        Vector3 screenPos = camera.WorldToScreenPoint(dragSource.transform.position);
                        screenPos.z = 0;
                        Vector3 drawPos = dragDropCamera.ScreenToWorldPoint(screenPos) + DRAG_CAMERA_OFFSET;
                        ArDraggable draggable = dragSource.CreateDraggable(drawPos);
                        if(draggable != null)
                        {
                            SetDrag(draggable, touch);
                        }
                    }
                }
            }
        }
    }

    private void OnPress(ref ArTouch touch)
    {
        if(canDragDrop && _touchId == -1)
        {
            TryNewTouch(ref touch);
        }
    }

    private void OnMoveStart(ref ArTouch touch)
    {
        if(canDragDrop && _touchId == -1)
        {
            TryNewTouch(ref touch);
        }
    }

    private void OnTouchMove(ref ArTouch touch)
    {
        if(canDragDrop && _touchId == touch.id && _draggable != null)
        {
            // Unprojecting both the pixel delta and the screen origin and subtracting them turns a
            // screen-space move into a world-space translation, independent of the camera's
            // position.
            Vector3 delta = dragDropCamera.ScreenToWorldPoint(touch.deltaPosition) - dragDropCamera.ScreenToWorldPoint(Vector2.zero);
            _draggableTransform.position += delta;
        }
    }

    private void OnTouchUp(ref ArTouch touch)
    {
        if(canDragDrop && _touchId == touch.id)
        {
            // DropDraggable returns early without clearing _touchId when no draggable is held, so
            // the id is reset here as well.
            DropDraggable();
            _touchId = -1;
        }
    }
}
