// Stand-in for Unity's Instantiate copying (Unity is not available here): deep copy of a hierarchy with references remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	internal static class Cloner {
		static Dictionary<Type, FieldInfo[]> plans = new Dictionary<Type, FieldInfo[]>();
		static readonly object KeepFresh = new object();

		internal static Object Clone(Object original, bool place, Vector3 pos, Quaternion rot) {
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject;
			if (src == null && original is Component) src = ((Component)original).go;
			if (src == null) {
				// An object that is neither a GameObject nor a component is copied memberwise, so
				// arrays and lists it holds stay shared with the original, whereas Unity copies
				// the serialized fields of, for example, a ScriptableObject into new ones.
				Object copy = original.CloneShallow();
				copy.NewIdentity();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component[]> pairs = new List<Component[]>();
			GameObject root = Copy(src, null, map, pairs);
			foreach (Component[] p in pairs) CopyFields(p[0], p[1], map);
			root.name = src.name + "(Clone)";
			Transform t = root.transform;
			t.localPosition = place ? pos : src.transform.position;
			t.localRotation = place ? rot : src.transform.rotation;
			foreach (Component[] p in pairs) Engine.Added(p[1]);
			if (root.activeInHierarchy) Engine.Build(delegate { root.Propagate(true); });
			return (Object)map[original];
		}

		static GameObject Copy(GameObject src, Transform parent, Dictionary<object, object> map, List<Component[]> pairs) {
			Transform t = new Transform();
			t.CopyLocal(src.transform);
			GameObject g = new GameObject(t);
			g.name = src.name; g.tag = src.tag; g.layer = src.layer; g.hideFlags = src.hideFlags;
			g.selfActive = src.selfActive;
			map[src] = g; map[src.transform] = t;
			if (parent != null) { t.parentT = parent; parent.children.Add(t); }
			foreach (Component c in src.components) {
				if (c.destroyed || c is Transform) continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.go = g;
				if (c is Behaviour) ((Behaviour)nc).isEnabled = ((Behaviour)c).isEnabled;
				g.components.Add(nc);
				map[c] = nc;
				pairs.Add(new Component[] { c, nc });
			}
			foreach (Transform child in src.transform.children)
				if (!child.go.destroyed) Copy(child.go, t, map, pairs);
			return g;
		}

		static bool IsCore(Type t) {
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(object);
		}
		/// <summary>
		/// The plan takes every instance field of the type and of its bases up to the engine
		/// classes, private and [NonSerialized] ones included, so such a field carries the
		/// original's value into the copy, whereas Unity's Instantiate copies only serialized
		/// fields.
		/// </summary>
		static FieldInfo[] Plan(Type type) {
			FieldInfo[] plan;
			if (plans.TryGetValue(type, out plan)) return plan;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && !IsCore(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					list.Add(f);
			return plans[type] = list.ToArray();
		}

		// every field is copied; Unity references inside the copy are remapped, arrays, lists and
		// [Serializable] objects are copied. Delegates keep what the new instance's constructor gave;
		// other objects Unity would not serialize (dictionaries, plain classes) too, unless that is
		// null: then the original's reference is carried over (shared)
		static void CopyFields(object src, object dst, Dictionary<object, object> map) {
			foreach (FieldInfo f in Plan(src.GetType())) {
				object orig = f.GetValue(src);
				object v = CloneValue(orig, map, true);
				if (v == KeepFresh) {
					if (orig is Delegate || f.GetValue(dst) != null) continue;
					v = orig;
				}
				f.SetValue(dst, v);
			}
		}

		static object CloneValue(object v, Dictionary<object, object> map, bool field) {
			if (v == null) return null;
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (v is Object) { object m; return map.TryGetValue(v, out m) ? m : v; }
			if (v is Delegate) return field ? KeepFresh : v;
			object done;
			if (map.TryGetValue(v, out done)) return done;
			if (v is Array) {
				Array a = (Array)v;
				if (a.Rank != 1) return a.Clone();
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = na;
				for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map, false), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList l = (IList)v;
				IList nl = (IList)Activator.CreateInstance(t);
				map[v] = nl;
				foreach (object o in l) nl.Add(CloneValue(o, map, false));
				return nl;
			}
			if (t.IsSerializable && (t.Namespace == null || !t.Namespace.StartsWith("System")) && !(v is IEnumerable)) {
				object copy = CloneMethod.Invoke(v, null);
				map[v] = copy;
				for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
					foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						object fv = f.GetValue(v);
						if (fv == null || fv.GetType().IsValueType || fv is string) continue;
						object nv = CloneValue(fv, map, false);
						f.SetValue(copy, nv);
					}
				return copy;
			}
			return field ? KeepFresh : v;
		}
		static readonly MethodInfo CloneMethod = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
	}
}
