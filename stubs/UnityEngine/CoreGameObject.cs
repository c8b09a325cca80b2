// Stand-in for UnityEngine.GameObject (Unity is not available here): components, activation, tags, layers, Find, messages.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Components are kept in a list whose first entry is the Transform, and activeInHierarchy
	/// comes from the parent chain and the prefab mark. Each change of that state walks the tree
	/// through Propagate, which queues activation with Engine or deactivates each component.
	/// </summary>
	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool selfActive = true;
		internal bool isPrefab;
		internal bool keepOnLoad;
		Transform trans;
		/// <summary>
		/// Any string is accepted as a tag here, while Unity throws when a tag is set that is not
		/// defined in its tag list.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Any int is accepted as a layer here, while Unity allows only layers 0 to 31.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) {
			this.name = name;
			trans = new Transform();
			trans.go = this;
			components.Add(trans);
			Engine.Register(this);
		}
		// used by Instantiate: a bare object whose components the cloner fills in
		internal GameObject(Transform clonedTransform) {
			trans = clonedTransform;
			trans.go = this;
			components.Add(trans);
			Engine.Register(this);
		}

		public Transform transform { get { return trans; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return selfActive; } }
		// active ignoring the prefab mark: what searches such as GetComponentInChildren look at
		internal bool ActiveChain {
			get {
				for (Transform t = trans; t != null; t = t.parentT)
					if (!t.go.selfActive) return false;
				return true;
			}
		}
		internal bool IsPrefab { get { return trans.root.go.isPrefab; } }
		public bool activeInHierarchy { get { return !destroyed && ActiveChain && !IsPrefab; } }

		public void SetActive(bool value) {
			if (destroyed || selfActive == value) return;
			bool was = activeInHierarchy;
			selfActive = value;
			bool now = activeInHierarchy;
			if (was != now) Propagate(now);
		}
		// tells every component under here that the object became active or inactive in the hierarchy
		internal void Propagate(bool now) {
			foreach (Component c in components.ToArray()) {
				if (c.destroyed) continue;
				if (now) Engine.RequestActivate(c); else c.Deactivated();
			}
			foreach (Transform child in trans.children.ToArray())
				if (child.go.selfActive && !child.go.destroyed) child.go.Propagate(now);
		}

		// components
		public Component GetComponent(Type type) {
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() {
			List<Component> res = new List<Component>();
			foreach (Component c in components) if (!c.destroyed && c is T) res.Add(c);
			return Cast<T>(res.ToArray());
		}
		internal static T[] Cast<T>(Component[] list) {
			T[] res = new T[list.Length];
			for (int i = 0; i < list.Length; i++) res[i] = (T)(object)list[i];
			return res;
		}
		public Component GetComponentInChildren(Type type) {
			if (!ActiveChain) return null;
			Component c = GetComponent(type);
			if (c != null) return c;
			foreach (Transform child in trans.children) {
				if (!child.go.selfActive) continue;
				c = child.go.GetComponentInChildren(type);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) {
			List<Component> res = new List<Component>();
			CollectInChildren(type, includeInactive, res);
			return res.ToArray();
		}
		void CollectInChildren(Type type, bool includeInactive, List<Component> res) {
			if (!includeInactive && !selfActive) return;
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) res.Add(c);
			foreach (Transform child in trans.children) child.go.CollectInChildren(type, includeInactive, res);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			if (!includeInactive && !ActiveChain) return new T[0];
			return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive));
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) {
			if (destroyed) return null;
			if (type == typeof(Transform)) return trans;
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type r in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (r != null && !r.IsAbstract && GetComponent(r) == null) AddComponent(r);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			Engine.Added(c);
			if (activeInHierarchy) Engine.RequestActivate(c);
			return c;
		}

		// messages
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			if (!Send(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}
		internal bool Send(string methodName, object value) {
			bool any = false;
			if (!activeInHierarchy) return false;
			foreach (Component c in components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || c.destroyed) continue;
				if (Messages.Call(mb, methodName, value)) any = true;
			}
			return any;
		}

		// shortcuts of Unity 4
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		// finding
		public static GameObject Find(string name) {
			if (name == null) return null;
			if (name.Contains("/")) {
				bool rooted = name.StartsWith("/");
				string[] parts = name.Trim('/').Split(new char[] { '/' }, 2);
				foreach (GameObject go in Engine.LiveObjects()) {
					if (go.name != parts[0] || !go.activeInHierarchy) continue;
					if (rooted && go.trans.parentT != null) continue;
					if (parts.Length == 1) return go;
					Transform t = go.trans.Find(parts[1]);
					if (t != null && t.go.activeInHierarchy) return t.go;
				}
				return null;
			}
			foreach (GameObject go in Engine.LiveObjects())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
		/// <summary>
		/// A tag that is not defined gives null here, and an empty array in FindGameObjectsWithTag,
		/// whereas Unity throws for both.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) {
			foreach (GameObject go in Engine.LiveObjects())
				if (go.tag == tag && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			List<GameObject> res = new List<GameObject>();
			foreach (GameObject go in Engine.LiveObjects())
				if (go.tag == tag && go.activeInHierarchy) res.Add(go);
			return res.ToArray();
		}

		internal override void DestroyNow() {
			if (destroyed) return;
			if (activeInHierarchy) Propagate(false);
			DestroyTree();
			if (trans.parentT != null) trans.parentT.children.Remove(trans);
			trans.parentT = null;
		}
		void DestroyTree() {
			foreach (Transform child in trans.children.ToArray()) child.go.DestroyTree();
			foreach (Component c in components.ToArray()) c.DestroyComponent(false);
			destroyed = true;
			Engine.Unregister(this);
		}
	}
}
