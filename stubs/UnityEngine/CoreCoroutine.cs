// Stand-in for UnityEngine's Coroutine, yield instructions and script messages (Unity is not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// Coroutines are driven by Engine, which asks each one through Ready whether the current phase
	/// lets it go on and then calls Advance; Advance steps nested enumerators, kept on a stack, up
	/// to the next yield, and Messages finds script methods by reflection and starts any
	/// IEnumerator they return as a coroutine.
	/// </summary>
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	internal enum WaitKind { Frame, Seconds, EndOfFrame, Fixed, Routine, Done }

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal string methodName;
		internal bool done;
		Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal WaitKind kind;
		internal int yieldFrame;
		double until;
		Coroutine waitRoutine;
		object waitDone;  // AsyncOperation, WWW or anything with a bool isDone
		List<Coroutine> waiters;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
			this.owner = owner;
			root = routine;
			stack.Push(routine);
		}

		internal void Stop() {
			if (done) return;
			done = true;
			stack.Clear();
			if (owner != null) owner.routines.Remove(this);
		}

		// is it time to go on, in the phase `phase` of the current frame
		internal bool Ready(WaitKind phase) {
			if (done) return false;
			switch (kind) {
				case WaitKind.Frame: return phase == WaitKind.Frame && Time.frameCount > yieldFrame;
				case WaitKind.Seconds: return phase == WaitKind.Frame && Time.frameCount > yieldFrame && Time.Now + 1e-6 >= until;
				case WaitKind.EndOfFrame: return phase == WaitKind.EndOfFrame;
				case WaitKind.Fixed: return phase == WaitKind.Fixed;
				case WaitKind.Routine:
					if (waitRoutine != null) return waitRoutine.done;
					return phase == WaitKind.Frame && Messages.IsDone(waitDone);
			}
			return false;
		}

		// runs the coroutine up to its next yield
		internal void Advance() {
			while (!done) {
				if (owner == null || owner.destroyed || !owner.gameObject.activeInHierarchy) { Stop(); return; }
				IEnumerator e = stack.Peek();
				bool more;
				try { more = e.MoveNext(); } catch (Exception ex) { Engine.Report(ex); Finish(); return; }
				if (done) return;
				if (!more) {
					stack.Pop();
					if (stack.Count == 0) { Finish(); return; }
					continue;
				}
				object y = e.Current;
				yieldFrame = Time.frameCount;
				waitRoutine = null; waitDone = null;
				if (y is IEnumerator) { stack.Push((IEnumerator)y); continue; }
				if (y is Coroutine) {
					Coroutine c = (Coroutine)y;
					if (c.done) continue;
					kind = WaitKind.Routine; waitRoutine = c;
					if (c.waiters == null) c.waiters = new List<Coroutine>();
					c.waiters.Add(this);
					return;
				}
				if (y is WaitForSeconds) { kind = WaitKind.Seconds; until = Time.Now + ((WaitForSeconds)y).seconds; return; }
				if (y is WaitForEndOfFrame) { kind = WaitKind.EndOfFrame; return; }
				if (y is WaitForFixedUpdate) { kind = WaitKind.Fixed; return; }
				// Any yielded object with a public bool isDone property holds the coroutine here
				// until that property reads true, unlike Unity, which waits this way only on its
				// own asynchronous operations and gives any other yielded value a single frame.
				if (y != null && Messages.HasIsDone(y)) {
					if (Messages.IsDone(y)) continue;
					kind = WaitKind.Routine; waitDone = y; return;
				}
				kind = WaitKind.Frame;
				return;
			}
		}

		void Finish() {
			Stop();
			kind = WaitKind.Done;
			if (waiters == null) return;
			List<Coroutine> w = waiters; waiters = null;
			foreach (Coroutine c in w) if (!c.done && c.waitRoutine == this) c.Advance();
		}
	}

	// finds and calls script methods by name (private ones and those of base classes included)
	internal static class Messages {
		static Dictionary<Type, Dictionary<string, MethodInfo[]>> cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
		static Dictionary<Type, PropertyInfo> isDoneProps = new Dictionary<Type, PropertyInfo>();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static MethodInfo[] Find(Type type, string name) {
			Dictionary<string, MethodInfo[]> byName;
			if (!cache.TryGetValue(type, out byName)) cache[type] = byName = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] found;
			if (byName.TryGetValue(name, out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(Flags))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) list.Add(m);
				if (list.Count > 0) break;
			}
			return byName[name] = list.ToArray();
		}

		static MethodInfo Pick(MethodInfo[] ms, object arg, out object[] args) {
			MethodInfo none = null, one = null;
			foreach (MethodInfo m in ms) {
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) { if (none == null) none = m; }
				else if (one == null && (arg == null || ps[0].ParameterType.IsInstanceOfType(arg))) one = m;
			}
			if (arg != null && one != null) { args = new object[] { arg }; return one; }
			if (none != null) { args = null; return none; }
			if (one != null) { args = new object[] { arg }; return one; }
			if (ms.Length > 0) {
				Type pt = ms[0].GetParameters()[0].ParameterType;
				Debug.LogError("Failed to call function " + ms[0].Name + " of class " + ms[0].DeclaringType.Name + ": argument " + arg + " does not fit " + pt.Name);
			}
			args = null;
			return null;
		}

		// calls the method; a method returning IEnumerator is started as a coroutine (as SendMessage does)
		internal static bool Call(Object target, string name, object arg) {
			MethodInfo[] ms = Find(target.GetType(), name);
			if (ms.Length == 0) return false;
			object res = Invoke(target, ms, arg);
			IEnumerator e = res as IEnumerator;
			MonoBehaviour mb = target as MonoBehaviour;
			if (e != null && mb != null) mb.StartCoroutine(e);
			return true;
		}

		internal static object Invoke(Object target, string name, object arg, bool complain) {
			MethodInfo[] ms = Find(target.GetType(), name);
			if (ms.Length == 0) return null;
			return Invoke(target, ms, arg);
		}

		static object Invoke(Object target, MethodInfo[] ms, object arg) {
			object[] args;
			MethodInfo m = Pick(ms, arg, out args);
			if (m == null) return null;
			if (args != null && args[0] == null && m.GetParameters()[0].ParameterType.IsValueType)
				args[0] = Activator.CreateInstance(m.GetParameters()[0].ParameterType);
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException ex) { Engine.Report(ex.InnerException ?? ex); }
			return null;
		}

		internal static bool HasIsDone(object o) { return IsDoneProp(o.GetType()) != null; }
		static PropertyInfo IsDoneProp(Type t) {
			PropertyInfo p;
			if (!isDoneProps.TryGetValue(t, out p)) {
				p = t.GetProperty("isDone", BindingFlags.Instance | BindingFlags.Public);
				if (p != null && p.PropertyType != typeof(bool)) p = null;
				isDoneProps[t] = p;
			}
			return p;
		}
		internal static bool IsDone(object o) {
			if (o == null) return true;
			PropertyInfo p = IsDoneProp(o.GetType());
			return p == null || (bool)p.GetValue(o, null);
		}
	}
}
