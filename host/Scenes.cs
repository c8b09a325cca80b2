// The scenes Unity would load, built by the host from the game's own components with blank
// placeholder art: only the objects, paths, tags, layers and inspector values the code looks up.
using System;
using System.Reflection;
using UnityEngine;

namespace GameHost {
	/// Marks a builder of Scenes as the scene of its name.
	[AttributeUsage(AttributeTargets.Method)]
	public class SceneAttribute : Attribute { }

	public static partial class Scenes {
		/// Registers every builder marked [Scene] under its method's name.
		public static void RegisterAll() {
			foreach (MethodInfo method in typeof(Scenes).GetMethods(BindingFlags.Public | BindingFlags.Static)) {
				if (method.GetCustomAttribute<SceneAttribute>() != null) {
					Engine.RegisterScene(method.Name, (Action)Delegate.CreateDelegate(typeof(Action), method));
				}
			}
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

		/// The boot: the download screen and the expansion-file check.
		[Scene]
		public static void ResumeChecker() {
			MakeCamera("Main Camera", true);
			GameObject checker = new GameObject("ResumeChecker");
			checker.AddComponent<ArResumeChecker>().downloadScreenImage = Blank("DownloadScreen");
		}
	}
}
