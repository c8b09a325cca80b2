// Stand-in for UnityEngine's WWW and Ping (Unity is not available here): no network; requests go to a local stand-in server that records them in the data folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace UnityEngine {
	// Takes every request (a 200 with an empty body), appending one JSON line per request
	// (time, method, url, headers, body) to www-requests.log in Engine.DataFolder.
	internal static class StandInServer {
		internal const string LogFile = "www-requests.log";
		static readonly object gate = new object();

		internal static string LogPath { get { return Path.Combine(Engine.DataFolder, LogFile); } }

		internal static void Handle(string url, string method, IDictionary<string, string> headers, byte[] body) {
			var entry = new Dictionary<string, object>();
			entry["time"] = DateTime.UtcNow.ToString("o");
			entry["method"] = method;
			entry["url"] = url;
			entry["headers"] = headers;
			if (body != null) {
				string text;
				if (TryUtf8(body, out text)) entry["body"] = text; else entry["bodyBase64"] = Convert.ToBase64String(body);
			}
			lock (gate) {
				Directory.CreateDirectory(Engine.DataFolder);
				File.AppendAllText(LogPath, JsonConvert.SerializeObject(entry, Formatting.None) + "\n");
			}
		}

		static bool TryUtf8(byte[] b, out string text) {
			try { text = new UTF8Encoding(false, true).GetString(b); return true; } catch (ArgumentException) { text = null; return false; }
		}
	}

	// Completes at once: isDone is already true when the constructor returns.
	public class WWW {
		public WWW(string url, byte[] postData, Hashtable headers) {
			var h = new Dictionary<string, string>();
			if (headers != null) foreach (DictionaryEntry e in headers) h[Convert.ToString(e.Key)] = Convert.ToString(e.Value);
			StandInServer.Handle(url, postData != null ? "POST" : "GET", h, postData);
		}

		public bool isDone { get { return true; } }
	}

	// There is no network to reach: every ping completes at once with time 0.
	public sealed class Ping {
		public Ping(string address) { }
		public bool isDone { get { return true; } }
	}
}
