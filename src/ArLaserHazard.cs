/*
 * Moving laser beam strung between two spawned node objects. It sweeps along a looping waypoint
 * path and damages characters inside its box trigger. Awake instantiates both nodes. Start parents
 * them at plus and minus radius along local x, sizes the collider, and calls PowerUp, which plays
 * each node's power-up animation. The nodes (ArLaserNode) enable the collider and the line
 * renderer when their animation fires its trigger keyframe. Update lerps position and Euler
 * rotation between consecutive waypoints, then clamps the nodes to the floor bounds and resizes
 * the collider to match. Clearing the room disables the component and plays the power-down
 * animations.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(ArLightningRenderer))]
[RequireComponent(typeof(Rigidbody))]
public class ArLaserHazard : MonoBehaviour {
    private const ArEnemyHealth DAMAGE_VALUE = ArEnemyHealth.WEAK;
    private const float DAMAGE_SCALE = .01f;
    private const float DAMAGE_REPEAT_TIME = .3f;
    private const float ENEMY_DAMAGE_NERF = .5f;

    /// <summary>
    /// These arrays are parallel and indexed per waypoint. centerPosition holds offsets from
    /// basePosition, rotations holds Euler angles, and timeStep holds the seconds to travel from
    /// that waypoint to the next.
    /// </summary>
    public Vector3[] centerPosition;
    public Vector3[] rotations;
    public float[] timeStep;
    
    public float damageValue;

    public GameObject _beginChild;
    public GameObject _endChild;

    private Transform _beginChildTransform;
    private Transform _endChildTransform;

    public LineRenderer lineRenderer;

    public float radius;
    private ArLightningRenderer _lightningRenderer;

    public BoxCollider boxCollider;

    private List<ArCharacter> _collisionList;

    private uint _currAction;
    private float _currStep;

    [HideInInspector]
    public Vector3 basePosition;
    
    private Transform _transform;

    #region MonoBehaviour

    private void Awake() {
        _beginChild = (GameObject)Instantiate(ArManagerReferences.miscPrefabs.laserNode, Vector3.zero, Quaternion.identity);
        _endChild = (GameObject)Instantiate(ArManagerReferences.miscPrefabs.laserNode, Vector3.zero, Quaternion.identity);
        boxCollider = GetComponent<BoxCollider>();
        lineRenderer = GetComponent<LineRenderer>();
        _collisionList = new List<ArCharacter>();
        _lightningRenderer = GetComponent<ArLightningRenderer>();
        _beginChildTransform = _beginChild.transform;
        _endChildTransform = _endChild.transform;
        _transform = transform;
    }

	private void Start () {
        _lightningRenderer.restart = true;
        _lightningRenderer.enabled = false;
        _lightningRenderer.constantWiggle = true;

        _lightningRenderer.startChar = _beginChild.GetComponent<ArCharacter>();
        _lightningRenderer.endChar = _endChild.GetComponent<ArCharacter>();
        boxCollider.center = Vector3.zero;
        boxCollider.size = new Vector3(2 * radius, 1, 1);
        _beginChild.GetComponent<ArLaserNode>().LaserParent = _transform;
        _endChild.GetComponent<ArLaserNode>().LaserParent = _transform;

        Radical.SetParent(_beginChildTransform, _transform);
        Radical.SetParent(_endChildTransform, _transform);

        _beginChildTransform.localPosition = new Vector3(radius, 0, 0);
        _endChildTransform.localPosition = new Vector3(-radius, 0, 0);

        // The collider and the line stay off until a node's LaserTriggerOn keyframe enables them.
        boxCollider.enabled = false;
        lineRenderer.enabled = false;

        PowerUp();
	}

    private void OnEnable() {
        ArEventManager.Combat.OnRoomCleared += PowerDown;
    }

    private void OnDisable() {
        ArEventManager.Combat.OnRoomCleared -= PowerDown;
    }

	private void Update () {
        _lightningRenderer.enabled = true;

        // Both indices wrap, so the path loops: with three waypoints the segments are 0→1, 1→2,
        // 2→0.
        if(_currAction >= centerPosition.Length) {
            _currAction = 0;
        }
        uint next = _currAction+1;
        if(next >= centerPosition.Length) {
            next = 0;
        }
        // A timeStep of 2 adds deltaTime / 2 each frame, so the segment takes about 2 seconds.
        _currStep += (1 / timeStep[_currAction]) * Time.deltaTime;
        _transform.position = Vector3.Lerp(centerPosition[_currAction] + basePosition, centerPosition[next] + basePosition, _currStep);

        Vector3 cur = rotations[_currAction];
        Vector3 next2 = rotations[next];
        // Only the starting yaw is shifted by one turn when it lies beyond ±360 (400 becomes 40);
        // the ending yaw is used as given.
        if(rotations[_currAction].y > 360) {
            cur.y = rotations[_currAction].y - 360;
        }
        else if(rotations[_currAction].y < -360) {
            cur.y = rotations[_currAction].y + 360;
        }

        Vector3 rotation = Vector3.Lerp(cur, next2, _currStep);
        _transform.localEulerAngles = rotation;

        // The step resets to 0 without carrying the overshoot into the next segment.
        if(_currStep >= 1) {
            _currAction++;
            _currStep = 0;
        }

        // Without a floor manager the nodes stay unclamped and the collider keeps its last center
        // and size.
        if (ArManagerReferences.floorManager != null) {
            Vector3 beginBoundPos = ArManagerReferences.floorManager.ClampPositionToBounds(_beginChildTransform.position);
            Vector3 endBoundPos = ArManagerReferences.floorManager.ClampPositionToBounds(_endChildTransform.position);
            _beginChildTransform.position = beginBoundPos;
            _endChildTransform.position = endBoundPos;
            float distToStart = Vector3.Distance(beginBoundPos, _transform.position);
            float distToEnd = Vector3.Distance(endBoundPos, _transform.position);
            // Clamping can shorten one side of the beam, so the box center shifts by half the
            // difference toward the longer side. At unit scale, with the begin node 4 from the
            // center and the end node 2, center.x becomes +1 and size.x becomes 6, spanning -2 to
            // 4.
            float xValue = Mathf.Abs(distToStart - distToEnd) / 2;
            if (distToStart > distToEnd) {
                Vector3 centerPosXBox = boxCollider.center;
                centerPosXBox.x = xValue;
                boxCollider.center = centerPosXBox;
            }
            else {
                Vector3 centerNegXBox = boxCollider.center;
                centerNegXBox.x = -xValue;
                boxCollider.center = centerNegXBox;
            }
            Vector3 curBoxXSize = boxCollider.size;
            curBoxXSize.x = (_beginChildTransform.position - _endChildTransform.position).magnitude;
            boxCollider.size = curBoxXSize;
        }
	}

	/// <summary>
	/// A character inside is hit at most once per DAMAGE_REPEAT_TIME (0.3 s). It is added to
	/// _collisionList and later removed by DamageListTimer.
	/// </summary>
	public void OnTriggerStay(Collider other) {
		if(other != null) {
			ArCharacter otherChar = (ArCharacter)other.GetComponent<ArCharacter>();
			if(otherChar != null) {
				if(!_collisionList.Contains(otherChar)) {
                    // Damage is 1% of depth-scaled weak enemy health. On layer 9 it is halved when
                    // CanIAct returns true and doubled otherwise.
                    damageValue = ArMath.CalcEnemyHealth(ArWhiteBoard.session.depth, DAMAGE_VALUE) * DAMAGE_SCALE;
                    if (otherChar.gameObject.layer == 9) {
                        if (otherChar.CanIAct()) {
                            damageValue *= ENEMY_DAMAGE_NERF;
                        }
                        else {
                            damageValue /= ENEMY_DAMAGE_NERF;
                        }
                    }
					otherChar.Damage(damageValue, ArTypes.Colors.MODIFIER_TINTS[2]);
					_collisionList.Add(otherChar);
					StartCoroutine(DamageListTimer(DAMAGE_REPEAT_TIME, otherChar));
				}
			} else {
                return;
			}
		}
	}

    private void PowerDown() {
        // Detaching first leaves both nodes where they are while their power-down animations play.
        _transform.DetachChildren();
        _endChild.GetComponent<ArLaserNode>().PowerDown();
        _beginChild.GetComponent<ArLaserNode>().PowerDown();
        boxCollider.enabled = false;
        lineRenderer.enabled = false;
    }

    /// <summary>
    /// Handler for the room-cleared event; disabling the component also stops Update.
    /// </summary>
    private void PowerDown(ArCombatRoom room) {
        enabled = false;
        PowerDown();
    }

    private void PowerUp() {
        enabled = true;
        _endChild.GetComponent<ArLaserNode>().PowerUp();
        _beginChild.GetComponent<ArLaserNode>().PowerUp();
    }
    #endregion

    private IEnumerator DamageListTimer(float time, ArCharacter affectedCharacter) {
        yield return new WaitForSeconds(time);
        _collisionList.Remove(affectedCharacter);
    }
}
