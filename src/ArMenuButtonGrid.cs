/*
 * Gathers the grid's own TweenPosition and four ArMenuButton components, found under fixed child
 * paths, into public fields during Awake. Other scripts can read them in their Start.
 * FIND_BUTTON_5 is declared but never looked up, and the array has four slots.
 */
using UnityEngine;

public class ArMenuButtonGrid : MonoBehaviour 
{	
	private const string FIND_BUTTON_1 = "Button 1/SCREEN";
	private const string FIND_BUTTON_2 = "Button 2/SCREEN";
	private const string FIND_BUTTON_3 = "Button 3/SCREEN";
	private const string FIND_BUTTON_4 = "Button 4/SCREEN";
	private const string FIND_BUTTON_5 = "Button 5/SCREEN";
	
	[HideInInspector]
	public TweenPosition gridTween;
	
	[HideInInspector]
	public ArMenuButton[] menuButtons;

	void Awake()
	{
		Transform parent = transform;
		
		gridTween = parent.GetComponent<TweenPosition>();
		
		menuButtons = new ArMenuButton[4];
		
		// Each of these paths must exist below this transform, because the lookup result is used
		// directly.
		menuButtons[0] = parent.Find(FIND_BUTTON_1).GetComponent<ArMenuButton>();
		menuButtons[1] = parent.Find(FIND_BUTTON_2).GetComponent<ArMenuButton>();
		menuButtons[2] = parent.Find(FIND_BUTTON_3).GetComponent<ArMenuButton>();
		menuButtons[3] = parent.Find(FIND_BUTTON_4).GetComponent<ArMenuButton>();
	}
}
