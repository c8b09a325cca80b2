// Stand-in for UnityEngine's renderers, meshes, materials and shaders (Unity is not available here): data holders that draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Shader : Object {
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
		public static int globalMaximumLOD = int.MaxValue;

		Shader() { }

		// Every shader name is "in the build" here: the same name gives the same Shader.
		public static Shader Find(string name) {
			if (name == null) return null;
			Shader s;
			if (!found.TryGetValue(name, out s) || s == null) { s = new Shader(); s.name = name; found[name] = s; }
			return s;
		}

		public int renderQueue {
			// Unity takes the queue from the shader's own Queue tag, but this stub guesses it from
			// the name. A name containing "Overlay" gives 4000, and an unmatched name gives 2000
			// whatever the shader declares.
			get {
				string n = name ?? "";
				if (n.IndexOf("Overlay", StringComparison.OrdinalIgnoreCase) >= 0) return 4000;
				if (n.IndexOf("Transparent", StringComparison.OrdinalIgnoreCase) >= 0 || n.IndexOf("Particles", StringComparison.OrdinalIgnoreCase) >= 0) return 3000;
				if (n.IndexOf("Cutout", StringComparison.OrdinalIgnoreCase) >= 0) return 2450;
				return 2000;
			}
		}
	}

	public class Material : Object {
		Shader _shader;
		int _renderQueue = -1;
		internal Object owner;	// the renderer that made this per-renderer copy
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		readonly Dictionary<string, Matrix4x4> matrices = new Dictionary<string, Matrix4x4>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

		public Material(Shader shader) { _shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source) { name = source.name; CopyFrom(source); }

		void CopyFrom(Material m) {
			_shader = m._shader; _renderQueue = m._renderQueue;
			foreach (var p in m.colors) colors[p.Key] = p.Value;
			foreach (var p in m.floats) floats[p.Key] = p.Value;
			foreach (var p in m.vectors) vectors[p.Key] = p.Value;
			foreach (var p in m.matrices) matrices[p.Key] = p.Value;
			foreach (var p in m.textures) textures[p.Key] = p.Value;
			foreach (var p in m.offsets) offsets[p.Key] = p.Value;
			foreach (var p in m.scales) scales[p.Key] = p.Value;
		}

		public Shader shader { get { return _shader; } set { _shader = value; } }
		// -1 (the default) reads back the shader's queue, as Unity does.
		public int renderQueue {
			get { return _renderQueue >= 0 ? _renderQueue : (_shader != null ? _shader.renderQueue : 2000); }
			set { _renderQueue = value; }
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public void SetColor(string n, Color c) { colors[n] = c; vectors.Remove(n); }
		public Color GetColor(string n) {
			Color c; if (colors.TryGetValue(n, out c)) return c;
			Vector4 v; if (vectors.TryGetValue(n, out v)) return new Color(v.x, v.y, v.z, v.w);
			return n == "_Color" ? Color.white : new Color(0, 0, 0, 0);
		}
		public void SetVector(string n, Vector4 v) { vectors[n] = v; colors.Remove(n); }
		public Vector4 GetVector(string n) {
			Vector4 v; if (vectors.TryGetValue(n, out v)) return v;
			Color c = GetColor(n); return new Vector4(c.r, c.g, c.b, c.a);
		}
		public void SetFloat(string n, float f) { floats[n] = f; }
		public void SetMatrix(string n, Matrix4x4 m) { matrices[n] = m; }
		public void SetTexture(string n, Texture t) { textures[n] = t; }
		public Texture GetTexture(string n) { Texture t; return textures.TryGetValue(n, out t) ? t : null; }
	}

	public class Renderer : Component {
		Material[] _shared = new Material[0];
		bool _enabled = true;
		int? _self;	// instance id of the owner: a memberwise copy made by Instantiate sees another id
		void Own() { if (_self != GetInstanceID()) { _self = GetInstanceID(); _shared = (Material[])_shared.Clone(); } }

		public bool enabled { get { return _enabled; } set { _enabled = value; } }

		public Material sharedMaterial {
			get { return _shared.Length > 0 ? _shared[0] : null; }
			set { Own(); if (_shared.Length == 0) _shared = new Material[1]; _shared[0] = value; }
		}
		// First access makes this renderer its own copy of the shared material, as Unity does.
		public Material material {
			get { return Instance(0); }
			set { sharedMaterial = value; }
		}
		Material Instance(int i) {
			if (i >= _shared.Length) return null;
			Material m = _shared[i];
			if (m == null || ReferenceEquals(m.owner, this)) return m;
			Own();
			Material copy = new Material(m);
			copy.name = m.name + " (Instance)";
			copy.owner = this;
			_shared[i] = copy;
			return copy;
		}
	}

	public class MeshRenderer : Renderer { }
	public class LineRenderer : Renderer {
		Vector3[] _positions = new Vector3[2];
		int? _self;	// instance id of the owner: a memberwise copy made by Instantiate sees another id
		public float startWidth = 1f, endWidth = 1f;
		public Color startColor = Color.white, endColor = Color.white;

		public void SetVertexCount(int count) { Array.Resize(ref _positions, Math.Max(0, count)); }
		public void SetPosition(int index, Vector3 position) {
			if (_self != GetInstanceID()) { _self = GetInstanceID(); _positions = (Vector3[])_positions.Clone(); }
			if (index < 0 || index >= _positions.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
			_positions[index] = position;
		}
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
	}

	public class TrailRenderer : Renderer {
		public float time = 5f;
	}

	public class MeshFilter : Component {
		Mesh _mesh;
		public Mesh sharedMesh { get { return _mesh; } set { _mesh = value; } }
	}

	public class Mesh : Object {
		Vector3[] _vertices = new Vector3[0], _normals = new Vector3[0];
		Vector2[] _uv = new Vector2[0];
		Color[] _colors = new Color[0];
		int[] _triangles = new int[0];
		Bounds _bounds;

		public Mesh() { name = ""; }

		// Unity keeps the mesh unchanged and logs an error when a per-vertex array has the wrong
		// length or a triangle index is out of range; the stand-in does the same.
		bool Fits(int length, string what) {
			if (length == 0 || length == _vertices.Length) return true;
			Debug.LogError("Mesh." + what + " is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
			return false;
		}

		public Vector3[] vertices {
			get { return (Vector3[])_vertices.Clone(); }
			set {
				Vector3[] v = value ?? new Vector3[0];
				if (v.Length < _vertices.Length) {
					foreach (int t in _triangles) if (t >= v.Length) { Debug.LogError("Mesh.vertices is too small. The supplied vertex array has less vertices than are referenced by the triangles array."); return; }
				}
				bool same = v.Length == _vertices.Length;
				_vertices = (Vector3[])v.Clone();
				if (!same) { _normals = new Vector3[0]; _uv = new Vector2[0]; _colors = new Color[0]; }
				RecalculateBounds();
			}
		}
		public Vector2[] uv { get { return (Vector2[])_uv.Clone(); } set { Vector2[] v = value ?? new Vector2[0]; if (Fits(v.Length, "uv")) _uv = (Vector2[])v.Clone(); } }
		public int[] triangles {
			get { return (int[])_triangles.Clone(); }
			set {
				int[] t = value ?? new int[0];
				if (t.Length % 3 != 0) { Debug.LogError("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3."); return; }
				foreach (int i in t) if (i < 0 || i >= _vertices.Length) { Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices."); return; }
				_triangles = (int[])t.Clone();
			}
		}
		public Bounds bounds { get { return _bounds; } set { _bounds = value; } }

		public void RecalculateBounds() {
			if (_vertices.Length == 0) { _bounds = new Bounds(); return; }
			Vector3 min = _vertices[0], max = _vertices[0];
			foreach (Vector3 v in _vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
			_bounds = new Bounds((min + max) * 0.5f, max - min);
		}

		// Area-weighted face normals summed per vertex, then normalised.
		public void RecalculateNormals() {
			Vector3[] n = new Vector3[_vertices.Length];
			for (int i = 0; i + 2 < _triangles.Length; i += 3) {
				int a = _triangles[i], b = _triangles[i + 1], c = _triangles[i + 2];
				Vector3 f = Vector3.Cross(_vertices[b] - _vertices[a], _vertices[c] - _vertices[a]);
				n[a] += f; n[b] += f; n[c] += f;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			_normals = n;
		}
	}

	public static class Graphics {
		// Copies the source pixels into the destination texture (null means the screen: nothing).
		public static void Blit(Texture source, RenderTexture dest) { Copy(source, dest); }
		/// <summary>
		/// This stub ignores mat and pass and copies the pixels unchanged. Unity draws the source
		/// through that material's shader pass.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { Copy(source, dest); }
		static void Copy(Texture source, RenderTexture dest) {
			if (source == null || dest == null || ReferenceEquals(source, dest)) return;
			dest.CopyFrom(source);
		}
	}

	public static class Gizmos {
		public static Color color = Color.white;
		/// <summary>
		/// This stub draws nothing, whereas Unity draws a wireframe cube in the Scene view in
		/// Gizmos.color when it is called from a gizmo callback.
		/// </summary>
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}
}
