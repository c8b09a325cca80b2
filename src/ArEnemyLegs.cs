/*
 * Base movement for enemy legs. SetParent attaches the legs to their controller and subscribes to
 * the character's death and damage events; OnDisable removes those subscriptions and stops the
 * coroutines. OnEnable resets the per-use state and starts RunInitialize, which after a frame-end
 * wait runs Initialize and on the next frame sizes the collider. Initialize starts a
 * SetTargetPosition chain that re-aims at the controller's target now and then. The controller's
 * Update calls Move each frame, and Move steers toward that aim point, bent away from nearby
 * repellants.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Base class for movement patterns (legs) for enemies.
/// </summary>
public abstract class ArEnemyLegs : MonoBehaviour
	{
		// Leg clip indices (ArTypes.SmoothMoves.Animations.Enemy).
		public const int IDLE = ArTypes.SmoothMoves.Animations.Enemy.IDLE;
		public const int MOVE_REGULAR = ArTypes.SmoothMoves.Animations.Enemy.MOVE;
		public const int MOVE_REVERSE = ArTypes.SmoothMoves.Animations.Enemy.REVERSE;
		public const int MOVE_BACKWARDS = ArTypes.SmoothMoves.Animations.Enemy.REVERSE;
		public const float CLOSE_ENOUGH = 1f;
		/// <summary>
		/// Squared ground distance, so repellants count only within 5 units.
		/// </summary>
		public const float MAX_REPEL_DIST_SQ = 25f;
		/// <summary>
		/// Only repellants within 30 degrees of the current heading bend it, so those behind or off
		/// to the side are ignored.
		/// </summary>
		public const float MAX_REPEL_ANGLE = 30f;

		[HideInInspector]
		public Vector3 target;

		[HideInInspector]
		public ArCharacter parentChar;

		[HideInInspector]
		public ArEnemyController controller;

		[HideInInspector]
		public ArBoneAnimation boneAnimation;

		private ArTintableBones _tintableBones;

		private Transform _transform;
		protected CapsuleCollider _collider;

		protected bool _startedMoving = false;
		protected Vector3 _direction;

        /// <summary>
        /// Original scale and collider size are captured once, so a pooled reuse can restore them
        /// and the resizing never compounds.
        /// </summary>
        private Vector3 _baseScale;
        private float _baseColliderHeight;
        private float _baseColliderRadius;

        [HideInInspector]
        public float shadowLegsScale = 1f;

		public bool usesRepel = true;
		
		protected virtual void Awake() {
			boneAnimation = GetComponent<ArBoneAnimation>();
			_tintableBones = GetComponent<ArTintableBones>();

			_transform = GetComponent<Transform>();
            _collider = GetComponent<CapsuleCollider>();

			_baseColliderHeight = _collider.height;
			_baseColliderRadius = _collider.radius;
			_baseScale = _transform.localScale;
        }
		
		/// <summary>
		/// Must be called before Initialize runs, since Initialize reads controller.
		/// </summary>
		public virtual void SetParent(ArEnemyController parent) {
			controller = parent;
			transform.parent = parent.transform;
			parentChar = parent.GetComponent<ArCharacter>();
			parentChar.OnDeath += OnDeath;
			parentChar.OnTakeDamage += OnTakeDamage;
		}
		
		/// <summary>
		/// Resets the aim point, heading and animation state so a pooled pair of legs starts fresh.
		/// </summary>
		protected virtual void OnEnable() {
			target = Vector3.zero;
			_direction = Vector3.zero;
			_startedMoving = false;
            _transform.localScale = _baseScale;

			if (boneAnimation.IsInitialized()) {
				boneAnimation.childTransforms.Clear();
				boneAnimation.ScaleAnimationSpeeds(1f);
				boneAnimation.PlayAnimation(0, false);
			}

			// Runs again on every enable, which restarts the set-up.
			StartCoroutine(RunInitialize());
        }

		protected virtual void OnDisable() {
			parentChar.OnDeath -= OnDeath;
			parentChar.OnTakeDamage -= OnTakeDamage;
			StopAllCoroutines();
		}

		/// <summary>
		/// Initialize reads controller, which SetParent supplies after the legs are activated, so
		/// it waits until the end of the frame. Legs on the results screen are sized but never
		/// start moving.
		/// </summary>
		protected IEnumerator RunInitialize() {
            yield return new WaitForEndOfFrame();
			if (!controller.onResultsScreen) {
				Initialize();
			}
            yield return null;
            SetColliderSize();
        }

		protected virtual void Initialize() {
			boneAnimation.ScaleAnimationSpeeds(controller.legAnimSpeed);

			StartCoroutine(SetTargetPosition());
		}

		/// <summary>
		/// Collider values are in local space and the transform is scaled by size. Below size 1 the
		/// collider is enlarged by the inverse, so at size 0.5 it becomes twice its base size and
		/// keeps its world size. At size 1 or more it keeps its base values and grows with the
		/// transform.
		/// </summary>
		protected virtual void SetColliderSize() {
            if(this._collider != null)
            {
                float scale = 1f;
                if (controller.size < 1f) {
                    scale = 1f / controller.size;
                }

                this._collider.height = _baseColliderHeight * scale;
                this._collider.radius = _baseColliderRadius * scale;
            }
        }

		protected virtual void Start() {
		}
		
		/// <summary>
		/// Faces the latest heading each frame and falls back to clip 0 when nothing is playing.
		/// </summary>
		protected virtual void Update() {
			boneAnimation.FaceDirection (_direction);

			if (!boneAnimation.IsPlaying) {
				boneAnimation.PlayAnimation (0, false);
			}
		}
		
		public virtual void Move() {
			if (!parentChar.isStunned) {
				MoveTowardsTarget(target);
			}
        }
		
		/// <summary>
		/// Waits retargetTimer plus retargetVariance times a normal sample, such as 3 + 1 × 0.5 =
		/// 3.5 s, then aims at the controller's target and starts the next wait. This gives one
		/// chain per enable, which lasts until OnDisable stops it.
		/// </summary>
		public virtual IEnumerator SetTargetPosition() {
			float time = controller.retargetTimer + (controller.retargetVariance * ArMath.NormalDistribution());
			yield return new WaitForSeconds(time);

			_startedMoving = true;
			target = controller.targetPosition;
			StartCoroutine(SetTargetPosition());
		}
		
		/// <summary>
		/// Moves only after the first retarget, and only while farther than closeEnough from the
		/// aim point.
		/// </summary>
		public virtual void MoveTowardsTarget(Vector3 targetPos) {
			if (_startedMoving && Vector3.Distance(controller.character.position.position, targetPos) > controller.closeEnough) {

				if (!boneAnimation.AnimationPlaying(2)) {
					boneAnimation.PlayAnimation (2, false);
				}

				// Zeroing the height shortens the vector, so it is normalized again: (0.6, 0.8, 0)
				// becomes (0.6, 0, 0) and then (1, 0, 0).
				_direction = (targetPos - controller.character.position.position).normalized;
				_direction.y = 0;
				_direction.Normalize();

                if (usesRepel) { // Only for non-flying.
				    _direction = Repel(_direction);
                }

				// The step is speed times the speed modifier times the frame time, along the
				// ground heading.
				controller.character.position.Translate (_direction * controller.speed * controller.character.GetSpeedModifier() * Time.deltaTime);
            }
        }

		/// <summary>
		/// Works on a copy of the heading and renormalizes after each push, so the result is always
		/// a unit vector.
		/// </summary>
		public Vector3 Repel(Vector3 dir) {
			Vector3 temp = new Vector3(dir.x, dir.y, dir.z);

			foreach(ArRepellant rep in ArManagerReferences.combatManager.repellants) {
				if (rep.pos != parentChar.position) { // Ignore self?
					if (GroundDistanceSq(rep.pos.position,parentChar.position.position)
						< MAX_REPEL_DIST_SQ) { // Close enough?
						if (Vector3.Angle(dir, (
							rep.pos.position - parentChar.position.position).normalized) // Prox wont affect direction away
							< MAX_REPEL_ANGLE) {
							Vector3 repDir = (parentChar.position.position - rep.pos.position).normalized;
							float dist = GroundDistanceSq(rep.pos.position,parentChar.position.position);
							// The push is strength over squared ground distance; strength 2 at
							// distance 2 adds 0.5 before renormalizing.
							temp += repDir * rep.strength / dist;
							temp.Normalize();
						}
					}
				}
			}
			return temp;
		}
		
		/// <summary>
		/// Distance measured in the x-z plane, with height ignored.
		/// </summary>
		protected float GroundDistance (Vector3 posA, Vector3 posB) {
			Vector2 pA = new Vector2(posA.x, posA.z);
			Vector2 pB = new Vector2(posB.x, posB.z);
			return Vector2.Distance(pA, pB);
		}
		
		protected float GroundDistanceSq (Vector3 posA, Vector3 posB) {
			Vector2 pA = new Vector2(posA.x, posA.z);
			Vector2 pB = new Vector2(posB.x, posB.z);
			return Mathf.Pow(pA.x - pB.x, 2) + Mathf.Pow(pA.y - pB.y, 2);
		}

		/// <summary>
		/// Flashes the hurt tint for 0.2 s on each hit.
		/// </summary>
		protected virtual void OnTakeDamage(float damagePoints) {
			_tintableBones.FlashMeshColor (ArTypes.Colors.HURT_TINT, 0.2f);
		}
		
		protected virtual void OnDeath() {
			boneAnimation.PlayAnimation(4, false);
		}

	}
