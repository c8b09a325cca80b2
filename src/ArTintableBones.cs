/*
 * Tints the named bones and the mesh of the BoneAnimation on the same object, and keeps the last
 * bone tint and weight so that flashes can restore them. Each set or flash call turns the
 * animation's color updating on, applies the colors, then starts RunStopColors to turn updating
 * off after the frame ends, unless always-on updating was recorded. Awake must run first, because
 * every method uses _animation.
 */
using System.Collections;
using SmoothMoves;
using UnityEngine;

public class ArTintableBones : MonoBehaviour
{
public string[] tintBoneNames;

private BoneAnimation _animation;
/// <summary>
/// Copied from the animation in Awake, or set through updateColors. While it is true, RunStopColors
/// leaves updating on unless it is called with an override.
/// </summary>
private bool _alwaysUpdateColors;		// record when and if we want this always on



public Color boneTint = Color.white;
public float tintBlendWeight = 1.0f;


public bool updateColors
{
	get { return _animation.updateColors; }
	// Setting the property here also makes that choice hold against later stop requests.
	set	{ _animation.updateColors = value; _alwaysUpdateColors = value; }
}


public ArTintableBones()
{
}



void Awake()
{
	_animation = GetComponent<BoneAnimation>();
	_alwaysUpdateColors = _animation.updateColors;
}


void OnEnable()
{
	StartCoroutine(RunInitialize());
}

IEnumerator RunInitialize()
{
	// Waits until the frame ends, so the first animation update has run before the tint is
	// applied.
	yield return new WaitForEndOfFrame();
	Initialize();
}


/// <summary>
/// Called during RunInitialize, after the first bone animation Update()!
/// </summary>
protected virtual void Initialize()
{
	if (boneTint != Color.white && tintBlendWeight > 0)
		SetBoneTint(boneTint, tintBlendWeight);
}




#region Tint

public void SetBoneTint(Color tint, float weight = -1)
{
	_animation.updateColors = true;
	boneTint = tint;
	// A weight of -1 keeps the stored tintBlendWeight.
	if (weight != -1)
		tintBlendWeight = weight;

	foreach (var bone in tintBoneNames)
		_animation.SetBoneColor(bone, boneTint, tintBlendWeight);
	
	StartCoroutine(RunStopColors());	
}


public void FlashBoneTint(Color tint, float time, float weight = -1)
{
	StartCoroutine(DoFlashBoneTint(tint, time, weight));		
}


public void FlashMeshColor(Color color, float time)
{
	StartCoroutine(DoFlashMeshColor(color, time));
}

public void SetMeshColor(Color color)
{
	_animation.updateColors = true;
	_animation.SetMeshColor(color);
	StartCoroutine(RunStopColors());
}




public void StopColors(bool overrideAlwaysUpdate = false)
{
	StartCoroutine(RunStopColors(overrideAlwaysUpdate));	
}

IEnumerator RunStopColors(bool overrideAlwaysUpdate = false)
{
	if (_alwaysUpdateColors && !overrideAlwaysUpdate)
		yield break;

	yield return new WaitForEndOfFrame();   // wait for it to take effect
	
	_animation.updateColors = false;
	// Only an override clears the always-on record, so later stop requests then switch updating
	// off as usual.
	if (overrideAlwaysUpdate)
		_alwaysUpdateColors = false;
}


private IEnumerator DoFlashBoneTint(Color tint, float time, float weight)
{
	_animation.updateColors = true;
	
	var flashWeight = tintBlendWeight;
	if (weight != -1)
		flashWeight = weight;

	foreach (var name in tintBoneNames)
		_animation.SetBoneColor(name, tint, flashWeight);

	yield return new WaitForSeconds(time);
	// Restores the stored tint, because the flash never changed boneTint or tintBlendWeight.
	SetBoneTint(boneTint, tintBlendWeight);
}



private IEnumerator DoFlashMeshColor(Color color, float time)
{
	_animation.updateColors = true;
	_animation.SetMeshColor(color);
	yield return new WaitForSeconds(time);
	_animation.SetMeshColor(Color.white);
	StartCoroutine(RunStopColors());
}

#endregion

}
