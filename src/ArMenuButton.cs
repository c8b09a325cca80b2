/*
 * Records clicks on a menu button so another object can poll them. Triggered returns whether a
 * click arrived since the last call and resets the flag, so each click is consumed once.
 */
using UnityEngine;

public class ArMenuButton : MonoBehaviour
{			
	public TweenPosition positionTween;
	
	public TweenAlpha alphaTween;
	
	public UILabel textName;
	
	[HideInInspector]
	public Transform textPosition;
	
	public GameObject parentObject;
	
	[HideInInspector]
	public bool triggerFlag;
	
	void Start()
	{
		// Without a label, textPosition stays null.
		if (textName != null)
			textPosition = textName.transform;
	}
	
	public void OnClick()
	{
		triggerFlag = true;
	}
	
	public bool Triggered()
	{
		bool flag = triggerFlag;
		triggerFlag = false;
		return flag;
	}
}
