// Stand-in for UnityEngine's audio (AudioSource, AudioClip, AudioListener): plays no sound, but keeps settings and a play position that advances in real time.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class AudioClip : Object {
		int _samples, _frequency = 44100;

		// Unity 4's factory: the host makes placeholder clips of a given length with it.
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream) {
			AudioClip c = new AudioClip();
			c.name = name; c._samples = Math.Max(0, lengthSamples); c._frequency = Math.Max(1, frequency);
			return c;
		}

		public float length { get { return (float)_samples / _frequency; } }
	}

	public class AudioListener : Behaviour {
		static bool _pause;
		static float _volume = 1f;

		// Pausing freezes every source that does not ignore the listener pause.
		public static bool pause {
			get { return _pause; }
			set { if (_pause == value) return; AudioSource.CatchAll(); _pause = value; }
		}
		public static float volume { get { return _volume; } set { _volume = Mathf.Clamp01(value); } }
	}

	public class AudioSource : Behaviour {
		AudioClip _clip;
		float _volume = 1f, _pitch = 1f, _time, _last = float.NaN, _oneShotEnd;
		bool _playing, _paused, _awakePending;
		int? _self;	// instance id of the owner: a memberwise copy made by Instantiate starts stopped

		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public bool ignoreListenerPause;
		public int priority = 128;

		static readonly List<WeakReference<AudioSource>> all = new List<WeakReference<AudioSource>>();

		internal static void CatchAll() {
			for (int i = all.Count - 1; i >= 0; i--) {
				AudioSource s;
				if (all[i].TryGetTarget(out s)) s.Catch(); else all.RemoveAt(i);
			}
		}

		bool Audible { get { return _playing && !_paused && (ignoreListenerPause || !AudioListener.pause) && enabled && gameObject != null && gameObject.activeInHierarchy; } }

		// Brings the play position up to the present (realtimeSinceStartup x pitch); a clip that is
		// not looping stops at its end.
		void Catch() {
			if (_self != GetInstanceID()) {
				if (_self != null) { _playing = false; _paused = false; _time = 0; _oneShotEnd = 0; }
				all.Add(new WeakReference<AudioSource>(this));
				_self = GetInstanceID(); _last = float.NaN;
			}
			if (_awakePending && _clip != null) { _awakePending = false; if (playOnAwake) { _playing = true; _paused = false; _time = 0; } }
			float now = Time.realtimeSinceStartup;
			if (float.IsNaN(_last) || now < _last) { _last = now; return; }
			float dt = now - _last;
			_last = now;
			if (!Audible || _clip == null) return;
			_time += dt * Math.Abs(_pitch);
			float len = _clip.length;
			if (_time >= len) {
				if (loop && len > 0) _time %= len;
				else { _time = 0; _playing = false; }
			}
		}

		// Becoming active (or enabled) plays the clip when playOnAwake is set, read at the next look so
		// a clip given right after activation counts (it waits while there is no clip); becoming
		// inactive stops it.
		internal override void Activated() { Catch(); _awakePending = true; }
		internal override void Deactivated() { Catch(); _awakePending = false; _playing = false; _paused = false; _time = 0; _oneShotEnd = 0; }

		public AudioClip clip {
			get { return _clip; }
			set { Catch(); if (_clip != value) { _playing = false; _paused = false; _time = 0; } _clip = value; }
		}
		public float volume { get { return _volume; } set { _volume = Mathf.Clamp01(value); } }
		public float pitch { get { return _pitch; } set { Catch(); _pitch = value; } }
		public float time {
			get { Catch(); return _time; }
			set { Catch(); _time = _clip != null ? Mathf.Clamp(value, 0, _clip.length) : 0; }
		}
		public bool isPlaying { get { Catch(); return (_playing && !_paused) || Time.realtimeSinceStartup < _oneShotEnd; } }

		// Play resumes a paused source and restarts a playing one; a position set while stopped is kept.
		public void Play() {
			Catch(); _awakePending = false;
			if (_clip == null) return;
			if (_playing && !_paused) _time = 0;
			_playing = true; _paused = false;
		}
		public void Stop() { Catch(); _awakePending = false; _playing = false; _paused = false; _time = 0; _oneShotEnd = 0; }
		public void Pause() { Catch(); _awakePending = false; if (_playing) _paused = true; }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale) {
			Catch();
			if (clip == null) return;
			float p = Math.Max(Math.Abs(_pitch), 1e-3f);
			_oneShotEnd = Math.Max(_oneShotEnd, Time.realtimeSinceStartup + clip.length / p);
		}
	}
}
