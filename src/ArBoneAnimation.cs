/*
 * Wraps the SmoothMoves BoneAnimation found on the same object in Awake, so the members that touch
 * the animation need Awake to have run first. Play, crossfade, blend and facing requests all check
 * animationLocked and are dropped while it is set, while stopping, bone and texture calls pass
 * straight through. Facing is one flag whose setter turns the bone root half a turn around y, and
 * MirrorChildren turns the listed child transforms to match. Delegate registration goes through
 * coroutines so a caller can put it off until the end of the frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SmoothMoves;

public class ArBoneAnimation : MonoBehaviour {

    // Player clip indices (ArTypes.SmoothMoves.Animations.Player).
    public const int IDLE = ArTypes.SmoothMoves.Animations.Player.IDLE;
    /// <summary>
    /// Several aliases differ from the clip they map to: DEATH plays DEAD, DAMAGE_UP plays AIR,
    /// MELEE_EXPLODE plays CLOSEBURST and WOUNDED plays IDLELOW.
    /// </summary>
    public const int DEATH = ArTypes.SmoothMoves.Animations.Player.DEAD;
    public const int RUN = ArTypes.SmoothMoves.Animations.Player.RUN;
    public const int DAMAGE_DOWN = ArTypes.SmoothMoves.Animations.Player.HURT;
    public const int DAMAGE_UP = ArTypes.SmoothMoves.Animations.Player.AIR;
    public const int MELEE = ArTypes.SmoothMoves.Animations.Player.SLASH;
    public const int DASH_INTRO = ArTypes.SmoothMoves.Animations.Player.DASH_INTRO;
    public const int DASH_LOOP = ArTypes.SmoothMoves.Animations.Player.DASH;
    public const int DASH_END = ArTypes.SmoothMoves.Animations.Player.DASH_OUTRO;
    public const int SHOOT_NORTH = ArTypes.SmoothMoves.Animations.Player.BULLET;
    public const int SHOOT_SOUTH = ArTypes.SmoothMoves.Animations.Player.BULLET_BACK;
    public const int MELEE_UPPERCUT = ArTypes.SmoothMoves.Animations.Player.UPPERCUT;
    public const int MELEE_DOWNSLAM = ArTypes.SmoothMoves.Animations.Player.DOWNSLAM;
    public const int MELEE_EXPLODE = ArTypes.SmoothMoves.Animations.Player.CLOSEBURST;
    public const int MELEE_METEOR = ArTypes.SmoothMoves.Animations.Player.MORTAR;
    public const int TELEPORT_DOWN = ArTypes.SmoothMoves.Animations.Player.TELEIN;
    public const int TELEPORT_UP = ArTypes.SmoothMoves.Animations.Player.TELEOUT;
    public const int WOUNDED = ArTypes.SmoothMoves.Animations.Player.IDLELOW;

    /// <summary>
    /// Set in Awake from the component on the same object; members that read it throw a
    /// NullReferenceException if called before Awake or when no BoneAnimation is present, which
    /// IsInitialized reports.
    /// </summary>
    protected BoneAnimation _boneAnimation;
    /// <summary>
    /// While true, play, blend, crossfade and FaceDirection requests are dropped silently;
    /// StopAnimation, bone hiding and texture swaps ignore it.
    /// </summary>
    [HideInInspector] public bool animationLocked;
    /// <summary>
    /// When set, Update rewrites every clip speed each frame to cancel out Time.timeScale.
    /// </summary>
    public bool invertTimescale = false;

    public virtual bool IsPlaying { get { return _boneAnimation.isPlaying; } }

    private bool _facingRight = false;
    /// <summary>
    /// Setting a new value turns the bone root: an angle near 0 goes to 180 and one near 180 goes
    /// to 0, while an angle between 1 and 179 degrees is left as it is even though the flag still
    /// changes. Assigning the current value does nothing, so the root is never turned twice for one
    /// state.
    /// </summary>
    public bool facingRight {
        get { return _facingRight; }
        set {
            if (_facingRight != value) {
                _facingRight = value;
                Vector3 angles = _boneAnimation.mLocalTransform.localEulerAngles;
                if (angles.y < 1f) {
                    angles.y = 180f;
                } else if (angles.y > 179f) {
                    angles.y = 0f;
                }
                _boneAnimation.mLocalTransform.localEulerAngles = angles;
            }
        }
    }

    /// <summary>
    /// Transforms that FaceDirection and OnEnable mirror along with the bones; other code adds to
    /// it, such as the heal particles ArCharacter parents to the player.
    /// </summary>
    [HideInInspector] public List<Transform> childTransforms = new List<Transform>();
    /// <summary>
    /// False keeps FaceDirection from turning the object at all.
    /// </summary>
    public bool flippable = true;


    protected virtual void Awake() {
        _boneAnimation = GetComponent<BoneAnimation>();
    }

    protected virtual void OnEnable() {
        // A right-facing object is turned back to the left, bone and listed children with it,
        // so the flag and the transforms agree.
        if (_facingRight) {
            facingRight = false;
            MirrorChildren();
        }
    }

    protected virtual void Update() {
        if (invertTimescale) {
            // Checking timescale because a very small timescale can lead to enormous animation speeds
            if (Time.timeScale != 0) {
                // Speed is the inverse of the scale: at timeScale 0.25 each clip plays at speed 4,
                // so the animation keeps its real-time pace; a zero scale leaves the speeds as
                // they were.
                float newScale = 1f / Time.timeScale;
                ScaleAnimationSpeeds(newScale);
            }
        }
    }

    public virtual bool IsInitialized() {
        return (_boneAnimation != null);
    }

    public virtual void FaceDirection(Vector3 direction) {
        // Either the lock or a false flippable stops the turn, so the flag and the children stay
        // as they are.
        if (animationLocked || !flippable) return;
        // automatically flips sprites to face dir
        bool dirFacingRight = (direction.x > 0);
        if (facingRight != dirFacingRight) {
            facingRight = dirFacingRight;
            MirrorChildren();
        }
    }

    private void MirrorChildren() {
        foreach (Transform child in childTransforms){
            // Negating local z moves each child to the mirrored depth on the other side of the
            // bones.
            child.localPosition = new Vector3(child.localPosition.x, child.localPosition.y,	child.localPosition.z * -1);
            Vector3 childAngles = child.localEulerAngles;
            // Unlike the facingRight setter, every angle of 1 degree or more snaps to 0, so a
            // child at any other angle is forced onto 0 or 180.
            if (childAngles.y < 1f) {
                childAngles.y = 180f;
            } else {
                childAngles.y = 0f;
            }
            child.localEulerAngles = childAngles;
        }
    }

    public virtual void BlendAnimation(int clipIndex, float weight, float fadeLength = 0) {
        if (animationLocked) return;
        _boneAnimation.Blend(clipIndex, weight, fadeLength);
    }

    public virtual void CrossfadeAnimation(int clipIndex, float fadeLength, bool queued = false) {
        if (animationLocked) return;
        if (queued) {
            _boneAnimation.CrossFadeQueued(clipIndex, fadeLength);
        } else {
            _boneAnimation.CrossFade(clipIndex, fadeLength);
        }
    }

    public virtual void PlayAnimation(int clipIndex, bool queued = false){
        if (animationLocked) return;
        if (queued) {
            _boneAnimation.PlayQueued(clipIndex);
        } else {
            _boneAnimation.Play(clipIndex);
        }
    }

    /// <summary>
    /// -1 stops every clip and any other index stops only that clip; the lock is not checked, so a
    /// locked animation can still be stopped.
    /// </summary>
    public virtual void StopAnimation(int clipIndex = -1) {
        if (clipIndex != -1) {
            _boneAnimation.Stop(clipIndex);
        } else {
            _boneAnimation.Stop();
        }
    }

    public void HideBone(string boneName, bool hide = true) {
        // An unknown bone name is ignored rather than passed on to the animation.
        if (_boneAnimation.animationData.BoneNameExists(boneName)) {
            _boneAnimation.HideBone(boneName, hide);
        }
    }

    public bool IsBoneHidden(string boneName) {
        if (_boneAnimation.animationData.BoneNameExists(boneName)) {
            return _boneAnimation.IsBoneHidden(boneName);
        }
        // A bone that does not exist reports as not hidden.
        return false;
    }
    
    public Transform GetBoneTransform(string boneName) {
        return _boneAnimation.GetBoneTransform(boneName);
    }

	public void SwapTexture(string oldAtlasName, string oldTextureName, string newAtlasName, string newTextureName) {
		_boneAnimation.SwapTexture(oldAtlasName, oldTextureName, newAtlasName, newTextureName);
	}

    public virtual bool AnimationPlaying(int clipIndex) {
        return _boneAnimation.IsPlaying(clipIndex);
    }

    /// <summary>
    /// Speeds are set, not multiplied, so any speed set earlier on a clip is replaced.
    /// </summary>
    public void ScaleAnimationSpeeds(float scale) {
        foreach (AnimationStateSM animationState in _boneAnimation){
            animationState.speed = scale;
        }
    }

    /// <summary>
    /// The same atlas is passed as both the old and the new atlas, so only the texture name changes
    /// on that bone.
    /// </summary>
    public void SwapTextures(string boneName, string atlas, string initialName, string swapName) {
        _boneAnimation.SwapBoneTexture(boneName, atlas, initialName, atlas, swapName);
    }

    public virtual void RegisterKeyframeTriggerDelegate(UserTriggerDelegate triggerDelegate, bool unregister = false, bool late = false) {
        // Running through a coroutine lets the late option wait; without it the body runs at once
        // inside StartCoroutine, before this call returns.
        StartCoroutine(DoRegisterKeyframeTriggerDelegate(triggerDelegate, unregister, late));
    }

    IEnumerator DoRegisterKeyframeTriggerDelegate(UserTriggerDelegate triggerDelegate, bool unregister = false, bool late = false) {
        if (late) {
            // Registering late is used when instantiating prefabs with a sibling order below this one.
            // This is the case when the player instantiates a weapon that needs to call this function.
            yield return new WaitForEndOfFrame();
        }
        // One path serves both directions; to remove a delegate, pass the same one that was
        // registered with unregister set.
        if (unregister) {
            _boneAnimation.UnregisterUserTriggerDelegate(triggerDelegate);
        } else {
            _boneAnimation.RegisterUserTriggerDelegate(triggerDelegate);
        }
    }

    public virtual void RegisterCollisionDelegate(CollisionDelegate collisionDelegate, bool unregister = false, bool late = false) {
        StartCoroutine(DoRegisterCollisionDelegate(collisionDelegate, unregister, late));
    }

    IEnumerator DoRegisterCollisionDelegate(CollisionDelegate collisionDelegate, bool unregister = false, bool late = false) {
        if (late) {
            // Registering late is used when instantiating prefabs with a sibling order below this one.
            // This is the case when the player instantiates a weapon that needs to call this function.
            yield return new WaitForEndOfFrame();
        }
        if (unregister) {
            _boneAnimation.UnregisterCollisionDelegate(collisionDelegate);
        } else {
            _boneAnimation.RegisterCollisionDelegate(collisionDelegate);
        }
    }

    public virtual void RegisterTriggerCollisionDelegate(ColliderTriggerDelegate colliderTriggerDelegate, bool unregister = false, bool late = false) {
        StartCoroutine(DoRegisterTriggerCollisionDelegate(colliderTriggerDelegate, unregister, late));
    }

    IEnumerator DoRegisterTriggerCollisionDelegate(ColliderTriggerDelegate colliderTriggerDelegate, bool unregister = false, bool late = false) {
        if (late) {
            // Registering late is used when instantiating prefabs with a sibling order below this one.
            // This is the case when the player instantiates a weapon that needs to call this function.
            yield return new WaitForEndOfFrame();
        }
        if (unregister) {
            _boneAnimation.UnregisterColliderTriggerDelegate(colliderTriggerDelegate);
        } else {
            _boneAnimation.RegisterColliderTriggerDelegate(colliderTriggerDelegate);
        }
    }

}
