// The renderer stand-in, as text: the loaded scene, the active hierarchy with screen positions,
// each visible UILabel's, GUIText's and text mesh's text, each slider's fill, how each object is
// drawn or heard where that is not the default (Drawn), and what OnGUI drew.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GameHost {
	public static class Dump {
		public static void Print() { Engine.Log(Text()); }

		public static string Text() {
			List<string> lines = new List<string> { "== dump: scene " + Application.loadedLevelName + " at " + Time.realtimeSinceStartup.ToString("0.00") + " s, timeScale " + Time.timeScale };
			IEnumerable<Transform> roots = UnityEngine.Object.FindObjectsOfType<Transform>()
				.Where(t => t.parent == null).OrderBy(t => t.GetInstanceID());
			foreach (Transform root in roots) Write(root, 0, lines);
			foreach (string drawn in GUI.DrawnThisFrame) lines.Add("GUI " + drawn);
			return string.Join("\n", lines);
		}

		private static void Write(Transform t, int depth, List<string> lines) {
			if (!t.gameObject.activeInHierarchy) return;
			string line = new string(' ', depth * 2) + t.name;
			Camera cam = CameraFor(t.gameObject);
			if (cam != null) {
				Vector3 p = cam.WorldToScreenPoint(t.position);
				line += " @(" + p.x.ToString("0") + "," + p.y.ToString("0") + ")";
			}
			UILabel label = t.GetComponent<UILabel>();
			if (label != null && label.enabled) line += " \"" + label.text + "\"";
			GUIText guiText = t.GetComponent<GUIText>();
			if (guiText != null && guiText.enabled) line += " \"" + guiText.text.Replace("\n", " | ") + "\"";
			tk2dTextMesh mesh = t.GetComponent<tk2dTextMesh>();
			if (mesh != null && mesh.text != "") line += " \"" + mesh.text + "\"";
			UISlider slider = t.GetComponent<UISlider>();
			if (slider != null) line += " [" + slider.sliderValue.ToString("0.000") + "]";
			lines.Add(line + Drawn(t));
			for (int i = 0; i < t.childCount; i++) Write(t.GetChild(i), depth + 1, lines);
		}

		/// How it is drawn, where that is not the default: scale and turn, sprite name, a filled
		/// sprite's fill and colour, texture queue and tint, bone and mesh tint, a quad's texture
		/// window, particles, what it plays.
		static string Drawn(Transform t) {
			string s = "";
			if (t.localScale != Vector3.one) s += " x" + V(t.localScale);
			if (t.localEulerAngles != Vector3.zero) s += " rot" + V(t.localEulerAngles);
			UISprite sprite = t.GetComponent<UISprite>();
			if (sprite != null && sprite.spriteName != "") s += " <" + sprite.spriteName + ">";
			UIFilledSprite filled = sprite as UIFilledSprite;
			if (filled != null) s += " fill " + filled.fillAmount.ToString("0.###") + " colour" + V((Vector4)filled.color);
			UITexture texture = t.GetComponent<UITexture>();
			if (texture != null) s += " queue " + texture.material.renderQueue + " tint" + V(texture.material.GetVector("_TintColor"));
			SmoothMoves.BoneAnimation rig = t.GetComponent<SmoothMoves.BoneAnimation>();
			Transform tinted = rig == null ? null : t.Cast<Transform>().FirstOrDefault(b => rig.GetBoneColor(b.name) != Color.white);
			if (tinted != null) s += " tint" + V((Vector4)rig.GetBoneColor(tinted.name));
			if (rig != null && rig.meshColor != Color.white) s += " mesh" + V((Vector4)rig.meshColor);
			MeshFilter mesh = t.GetComponent<MeshFilter>();
			Vector2[] uv = mesh != null && mesh.sharedMesh != null ? mesh.sharedMesh.uv : new Vector2[0];
			if (uv.Length == 4) s += " quad" + V(mesh.sharedMesh.bounds.size) + " uv" + V(uv[0]) + "-" + V(uv[2]);
			ParticleSystem particles = t.GetComponent<ParticleSystem>();
			if (particles != null && particles.particleCount > 0) s += " " + particles.particleCount + " particles" + V((Vector4)particles.startColor) + " size " + particles.startSize + " speed " + particles.startSpeed;
			foreach (AudioSource source in t.GetComponents<AudioSource>())
				if (source.isPlaying) s += " plays " + (source.clip != null ? source.clip.name : "a one-shot") + " at " + source.volume.ToString("0.##") + (source.mute ? " muted" : "");
			return s;
		}

		static string V(Vector4 v) { return "(" + v.x.ToString("0.###") + "," + v.y.ToString("0.###") + "," + v.z.ToString("0.###") + "," + v.w.ToString("0.###") + ")"; }
		static string V(Vector3 v) { return "(" + v.x.ToString("0.###") + "," + v.y.ToString("0.###") + "," + v.z.ToString("0.###") + ")"; }
		static string V(Vector2 v) { return "(" + v.x.ToString("0.###") + "," + v.y.ToString("0.###") + ")"; }

		/// The camera that draws this object's layer (the deepest one, as it is drawn on top).
		public static Camera CameraFor(GameObject go) {
			Camera best = null;
			foreach (Camera cam in UnityEngine.Object.FindObjectsOfType<Camera>()) {
				if (!cam.enabled || (cam.cullingMask & (1 << go.layer)) == 0) continue;
				if (best == null || cam.depth > best.depth) best = cam;
			}
			return best;
		}

		/// The screen point of the collider (or else the position) of the object at a hierarchy path;
		/// with an index, of the index-th active object at that path, oldest first (the pooled
		/// doors of a room share one name).
		public static Vector2 ScreenPointOf(string path, int index = 0) {
			GameObject go = index == 0 ? GameObject.Find(path) : FindAll(path).ElementAtOrDefault(index);
			if (go == null) throw new ArgumentException("no active object at " + path + (index == 0 ? "" : " #" + index));
			Camera cam = CameraFor(go);
			if (cam == null) throw new ArgumentException("no camera draws " + path);
			Collider col = go.GetComponent<Collider>();
			Vector3 world = col != null ? col.bounds.center : go.transform.position;
			Vector3 p = cam.WorldToScreenPoint(world);
			return new Vector2(p.x, p.y);
		}

		static IEnumerable<GameObject> FindAll(string path) {
			string[] names = path.Trim('/').Split('/');
			return UnityEngine.Object.FindObjectsOfType<Transform>()
				.Where(t => t.gameObject.activeInHierarchy && At(t, names, path.StartsWith("/")))
				.OrderBy(t => t.GetInstanceID()).Select(t => t.gameObject);
		}

		static bool At(Transform t, string[] names, bool rooted) {
			for (int i = names.Length - 1; i >= 0; i--, t = t.parent)
				if (t == null || t.name != names[i]) return false;
			return !rooted || t == null;
		}
	}
}
