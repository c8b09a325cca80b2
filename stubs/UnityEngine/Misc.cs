// Stand-in for the rest of UnityEngine the game touches (GUIText, TextAsset, ...): plain data holders.
using System;
using System.Text;

namespace UnityEngine {
	public class GUIText : Behaviour {
		public string text = "";
	}

	public class TextAsset : Object {
		readonly byte[] _bytes;
		public TextAsset() : this("") { }
		public TextAsset(string text) { _bytes = Encoding.UTF8.GetBytes(text ?? ""); name = ""; }
		public string text { get { return Encoding.UTF8.GetString(_bytes); } }
		public override string ToString() { return text; }
	}

	// Static state of the render/audio stand-ins, back to start (for Engine.Reset and tests).
	internal static class RenderAudioState {
		internal static void ResetInternal() {
			AudioListener.pause = false;
			AudioListener.volume = 1f;
			RenderTexture.active = null;
			Shader.globalMaximumLOD = int.MaxValue;
			Gizmos.color = Color.white;
		}
	}
}
