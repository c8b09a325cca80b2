// Stand-in for UnityEngine's ParticleSystem (Unity is not available here): keeps its settings and counts particles in game time, draws nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class ParticleSystem : Component {
		public struct Particle {
			public Vector3 position;
			public Vector3 velocity;
			public float lifetime;
			public float startLifetime;
			public float size;
			public Color32 color;
		}

		public float startLifetime = 5f;
		public float startSpeed = 5f;
		public float startSize = 1f;
		public Color startColor = Color.white;
		public float emissionRate = 10f;
		public bool enableEmission = true;
		public float gravityModifier;
		public float duration = 5f;
		public bool loop = true;
		public bool playOnAwake = true;
		public int maxParticles = 1000;

		bool _playing, _paused, _awakePending;
		float _playTime, _emitCarry, _last = float.NaN;
		List<Particle> _particles = new List<Particle>();
		int? _self;	// instance id of the owner: a memberwise copy made by Instantiate sees another id

		bool Playing { get { return _playing; } set { _playing = value; } }

		// Becoming active starts the system afresh; whether it plays (playOnAwake) is read at the
		// next look, so settings made right after activation count.
		internal override void Activated() {
			Catch();
			_particles = new List<Particle>(); _playing = false; _paused = false; _playTime = 0; _emitCarry = 0;
			_awakePending = true;
		}
		internal override void Deactivated() {
			Catch();
			_particles.Clear(); _playing = false; _paused = false; _awakePending = false;
		}

		// Advances the simulation by the game time passed since the last look.
		void Catch() {
			if (_self != GetInstanceID()) { _self = GetInstanceID(); _particles = new List<Particle>(); _playing = false; _paused = false; _playTime = 0; _emitCarry = 0; _last = float.NaN; _awakePending = false; }
			if (_awakePending) { _awakePending = false; _playing = playOnAwake; }
			float now = Time.time;
			if (float.IsNaN(_last) || now < _last) { _last = now; return; }
			float dt = now - _last;
			_last = now;
			if (dt > 0 && !_paused && gameObject != null && gameObject.activeInHierarchy) Advance(dt);
		}

		void Advance(float dt) {
			const float step = 1f / 30f;
			while (dt > 1e-6f) { float s = Math.Min(step, dt); StepOnce(s); dt -= s; }
		}

		void StepOnce(float dt) {
			// Gravity here is always 9.81 straight down on y, scaled by gravityModifier; Unity
			// scales its Physics.gravity setting instead, so a changed physics gravity has no
			// effect in this stub.
			Vector3 gravity = new Vector3(0, -9.81f, 0) * gravityModifier * dt;
			for (int i = _particles.Count - 1; i >= 0; i--) {
				Particle p = _particles[i];
				p.lifetime -= dt;
				if (p.lifetime <= 0) { _particles.RemoveAt(i); continue; }
				p.velocity += gravity;
				p.position += p.velocity * dt;
				_particles[i] = p;
			}
			if (!Playing) return;
			_playTime += dt;
			if (!loop && _playTime > duration) { Playing = false; return; }
			if (!enableEmission || emissionRate <= 0) return;
			_emitCarry += emissionRate * dt;
			int n = (int)_emitCarry;
			_emitCarry -= n;
			EmitN(n);
		}

		void EmitOne(Vector3 pos, Vector3 vel, float size, float life, Color32 color) {
			if (_particles.Count >= maxParticles) return;
			Particle p = new Particle();
			p.position = pos; p.velocity = vel; p.size = size; p.lifetime = life; p.startLifetime = life; p.color = color;
			_particles.Add(p);
		}

		public int particleCount { get { Catch(); return _particles.Count; } }

		IEnumerable<ParticleSystem> Systems(bool withChildren) {
			yield return this;
			if (!withChildren) yield break;
			foreach (ParticleSystem s in GetComponentsInChildren<ParticleSystem>(true)) if (!ReferenceEquals(s, this)) yield return s;
		}

		public void Play() { Play(true); }
		public void Play(bool withChildren) {
			foreach (ParticleSystem s in Systems(withChildren)) {
				s.Catch();
				if (!s.Playing || s._paused) { if (!s._paused) { s._playTime = 0; s._emitCarry = 0; } s.Playing = true; s._paused = false; }
			}
		}
		public void Stop(bool withChildren) {
			foreach (ParticleSystem s in Systems(withChildren)) { s.Catch(); s.Playing = false; s._paused = false; s._playTime = 0; }
		}
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) {
			foreach (ParticleSystem s in Systems(withChildren)) { s.Catch(); s._particles.Clear(); }
		}
		// Fast-forwards by t seconds from a fresh start, then leaves the system paused (Play resumes).
		public void Simulate(float t) { Simulate(t, true, true); }
		public void Simulate(float t, bool withChildren, bool restart) {
			foreach (ParticleSystem s in Systems(withChildren)) {
				s.Catch();
				if (restart) { s._particles.Clear(); s._playTime = 0; s._emitCarry = 0; }
				s.Playing = true;
				s.Advance(t);
				s._paused = true;
			}
		}

		// Particles live in the system's local space, moving along its forward axis.
		void EmitN(int count) {
			// Every particle starts at the local origin with the same speed, size, lifetime and
			// colour, moving straight along forward; Unity spreads particles by the system's
			// emission shape (a cone by default) and draws values from its start curves.
			for (int i = 0; i < count; i++) EmitOne(Vector3.zero, Vector3.forward * startSpeed, startSize, startLifetime, startColor);
		}

		public int GetParticles(Particle[] particles) {
			Catch();
			int n = Math.Min(particles.Length, _particles.Count);
			for (int i = 0; i < n; i++) particles[i] = _particles[i];
			return n;
		}
		public void SetParticles(Particle[] particles, int size) {
			Catch();
			_particles.Clear();
			for (int i = 0; i < Math.Min(size, particles.Length); i++) if (particles[i].lifetime > 0) _particles.Add(particles[i]);
		}
	}
}
