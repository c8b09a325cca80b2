/*
 * Legs that travel in leaps through four phases: refuel, launch, flight and descent, then back to
 * refuel. UpdateStage is a coroutine that checks the current phase, switches phases and then
 * restarts itself. MoveTowardsTarget is called each frame through Move and applies the motion for
 * the phase: gravity on height during launch and descent, and the base ground move during flight.
 * SetTargetPosition keeps re-aiming while the legs are refueling and holds the aim point once a
 * leap starts.
 */
using UnityEngine;
using System.Collections;

public class ArLeapLegs : ArEnemyLegs
{
	public enum Phases { refuel, launch, flight, descent }

	const float MAXIMUM_FLIGHT_TIME = 2.5f;
	const float FLIGHT_MAX_HEIGHT = 20f;
	const float INITIAL_LAUNCH_SPEED = 80f;
	const float LEAP_ANIMATION_DELAY = .6f;
	const float MIN_LEAP_DISTANCE = 10f;
    /// <summary>
    /// Starting from 80 upward under 70 gravity, launch passes height 20 after about 0.29 s, still
    /// rising at 60.
    /// </summary>
    const float GRAVITY = 70f;

    float _verticalVelocity = 0f;
    float _curFlightTime = 0f;
    CapsuleCollider _characterCollider;
    
    public Phases _curPhase;

    protected override void Awake() {
        base.Awake();

		shadowLegsScale = (.15f);
    }

    /// <summary>
    /// Resets to refuel and clears the counters so a pooled pair of legs starts grounded.
    /// </summary>
    protected override void OnEnable() {
        base.OnEnable();

        // Defaults
        _curPhase = Phases.refuel;
        _curFlightTime = 0f;
        _verticalVelocity = 0f;
    }

    /// <summary>
    /// The character's collider is cached so it can be switched off during flight.
    /// </summary>
    protected override void Initialize() {
        StartCoroutine(UpdateStage());
        _characterCollider = controller.character.GetComponent<CapsuleCollider> ();

        base.Initialize();
    }

    /// <summary>
    /// Sets the aim point, then waits until the legs are refueling and one more frame before
    /// re-aiming. As a result, the aim is refreshed about every frame while grounded and stays
    /// fixed during a leap.
    /// </summary>
    public override IEnumerator SetTargetPosition() {
        _startedMoving = true;

        if (controller.target != null) {
			if (Vector3.Distance(controller.targetPosition, controller.character.position.position) > MIN_LEAP_DISTANCE) {
				target = controller.targetPosition;
			}
			else {
				// A target closer than 10 units is pushed out to 10: the horizontal part of the
				// unit heading is scaled by 10, so a player 4 units east gives an aim point 10
				// units east.
				Vector3 direction = controller.targetPosition - controller.character.position.position;
				direction.Normalize();
				direction.Scale(new Vector3(MIN_LEAP_DISTANCE, 1, MIN_LEAP_DISTANCE));
				target = controller.character.position.position + direction;
			}
        }

        while(_curPhase != Phases.refuel ) {
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForEndOfFrame();
        StartCoroutine(SetTargetPosition());
    }

    /// <summary>
    /// Refuel does not move. Flight uses the base move, which also needs the legs to be farther
    /// than closeEnough from the aim point.
    /// </summary>
    public override void MoveTowardsTarget(Vector3 targetPos) {
        switch(_curPhase) {
            case Phases.refuel:
                break;
            case Phases.launch:
                _verticalVelocity -= GRAVITY * Time.deltaTime;
                controller.character.position.Translate(new Vector3(0, _verticalVelocity, 0) * Time.deltaTime);
                break;
            case Phases.flight:
                base.MoveTowardsTarget(targetPos);
                break;
            case Phases.descent:
                _verticalVelocity -= GRAVITY * Time.deltaTime;
                controller.character.position.Translate(new Vector3(0, _verticalVelocity, 0) * Time.deltaTime);
                break;
        }
    }

    /// <summary>
    /// Each case waits, possibly changes the phase, then starts a fresh UpdateStage, so only one
    /// stage coroutine is meant to be active at a time.
    /// </summary>
    public IEnumerator UpdateStage() {
        switch(_curPhase) {
            case Phases.refuel:
                float time = controller.retargetTimer + (controller.retargetVariance * ArMath.NormalDistribution());
                // The leap clip starts 0.6 s before takeoff, so the whole wait equals the retarget
                // time: 3 s splits into 2.4 s plus 0.6 s.
                yield return new WaitForSeconds(time - LEAP_ANIMATION_DELAY);
                if (!boneAnimation.AnimationPlaying(2)) {
                    ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.enemyClips.leapingLegsJump);
                    boneAnimation.PlayAnimation (2, false);
                }
                yield return new WaitForSeconds(LEAP_ANIMATION_DELAY);
                _verticalVelocity = INITIAL_LAUNCH_SPEED;
                _curPhase = Phases.launch;
                StartCoroutine(UpdateStage());
                break;
            case Phases.launch:
                yield return new WaitForEndOfFrame();
                // Launch ends once the legs are above height 20 or have stopped rising. The upward
                // speed carries into flight unchanged, and the collider is turned off for the
                // flight.
                if(controller.character.position.position.y > FLIGHT_MAX_HEIGHT
                    || _verticalVelocity <= 0) {
                    _curPhase = Phases.flight;
					_characterCollider.enabled = false;
                }
                StartCoroutine(UpdateStage());
                break;
            case Phases.flight:
                yield return new WaitForEndOfFrame();
                _curFlightTime += Time.deltaTime; 
		
				if (!boneAnimation.AnimationPlaying(3)) {
					boneAnimation.PlayAnimation (3, false);
				}

                // Flight ends within closeEnough of the aim point on the ground, or after 2.5 s.
                // The held vertical speed is flipped, so 60 up becomes 60 down, and the collider
                // is turned back on.
                if(GroundDistance(controller.character.position.position, target) <= controller.closeEnough
                    || _curFlightTime >= MAXIMUM_FLIGHT_TIME) {
                    _curPhase = Phases.descent;
                    _verticalVelocity *= -1;
                    _curFlightTime = 0f;

					_characterCollider.enabled = true;
                }
                StartCoroutine(UpdateStage());
                break;
            case Phases.descent:
                yield return new WaitForEndOfFrame();
                // Descent keeps accelerating downward until the height reaches 0 or below, then
                // plays the landing clip and sound and goes back to refuel.
                if(controller.character.position.position.y <= 0) {
                    ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.enemyClips.leapingLegsLand);
                    boneAnimation.ScaleAnimationSpeeds (controller.legAnimSpeed);
                    boneAnimation.PlayAnimation (2, false); // Land
                    boneAnimation.ScaleAnimationSpeeds (controller.legAnimSpeed);
					_curPhase = Phases.refuel;
                }
                StartCoroutine(UpdateStage());
                break;
        }
    }
}
