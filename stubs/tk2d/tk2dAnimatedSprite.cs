// Stand-in for 2D Toolkit's tk2dAnimatedSprite and its animation library: plain C#, clips run on Time.deltaTime and report their end.
using UnityEngine;

/// <summary>A clip: length is frames / fps (1 s by default).</summary>
public class tk2dSpriteAnimationClip {
	public int frameCount = 1;
	public float fps = 1f;
	public bool loop;
	public float length { get { return fps > 0f ? frameCount / fps : 0f; } }
}

public class tk2dSpriteAnimation {
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];
}

public class tk2dAnimatedSprite : tk2dSprite {
	public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);

	public tk2dSpriteAnimation anim;
	public int clipId;
	public AnimationCompleteDelegate animationCompleteDelegate;

	bool _playing;
	float _clipTime;

	tk2dSpriteAnimationClip CurrentClip {
		get { return anim != null && clipId >= 0 && clipId < anim.clips.Length ? anim.clips[clipId] : null; }
	}

	/// <summary>Plays the current clip from its start.</summary>
	public void Play() {
		_playing = true;
		_clipTime = 0f;
	}

	void Update() {
		if (!_playing) return;
		_clipTime += Time.deltaTime;
		tk2dSpriteAnimationClip clip = CurrentClip;
		float length = clip != null ? clip.length : 1f;
		if (clip != null && clip.loop) {
			if (length > 0f) _clipTime %= length;
			return;
		}
		if (_clipTime >= length) {
			_playing = false;
			if (animationCompleteDelegate != null) animationCompleteDelegate(this, clipId);
		}
	}
}
