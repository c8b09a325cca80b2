/*
 * Keeps a floor label current by rewriting it from ArUtil.CreateFloorString whenever a floor is
 * entered, a raid begins or the tutorial begins; the event arguments are ignored.
 */
using UnityEngine;


public class ArFloorIndicator : MonoBehaviour {

	private const string		FIND_FLOOR_LABEL			= "Floor Indicator (Label)";
	
	private UILabel				_floorLabel;

	#region MonoBehaviour Functions
	private void Awake () {
		Transform				thisTransform 				= transform;
		
		// The label is looked up once by its child path; if no child has that name, Find returns
		// null and GetComponent throws here.
		_floorLabel 										= thisTransform.Find(FIND_FLOOR_LABEL).GetComponent<UILabel>();
	}
	
	private void OnEnable () {
		ArEventManager.Dungeon.OnFloorEntered 				+= OnFloorEntered;
		ArEventManager.Raid.OnRaidBegin 					+= OnRaidBegin;
		ArEventManager.Tutorial.OnTutorialBegin 			+= OnTutorialBegin;
	}
	
	private void OnDisable () {
		ArEventManager.Dungeon.OnFloorEntered 				-= OnFloorEntered;
		ArEventManager.Raid.OnRaidBegin 					-= OnRaidBegin;
		ArEventManager.Tutorial.OnTutorialBegin 			-= OnTutorialBegin;
	}
	#endregion MonoBehaviour Functions
	
	#region Event Handlers
	private void OnFloorEntered (ArFloor floor, ArFloorGenerator floorGenerator) {
		UpdateFloorIndicator();
	}
	
	private void OnRaidBegin (ArRoomData raid) {
		UpdateFloorIndicator();
	}
	
	private void OnTutorialBegin () {
		UpdateFloorIndicator();
	}
	#endregion Event Handlers
	
	#region Methods
	private void UpdateFloorIndicator () {
		_floorLabel.text 									= ArUtil.CreateFloorString();
	}
	#endregion Methods
}
