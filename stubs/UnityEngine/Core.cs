// Stand-in for UnityEngine.Object (Unity is not available here): identity, Unity's null semantics, Instantiate, Destroy, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		static int nextId;
		internal int instanceId = ++nextId;
		internal bool destroyed;
		string objName = "";
		public HideFlags hideFlags;

		public virtual string name {
			get { return objName; }
			set { objName = value; }
		}

		public int GetInstanceID() { return instanceId; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override int GetHashCode() { return instanceId; }
		public override bool Equals(object other) {
			Object o = other as Object;
			if (ReferenceEquals(o, null) && other != null) return false;
			return Same(this, o);
		}

		static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		static bool Same(Object a, Object b) {
			if (!Alive(a)) return !Alive(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator ==(Object a, Object b) { return Same(a, b); }
		public static bool operator !=(Object a, Object b) { return !Same(a, b); }
		public static implicit operator bool(Object o) { return Alive(o); }

		// Instantiate: deep copy of the whole hierarchy (see CoreClone.cs)
		public static Object Instantiate(Object original) {
			return Cloner.Clone(original, false, Vector3.zero, Quaternion.identity);
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			return Cloner.Clone(original, true, position, rotation);
		}
		internal Object CloneShallow() { return (Object)MemberwiseClone(); }
		internal void NewIdentity() { instanceId = ++nextId; destroyed = false; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) {
			if (!Alive(obj)) return;
			Engine.ScheduleDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
		/// <summary>
		/// The allowDestroyingAssets flag is ignored in this stub, so every live object is
		/// destroyed at once, whereas Unity refuses to destroy an asset unless that flag is set.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) {
			if (!Alive(obj)) return;
			obj.DestroyNow();
		}
		// What destroying means for this kind of object (GameObject and Component override).
		internal virtual void DestroyNow() {
			if (destroyed) return;
			if (this is ScriptableObject) Messages.Call(this, "OnDisable", null);
			if (this is ScriptableObject) Messages.Call(this, "OnDestroy", null);
			destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type) {
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}
		public static Object[] FindObjectsOfType(Type type) {
			List<Object> found = new List<Object>();
			if (type == typeof(GameObject) || type == typeof(Object)) {
				foreach (GameObject go in Engine.LiveObjects())
					if (go.activeInHierarchy) found.Add(go);
				if (type == typeof(GameObject)) return found.ToArray();
			}
			foreach (Component c in Engine.AllComponents(false))
				if (type.IsInstanceOfType(c)) found.Add(c);
			return found.ToArray();
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object {
			Object[] all = FindObjectsOfType(typeof(T));
			T[] res = new T[all.Length];
			for (int i = 0; i < all.Length; i++) res[i] = (T)all[i];
			return res;
		}
	}

	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 4, NotEditable = 8, HideAndDontSave = 13 }
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
	public enum Space { World = 0, Self = 1 }
}
