using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Routes touch gestures to interactions, attacks and movement. Only one touch at a time may own an
/// action.
/// </summary>
public class ArGameplayControls : MonoBehaviour {
    private const float GROUND_Y = 0f;
    private const int MAX_EXPECTED_TOUCHES = 32; //for initializing dictionary size
    private const int POINTS_TO_CHECK_ALONG_LINE = 7;
    private const float FLICK_MIN_VERTICAL_COMPONENT = 0.8f;
    private const float MIN_DASH_SQDIST = 50f;
    private const float FLICK_DISTANCE_OFFSET = 1000f;

    /// <summary>
    /// Maps touch id to its job. The entry is added in OnTouchDown and removed in OnTouchUp. The
    /// handlers index it directly, so a gesture for an id with no touch-down entry throws
    /// KeyNotFoundException.
    /// </summary>
    private Dictionary<int, TouchJob> _jobs;
    /// <summary>
    /// -1 means no touch owns an action. Attacks are only tried while it is -1, and it is reset
    /// when the owning touch lifts.
    /// </summary>
    private int _actionId;

    private ArTouchInput _touchInput;
    private ArGameCamera _gameCamera;
    private Camera _hudCamera;
    private ArLoadout _loadout;
    private ArPlayerController _player;

    void Awake() {
        ArManagerReferences.gameplayControls = this;

        _touchInput = ArTouchInput.GetInstance();
        _player = GetComponent<ArPlayerController>();

        //build jobs dictionary
        _jobs = new Dictionary<int, TouchJob>(MAX_EXPECTED_TOUCHES);
        _actionId = -1;
    }

    void Start() {
        _gameCamera = (ArGameCamera)FindObjectOfType(typeof(ArGameCamera));

        GameObject hudCameraGO = GameObject.FindGameObjectWithTag("HudCamera");
        if (hudCameraGO != null) {
            _hudCamera = (Camera)hudCameraGO.GetComponent(typeof(Camera));
        }

        _loadout = ArManagerReferences.loadout;
    }

    /// <summary>
    /// The events are static, so each += must be matched in OnDisable. Otherwise a disabled or
    /// destroyed component keeps receiving touches.
    /// </summary>
    void OnEnable() {
        ArTouchInput.OnTouchDown += OnTouchDown;
        ArTouchInput.OnTouchUp += OnTouchUp;
        ArTouchInput.OnPress += OnPress;
        ArTouchInput.OnTap += OnTap;
        ArTouchInput.OnDoubleTap += OnDoubleTap;
        ArTouchInput.OnFlick += OnFlick;
    }

    void OnDisable() {
        ArTouchInput.OnTouchDown -= OnTouchDown;
        ArTouchInput.OnTouchUp -= OnTouchUp;
        ArTouchInput.OnPress -= OnPress;
        ArTouchInput.OnTap -= OnTap;
        ArTouchInput.OnDoubleTap -= OnDoubleTap;
        ArTouchInput.OnFlick -= OnFlick;
    }

    void Update() {
        _touchInput.Update();
    }

    #region gesture handling
    /// <summary>
    /// Tries to interact with the interactible at the touch position in the pickingRay.  The touch and pickingRay
    /// must be calculated from the gesturing touch.  It should only be used
    /// as part of the gesture controls pipeline.
    /// </summary>
    /// <returns><c>true</c>, if interact was tryed, <c>false</c> otherwise.</returns>
    /// <param name="pickingRay">Represents the ray cast from the touch position.</param>
    /// <param name="pickingDist">The distance at which to cast the ray.</param>
    /// <param name="touch">Touch data.</param>
    private bool TryInteract(ArTouch touch, Ray pickingRay, float pickingDist, bool doubleTap = false) {
        // While paused or over, the tap falls through to the move check instead.
        if (Time.timeScale <= 0)
            return false; // do not allow interactions when the game is paused or over
        
        Transform hitObject;
        // GAMEPLAY_UI is included so world-space UI objects can be interacted with, as long as
        // they carry an activated ArInteractible.
        RayOnLayer(pickingRay, pickingDist, ArTypes.Layers.GetBitmask(ArLayer.INTERACTIBLES) | ArTypes.Layers.GetBitmask(ArLayer.GAMEPLAY_UI), out hitObject);

        if (hitObject != null) {
            ArInteractible hitInteractible = hitObject.GetComponent<ArInteractible>();

            if (hitInteractible != null && hitInteractible.activated) {
                _actionId = touch.id;
                // The job and _actionId are claimed before Interact runs, even if it then returns
                // false.
                _jobs[touch.id] = TouchJob.INTERACT;
                if (doubleTap) return hitInteractible.DoubleTap();
                else return hitInteractible.Interact();
            }
        }
        return false;
    }

    private bool TryTapAttack(ref ArTouch touch, Ray pickingRay, float pickingDist) {
        if (Time.timeScale <= 0)
            return false; // do not allow attacks when the game is paused or over

        ArModule module = null;
        Vector3 loc = Vector3.zero;
        List<ArModule> modulesOnCooldown = new List<ArModule>(4);

        module = _loadout.GetUsableModule(ArModule.Type.CLOSEBURST);
        // The ray is still cast when no module is usable but some are on cooldown. That way a tap
        // that would have hit a target can report those cooldowns.
        if (module != null || ArLoadout.usableModulesOnCooldown.Count > 0) {
            Transform hitObject;
            // CLOSEBURST only fires when the tap lands on the player layer, and it is aimed at the
            // player's position.
            RayOnLayer(pickingRay, pickingDist, ArTypes.Layers.GetBitmask(ArLayer.PLAYER), out hitObject);
            if (hitObject != null) {
                loc = hitObject.position;
                if (ArLoadout.usableModulesOnCooldown.Count > 0)
                    modulesOnCooldown.AddRange(ArLoadout.usableModulesOnCooldown);
            } else {
                // Clearing the module lets the ranged lookup below run when the player was not
                // tapped.
                module = null;
            }
        }

        if (module == null) {
            module = _loadout.GetUsableModule(ArModule.Type.BULLET, ArModule.Type.SHOTGUN);
            if (module != null || ArLoadout.usableModulesOnCooldown.Count > 0) {
                Collider hitColl = null;
                loc = RayOnLayer(pickingRay, pickingDist, ArTypes.Layers.GetBitmask(ArLayer.ENEMIES) | ArTypes.Layers.GetBitmask(ArLayer.ZODIAC), out hitColl);
                if (hitColl != null) {
                    Transform t = hitColl.transform;

                    // Aim at the collider's center rather than the surface hit point. Other
                    // collider types keep the ray hit point.
                    if (hitColl is CapsuleCollider)
                        loc = t.TransformPoint(((CapsuleCollider)hitColl).center);
                    else if (hitColl is BoxCollider)
                        loc = t.TransformPoint(((BoxCollider)hitColl).center);
                    else if (hitColl is SphereCollider)
                        loc = t.TransformPoint(((SphereCollider)hitColl).center);

                    if (ArLoadout.usableModulesOnCooldown.Count > 0)
                        modulesOnCooldown.AddRange(ArLoadout.usableModulesOnCooldown);
                } else {
                    module = null;
                }
            }
        }

        // Returning true while modules are cooling down makes the caller treat the gesture as
        // handled, so it neither moves the hero nor shows the cross. The clock icon is shown here
        // instead.
        if (module == null) {
            if (modulesOnCooldown.Count > 0) {
                if (ArEventManager.Loadout.UsableModulesOnCooldown != null) {
                    ArEventManager.Loadout.UsableModulesOnCooldown(modulesOnCooldown.ToArray());
                }

                ShowErrorIcon(ref touch, true);
                return true;
            }
            return false;
        }

        return TryAttack(touch, module, loc);
    }

    private bool TryFlickAttack(ref ArTouch touch) {
        if (Time.timeScale <= 0)
            return false; // do not allow attacks or actions when the game is paused or over


        List<ArModule> modulesOnCooldown = new List<ArModule>(4);
        // If start and end coincide, the normalized vector is zero, which falls through to the
        // sideways SLASH branch.
        Vector2 flickVec = (touch.position - touch.startPosition).normalized;
        ArModule module = null;
        Vector3 loc = Vector3.zero;

        module = _loadout.GetUsableModule(ArModule.Type.BOOMERANG);
        if (module != null || ArLoadout.usableModulesOnCooldown.Count > 0) {
            Transform hitObject;
            // Only the hit transform matters here; the returned point is discarded.
            LineOverLayer(touch.startPosition, touch.position, ArTypes.Layers.GetBitmask(ArLayer.PLAYER), out hitObject);
            if (hitObject != null) {
                // The boomerang target is the player's position plus the flick's floor
                // displacement times 1000, which pushes it far along the flick direction. For
                // example, a floor displacement of (0.5, 0, 0.2) gives an offset of (500, 0, 200).
                loc = hitObject.position + (ScreenPointToFloor(touch.position) - ScreenPointToFloor(touch.startPosition)) * FLICK_DISTANCE_OFFSET;
                if (ArLoadout.usableModulesOnCooldown.Count > 0)
                    modulesOnCooldown.AddRange(ArLoadout.usableModulesOnCooldown);
            } else {
                module = null;
            }
        }

        if (module == null) {
            // A y component of at least 0.8 means the flick is within about 37 degrees of straight
            // up (acos 0.8). The same holds for down with -0.8.
            if (flickVec.y >= FLICK_MIN_VERTICAL_COMPONENT) //player is flicking up
            {
                module = _loadout.GetUsableModule(ArModule.Type.UPPERCUT);
                if (module != null || ArLoadout.usableModulesOnCooldown.Count > 0) {
                    Transform hitObject;
                    loc = LineOverLayer(touch.startPosition, touch.position, ArTypes.Layers.GetBitmask(ArLayer.ENEMIES) | ArTypes.Layers.GetBitmask(ArLayer.ZODIAC), out hitObject);
                    if (hitObject == null) {
                        module = null;
                    } else {
                        if (ArLoadout.usableModulesOnCooldown.Count > 0)
                            modulesOnCooldown.AddRange(ArLoadout.usableModulesOnCooldown);
                    }
                }
            } else if (flickVec.y <= -FLICK_MIN_VERTICAL_COMPONENT) //player is flicking down
              {
                module = _loadout.GetUsableModule(ArModule.Type.DOWNSLAM);
                if (module != null || ArLoadout.usableModulesOnCooldown.Count > 0) {
                    Transform hitObject;
                    loc = LineOverLayer(touch.startPosition, touch.position, ArTypes.Layers.GetBitmask(ArLayer.ENEMIES) | ArTypes.Layers.GetBitmask(ArLayer.ZODIAC), out hitObject);
                    if (hitObject == null) {
                        module = null;
                    } else {
                        if (ArLoadout.usableModulesOnCooldown.Count > 0)
                            modulesOnCooldown.AddRange(ArLoadout.usableModulesOnCooldown);
                    }
                }
            } else {
                module = _loadout.GetUsableModule(ArModule.Type.SLASH);
                if (module != null || ArLoadout.usableModulesOnCooldown.Count > 0) {
                    Transform hitObject;
                    loc = LineOverLayer(touch.startPosition, touch.position, ArTypes.Layers.GetBitmask(ArLayer.ENEMIES) | ArTypes.Layers.GetBitmask(ArLayer.ZODIAC), out hitObject);
                    if (hitObject == null) {
                        module = null;
                    } else {
                        if (ArLoadout.usableModulesOnCooldown.Count > 0)
                            modulesOnCooldown.AddRange(ArLoadout.usableModulesOnCooldown);
                    }
                }
            }
        }

        if (module == null) {
            if (modulesOnCooldown.Count > 0) {
                if (ArEventManager.Loadout.UsableModulesOnCooldown != null) {
                    ArEventManager.Loadout.UsableModulesOnCooldown(modulesOnCooldown.ToArray());
                }

                ShowErrorIcon(ref touch, true);
                return true;
            }
            return false;
        }

        return TryAttack(touch, module, loc);
    }

    private bool TryPressAttack(ref ArTouch touch) {
        if (Time.timeScale <= 0)
            return false; // do not allow attacks or actions when the game is paused or over

        List<ArModule> modulesOnCooldown = new List<ArModule>(4);
        ArModule module = null;
        Vector3 loc = Vector3.zero;

        // Meteor and shockwave need no hit test; they target the floor under the touch.
        module = _loadout.GetUsableModule(ArModule.Type.METEOR, ArModule.Type.SHOCKWAVE);
        if (module != null || ArLoadout.usableModulesOnCooldown.Count > 0) {
            loc = ScreenPointToFloor(touch.position);
            if (ArLoadout.usableModulesOnCooldown.Count > 0)
                modulesOnCooldown.AddRange(ArLoadout.usableModulesOnCooldown);
        }

        if (module == null) {
            if (modulesOnCooldown.Count > 0) {
                if (ArEventManager.Loadout.UsableModulesOnCooldown != null) {
                    ArEventManager.Loadout.UsableModulesOnCooldown(modulesOnCooldown.ToArray());
                }

                ShowErrorIcon(ref touch, true);
                return true;
            }
            return false;
        }

        return TryAttack(touch, module, loc);
    }

    private bool TryAttack(ArTouch touch, ArModule module, Vector3 targetLoc) {
        bool attackStarted = false;
        // Cooldown and pause are checked again, so a module looked up earlier can still be
        // refused. A refusal leaves the job and _actionId untouched.
        if (module != null && module.currCooldown <= 0 && Time.timeScale > 0) {
            _actionId = touch.id;
            _jobs[touch.id] = TouchJob.ATTACK;
            _player.TryAttack(module, targetLoc);
            attackStarted = true;
        }
        return attackStarted;
    }

    /// <summary>
    /// Determines whether a screen point (given by a touch) is over a hud element.
    /// </summary>
    /// <returns><c>true</c> if the touch is over a hud element; otherwise, <c>false</c>.</returns>
    /// <param name="position">The position of the touch.</param>
    private bool TouchOnHud(Vector2 position) {
        if (_hudCamera != null) {
            Ray hudPickingRay = _hudCamera.ScreenPointToRay(position);
            // The HUD camera is optional. If no object is tagged HudCamera, only gameplay UI is
            // tested.
            if (Physics.Raycast(hudPickingRay, _hudCamera.far - _hudCamera.near, ArTypes.Layers.GetBitmask(ArLayer.HUD)))
                return true;
        }

        Ray gameplayPickingRay = _gameCamera.ScreenPointToRay(position);
        if (Physics.Raycast(gameplayPickingRay, _gameCamera.cameraComponent.far - _gameCamera.cameraComponent.near, ArTypes.Layers.GetBitmask(ArLayer.GAMEPLAY_UI)))
            return true;

        return false;
    }

    /// <summary>
    /// Determines if a ray is clear to allow a valid move-to input.
    /// </summary>
    /// <returns><c>true</c> if ray is clear for move, <c>false</c> otherwise.</returns>
    /// <param name="pickingRay">Ray.</param>
    /// <param name="dist">Dist.</param>
    private bool RayClearForMove(Ray pickingRay, float dist) {
        if (RayOnLayer(pickingRay, dist, ArTypes.Layers.GetBitmask(ArLayer.ENEMIES) | ArTypes.Layers.GetBitmask(ArLayer.ZODIAC))) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Calculates the distance along a ray for which the ray intersects the y = 0 plane.
    /// <para>NOTE:</para> This function assumes the ray has a non-zero y component.
    /// </summary>
    /// <returns>The distance the origin of the ray is from the y = 0 plane.</returns>
    /// <param name="ray">Ray.</param>
    private float DistFromRayToFloor(Ray ray) {
        // Example: a camera at y = 10 with a normalized direction y of -0.5 gives 20 units. Abs
        // keeps the distance positive for rays from either side of the plane. A horizontal ray
        // divides by zero and yields infinity.
        return Mathf.Abs(ray.origin.y / ray.direction.normalized.y);
    }

    /// <summary>
    /// Returns the desired position for the target of a touch (touch has already
    /// been translated into a ray and distance).  This position is either the nearest
    /// target (enemy, ally, Zodiac, etc...) or if no target, it is a point along the ray
    /// within the bounds of the floor.
    /// </summary>
    /// <returns>The desired target position.</returns>
    /// <param name="ray">Ray.</param>
    /// <param name="dist">Distance.</param>
    private Vector3 ClosestTargetPoint(Ray ray, float dist, out Transform collTransform) {
        Vector3 point = RayOnLayer(ray, dist, ArTypes.Layers.GetBitmask(ArLayer.ENEMIES) | ArTypes.Layers.GetBitmask(ArLayer.ZODIAC), out collTransform);
        if (collTransform != null) {
            // hit something -> return it
            return point;
        }
        //otherwise
        Vector3 newPoint = ray.origin + ray.direction * dist;

        //move the focal point of the touch to the player's true halfHeight above it's current point so the player moves to the touch (rather than render position)
        newPoint.y += _player._position.halfHeight;
        newPoint.z -= _player._position.halfHeight;

        //clamp point to floor bounds in which player can move
        newPoint = ArManagerReferences.floorManager.ClampPositionToBounds(newPoint);
        return newPoint;
    }

    /// <summary>
    /// Converts a 2d normalized screen point into a continuous point on the floor mapped from
    /// the current cameras perspective.
    /// </summary>
    /// <returns>The point on the floor.</returns>
    /// <param name="screenPos">Position.</param>
    private Vector3 ScreenPointToFloor(Vector2 screenPos) {
        //convert touch into a ray originating at the camera in direction of the cursor
        Ray gameplayRay = _gameCamera.ScreenPointToRay(screenPos);
        //calculate the distance needed along that ray for the position of the touch on the floor
        float dist = DistFromRayToFloor(gameplayRay);
        //calculate the point on the floor
        Vector3 newPoint = gameplayRay.origin + gameplayRay.direction * dist;
        //clamp point to floor bounds in which player can move
        newPoint = ArManagerReferences.floorManager.ClampPositionToBounds(newPoint);
        return newPoint;
    }

    /// <summary>
    /// Casts a ray to detect whether it hits an object on the specified layer
    /// </summary>
    /// <returns><c>true</c> if the ray hits an object on the specified layer, <c>false</c> otherwise</returns>
    /// <param name="ray">The ray which to cast.</param>
    /// <param name="dist">The distance at which to check.</param>
    private bool RayOnLayer(Ray ray, float dist, int layer) {
        Transform hitObject = null;
        RayOnLayer(ray, dist, layer, out hitObject);
        return hitObject != null;
    }

    /// <summary>
    /// Casts a ray to detect whether it hits an object on the specified layer
    /// </summary>
    /// <returns>The <c>Vector3</c> of the point of intersection, and 
    /// out<c>collTransform</c> to be the <c>Transform</c>. Or if no collision is 
    /// detected, returns the origin and null out <c>collTransform</c>.</returns>
    /// <param name="ray">The ray to cast.</param>
    /// <param name="dist">The distance at which to check.</param>
    private Vector3 RayOnLayer(Ray ray, float dist, int layer, out Transform collTransform) {
        Collider coll;
        Vector3 point = RayOnLayer(ray, dist, layer, out coll);
        if (coll != null) {
            collTransform = coll.transform;
        } else {
            collTransform = null;
        }
        return point;
    }

    private Vector3 RayOnLayer(Ray ray, float dist, int layer, out Collider coll) {
        RaycastHit hitInfo;
        if (Physics.Raycast(ray, out hitInfo, dist, layer)) {
            coll = hitInfo.collider;
            return hitInfo.point;
        }
        coll = null;
        // A miss returns Vector3.zero, not the ray origin. Callers must test the out collider,
        // never the point.
        return Vector3.zero;
    }

    private Vector3 LineOverLayer(Vector2 startPos, Vector2 endPos, int layer, out Transform collTransform) {
        collTransform = null;
        Vector2 checkPoint; // line through normalized screen space
        // It is a float so that i / lastPointIndex is not integer division. It samples t = 0, 1/6,
        // ..., 1, and the first hit nearest the start wins. Objects lying between samples are not
        // seen.
        float lastPointIndex = POINTS_TO_CHECK_ALONG_LINE - 1;

        //check 7 points along the line between the startPos and endPos
        for (int i = 0; i < POINTS_TO_CHECK_ALONG_LINE; i++) {
            checkPoint = Vector2.Lerp(startPos, endPos, i / lastPointIndex);

            Ray ray = _gameCamera.ScreenPointToRay(checkPoint);
            //calculate the distance needed along that ray for the position of the touch on the floor; cast y-axis onto z-axis for 2D-->3D
            float dist = DistFromRayToFloor(ray);
            Vector3 point = RayOnLayer(ray, dist, layer, out collTransform);
            if (collTransform != null) {
                return point;
            }
        }
        //nothing was found
        return Vector3.zero;
    }
    #endregion

    #region touch event handlers
    /// <summary>
    /// Raises the touch down event to map a touch as soon as it comes into play with how
    /// it should be handled.
    /// </summary>
    /// <param name="touch">Touch.</param>
    private void OnTouchDown(ref ArTouch touch) {
        // The HUD check comes first, so a touch on the HUD is marked ON_HUD even while a drag is
        // in progress.
        if (TouchOnHud(touch.position))
            _jobs[touch.id] = TouchJob.ON_HUD;
        else if (ArManagerReferences.dragDropControls != null && ArManagerReferences.dragDropControls.isDragging) {
            _jobs[touch.id] = TouchJob.IGNORED; // block gameplay controls - dragdrop is in progress
        } else {
            _jobs[touch.id] = TouchJob.OPEN;
        }
    }

    private void OnTouchUp(ref ArTouch touch) {
        if (touch.id == _actionId) {
            _actionId = -1;
        }
        // Any gesture event raised for this id after removal would hit a missing key.
        _jobs.Remove(touch.id);
    }

    private void OnPress(ref ArTouch touch) {
        // Press attacks only start from touches that began in open gameplay.
        if (_jobs[touch.id] == TouchJob.IGNORED || _jobs[touch.id] == TouchJob.ON_HUD) //don't do anything (didn't start on screen)
            return;

        bool actionTaken = false;
        if (_actionId == -1 && _player.CanAttack()) {
            actionTaken = TryPressAttack(ref touch);
        }

        if (!actionTaken) {
            ShowErrorIcon(ref touch);
        }
    }

    private void OnTap(ref ArTouch touch) {
        // ON_HUD is not rejected here, so HUD taps can still reach interactibles before returning
        // below.
        if (_jobs[touch.id] == TouchJob.IGNORED) //don't do anything (didn't start on screen, or so fast a touch we can't recognize it)
            return;
        
        //translate the tap position to a ray cast from the fixed game camera
        Ray pickingRay = _gameCamera.ScreenPointToRay(touch.position);
        //calculate the distance needed along that ray for the position of the touch on the floor
        float pickingDist = DistFromRayToFloor(pickingRay);

        bool actionTaken = false;
        //try interacting
        actionTaken = TryInteract(touch, pickingRay, pickingDist);

        // This reads the job after TryInteract, which replaces ON_HUD with INTERACT whenever it
        // hits an activated interactible.
        if(_jobs[touch.id] == TouchJob.ON_HUD) //the hud was tapped, don't continue, but allow interactions for drag-drop/hud logistics
            return;

        //try attacking
        if (!actionTaken && _actionId == -1 && _player.CanAttack()) {
            actionTaken = TryTapAttack(ref touch, pickingRay, pickingDist);
        }

        //try moving
        if (!actionTaken && RayClearForMove(pickingRay, pickingDist)) {
            actionTaken = true;

            //get the exact point on the point and convert it to a vector3
            Vector3 pickingPosition = pickingRay.origin + pickingRay.direction * pickingDist;

            bool dashing = false;
            if (ArManagerReferences.floorManager != null) {
                // The hero dashes while the current room is not complete. Without a floor manager
                // it walks.
                dashing = !ArManagerReferences.floorManager.currRoom.complete;
            }
            //start the move
            _player.StartMove(pickingPosition, dashing, true);
        }

        //feedback
        if (!actionTaken) {
            ShowErrorIcon(ref touch);
        }
    }

    private void OnDoubleTap(ref ArTouch touch) {
        // A double tap only tries the interactible's DoubleTap. It never attacks, moves or shows
        // an error icon.
        if (_jobs[touch.id] == TouchJob.IGNORED || _jobs[touch.id] == TouchJob.ON_HUD) //don't do anything (didn't start on screen)
            return;

        bool actionTaken = false;

        //translate the tap position to a ray cast from the fixed game camera
        Ray pickingRay = _gameCamera.ScreenPointToRay(touch.position);
        //calculate the distance needed along that ray for the position of the touch on the floor
        float pickingDist = DistFromRayToFloor(pickingRay);

        //try interacting w/ Zodiac
        actionTaken = TryInteract(touch, pickingRay, pickingDist, true);
    }

    private void OnFlick(ref ArTouch touch) {
        if (_jobs[touch.id] == TouchJob.IGNORED || _jobs[touch.id] == TouchJob.ON_HUD) //don't do anything (didn't start on screen)
            return;

        bool actionTaken = false;
        //try to attack
        if (_actionId == -1 && _player.CanAttack()) {
            actionTaken = TryFlickAttack(ref touch);
        }

        //show feedback
        if (!actionTaken) {
            ShowErrorIcon(ref touch);
        }

    }
    #endregion

    #region some local helper functions
    /// <summary>
    /// Only IGNORED and ON_HUD are tested by the handlers. ATTACK and INTERACT record which action
    /// a touch started.
    /// </summary>
    private enum TouchJob {
        OPEN, // the touch can create any gestures
        ATTACK,
        INTERACT,
        ON_HUD,
        IGNORED
    }

    /// <summary>
    /// The icon is placed midway between the touch's start and current positions. This needs
    /// _hudCamera whenever gesture errors are enabled.
    /// </summary>
    private void ShowErrorIcon(ref ArTouch touch, bool cooldownIcon = false) {
        if (ArOptions.showGestureErrors) {
            Vector2 midScreenPos = Vector2.Lerp(touch.startPosition, touch.position, 0.5f);
            Vector3 midWorldPos = _hudCamera.ScreenToWorldPoint(midScreenPos);
            ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.utilityClips.errorSound);
            if (cooldownIcon) {
                ArCrossManager.Instance.CreateClock(midWorldPos);
            } else {
                ArCrossManager.Instance.CreateCross(midWorldPos);
            }
        }
    }
    #endregion
}
