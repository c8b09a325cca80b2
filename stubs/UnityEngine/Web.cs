// Stand-in for UnityEngine's WWW and Ping (Unity is not available here): no network; requests go to a local stand-in server that records them in the data folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace UnityEngine {
	// Answers every request with 200 and an empty body, appending one JSON line per request
	// (time, method, url, headers, body) to www-requests.log in Engine.DataFolder.
	internal static class StandInServer {
		internal const string LogFile = "www-requests.log";
		static readonly object gate = new object();

		internal static string LogPath { get { return Path.Combine(Engine.DataFolder, LogFile); } }

		internal static byte[] Handle(string url, string method, IDictionary<string, string> headers, byte[] body, out Dictionary<string, string> responseHeaders) {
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
			responseHeaders = new Dictionary<string, string>();
			responseHeaders["STATUS"] = "HTTP/1.1 200 OK";
			responseHeaders["CONTENT-TYPE"] = "text/plain";
			responseHeaders["CONTENT-LENGTH"] = "0";
			return new byte[0];
		}

		static bool TryUtf8(byte[] b, out string text) {
			try { text = new UTF8Encoding(false, true).GetString(b); return true; } catch (ArgumentException) { text = null; return false; }
		}
	}

	// Completes at once: isDone is already true when the constructor returns.
	public class WWW : IDisposable {
		readonly string _url;
		byte[] _bytes = new byte[0];
		Dictionary<string, string> _responseHeaders = new Dictionary<string, string>();

		public WWW(string url) : this(url, null, (Hashtable)null) { }
		public WWW(string url, byte[] postData) : this(url, postData, (Hashtable)null) { }
		public WWW(string url, byte[] postData, Hashtable headers) {
			_url = url;
			var h = new Dictionary<string, string>();
			if (headers != null) foreach (DictionaryEntry e in headers) h[Convert.ToString(e.Key)] = Convert.ToString(e.Value);
			_bytes = StandInServer.Handle(url, postData != null ? "POST" : "GET", h, postData, out _responseHeaders);
		}

		public string url { get { return _url; } }
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public string error { get { return null; } }
		public byte[] bytes { get { return (byte[])_bytes.Clone(); } }
		public string text { get { return Encoding.UTF8.GetString(_bytes); } }
		public Dictionary<string, string> responseHeaders { get { return new Dictionary<string, string>(_responseHeaders); } }
		public void Dispose() { }
	}

	// There is no network to reach: every ping completes at once with time 0.
	public sealed class Ping {
		readonly string _ip;
		public Ping(string address) { _ip = address; }
		public bool isDone { get { return true; } }
		public int time { get { return 0; } }
		public string ip { get { return _ip; } }
	}
}
