// The host's input script: one command a line, "<seconds> <verb> <args>", fed to the Unity stand-in's input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace GameHost {
	public class InputScript {
		/// <summary>
		/// A parsed line: args are the words after the verb, with quoted words kept whole.
		/// </summary>
		private class Command { public float time; public string verb; public string[] args; }
		/// <summary>
		/// A finger pressed at start and lifted at end, both in seconds since the first Feed,
		/// moving in a straight line from `from` to `to`.
		/// </summary>
		private class Gesture { public int finger; public float start, end; public Vector2 from, to; }

		private readonly List<Command> _commands = new List<Command>();
		private readonly List<Gesture> _gestures = new List<Gesture>();
		/// <summary>
		/// Index into the time-sorted _commands of the next command to run; _start stays -1 until
		/// the first Feed sets it.
		/// </summary>
		private int _next;
		private float _start = -1f;

		/// <summary>
		/// The latest time any command or its gesture ends, e.g. "2 swipe 10 10 200 10 1.5" gives
		/// 3.5; Program runs one second past it.
		/// </summary>
		public float EndTime { get; private set; }

		public static InputScript Load(string path) { return Parse(File.ReadAllLines(path)); }

		public static InputScript Parse(IEnumerable<string> lines) {
			InputScript script = new InputScript();
			foreach (string raw in lines) {
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				List<string> words = Split(line);
				// The first word is the time and the second the verb, so a line with fewer than
				// two words throws here.
				Command c = new Command { time = F(words[0]), verb = words[1], args = words.GetRange(2, words.Count - 2).ToArray() };
				// The gesture's length is the verb's duration argument: the third for hold and
				// drag, the fifth for swipe.
				float length = c.verb == "hold" ? F(c.args[2]) : c.verb == "swipe" ? F(c.args[4]) : c.verb == "drag" ? F(c.args[2]) : 0f;
				script.EndTime = Math.Max(script.EndTime, c.time + length);
				script._commands.Add(c);
			}
			// Sorted by time so Feed can run commands by moving _next forward.
			script._commands.Sort((a, b) => a.time.CompareTo(b.time));
			return script;
		}

		/// Called before each frame: starts the commands whose time has come and moves the fingers.
		/// Times count from the first call.
		public void Feed(Runner runner) {
			if (_start < 0f) _start = runner.Time;
			float now = runner.Time - _start;
			// A copy, because finished gestures are removed while looping.
			foreach (Gesture g in _gestures.ToArray()) {
				// A finished gesture gets one last Move to its end point before Up, which frees
				// its finger number.
				if (now >= g.end) {
					HostInput.Move(g.finger, g.to.x, g.to.y);
					HostInput.Up(g.finger);
					_gestures.Remove(g);
				} else if (g.end > g.start) {
					// The fraction of the gesture done, e.g. start 1, end 3 and now 2 give
					// halfway.
					Vector2 p = Vector2.Lerp(g.from, g.to, (now - g.start) / (g.end - g.start));
					HostInput.Move(g.finger, p.x, p.y);
				}
			}
			// The small tolerance lets a command run on the frame whose time falls just under it;
			// every due command runs in this one call.
			while (_next < _commands.Count && _commands[_next].time <= now + 1e-4f) {
				Run(_commands[_next++], now);
			}
		}

		private void Run(Command c, float now) {
			string[] a = c.args;
			switch (c.verb) {
				case "tap": Finger(now, new Vector2(F(a[0]), F(a[1])), new Vector2(F(a[0]), F(a[1])), 0f); break;
				case "hold": Finger(now, new Vector2(F(a[0]), F(a[1])), new Vector2(F(a[0]), F(a[1])), F(a[2])); break;
				case "swipe": Finger(now, new Vector2(F(a[0]), F(a[1])), new Vector2(F(a[2]), F(a[3])), F(a[4])); break;
				case "click":
					try {
						// An optional second word picks the index-th active object at that path; a
						// missing object or camera only logs a warning.
						Vector2 p = Dump.ScreenPointOf(a[0], a.Length > 1 ? int.Parse(a[1], CultureInfo.InvariantCulture) : 0);
						Finger(now, p, p, 0f);
					} catch (ArgumentException e) {
						Debug.LogWarning("input script: " + e.Message);
					}
					break;
				case "drag":
					// a swipe from the screen point of one object to that of another
					try {
						Finger(now, Dump.ScreenPointOf(a[0]), Dump.ScreenPointOf(a[1]), F(a[2]));
					} catch (ArgumentException e) {
						Debug.LogWarning("input script: " + e.Message);
					}
					break;
				// Key names match case-insensitively; an unknown name throws.
				case "key": HostInput.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[0], true)); break;
				// The words are joined back with single spaces, so quote text to keep runs of
				// spaces.
				case "type": HostInput.Type(string.Join(" ", a)); break;
				case "pause": Engine.Pause(true); break;
				case "resume": Engine.Pause(false); break;
				case "quit": Engine.Quit(); break;
				case "dump": Dump.Print(); break;
				default: Debug.LogWarning("input script: unknown verb " + c.verb); break;
			}
		}

		private void Finger(float now, Vector2 from, Vector2 to, float length) {
			// Takes the lowest finger number no open gesture holds, so overlapping gestures press
			// separate fingers.
			int finger = 0;
			while (_gestures.Exists(g => g.finger == finger)) finger++;
			HostInput.Down(finger, from.x, from.y);
			// a tap lifts on the next frame
			_gestures.Add(new Gesture { finger = finger, start = now, end = now + Math.Max(length, 1e-3f), from = from, to = to });
		}

		/// <summary>
		/// Invariant culture, so "0.5" parses the same in any locale.
		/// </summary>
		private static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		// words split on spaces; "quoted words" stay whole
		private static List<string> Split(string line) {
			List<string> words = new List<string>();
			int i = 0;
			while (i < line.Length) {
				if (char.IsWhiteSpace(line[i])) { i++; continue; }
				int start;
				if (line[i] == '"') {
					// An unclosed quote takes the rest of the line; otherwise the i++ below steps
					// past the closing quote.
					start = ++i;
					while (i < line.Length && line[i] != '"') i++;
					words.Add(line.Substring(start, i - start));
					i++;
				} else {
					start = i;
					while (i < line.Length && !char.IsWhiteSpace(line[i])) i++;
					words.Add(line.Substring(start, i - start));
				}
			}
			return words;
		}
	}
}
