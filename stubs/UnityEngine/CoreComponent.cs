// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour (Unity is not available here): lifecycle and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go == null ? null : go.transform; } }
		public override string name {
			get { return go == null ? base.name : go.name; }
			set { if (go != null) go.name = value; else base.name = value; }
		}

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }

		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public Collider collider { get { return go.collider; } }
		public Renderer renderer { get { return go.renderer; } }
		public AudioSource audio { get { return go.audio; } }
		public Camera camera { get { return go.camera; } }
		public ParticleSystem particleSystem { get { return go.particleSystem; } }

		// lifecycle hooks, called by GameObject and Engine
		internal virtual void Activated() { }
		internal virtual void Deactivated() { }
		internal virtual void DestroyComponent(bool detach) {
			if (destroyed) return;
			destroyed = true;
			if (detach) go.components.Remove(this);
			Engine.Removed(this);
		}
		internal override void DestroyNow() {
			if (destroyed) return;
			if (this is Transform) { Debug.LogError("Can't destroy Transform component of " + go.name); return; }
			if (go.activeInHierarchy) Deactivated();
			DestroyComponent(true);
		}
	}

	public class Behaviour : Component {
		internal bool isEnabled = true;
		public bool enabled {
			get { return isEnabled; }
			set {
				if (isEnabled == value) return;
				isEnabled = value;
				// Setting enabled on a destroyed behaviour only stores the flag in this stub,
				// whereas Unity throws a MissingReferenceException when a destroyed object is
				// used.
				if (destroyed || go == null || !go.activeInHierarchy) return;
				if (value) Engine.RequestActivate(this); else Deactivated();
			}
		}
		public bool isActiveAndEnabled { get { return isEnabled && !destroyed && go != null && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started, onEnableSent, startQueued;
		internal List<Coroutine> routines = new List<Coroutine>();

		internal override void Activated() {
			if (destroyed || !go.activeInHierarchy) return;
			if (!awoken) {
				awoken = true;
				Messages.Call(this, "Awake", null);
				if (destroyed || !go.activeInHierarchy) return;
			}
			if (enabled && !onEnableSent) {
				onEnableSent = true;
				Messages.Call(this, "OnEnable", null);
				if (!started && !startQueued) { startQueued = true; Engine.QueueStart(this); }
			}
		}
		internal override void Deactivated() {
			if (!go.activeInHierarchy || destroyed) StopRoutines();
			if (onEnableSent) {
				onEnableSent = false;
				Messages.Call(this, "OnDisable", null);
			}
		}
		internal override void DestroyComponent(bool detach) {
			if (destroyed) return;
			if (onEnableSent) { onEnableSent = false; Messages.Call(this, "OnDisable", null); }
			StopRoutines();
			if (awoken) Messages.Call(this, "OnDestroy", null);
			base.DestroyComponent(detach);
		}
		void StopRoutines() {
			foreach (Coroutine c in routines.ToArray()) c.Stop();
			routines.Clear();
		}

		// coroutines
		public Coroutine StartCoroutine(IEnumerator routine) {
			if (routine == null) return null;
			if (destroyed || go == null || !go.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine);
			routines.Add(c);
			Engine.AddRoutine(c);
			c.Advance();
			return c;
		}
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value) {
			IEnumerator e = Messages.Invoke(this, methodName, value, true) as IEnumerator;
			if (e == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			Coroutine c = StartCoroutine(e);
			if (c != null) c.methodName = methodName;
			return c;
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
		public void StopAllCoroutines() { StopRoutines(); }
	}
}
