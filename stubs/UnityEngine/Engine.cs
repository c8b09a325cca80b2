// Stand-in for Unity's player loop (Unity is not available here): the frame driver the host calls, scenes, object registry.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// Host code registers scene builders and then calls Step once per frame. Step advances Time,
	/// runs Start queues, fixed updates with physics, Update, coroutines by phase, LateUpdate,
	/// OnGUI, pending destroys and any requested scene load, in that order. Reset returns all
	/// static state to its start.
	/// </summary>
	public static class Engine {
		/// <summary>
		/// Each Step counts as exactly this much time however long it really took, while Unity
		/// measures the real time that has passed each frame.
		/// </summary>
		public const float FrameStep = 1f / 30f;
		public static Action<string> Log = Console.WriteLine;
		public static bool QuitRequested { get; internal set; }
		// exceptions thrown by game code inside messages and coroutines (logged, and kept for tests)
		public static readonly List<Exception> Exceptions = new List<Exception>();

		static string dataFolder;
		public static string DataFolder {
			get {
				if (dataFolder != null) return dataFolder;
				string env = Environment.GetEnvironmentVariable("GAME_DATA");
				if (!string.IsNullOrEmpty(env)) return env;
				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data");
			}
			set { dataFolder = value; }
		}

		static List<GameObject> objects = new List<GameObject>();
		static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
		static List<Coroutine> routines = new List<Coroutine>();
		class PendingDestroy { public Object obj; public double time; }
		static List<PendingDestroy> destroys = new List<PendingDestroy>();
		static int deferDepth;
		static List<Component> deferred = new List<Component>();

		// scenes
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static List<string> sceneOrder = new List<string>();
		static string loadName;
		static AsyncOperation loadOp;
		static bool loadRequested;

		public static void RegisterScene(string name, Action build) {
			if (!scenes.ContainsKey(name)) sceneOrder.Add(name);
			scenes[name] = build;
		}

		internal static void RequestLoad(string name, AsyncOperation op) {
			if (name == null || !scenes.ContainsKey(name)) {
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			loadName = name; loadOp = op; loadRequested = true;
		}

		// loads a scene at once: destroys what is not kept, builds the scene, sends OnLevelWasLoaded
		public static void LoadScene(string name) {
			Action build;
			if (!scenes.TryGetValue(name, out build)) { Debug.LogError("Scene " + name + " is not registered"); return; }
			loadRequested = false; loadOp = null;
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad && !go.isPrefab) go.DestroyNow();
			Application.levelName = name;
			Application.levelIndex = sceneOrder.IndexOf(name);
			Time.levelLoadTime = Time.gameTime;
			Log("Loaded scene " + name);
			Build(build);
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.destroyed && mb.go.activeInHierarchy) Messages.Call(mb, "OnLevelWasLoaded", Application.levelIndex);
		}

		// runs build with Awake/OnEnable held back until it returns, as Unity does for a scene's objects
		public static void Build(Action build) {
			deferDepth++;
			try { build(); }
			catch (Exception e) { Report(e); }
			finally { deferDepth--; }
			if (deferDepth == 0) FlushDeferred();
		}
		static void FlushDeferred() {
			while (deferred.Count > 0) {
				Component[] list = deferred.ToArray();
				deferred.Clear();
				foreach (Component c in list)
					if (!c.destroyed && c.go.activeInHierarchy) Guard(c.Activated);
			}
		}
		internal static void RequestActivate(Component c) {
			if (deferDepth > 0) deferred.Add(c);
			else Guard(c.Activated);
		}
		static void Guard(Action a) {
			try { a(); } catch (Exception e) { Report(e); }
		}

		// a prefab: an object outside the scene (no messages, not found, kept across loads) to Instantiate from
		public static GameObject MakePrefab(GameObject go) {
			bool was = go.activeInHierarchy;
			go.isPrefab = true;
			if (was) go.Propagate(false);
			return go;
		}

		public static void Seed(int seed) { Random.seed = seed; }

		public static void Pause(bool paused) { SendToAll("OnApplicationPause", paused); }
		public static void Quit() {
			if (QuitRequested) return;
			QuitRequested = true;
			SendToAll("OnApplicationQuit", null);
			// then, as Unity does on quitting, every object goes (OnDisable, OnDestroy)
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.isPrefab) go.DestroyNow();
		}
		static void SendToAll(string message, object arg) {
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.destroyed && mb.go.activeInHierarchy) Messages.Call(mb, message, arg);
		}

		public static void Reset() {
			// the world ends as when the player quits (OnDisable, OnDestroy), so the game's static
			// events let go of its objects
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null) Guard(go.DestroyNow);
			foreach (GameObject go in objects.ToArray()) {
				foreach (Component c in go.components) c.destroyed = true;
				go.destroyed = true;
			}
			foreach (Coroutine c in routines) c.done = true;
			objects.Clear(); behaviours.Clear(); startQueue.Clear(); routines.Clear();
			destroys.Clear(); deferred.Clear(); deferDepth = 0;
			loadRequested = false; loadName = null; loadOp = null;
			Application.levelName = ""; Application.levelIndex = -1;
			Time.scale = 1f; Time.dt = Time.unscaledDt = 0f; Time.gameTime = Time.fixedGameTime = Time.realTime = Time.levelLoadTime = 0;
			Time.fixedStep = 0.02f; Time.inFixed = false;
			QuitRequested = false;
			Random.seed = Random.lastSeed;
			PlayerPrefs.Forget();
			Exceptions.Clear();
			Input.ResetInternal();
			Physics.ResetInternal();
			RenderAudioState.ResetInternal();
		}

		// one frame of 1/30 s real time
		public static void Step() {
			Input.BeginFrameInternal();
			Time.frames++;
			Time.unscaledDt = FrameStep;
			Time.realTime += FrameStep;
			Time.dt = FrameStep * Time.scale;
			Time.gameTime += Time.dt;

			RunStarts();
			int fixedSteps = 0;
			while (Time.fixedGameTime + Time.fixedStep <= Time.gameTime + 1e-6 && fixedSteps < 10) {
				fixedSteps++;
				Time.fixedGameTime += Time.fixedStep;
				Time.inFixed = true;
				try {
					CallAll("FixedUpdate", true);
					Guard(Physics.SimulateInternal);
					RunRoutines(WaitKind.Fixed);
				} finally { Time.inFixed = false; }
			}
			// At most 10 fixed steps run per frame here, after which fixed time jumps to game
			// time, whereas Unity bounds catch-up through Time.maximumDeltaTime.
			if (fixedSteps == 10) Time.fixedGameTime = Time.gameTime;

			RunStarts();
			CallAll("Update", true);
			RunRoutines(WaitKind.Frame);
			CallAll("LateUpdate", true);
			// OnGUI runs once per frame here, while Unity calls it once for each GUI event, often
			// several times a frame.
			CallAll("OnGUI", true);
			RunRoutines(WaitKind.EndOfFrame);
			RunDestroys();
			RunLoad();
		}

		static void RunStarts() {
			for (int guard = 0; startQueue.Count > 0 && guard < 100; guard++) {
				MonoBehaviour[] list = startQueue.ToArray();
				startQueue.Clear();
				foreach (MonoBehaviour mb in list) {
					mb.startQueued = false;
					if (mb.destroyed || mb.started || !mb.isActiveAndEnabled) continue;
					mb.started = true;
					Messages.Call(mb, "Start", null);
				}
			}
		}
		static void CallAll(string message, bool startedOnly) {
			foreach (MonoBehaviour mb in behaviours.ToArray()) {
				if (mb.destroyed || (startedOnly && !mb.started) || !mb.isActiveAndEnabled) continue;
				Messages.Call(mb, message, null);
			}
		}
		internal static void QueueStart(MonoBehaviour mb) { startQueue.Add(mb); }

		static void RunRoutines(WaitKind phase) {
			foreach (Coroutine c in routines.ToArray())
				if (c.Ready(phase)) c.Advance();
			routines.RemoveAll(c => c.done);
		}
		internal static void AddRoutine(Coroutine c) { routines.Add(c); }

		// deferred Destroy
		internal static void ScheduleDestroy(Object obj, float delay) {
			destroys.Add(new PendingDestroy { obj = obj, time = Time.Now + delay });
		}
		static void RunDestroys() {
			foreach (PendingDestroy d in destroys.ToArray()) {
				if (d.obj.destroyed) { destroys.Remove(d); continue; }
				if (d.time > Time.Now + 1e-6) continue;
				destroys.Remove(d);
				try { d.obj.DestroyNow(); } catch (Exception e) { Report(e); }
			}
		}

		static void RunLoad() {
			if (!loadRequested) return;
			if (loadOp != null) {
				// Progress here rises by a fixed 0.3 per frame rather than with real loading work;
				// as in Unity, it stops at 0.9 while allowSceneActivation is false.
				loadOp.prog = Math.Min(0.9f, loadOp.prog + 0.3f);
				if (loadOp.prog < 0.9f || !loadOp.allowSceneActivation) return;
			}
			AsyncOperation op = loadOp;
			LoadScene(loadName);
			if (op != null) { op.prog = 1f; op.done = true; }
		}

		// object registry
		internal static void Register(GameObject go) { objects.Add(go); }
		internal static void Unregister(GameObject go) { objects.Remove(go); }
		internal static void Added(Component c) { MonoBehaviour mb = c as MonoBehaviour; if (mb != null) behaviours.Add(mb); }
		internal static void Removed(Component c) { MonoBehaviour mb = c as MonoBehaviour; if (mb != null) behaviours.Remove(mb); }
		internal static List<GameObject> LiveObjects() {
			List<GameObject> res = new List<GameObject>(objects.Count);
			foreach (GameObject go in objects) if (!go.destroyed) res.Add(go);
			return res;
		}
		internal static IEnumerable<Component> AllComponents(bool includeInactive) {
			foreach (GameObject go in LiveObjects()) {
				if (go.IsPrefab || !(includeInactive || go.activeInHierarchy)) continue;
				foreach (Component c in go.components.ToArray()) if (!c.destroyed) yield return c;
			}
		}

		internal static void Report(Exception e) {
			Exceptions.Add(e);
			Log("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}
	}
}
