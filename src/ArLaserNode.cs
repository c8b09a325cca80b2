/*
 * Endpoint of a laser hazard. It plays power-up (animation 0) and power-down (animation 1), and on
 * its LaserTriggerOn keyframe it plays animation 2, turns on the parent laser's collider and line
 * renderer, and reparents itself under LaserParent.
 */
using UnityEngine;

public class ArLaserNode : MonoBehaviour {
    private ArBoneAnimation _boneAnimation;
    private Transform _transform;
    public Transform LaserParent;

    private void Awake() {
        _transform = transform;
        _boneAnimation = GetComponent<ArBoneAnimation>();
    }

    private void Start() {
        _boneAnimation.RegisterKeyframeTriggerDelegate(KeyframeTriggerHandler, false, false);
    }

    private void Update() {
        // World rotation is reset each frame so the node does not turn with the rotating laser.
        _transform.rotation = Quaternion.identity;
    }

    public void PowerDown() {
        _boneAnimation.PlayAnimation(1, false);
    }
    public void PowerUp() {
        _boneAnimation.PlayAnimation(0, false);
    }

    protected virtual void KeyframeTriggerHandler(SmoothMoves.UserTriggerEvent triggerEvent) {
        if(triggerEvent.tag == "LaserTriggerOn") {
            Debug.Log("laserTriggered");
            _boneAnimation.PlayAnimation(2, false);
            // LaserParent must already be set, as ArLaserHazard.Start does, before this keyframe
            // fires.
            LaserParent.GetComponent<ArLaserHazard>().boxCollider.enabled = true;
            LaserParent.GetComponent<ArLaserHazard>().lineRenderer.enabled = true;
            Radical.SetParent(_transform, LaserParent);
        }
    }
}
