// Stand-in for SmoothMoves' BoneAnimation component and AnimationStateSM (bone animation plug-in, not available here): plain C#, written from the game's calls.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SmoothMoves {

	/// <summary>Playback state of one clip on one BoneAnimation (time is not wrapped for looping clips).</summary>
	public class AnimationStateSM {
		public string name;
		public int index;
		public float length;
		public bool loop;
		public float speed = 1f;
		public float time;
		public float weight;
		public bool enabled;

		internal AnimationClipSM clip;
		internal float targetWeight = 1f, fadeRate;
		/// <summary>
		/// fresh lets the first advance after a start fire triggers set exactly at time 0.
		/// generation changes on every start and stop, so code holding an older value knows a
		/// handler restarted or stopped the clip.
		/// </summary>
		internal bool stopWhenFaded, fresh;
		/// <summary>
		/// startedInPass marks a clip started by a handler during a LateUpdate pass, so that pass
		/// does not also advance it; -1 means it was started outside a pass.
		/// </summary>
		internal int generation, startedInPass = -1;
	}

	public class BoneAnimation : MonoBehaviour, IEnumerable {
		// Rig data (clips by index, bone names); shared by copies like the plug-in's asset.
		[SerializeField] BoneAnimationData _data;
		// Plays clip 0 when enabled, like the inspector setting of the plug-in.
		public bool playAutomatically;
		public bool updateColors;

		class Queued { public int index; public float fade; }

		// Per-instance playback state; rebuilt for a copy made by Instantiate.
		class Runtime {
			public BoneAnimation owner;
			public BoneAnimationData data;
			public List<AnimationStateSM> states = new List<AnimationStateSM>();
			public List<Queued> queue = new List<Queued>();
			public UserTriggerDelegate userTrigger;
			public ColliderTriggerDelegate colliderTrigger;
			public CollisionDelegate collision;
			public HashSet<string> hidden = new HashSet<string>();
			public Dictionary<string, Color> boneColors = new Dictionary<string, Color>();
			public Dictionary<string, float> boneColorWeights = new Dictionary<string, float>();
			public Dictionary<string, string> textureSwaps = new Dictionary<string, string>();
			public Color meshColor = Color.white;
			public HashSet<int> warned = new HashSet<int>();
			public int pass;
			public bool inPass;
		}
		Runtime _rt;

		public BoneAnimationData animationData {
			get { Rt(); ScanBones(transform, true); return _data; }
			set { _data = value; }
		}

		public Transform mLocalTransform { get { return transform; } }

		public AnimationClipSM AddClip(string name, float length, bool loop, params (float time, string tag)[] triggers) {
			if (_data == null) _data = new BoneAnimationData();
			return _data.AddClip(name, length, loop, triggers);
		}

		/// <summary>Host helper: makes a bone child object (under parentBone when given) and records its name.</summary>
		public Transform AddBone(string name, string parentBone = null) {
			if (_data == null) _data = new BoneAnimationData();
			Transform parent = parentBone != null ? GetBoneTransform(parentBone) : null;
			if (parent == null) parent = transform;
			GameObject go = new GameObject(name);
			go.transform.parent = parent;
			go.transform.localPosition = Vector3.zero;
			go.AddComponent<BoneColliderForwarder>();
			if (!_data.boneNames.Contains(name)) _data.boneNames.Add(name);
			return go.transform;
		}

		Runtime Rt() {
			if (_data == null) _data = new BoneAnimationData();
			// A runtime owned by another component is replaced. New data clears playback, and
			// clips added since get states whose index is their clip index. Length and loop are
			// re-read on each call.
			if (_rt == null || !ReferenceEquals(_rt.owner, this)) {
				_rt = new Runtime { owner = this };
				ScanBones(transform, true);
			}
			if (_rt.data != _data) {
				_rt.data = _data;
				_rt.states.Clear();
				_rt.queue.Clear();
			}
			while (_rt.states.Count < _data.clips.Count) {
				AnimationClipSM c = _data.clips[_rt.states.Count];
				_rt.states.Add(new AnimationStateSM { name = c.name, index = _rt.states.Count, clip = c });
			}
			foreach (AnimationStateSM s in _rt.states) { s.length = s.clip.length; s.loop = s.clip.loop; }
			return _rt;
		}

		// Records bone names and puts a forwarder on bones with colliders; nested rigs are left out.
		void ScanBones(Transform t, bool root) {
			for (int i = 0; i < t.childCount; i++) {
				Transform c = t.GetChild(i);
				if (c.GetComponent<BoneAnimation>() != null) continue;
				if (!_data.boneNames.Contains(c.name)) _data.boneNames.Add(c.name);
				if (c.GetComponent<Collider>() != null && c.GetComponent<BoneColliderForwarder>() == null) c.gameObject.AddComponent<BoneColliderForwarder>();
				ScanBones(c, false);
			}
		}

		static Transform FindBone(Transform t, string boneName) {
			for (int i = 0; i < t.childCount; i++) {
				Transform c = t.GetChild(i);
				if (c.GetComponent<BoneAnimation>() != null) continue;
				if (c.name == boneName) return c;
				Transform r = FindBone(c, boneName);
				if (r != null) return r;
			}
			return null;
		}

		public Transform GetBoneTransform(string boneName) {
			return FindBone(transform, boneName);
		}

		AnimationStateSM State(int index) {
			Runtime rt = Rt();
			if (index >= 0 && index < rt.states.Count) return rt.states[index];
			if (rt.warned.Add(index)) Debug.LogWarning("BoneAnimation " + name + ": no clip with index " + index);
			return null;
		}

		public IEnumerator GetEnumerator() {
			return Rt().states.GetEnumerator();
		}

		#region Playback

		void StartState(AnimationStateSM s) {
			s.enabled = true;
			s.time = 0f;
			s.fresh = true;
			s.generation++;
			s.startedInPass = _rt.inPass ? _rt.pass : -1;
		}

		void StopState(AnimationStateSM s) {
			s.enabled = false;
			s.time = 0f;
			s.weight = 0f;
			s.fresh = false;
			s.generation++;
		}

		void FadeTo(AnimationStateSM s, float target, float fadeLength, bool stopWhenFaded) {
			s.targetWeight = target;
			s.stopWhenFaded = stopWhenFaded;
			if (fadeLength <= 0f) { s.weight = target; s.fadeRate = 0f; }
			else s.fadeRate = Mathf.Abs(target - s.weight) / fadeLength;
			if (stopWhenFaded && s.weight <= 0f) StopState(s);
		}

		public void Play(int clipIndex) {
			AnimationStateSM s = State(clipIndex);
			if (s == null) return;
			_rt.queue.RemoveAll(q => _rt.states[q.index].clip.layer == s.clip.layer);
			foreach (AnimationStateSM o in _rt.states) if (o != s && o.enabled && o.clip.layer == s.clip.layer) StopState(o);
			if (!s.enabled) StartState(s);
			FadeTo(s, 1f, 0f, false);
		}

		public void CrossFade(int clipIndex, float fadeLength) {
			if (fadeLength <= 0f) { Play(clipIndex); return; }
			AnimationStateSM s = State(clipIndex);
			if (s == null) return;
			_rt.queue.Clear();
			CrossFadeIn(s, fadeLength, false);
		}

		void CrossFadeIn(AnimationStateSM s, float fadeLength, bool restart) {
			foreach (AnimationStateSM o in _rt.states) if (o != s && o.enabled) FadeTo(o, 0f, fadeLength, true);
			if (!s.enabled || restart) { StartState(s); s.weight = 0f; }
			FadeTo(s, 1f, fadeLength, false);
		}

		public void Blend(int clipIndex, float targetWeight, float fadeLength) {
			AnimationStateSM s = State(clipIndex);
			if (s == null) return;
			if (!s.enabled) { StartState(s); s.weight = 0f; }
			FadeTo(s, targetWeight, fadeLength, false);
		}

		public void PlayQueued(int clipIndex) {
			CrossFadeQueued(clipIndex, 0f);
		}

		public void CrossFadeQueued(int clipIndex, float fadeLength) {
			AnimationStateSM s = State(clipIndex);
			if (s == null) return;
			if (!_rt.states.Exists(o => o.enabled && o.clip.layer == s.clip.layer) && _rt.queue.Count == 0) { CrossFade(clipIndex, fadeLength); return; }
			_rt.queue.Add(new Queued { index = clipIndex, fade = fadeLength });
		}

		public void Stop() {
			Runtime rt = Rt();
			rt.queue.Clear();
			foreach (AnimationStateSM s in rt.states) if (s.enabled) StopState(s);
		}

		public void Stop(int clipIndex) {
			AnimationStateSM s = State(clipIndex);
			if (s == null) return;
			_rt.queue.RemoveAll(q => q.index == clipIndex);
			if (s.enabled) StopState(s);
		}

		public bool IsPlaying(int clipIndex) {
			Runtime rt = Rt();
			return clipIndex >= 0 && clipIndex < rt.states.Count && rt.states[clipIndex].enabled;
		}

		public bool isPlaying {
			get { foreach (AnimationStateSM s in Rt().states) if (s.enabled) return true; return false; }
		}

		void OnEnable() {
			if (playAutomatically && !isPlaying && Rt().states.Count > 0) Play(0);
		}

		void Start() {
			OnEnable();
		}

		// Clips advance after Update and coroutines, as Unity's animation step does.
		void LateUpdate() {
			Runtime rt = Rt();
			float dt = Time.deltaTime;
			rt.pass++;
			rt.inPass = true;
			try {
				for (int i = 0; i < rt.states.Count; i++) {
					AnimationStateSM s = rt.states[i];
					if (!s.enabled || s.startedInPass == rt.pass) continue;
					if (s.weight != s.targetWeight && s.fadeRate > 0f) {
						float step = s.fadeRate * dt;
						// The fade is linear: a fadeRate of 2 (a full fade over 0.5 s) with dt 0.1
						// moves the weight from 1 to 0.8, and within one step it lands exactly on
						// the target.
						s.weight = Mathf.Abs(s.targetWeight - s.weight) <= step ? s.targetWeight : s.weight + (s.targetWeight > s.weight ? step : -step);
						if (s.stopWhenFaded && s.weight <= 0f) { StopState(s); continue; }
					}
					Advance(s, dt);
					if (!Alive()) return;
				}
			} finally {
				rt.inPass = false;
			}
			if (rt.queue.Count > 0 && QueueReady(rt.queue[0])) {
				Queued q = rt.queue[0];
				rt.queue.RemoveAt(0);
				AnimationStateSM s = rt.states[q.index];
				if (q.fade > 0f) CrossFadeIn(s, q.fade, true);
				else {
					foreach (AnimationStateSM o in rt.states) if (o.enabled && o.clip.layer == s.clip.layer) StopState(o);
					StartState(s);
					FadeTo(s, 1f, 0f, false);
				}
			}
			SampleColliders();
		}

		// Bone colliders keyed by clips are sampled with the pose: live while a clip keying them plays.
		void SampleColliders() {
			foreach (AnimationClipSM c in _rt.data.clips)
				foreach (string bone in c.colliderBones)
					GetBoneTransform(bone).GetComponent<Collider>().enabled = _rt.states.Exists(s => s.enabled && s.clip.colliderBones.Contains(bone));
		}

		bool Alive() {
			return this != null && gameObject.activeInHierarchy;
		}

		// A queued clip starts once every playing clip of its layer has ended (or is within its fade
		// of the end).
		bool QueueReady(Queued q) {
			foreach (AnimationStateSM s in _rt.states) {
				if (!s.enabled || s.clip.layer != _rt.states[q.index].clip.layer) continue;
				// A looping clip holds the queue until it is stopped. Example: a 2 s clip at 1.7 s
				// with speed 1 has 0.3 s left, so a clip queued with fade 0.5 may start, but one
				// with fade 0.2 waits; a clip queued with no fade waits for the stop.
				if (s.loop || q.fade <= 0f || s.speed <= 0f) return false;
				if ((s.length - s.time) / s.speed > q.fade) return false;
			}
			return true;
		}

		void Advance(AnimationStateSM s, float dt) {
			bool fresh = s.fresh;
			s.fresh = false;
			float t0 = s.time, t1 = t0 + dt * s.speed;
			bool ends = false;
			if (!s.loop || s.length <= 0f) {
				// A clip of length 0 or less ends on its first advance, looping or not; at
				// negative speed a clip ends at 0.
				if (t1 >= t0 && t1 >= s.length) { t1 = s.length; ends = true; }
				else if (t1 < t0 && t1 <= 0f) { t1 = 0f; ends = true; }
			}
			s.time = t1;
			int gen = s.generation;
			FireTriggers(s, t0, t1, fresh);
			if (ends && s.generation == gen && Alive()) StopState(s);
		}

		void FireTriggers(AnimationStateSM s, float a, float b, bool inclusive) {
			List<UserTrigger> trig = s.clip.triggers;
			if (trig.Count == 0 || (a == b && !inclusive)) return;
			int gen = s.generation;
			float len = s.length;
			bool cyc = s.loop && len > 0f;
			// For a looping clip, k counts cycles, so each trigger fires once per cycle crossed:
			// with length 1, time 0.4 to 2.6 and a trigger at 0.5, it fires for 0.5, 1.5 and 2.5.
			// At most 101 cycles are replayed.
			int k0 = cyc ? (int)System.Math.Floor(a / len) : 0, k1 = cyc ? (int)System.Math.Floor(b / len) : 0;
			if (b >= a) {
				if (k1 - k0 > 100) k0 = k1 - 100;
				for (int k = k0; k <= k1; k++)
					for (int i = 0; i < trig.Count; i++) {
						float x = k * len + trig[i].time;
						if ((x > a || (inclusive && x == a)) && x <= b && !Send(s, trig[i], gen)) return;
					}
			} else {
				if (k0 - k1 > 100) k1 = k0 - 100;
				for (int k = k0; k >= k1; k--)
					for (int i = trig.Count - 1; i >= 0; i--) {
						float x = k * len + trig[i].time;
						if ((x < a || (inclusive && x == a)) && x >= b && !Send(s, trig[i], gen)) return;
					}
			}
		}

		// Returns false when a handler stopped/restarted the clip or removed this object.
		bool Send(AnimationStateSM s, UserTrigger t, int gen) {
			UserTriggerDelegate d = _rt.userTrigger;
			if (d != null) {
				d(new UserTriggerEvent { boneAnimation = this, animationName = s.name, clipIndex = s.index, tag = t.tag, boneName = t.boneName,
					time = t.time, normalizedTime = s.length > 0f ? t.time / s.length : 0f });
			}
			return s.generation == gen && Alive();
		}

		#endregion

		#region Delegates and bone colliders

		public void RegisterUserTriggerDelegate(UserTriggerDelegate d) { Rt().userTrigger += d; }
		public void UnregisterUserTriggerDelegate(UserTriggerDelegate d) { Rt().userTrigger -= d; }
		public void RegisterColliderTriggerDelegate(ColliderTriggerDelegate d) { Rt().colliderTrigger += d; ScanBones(transform, true); }
		public void UnregisterColliderTriggerDelegate(ColliderTriggerDelegate d) { Rt().colliderTrigger -= d; }
		public void RegisterCollisionDelegate(CollisionDelegate d) { Rt().collision += d; ScanBones(transform, true); }
		public void UnregisterCollisionDelegate(CollisionDelegate d) { Rt().collision -= d; }

		internal void BoneTrigger(Transform bone, Collider other, TriggerType type) {
			ColliderTriggerDelegate d = Rt().colliderTrigger;
			if (d == null || other == null) return;
			Bounds b = other.bounds;
			Vector3 p = bone.position, min = b.min, max = b.max;
			Vector3 closest = new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
			d(new ColliderTriggerEvent { triggerType = type, boneAnimation = this, boneName = bone.name, boneTransform = bone,
				otherCollider = other, otherColliderClosestPointToBone = closest });
		}

		#endregion

		#region Bones: visibility, colours, textures (values kept, nothing drawn)

		public void HideBone(string boneName, bool hide) {
			if (hide) Rt().hidden.Add(boneName); else Rt().hidden.Remove(boneName);
		}

		public bool IsBoneHidden(string boneName) {
			return Rt().hidden.Contains(boneName);
		}

		public void SetBoneColor(string boneName, Color color, float blendingWeight) {
			Rt().boneColors[boneName] = color;
			_rt.boneColorWeights[boneName] = blendingWeight;
		}

		public void SetMeshColor(Color color) {
			Rt().meshColor = color;
		}

		public Color meshColor { get { return Rt().meshColor; } }

		public Color GetBoneColor(string boneName) {
			Color c;
			return Rt().boneColors.TryGetValue(boneName, out c) ? c : Color.white;
		}

		public void SwapTexture(string oldAtlasName, string oldTextureName, string newAtlasName, string newTextureName) {
			Rt().textureSwaps[oldAtlasName + "/" + oldTextureName] = newAtlasName + "/" + newTextureName;
		}

		public void SwapBoneTexture(string boneName, string oldAtlasName, string oldTextureName, string newAtlasName, string newTextureName) {
			Rt().textureSwaps[boneName + ":" + oldAtlasName + "/" + oldTextureName] = newAtlasName + "/" + newTextureName;
		}

		#endregion
	}
}
