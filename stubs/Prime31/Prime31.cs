// Stand-in for the Prime31 Facebook and Twitter Android plug-ins (sign-in services): plain C#; sign-in always succeeds and posts are recorded in Engine.DataFolder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Prime31 {
	public enum FacebookSessionDefaultAudience {
		None,
		OnlyMe,
		Friends,
		Everyone
	}

	// The signed-in services live in social-sessions.txt, one name a line, like a token cache that outlives the run.
	// Each post is a line of social-posts.log; a post's image is saved beside it as social-post-N.png.
	static class SocialStore {
		const string SESSIONS_FILE = "social-sessions.txt";
		const string POSTS_FILE = "social-posts.log";

		static string PathOf(string file) {
			Directory.CreateDirectory(Engine.DataFolder);
			return Path.Combine(Engine.DataFolder, file);
		}

		static List<string> Sessions() {
			string path = PathOf(SESSIONS_FILE);
			return File.Exists(path) ? File.ReadAllLines(path).Where(l => l.Length > 0).ToList() : new List<string>();
		}

		public static bool IsSignedIn(string service) {
			return Sessions().Contains(service);
		}

		public static void SetSignedIn(string service, bool signedIn) {
			List<string> sessions = Sessions();
			sessions.Remove(service);
			if (signedIn) sessions.Add(service);
			File.WriteAllLines(PathOf(SESSIONS_FILE), sessions);
		}

		// Returns the post's id.
		public static string RecordPost(string service, string text, byte[] image) {
			string log = PathOf(POSTS_FILE);
			// With three lines already logged, the next post is twitter-4 (or facebook-4) and its
			// image is social-post-4.png.
			int n = File.Exists(log) ? File.ReadAllLines(log).Length + 1 : 1;
			string imageFile = "-";
			if (image != null) {
				imageFile = "social-post-" + n + ".png";
				File.WriteAllBytes(PathOf(imageFile), image);
			}
			string id = service + "-" + n;
			string line = id + "\t" + service + "\t" + imageFile + "\t" + (text ?? "").Replace("\r", " ").Replace("\n", " ");
			File.AppendAllText(log, line + Environment.NewLine);
			Debug.Log("[" + service + "] posted " + id + ": " + text);
			return id;
		}
	}

	public static class FacebookManager {
		public static event Action sessionOpenedEvent;
		public static event Action<string> loginFailedEvent;

		internal static void RaiseSessionOpened() {
			if (sessionOpenedEvent != null) sessionOpenedEvent();
		}
	}

	public static class FacebookAndroid {
		internal const string SERVICE = "facebook";

		/// <summary>
		/// Ignored in this stub; the plug-in sets up the Facebook SDK here.
		/// </summary>
		public static void init(bool printDebugLogs) {
		}

		public static bool isSessionValid() {
			return SocialStore.IsSignedIn(SERVICE);
		}

		public static void login() {
			loginWithReadPermissions(new string[0]);
		}

		/// <summary>
		/// The permissions are ignored and sessionOpenedEvent fires before this returns; the
		/// plug-in shows a login screen and reports the result later.
		/// </summary>
		public static void loginWithReadPermissions(string[] permissions) {
			SocialStore.SetSignedIn(SERVICE, true);
			FacebookManager.RaiseSessionOpened();
		}

		// Publish permission is granted with the session.
		public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience defaultAudience) {
		}

		public static void logout() {
			SocialStore.SetSignedIn(SERVICE, false);
		}
	}

	public class Facebook {
		static Facebook _instance;
		public static Facebook instance {
			get {
				if (_instance == null) _instance = new Facebook();
				return _instance;
			}
		}

		public void postMessage(string message, Action<string, object> completionHandler) {
			Post(message, null, completionHandler);
		}

		public void postImage(byte[] image, string message, Action<string, object> completionHandler) {
			Post(message, image, completionHandler);
		}

		/// <summary>
		/// The handler runs before the call returns, with the error or with a dictionary holding
		/// the post's id; the plug-in answers only after its Graph request.
		/// </summary>
		void Post(string message, byte[] image, Action<string, object> completionHandler) {
			string error = null;
			object result = null;
			if (!FacebookAndroid.isSessionValid()) {
				error = "no valid Facebook session";
			} else {
				result = new Dictionary<string, object> { { "id", SocialStore.RecordPost(FacebookAndroid.SERVICE, message, image) } };
			}
			if (completionHandler != null) completionHandler(error, result);
		}
	}

	public static class TwitterAndroidManager {
		public static event Action<string> loginDidSucceedEvent;
		public static event Action<string> loginDidFailEvent;
		public static event Action<object> requestSucceededEvent;
		public static event Action<string> requestFailedEvent;

		internal static void RaiseLogin(string username) {
			if (loginDidSucceedEvent != null) loginDidSucceedEvent(username);
		}

		internal static void RaiseRequest(object response, string error) {
			if (error == null) {
				if (requestSucceededEvent != null) requestSucceededEvent(response);
			} else if (requestFailedEvent != null) {
				requestFailedEvent(error);
			}
		}
	}

	public static class TwitterAndroid {
		const string SERVICE = "twitter";
		const string USERNAME = "player";

		public static void init(string consumerKey, string consumerSecret) {
		}

		public static bool isLoggedIn() {
			return SocialStore.IsSignedIn(SERVICE);
		}

		/// <summary>
		/// No dialog here: login succeeds at once with the fixed name player.
		/// </summary>
		public static void showLoginDialog() {
			SocialStore.SetSignedIn(SERVICE, true);
			TwitterAndroidManager.RaiseLogin(USERNAME);
		}

		public static void logout() {
			SocialStore.SetSignedIn(SERVICE, false);
		}

		public static void postUpdate(string status) {
			postUpdateWithImage(status, null);
		}

		public static void postUpdateWithImage(string status, byte[] image) {
			if (!isLoggedIn()) {
				TwitterAndroidManager.RaiseRequest(null, "not logged in to Twitter");
				return;
			}
			string id = SocialStore.RecordPost(SERVICE, status, image);
			TwitterAndroidManager.RaiseRequest(new Dictionary<string, object> { { "id_str", id }, { "text", status } }, null);
		}
	}

	public static class Utils {
		public static void logObject(object obj) {
			Debug.Log(obj == null ? "null" : JsonConvert.SerializeObject(obj, Formatting.Indented));
		}
	}
}
