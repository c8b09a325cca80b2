// Stand-in for 2D Toolkit's tk2dTextMesh: plain C#, keeps text, colour and scale; nothing drawn.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour {
	string _text = "";
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	public string text {
		get { return _text; }
		set { _text = value ?? ""; }
	}

	/// <summary>Would rebuild the mesh from text/colour/scale; there is no mesh here.</summary>
	public void Commit() {
	}
}
