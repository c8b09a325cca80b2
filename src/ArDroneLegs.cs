/*
 * Moves the drone's legs, and the whole drone with them, toward a wandering destination near the
 * controller's target. A self-restarting coroutine picks a point on an arc around that target
 * after a randomized delay. Move, called from ArDroneController.Update when the character may act,
 * translates the character's position toward that point until it is within CLOSE_ENOUGH.
 */
using UnityEngine;
using System.Collections;
using SmoothMoves;

public class ArDroneLegs : MonoBehaviour {
    /// <summary>
    /// MoveTowardsTarget compares squared distance, so movement stops once the squared gap is 16 or
    /// less.
    /// </summary>
    public const float CLOSE_ENOUGH = 4f;
    private const float RANDOM_MOVE_RANGE = 15f; //the distance to wander from the close enough line. should be a bit bigger-ish than close enough.

    [HideInInspector] public Vector3 target; //where to be. Updated by ArDroneController
    [HideInInspector] public ArCharacter parentChar; //the parent ArCharacter
    [HideInInspector] public ArDroneController controller; //the parent controller
    [HideInInspector] public ArBoneAnimation boneAnimation;

    public Transform thrusterR; //the right top thruster on the drone
    public Transform thrusterL; //the left top thruster on the drone;

    public float arc = Mathf.PI / 2;

    private ArTintableBones _tintableBones;

    /// <summary>
    /// Stays false until the first retarget delay has passed, so the legs stay still right after
    /// spawning.
    /// </summary>
    protected bool _startedMoving = false;
    private Vector3 _direction;

    [HideInInspector] public float shadowLegsScale = .05f;

    protected void Awake() {
        boneAnimation = GetComponent<ArBoneAnimation>();
        _tintableBones = GetComponent<ArTintableBones>();
        shadowLegsScale = 0.05f;
    }

    public void SetParent(ArDroneController parent) {
        controller = parent;
        transform.parent = parent.transform;
        parentChar = parent.GetComponent<ArCharacter>();
    }

    protected void Start() {
        StartCoroutine(SetTargetPosition());
    }

    protected void OnDestroy() {
        parentChar.OnDeath -= OnDeath;
        parentChar.OnTakeDamage -= OnTakeDamage;
    }

    protected void Update() {
        // Restarts clip 0 whenever nothing is playing, so it resumes after clip 1, which
        // MoveTowardsTarget plays while moving, ends.
        if (!boneAnimation.IsPlaying) {
            boneAnimation.PlayAnimation(0,false);
        }
    }

	public void Move(){
        MoveTowardsTarget(target);
	}

    /// <summary>
    /// Each run starts a fresh copy of itself, so a new destination is picked after every delay.
    /// When the controller has no target, the old destination is kept.
    /// </summary>
    public IEnumerator SetTargetPosition(){
        float time = controller.retargetTimer + controller.retargetVariance * ArMath.NormalDistribution();
        yield return new WaitForSeconds(time);
        _startedMoving = true;
        if (controller.target != null) {
            target = ArMath.PointOnArc(controller.targetPosition, controller.character.position.position, arc, ArMath.NormalDistribution() * RANDOM_MOVE_RANGE);
        }
        StartCoroutine(SetTargetPosition());
    }

	public void MoveTowardsTarget(Vector3 targetPos){
        Vector3 dif = controller.character.position.position - targetPos;
        if ( _startedMoving && Vector3.SqrMagnitude(dif) > CLOSE_ENOUGH * CLOSE_ENOUGH ) { //move towards the desired location.
            if (!boneAnimation.AnimationPlaying(1)) {
                boneAnimation.PlayAnimation(1, false);
            }
            // The direction is normalized before y is zeroed, so the ground step shrinks when the
            // destination differs in height. With speed 6, modifier 1 and a 0.02 s frame, a level
            // step is 0.12 units.
            _direction = (targetPos - controller.character.position.position).normalized;
            _direction.y = 0;
            controller.character.position.Translate(_direction * controller.speed * controller.character.GetSpeedModifier() * Time.deltaTime);
        }
	}

    protected float groundDistance(ArPosition posA, ArPosition posB) {
        Vector2 posAGP = new Vector2(posA.position.x, posA.position.z);
        Vector2 posBGP = new Vector2(posB.position.x, posB.position.z);
        return Vector2.Distance(posAGP, posBGP);
    }

    protected void OnTakeDamage(float damagePoints) {
        _tintableBones.FlashMeshColor(ArTypes.Colors.HURT_TINT, .2f);
    }

    protected void OnDeath() {

    }
}
