using UnityEngine;
using System;
using System.Reflection;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using Diagnostics = System.Diagnostics;

/// <summary>
/// Calls to the methods marked Conditional("DEBUG") are removed at compile time, argument
/// evaluation included, when DEBUG is not defined.
/// </summary>
public class ArDebug : MonoBehaviour {
	#region  Consts
	private const string NULL_STRING = "(null)";
	private const string DEBUG_PREFIX = "(D) ";
	private const string WARNING_PREFIX = "(W) ";
	private const string ERROR_PREFIX = "(E) ";
	private const float LOG_AREA_WIDTH = 300f;
	private const float LOG_AREA_HEIGHT = 400f;
	/// <summary>
	/// Size of the _storedLogs ring buffer.
	/// </summary>
	private const int LOGS_TO_STORE = 15;
	/// <summary>
	/// Seconds between watch refreshes, counted in scaled game time.
	/// </summary>
	public const float WATCH_UPDATE_FREQUENCY = 0.5f;
	/// <summary>
	/// Upper bound on the frame index in AppendStack, which starts at 2, so at most 6 method names
	/// are appended.
	/// </summary>
	public const int STACK_TRACE_MAX_DEPTH = 8;
	public const BindingFlags BASE_BINDING_FLAGS = BindingFlags.Public | BindingFlags.NonPublic;
	#endregion
	
	#region singleton
	
	private static ArDebug instance = null;
	#endregion
	
	#region static members
	
	/// <summary>
	/// Shared by AppendStack and UpdateWatchedValues; each clears Length first, so neither may run
	/// while the other is still building.
	/// </summary>
	private static List<WatchedMember> watchedMembers = new List<WatchedMember>(0);
	private static StringBuilder stringBuilder = new StringBuilder(0);
	#endregion
	
	#region public methods
	
	/// Assertion that an exception will be thrown when the condition is false
	[Diagnostics.Conditional("DEBUG")]
	public static void Assert(bool condition) {
		if (!condition) {
			// Throws a bare Exception, and only in builds where DEBUG is defined.
			throw new Exception();
		}
	}
	/// Assertion that an exception will be thrown with msg when the condition is false
	[Diagnostics.Conditional("DEBUG")]
	public static void Assert(bool condition, string msg) {
		if (!condition) {
			throw new Exception(msg);
		}
	}
	
	/// Deprecated: Use the Assert methods
	[Diagnostics.Conditional("DEBUG")]
	public static void Check(bool condition, string msg, bool logStack=false) {
	}
	
	/// Logs a message to the console.
	[Diagnostics.Conditional("DEBUG")]
	public static void Log(object obj, bool logStack=false) {
		// A null object is logged as "(null)" instead of calling ToString on it.
		string msg = obj != null ? obj.ToString() : NULL_STRING;
		Debug.Log(msg);
	}
	
	/// Logs a red error message to the console.
	[Diagnostics.Conditional("DEBUG")]
	public static void LogError(object obj, bool logStack=false) {
		string msg = obj != null ? obj.ToString() : NULL_STRING;
		Debug.LogError(msg);
	}
	
	/// Logs an orange warning message to the console.
	[Diagnostics.Conditional("DEBUG")]
	public static void LogWarning(object obj, bool logStack=false) {
		string msg = obj != null ? obj.ToString() : NULL_STRING;
		Debug.LogWarning(msg);
	}
	
	/// appends a stack trace to a debug message.
	[Diagnostics.Conditional("DEBUG")]
	private static void AppendStack(ref string msg) {
		if (msg == null) {
			return;
		}
		
		Diagnostics.StackTrace st = new Diagnostics.StackTrace();
		Diagnostics.StackFrame[] frames = st.GetFrames();
		stringBuilder.Length = 0;
		// Skips the first two frames, this method and its direct caller, and lists one method name
		// per line.
		for (int i = 2; i < frames.Length && i < STACK_TRACE_MAX_DEPTH; i++) {
			stringBuilder.AppendLine();
			stringBuilder.Append(frames[i].GetMethod().Name);
		}
		
		// msg is passed by ref, so the caller's string is replaced with the extended one.
		msg += stringBuilder.ToString();
	}
	
	/// Adds the specified member of an object to the watched members.
	/// tag: Will replace the display of the object name when displaying this watch.
	[Diagnostics.Conditional("DEBUG")]
	public static void Watch(object obj, string memberName, string tag=null) {
		// A null obj throws here, because GetType needs an instance.
		Type type = obj.GetType();
		BindingFlags bindings = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		MemberInfo[] members = type.GetMember(memberName, bindings);
		// Only the first match is watched; a name with no match leaves the array empty and
		// members[0] throws IndexOutOfRangeException.
		MemberInfo firstInfo = members[0];
		
		// The list keeps a reference to obj, so it stays reachable until Unwatch removes it.
		watchedMembers.Add(new WatchedMember(obj, firstInfo, false, tag));
	}
	
	/// Adds the specified static member of a type to the watched members.
	/// tag: Will replace the display of the type name when displaying this watch.
	[Diagnostics.Conditional("DEBUG")]
	public static void WatchStatic(Type type, string memberName, string tag=null) {
		BindingFlags bindings = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
		MemberInfo[] members = type.GetMember(memberName, bindings);
		MemberInfo firstInfo = members[0];
		
		// Static watches store a null obj; isStatic is what separates them from instance watches
		// whose object is null.
		watchedMembers.Add(new WatchedMember(null, firstInfo, true, tag));
	}
	
	/// Unwatches an object after Watch was called.
	[Diagnostics.Conditional("DEBUG")]
	public static void Unwatch(object instance, string memberName) {
		WatchedMember curEvent = null;
		for (int i = 0; i < watchedMembers.Count; i++) {
			curEvent = watchedMembers[i];
			// Matches by reference and member name; only the first match is removed, so a member
			// watched twice needs two calls.
			if (curEvent == null || curEvent.isStatic || curEvent.obj != instance || curEvent.memberInfo.Name != memberName) {
				continue;
			}
			// Returning right after the removal keeps the index loop from skipping or overrunning
			// entries.
			watchedMembers.Remove(curEvent);
			return;
		}
	}
	
	/// Unwatches a class after WatchStatic was called.
	[Diagnostics.Conditional("DEBUG")]
	public static void UnwatchStatic(Type type, string memberName) {
		WatchedMember curEvent = null;
		for (int i = 0; i < watchedMembers.Count; i++) {
			curEvent = watchedMembers[i];
			// Matches the type the member is declared on, as reported by reflection.
			if (curEvent == null || !curEvent.isStatic || curEvent.memberInfo.DeclaringType != type || curEvent.memberInfo.Name != memberName) {
				continue;
			}
			watchedMembers.Remove(curEvent);
			return;
		}
	}
	#endregion
	
	#region sequential method calls
	
	/// Destroys this instance if more than one ArDebug exists.
	[Diagnostics.Conditional("DEBUG")]
	void Awake() {
		if (instance == null) {
			instance = this;
		} else {
			// Destroy(this) removes only this component; its GameObject stays.
			Destroy(this);
		}
	}
	/// Enables this instance.
	[Diagnostics.Conditional("DEBUG")]
	void OnEnable() {
		StartCoroutine(RunWatchUpdates());
	}
	#endregion
	#region Helper classes and methods
	
	class WatchedMember {
		public object obj;
		public MemberInfo memberInfo;
		public bool isStatic;
		public string tag;
		
		public WatchedMember(object obj, MemberInfo memberInfo, bool isStatic, string tag) {
			this.obj = obj;
			this.memberInfo = memberInfo;
			this.isStatic = isStatic;
			this.tag = tag;
		}
	}
	
	/// builds a string of the watched members with their values
	[Diagnostics.Conditional("DEBUG")]
	void UpdateWatchedValues() {
		stringBuilder.Length = 0;
		foreach (WatchedMember curEvent in watchedMembers) {
			
			//common prefix
			if (curEvent.tag != null) {
				// A tag takes precedence over both the type name and the object's ToString.
				stringBuilder.Append(curEvent.tag);
			} else if (curEvent.isStatic) {
				stringBuilder.Append(curEvent.memberInfo.DeclaringType);
			} else if (curEvent.obj != null) {
				stringBuilder.Append(curEvent.obj);
			} else {
				stringBuilder.Append(NULL_STRING);
				stringBuilder.Append(" (");
				stringBuilder.Append(curEvent.memberInfo.DeclaringType);
				stringBuilder.Append(" )");
			}
						
			//object specific & suffix
			stringBuilder.Append(".");
			stringBuilder.Append(curEvent.memberInfo.Name);
			stringBuilder.Append(": ");
			
			object obj;
			if (curEvent.isStatic) {
				obj = null;
			} else {
				obj = curEvent.obj;
			}
			
			// An instance watch with a null object prints a placeholder, since GetValue on an
			// instance member needs a target.
			if (!curEvent.isStatic && curEvent.obj == null) {
				stringBuilder.Append("(Instance null)");
			} else {
				switch (curEvent.memberInfo.MemberType) {
				case MemberTypes.Field:
					stringBuilder.Append(((FieldInfo)curEvent.memberInfo).GetValue(obj));
					break;
				case MemberTypes.Property:
					// Null index arguments mean only non-indexed properties can be read.
					stringBuilder.Append(((PropertyInfo)curEvent.memberInfo).GetValue(obj, null));
					break;
				default:
					//Don't recognize it, so just say what it is
					stringBuilder.Append(curEvent.memberInfo.MemberType);
					stringBuilder.Append(" members are not currently supported by ArDebug.Watch.");
					break;
				}
			}
			stringBuilder.AppendLine();
		}
		// The finished text holds one line per watch, in the order the watches were added.
		_watchedString = stringBuilder.ToString();
	}
	
	/// Runs through the loop to query watched values
	IEnumerator RunWatchUpdates() {
		while (true) {
			UpdateWatchedValues();
			// WaitForSeconds uses scaled time, so a timeScale of 0 holds the loop here.
			yield return new WaitForSeconds(WATCH_UPDATE_FREQUENCY);
		}
	}
	
	/// Adds a new log to the storedLogs array
	[Diagnostics.Conditional("DEBUG")]
	void SetStoredLog(string log) {
		// The index advances before writing: the first log lands in slot 1, the 15th wraps to slot
		// 0, and after that the oldest slot is overwritten.
		_firstLogIndex++;
		if (_firstLogIndex >= LOGS_TO_STORE) {
			_firstLogIndex = 0;
		}
		_storedLogs[_firstLogIndex] = log;
	}
	
	#endregion
	
	#region display logs
	
	/// <summary>
	/// Slots never written stay null.
	/// </summary>
	private string[] _storedLogs = new string[LOGS_TO_STORE];
	private int _firstLogIndex;
	private string _watchedString = string.Empty;
	private Vector2 _watchScrollPos = Vector2.zero;
	private Vector2 _logScrollPos = Vector2.zero;
	#endregion
}
