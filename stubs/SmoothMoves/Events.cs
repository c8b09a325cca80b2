// Stand-in for SmoothMoves' trigger/collision events and delegates, and the bone collider forwarding: plain C#, written from the game's calls.
using UnityEngine;

namespace SmoothMoves {

	public delegate void UserTriggerDelegate(UserTriggerEvent triggerEvent);
	public delegate void ColliderTriggerDelegate(ColliderTriggerEvent triggerEvent);
	public delegate void CollisionDelegate(CollisionEvent collisionEvent);

	public enum TriggerType { Enter, Stay, Exit }

	public class UserTriggerEvent {
		public BoneAnimation boneAnimation;
		public string animationName;
		public int clipIndex;
		public string tag;
		public string boneName;
		public float time;
		public float normalizedTime;
	}

	public class ColliderTriggerEvent {
		public TriggerType triggerType;
		public BoneAnimation boneAnimation;
		public string boneName;
		public Transform boneTransform;
		public Collider otherCollider;
		public Vector3 otherColliderClosestPointToBone;
	}

	public class CollisionEvent { }

	/// <summary>Sits on bone objects; hands the physics messages on to the owning BoneAnimation.</summary>
	public class BoneColliderForwarder : MonoBehaviour {
		BoneAnimation Owner() {
			for (Transform t = transform.parent; t != null; t = t.parent) {
				BoneAnimation b = t.GetComponent<BoneAnimation>();
				if (b != null) return b;
			}
			return null;
		}

		void Trigger(Collider other, TriggerType type) {
			BoneAnimation b = Owner();
			if (b != null) b.BoneTrigger(transform, other, type);
		}

		void OnTriggerEnter(Collider other) { Trigger(other, TriggerType.Enter); }
		void OnTriggerStay(Collider other) { Trigger(other, TriggerType.Stay); }
		void OnTriggerExit(Collider other) { Trigger(other, TriggerType.Exit); }
	}
}
