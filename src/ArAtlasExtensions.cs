using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Atlas helpers for objects that need their own copy of a shared NGUI atlas.
/// </summary>
public static class ArAtlasExtensions {
	/// <summary>
	/// Copies the atlas's sprites and material onto target, so target can take a material of its
	/// own while the original keeps its one.
	/// </summary>
	public static void CopyTo(this UIAtlas atlas, ref UIAtlas target) {
		target.spriteMaterial = atlas.spriteMaterial;
		target.spriteList = new List<UIAtlas.Sprite>(atlas.spriteList);
	}
}
