// The scenes Unity would load, built by the host from the game's own components with blank
// placeholder art: only the objects, paths, tags, layers and inspector values the code looks up.
using System;
using UnityEngine;

namespace GameHost {
	public static partial class Scenes {
		public static void RegisterAll() {
			Engine.RegisterScene("ResumeChecker", ResumeChecker);
		}

		/// A blank placeholder texture.
		public static Texture2D Blank(string name) {
			Texture2D texture = new Texture2D(4, 4);
			texture.name = name;
			return texture;
		}

		/// A camera object; the main one is tagged MainCamera.
		public static Camera MakeCamera(string name, bool main, bool orthographic = true, int cullingMask = -1) {
			GameObject go = new GameObject(name);
			if (main) go.tag = "MainCamera";
			Camera cam = go.AddComponent<Camera>();
			cam.orthographic = orthographic;
			cam.cullingMask = cullingMask;
			go.transform.position = new Vector3(0f, 0f, -10f);
			return cam;
		}

		/// J1 boot: the download screen and the expansion-file check.
		public static void ResumeChecker() {
			MakeCamera("Main Camera", true);
			GameObject checker = new GameObject("ResumeChecker");
			checker.AddComponent<ArResumeChecker>().downloadScreenImage = Blank("DownloadScreen");
		}
	}
}
