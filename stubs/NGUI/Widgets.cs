// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite, UISlicedSprite, UIFilledSprite, UITexture, UISpriteAnimation, UIAtlas): plain C#, written from the game's calls; draws nothing.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIWidget : MonoBehaviour {
	protected Color mColor = Color.white;
	protected int mDepth = 0;

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { Color c = mColor; c.a = value; mColor = c; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }

	/// <summary>
	/// Empty in this stub; NGUI's widget resizes itself and snaps its position to whole screen
	/// pixels here.
	/// </summary>
	public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget {
	string mText = "";

	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UISprite : UIWidget {
	UIAtlas mAtlas;
	string mSpriteName = "";

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? ""; } }
}

public class UISlicedSprite : UISprite { }

public class UIFilledSprite : UISprite {
	float mFillAmount = 1f;

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UITexture : UIWidget {
	Material mMaterial;
	Texture mTexture;

	public Material material {
		get {
			if (mMaterial == null) mMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
			return mMaterial;
		}
		set { mMaterial = value; }
	}

	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
}

// Holds the material and sprite names; the artwork itself is not here.
public class UIAtlas : MonoBehaviour {
	[System.Serializable]
	public class Sprite {
		public string name = "";
	}

	public Material spriteMaterial;
	public List<Sprite> spriteList = new List<Sprite>();
}

// Cycles its UISprite through the atlas sprites whose names start with namePrefix.
[RequireComponent(typeof(UISprite))]
public class UISpriteAnimation : MonoBehaviour {
	public int framesPerSecond = 30;
	public bool loop = true;
	string mPrefix = "";

	UISprite mSprite;
	float mDelta;
	int mIndex;
	List<string> mNames = new List<string>();

	public string namePrefix { get { return mPrefix; } set { if (mPrefix != value) { mPrefix = value; RebuildList(); } } }

	void Start() { RebuildList(); }

	void Update() {
		if (mNames.Count < 2 || framesPerSecond <= 0) return;
		mDelta += Time.deltaTime;
		float rate = 1f / framesPerSecond;
		while (mDelta >= rate) {
			mDelta -= rate;
			if (mIndex + 1 >= mNames.Count) { if (!loop) { enabled = false; return; } mIndex = 0; }
			else mIndex++;
			mSprite.spriteName = mNames[mIndex];
		}
	}

	void RebuildList() {
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		mNames.Clear();
		mIndex = 0;
		if (mSprite == null || mSprite.atlas == null) return;
		foreach (UIAtlas.Sprite s in mSprite.atlas.spriteList)
			if (string.IsNullOrEmpty(mPrefix) || s.name.StartsWith(mPrefix)) mNames.Add(s.name);
		mNames.Sort();
		if (mNames.Count > 0) mSprite.spriteName = mNames[0];
	}
}
