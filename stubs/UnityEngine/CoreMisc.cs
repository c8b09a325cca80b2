// Stand-in for UnityEngine's Time, Random, Application, PlayerPrefs, Debug, Resources, ScriptableObject and attributes (Unity is not available here).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine {
	/// <summary>
	/// Time, Random, Application and PlayerPrefs keep static state that Engine advances each frame
	/// and clears on Reset, with their files under Engine.DataFolder.
	/// </summary>
	public static class Time {
		internal static float scale = 1f, dt, unscaledDt;
		internal static double gameTime, fixedGameTime, realTime, levelLoadTime;
		internal static float fixedStep = 0.02f;
		internal static int frames;
		internal static bool inFixed;
		public static float deltaTime { get { return inFixed ? fixedStep : dt; } }
		public static float timeScale {
			get { return scale; }
			set { scale = value < 0f ? 0f : value; }
		}
		internal static double Now { get { return inFixed ? fixedGameTime : gameTime; } }
		public static float time { get { return (float)(inFixed ? fixedGameTime : gameTime); } }
		public static float realtimeSinceStartup { get { return (float)realTime; } }
		public static float fixedDeltaTime { get { return fixedStep; } set { fixedStep = value > 0.0001f ? value : 0.0001f; } }
		public static int frameCount { get { return frames; } }
	}

	public static class Random {
		internal static int lastSeed = 12345;
		/// <summary>
		/// Numbers come from System.Random, so a seed gives a different sequence than in Unity,
		/// which uses its own generator.
		/// </summary>
		static System.Random rng = new System.Random(lastSeed);
		public static int seed {
			get { return lastSeed; }
			set { lastSeed = value; rng = new System.Random(value); }
		}
		// [0,1]: the top value is reachable, as in Unity
		public static float value { get { return (float)(rng.Next(0, 16777217) / 16777216.0); } }
		public static float Range(float min, float max) { return min + (max - min) * value; }
		public static int Range(int min, int max) {
			if (min == max) return min;
			if (max > min) return min + rng.Next(max - min);
			return max + 1 + rng.Next(min - max);
		}
		public static Vector3 insideUnitSphere {
			get {
				while (true) {
					Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f) return v;
				}
			}
		}
		public static Vector3 onUnitSphere {
			get {
				while (true) {
					Vector3 v = insideUnitSphere;
					float m = v.magnitude;
					if (m > 1e-4f) return v / m;
				}
			}
		}
	}

	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

	public static class Application {
		internal static string levelName = "";
		internal static int levelIndex = -1;
		public static string loadedLevelName { get { return levelName; } }
		public static ThreadPriority backgroundLoadingPriority = ThreadPriority.Normal;
		// the game writes dataPath + "/../Builds/...": both folders live in the data folder
		public static string dataPath {
			get {
				Directory.CreateDirectory(Path.Combine(Engine.DataFolder, "Builds"));
				string p = Path.Combine(Engine.DataFolder, "Data");
				Directory.CreateDirectory(p);
				return p;
			}
		}
		public static void LoadLevel(string name) { Engine.RequestLoad(name, null); }
		public static AsyncOperation LoadLevelAsync(string name) {
			AsyncOperation op = new AsyncOperation();
			Engine.RequestLoad(name, op);
			return op;
		}
		public static void Quit() { Engine.Quit(); }
	}

	public class AsyncOperation : YieldInstruction {
		internal float prog;
		internal bool done;
		public bool allowSceneActivation = true;
		public bool isDone { get { return done; } }
		public float progress { get { return prog; } }
	}

	public static class PlayerPrefs {
		static Dictionary<string, object> prefs;
		static string loadedFrom;
		static string FilePath { get { return Path.Combine(Engine.DataFolder, "PlayerPrefs.json"); } }

		static Dictionary<string, object> Prefs {
			get {
				if (prefs != null && loadedFrom == FilePath) return prefs;
				prefs = new Dictionary<string, object>();
				loadedFrom = FilePath;
				if (File.Exists(loadedFrom)) {
					try {
						foreach (KeyValuePair<string, JToken> kv in JObject.Parse(File.ReadAllText(loadedFrom))) {
							JToken v = kv.Value;
							if (v.Type == JTokenType.Integer) prefs[kv.Key] = (int)v;
							else if (v.Type == JTokenType.Float) prefs[kv.Key] = (float)v;
							else prefs[kv.Key] = (string)v;
						}
					} catch (Exception e) { Debug.LogError("PlayerPrefs: cannot read " + loadedFrom + ": " + e.Message); }
				}
				return prefs;
			}
		}
		internal static void Forget() { prefs = null; }

		public static void Save() {
			JObject o = new JObject();
			foreach (KeyValuePair<string, object> kv in Prefs) {
				if (kv.Value is int) o[kv.Key] = (int)kv.Value;
				else if (kv.Value is float) o[kv.Key] = new JValue((double)(float)kv.Value);
				else o[kv.Key] = (string)kv.Value;
			}
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			string tmp = FilePath + ".tmp";
			File.WriteAllText(tmp, o.ToString());
			File.Move(tmp, FilePath, true);
		}
		/// <summary>
		/// Each change is written to the file at once, whereas Unity holds changes in memory until
		/// Save or quitting.
		/// </summary>
		static void Set(string key, object value) { Prefs[key] = value; Save(); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) {
			object v; return Prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) {
			object v; return Prefs.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
		public static void DeleteAll() { Prefs.Clear(); Save(); }
	}

	public static class Debug {
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
		public static void Log(object message) { Engine.Log(Text(message)); }
		public static void LogWarning(object message) { Engine.Log("Warning: " + Text(message)); }
		public static void LogError(object message) { Engine.Log("Error: " + Text(message)); }
	}

	public static class Resources {
		/// <summary>
		/// Nothing is unloaded here and the operation is finished at once, while Unity frees
		/// unreferenced assets.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { prog = 1f, done = true }; }
	}

	public class ScriptableObject : Object {
		public static ScriptableObject CreateInstance(Type type) {
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = "";
			Messages.Call(so, "Awake", null);
			Messages.Call(so, "OnEnable", null);
			return so;
		}
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}

	// attributes
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute {
		/// <summary>
		/// Only the one- and two-type constructors exist here, so m_Type2 stays null, while Unity
		/// also takes three types.
		/// </summary>
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
	}
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) { }
	}
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}
