// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour (Unity is not available here): lifecycle, coroutines, Invoke.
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
		public string tag {
			get { return go.tag; }
			set { go.tag = value; }
		}
		public bool CompareTag(string t) { return go.tag == t; }

		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public Component[] GetComponents(Type type) { return go.GetComponents(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public Component GetComponentInChildren(Type type) { return go.GetComponentInChildren(type); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return go.GetComponentsInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
		public Component GetComponentInParent(Type type) { return go.GetComponentInParent(type); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }

		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
		public void SendMessageUpwards(string methodName) { go.SendMessageUpwards(methodName); }
		public void SendMessageUpwards(string methodName, object value) { go.SendMessageUpwards(methodName, value); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { go.SendMessageUpwards(methodName, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { go.SendMessageUpwards(methodName, value, options); }
		public void BroadcastMessage(string methodName) { go.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object value) { go.BroadcastMessage(methodName, value); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { go.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { go.BroadcastMessage(methodName, value, options); }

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
				if (destroyed || go == null || !go.activeInHierarchy) return;
				if (value) Engine.RequestActivate(this); else Deactivated();
			}
		}
		public bool isActiveAndEnabled { get { return isEnabled && !destroyed && go != null && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started, onEnableSent, startQueued;
		internal List<Coroutine> routines = new List<Coroutine>();
		public bool useGUILayout = true;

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
			Engine.CancelInvokes(this, null);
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
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
		public void StopCoroutine(string methodName) {
			foreach (Coroutine c in routines.ToArray()) if (c.methodName == methodName) c.Stop();
		}
		public void StopCoroutine(IEnumerator routine) {
			foreach (Coroutine c in routines.ToArray()) if (c.root == routine) c.Stop();
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
		public void StopAllCoroutines() { StopRoutines(); }

		// Invoke family
		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Engine.CancelInvokes(this, null); }
		public void CancelInvoke(string methodName) { Engine.CancelInvokes(this, methodName); }
		public bool IsInvoking() { return Engine.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }

		public static void print(object message) { Debug.Log(message); }
	}
}
