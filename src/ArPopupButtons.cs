/*
 * When clicked with an action assigned, hides the teleporter or progression panel for those button
 * types, runs the action, then re-enables drag and drop; a click with no action does nothing. Only
 * generic buttons show the blackout.
 */
using UnityEngine;
using System;

public class ArPopupButtons : MonoBehaviour {
	
	public enum ButtonType{
		GENERIC,
		TELEPORTER,
		PROGRESSION
		
	}
   
	public Action popupAction;
	public GameObject buttonBlackout;
	public ButtonType buttonType;
	
	void OnClick(){
		if (popupAction != null){
			if (buttonType == ButtonType.TELEPORTER){
				ArManagerReferences.popupManager.teleporterPieces.SetActive(false);
			}else if (buttonType == ButtonType.PROGRESSION){
				ArManagerReferences.popupManager.progressionPieces.SetActive(false);
			}
			popupAction();
			if (ArManagerReferences.dragDropControls != null){
				ArManagerReferences.dragDropControls.canDragDrop = true;
			}
		}
	}

	public void TriggerBlackout(){
		if (buttonType == ButtonType.GENERIC){
			buttonBlackout.SetActive(true);
		}
	}
	
}
