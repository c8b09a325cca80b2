// Stand-in for SmoothMoves' animation data (clips with length, loop, layer, user triggers and the bone colliders they key on; bone names): plain C#, filled by the host.
using System.Collections.Generic;

namespace SmoothMoves {

	/// <summary>A user trigger keyframe: fires its tag when the clip's time passes `time`.</summary>
	public class UserTrigger {
		public float time;
		public string tag;
		public string boneName;
	}

	/// <summary>One clip: its index in BoneAnimationData.clips is the clip index the game plays.</summary>
	public class AnimationClipSM {
		public string name;
		public float length = 1f;
		public bool loop;
		// The clip's animation layer: playing a clip stops only the clips of its own layer, and a
		// queued clip waits only for them.
		public int layer;
		public List<UserTrigger> triggers = new List<UserTrigger>();
		// Bones whose colliders this clip keys on: a bone any clip keys has its collider live only
		// while one of those clips plays.
		public List<string> colliderBones = new List<string>();

		public AnimationClipSM AddTrigger(float time, string tag, string boneName = null) {
			int i = 0;
			while (i < triggers.Count && triggers[i].time <= time) i++;
			triggers.Insert(i, new UserTrigger { time = time, tag = tag, boneName = boneName });
			return this;
		}

		public AnimationClipSM AddCollider(string boneName) {
			colliderBones.Add(boneName);
			return this;
		}
	}

	/// <summary>Shared rig data (like the plug-in's asset): clips by index and bone names.</summary>
	public class BoneAnimationData {
		public List<AnimationClipSM> clips = new List<AnimationClipSM>();
		public List<string> boneNames = new List<string>();

		public AnimationClipSM AddClip(string name, float length, bool loop, params (float time, string tag)[] triggers) {
			var c = new AnimationClipSM { name = name, length = length, loop = loop };
			foreach (var t in triggers) c.AddTrigger(t.time, t.tag);
			clips.Add(c);
			return c;
		}

		public bool BoneNameExists(string boneName) {
			return boneNames.Contains(boneName);
		}
	}
}
