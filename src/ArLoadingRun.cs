/*
 * Keeps a runner figure facing right and restarts animation 2 whenever it is not playing, so it
 * loops without end.
 */
using UnityEngine;

public class ArLoadingRun : MonoBehaviour 
{	
	private ArBoneAnimation _runningBone;
	
	void Start()
	{
		_runningBone = GetComponent<ArBoneAnimation>();
		_runningBone.FaceDirection(Vector3.right);
	}
	
	void Update()
	{
		if (!_runningBone.AnimationPlaying(2))
			_runningBone.PlayAnimation(2, false);
	}
}
