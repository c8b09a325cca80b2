/*
 * Holds Inspector-assigned result-screen tweens, labels, objects and fireworks, and snaps a
 * position or alpha tween to its end value after clearing its finish callback and disabling it.
 */
using UnityEngine;

public class ArResultsObject : MonoBehaviour {

	public TweenPosition[] tweenPOS;
	public TweenAlpha[] tweenALPHA;
	public UILabel[] lerpValue;
	public GameObject[] objects;
	public ArParticles[] fireworks;

	public void ForceComplete(TweenPosition tweenPOS)
	{
		tweenPOS.onFinished = null;
		tweenPOS.enabled = false;
		tweenPOS.gameObject.transform.localPosition = tweenPOS.to;
	}

	public void ForceComplete(TweenAlpha tweenALPHA)
	{
		tweenALPHA.onFinished = null;
		tweenALPHA.enabled = false;
		tweenALPHA.alpha = tweenALPHA.to;
	}
}
