// Stand-in for 2D Toolkit's sprites (tk2dBaseSprite, tk2dSprite, tk2dSpriteCollectionData): plain C#, values kept, nothing drawn.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Sprite names in id order; the host fills them for each placeholder collection (copied with the sprite).</summary>
[System.Serializable]
public class tk2dSpriteCollectionData {
	public List<string> spriteNames = new List<string>();

	public tk2dSpriteCollectionData(params string[] names) {
		spriteNames.AddRange(names);
	}

	/// <summary>Like the plug-in: an unknown name gives sprite id 0.</summary>
	public int GetSpriteIdByName(string name) {
		int i = spriteNames.IndexOf(name);
		return i < 0 ? 0 : i;
	}
}

public class tk2dBaseSprite : MonoBehaviour {
	public tk2dSpriteCollectionData collection = new tk2dSpriteCollectionData();
	public int spriteId;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
}

public class tk2dSprite : tk2dBaseSprite {
}
