/*
 * Builds and shows four kinds of popup from panels placed under three inspector-assigned roots: a
 * generic prompt with a variable row of buttons and optional text input, a teleporter or
 * Wreckursion choice that share one panel, and a progression unlock notice. Awake looks up every
 * label, button and grid by child path once, and all later calls rely on those references. Each
 * Create method fills in text and button actions, pauses under the popup source, shows its panel,
 * disables drag and drop and raises the popup-opened event. HidePopup closes only the generic
 * panel; the other panels are hidden by the clicked ArPopupButtons.
 */
using UnityEngine;
using System;

/******************************************************************************
 * OVERVIEW: Due to the widespread use of popups, we have a manager to
 * create, update, hide, and close Popups.
 * 
 * The typical player will encounter a prompt popup that has one or more options.
 * Moreover, there are other forms of Popups such as Wreckursion, Progression and
 * Teleporter popups that follow a specific behavior and can be created quickly
 * through the C# code.
 */

public class ArPopupManager : MonoBehaviour {
	

	//	Used to space the buttons evenly across the popup background.
	const float POPUP_BACKGROUND_WIDTH = 1020f;
	/// <summary>
	/// The spacing math in UpdateButton and CreateInputPopup treats each button as this wide inside
	/// the background width.
	/// </summary>
	const float POPUP_BUTTON_WIDTH = 195f;

	/// <summary>
	/// Child paths passed to Transform.Find in Awake; if an object is renamed, Find returns null
	/// and Awake throws on the following member access.
	/// </summary>
	const string FIND_GENERIC_BUTTON_ANCHOR = "Anchor (Buttons)";
	const string FIND_GENERIC_TEXT_BOX = "Popup Text";

	const string FIND_TELEPORTER_BUTTON_GRID = "Teleporter Button Grid";
	/// <summary>
	/// Buttons 1, 2 and 3 of each grid are stored at indices 0, 1 and 2, which is the order
	/// callers' action arrays must follow.
	/// </summary>
	const string FIND_TELEPORTER_RETURN_OBJECT =
		"Teleporter Button Grid/Button 1/Return Button (Sprite)";
	const string FIND_TELEPORTER_CONTINUE_OBJECT =
		"Teleporter Button Grid/Button 2/Continue Button (Sprite)";
	const string FIND_TELEPORTER_CANCEL_OBJECT =
		"Teleporter Button Grid/Button 3/Cancel Button (Sprite)";

	const string FIND_WRECKURSION_BUTTON_GRID = "Wreckursion Button Grid";
	const string FIND_WRECKURSION_RETURN_BUTTON =
		"Wreckursion Button Grid/Button 1/Return Button (Sprite)";
	/// <summary>
	/// Label under the Wreckursion return button, whose text CreateWreckursionPopup replaces at
	/// depth 15.
	/// </summary>
	const string FIND_WRECKURSION_FOR_END =
		"Wreckursion Button Grid/Button 1/Return Description (Label)";
	const string FIND_WRECKURSION_CONTINUE_BUTTON =
		"Wreckursion Button Grid/Button 2/Continue Button (Sprite)";
	const string FIND_WRECKURSION_CANCEL_BUTTON =
		"Wreckursion Button Grid/Button 3/Cancel Button (Sprite)";

	const string FIND_PROGRESSION_TEXT = "Progression Text";
	const string FIND_PROGRESSION_HEADER = "Progression Header";
	const string FIND_PROGRESSION_EQUIP = "Progression Equip";
	const string FIND_PROGRESSION_BUTTON = "Progression Button";
	
	/* INSPECTOR FIELDS */
	public GameObject genericPieces;
	public GameObject teleporterPieces;
	public GameObject progressionPieces;

	// POP-UP CREATION FIELDS
	public GameObject prefabButton;

	/// <summary>
	/// The anchor's children are the current generic prompt buttons.
	/// </summary>
	GameObject _buttonAnchor;
	UILabel _textBox;
	UIInputSaved _textInput;

	UILabel _progressionText;
	UILabel _progressionHeader;
	ArEquipmentHolder _progressionEquip;
	ArPopupButtons _progressionButton;
	
	/// <summary>
	/// Three fixed buttons per grid, reused by every teleporter or Wreckursion popup; only their
	/// actions change.
	/// </summary>
	ArPopupButtons[] _teleporterButtons;
	ArPopupButtons[] _wreckursionButtons;
	
	GameObject _teleporterButtonGrid;
	GameObject _wreckursionButtonGrid;
	UILabel _wreckursionEndLabel;

	
	void Awake(){
		ArManagerReferences.popupManager = this;
		_teleporterButtons = new ArPopupButtons[3];
		_wreckursionButtons = new ArPopupButtons[3];

		Transform root = genericPieces.transform;
		_buttonAnchor = root.Find(FIND_GENERIC_BUTTON_ANCHOR).gameObject;

		_textBox = root.Find(FIND_GENERIC_TEXT_BOX).GetComponent<UILabel>();
		// One child supplies both the display label and the input component, so CreateInputPopup
		// writes the intro text into both.
		_textInput = root.Find(FIND_GENERIC_TEXT_BOX).GetComponent<UIInputSaved>();

		// root stays on the teleporter panel for the Wreckursion lookups below too, so both grids
		// must sit under teleporterPieces.
		root = teleporterPieces.transform;
		_teleporterButtonGrid = root.Find(FIND_TELEPORTER_BUTTON_GRID).gameObject;
		_teleporterButtons[0] = root.Find(FIND_TELEPORTER_RETURN_OBJECT)
			.GetComponent<ArPopupButtons>();
		_teleporterButtons[1] = root.Find(FIND_TELEPORTER_CONTINUE_OBJECT)
			.GetComponent<ArPopupButtons>();
		_teleporterButtons[2] = root.Find(FIND_TELEPORTER_CANCEL_OBJECT)
			.GetComponent<ArPopupButtons>();
		
		_wreckursionButtonGrid = root.Find(FIND_WRECKURSION_BUTTON_GRID).gameObject;
		_wreckursionButtons[0] = root.Find(FIND_WRECKURSION_RETURN_BUTTON)
			.GetComponent<ArPopupButtons>();
		_wreckursionButtons[1] = root.Find(FIND_WRECKURSION_CONTINUE_BUTTON)
			.GetComponent<ArPopupButtons>();
		_wreckursionButtons[2] = root.Find(FIND_WRECKURSION_CANCEL_BUTTON)
			.GetComponent<ArPopupButtons>();
		_wreckursionEndLabel = root.Find(FIND_WRECKURSION_FOR_END).GetComponent<UILabel>();

	
		root = progressionPieces.transform;
		_progressionText = root.Find(FIND_PROGRESSION_TEXT).GetComponent<UILabel>();
		_progressionHeader = root.Find(FIND_PROGRESSION_HEADER).GetComponent<UILabel>();
		_progressionEquip = root.Find(FIND_PROGRESSION_EQUIP)
			                        .GetComponent<ArEquipmentHolder>();
		_progressionButton = root.Find(FIND_PROGRESSION_BUTTON).GetComponent<ArPopupButtons>();
		
		// Every panel is switched on here and off again in Start, so all three begin hidden.
		genericPieces.SetActive(true);
		progressionPieces.SetActive(true);
		teleporterPieces.SetActive(true);
	}	// End Awake

	
	void Start(){
		genericPieces.SetActive(false);
		progressionPieces.SetActive(false);
		teleporterPieces.SetActive(false);
	}	// End Start

	
	public void CreatePopup(string mainText,string[] buttons, Action[] onButtons){
		// Buttons are filled and positioned before the panel is shown.
		UpdatePopup(mainText, buttons, onButtons);
		
		if (ArManagerReferences.pauseManager != null){
			ArManagerReferences.pauseManager.Pause(ArPauseManager.PauseSource.POPUP);
		}	 
		genericPieces.SetActive(true);
		
		if (ArManagerReferences.dragDropControls != null){
			ArManagerReferences.dragDropControls.canDragDrop = false;
		}
		
		if (ArEventManager.Popup.PopupOpened != null){
			ArEventManager.Popup.PopupOpened();
		}
	}	// End CreatePopup method
	

	public void UpdatePopup(string mainText, string[] buttonText, Action[] buttonActions){
		
		int numButtons = buttonText.Length;
		// Padding splits the leftover width into numButtons + 1 equal gaps; with three buttons,
		// (1020 - 3 * 195) / 4 = 108.75. Six or more buttons make it negative, so the buttons
		// overlap.
		float padding = (POPUP_BACKGROUND_WIDTH - numButtons * POPUP_BUTTON_WIDTH) /
			(numButtons + 1);

		_textBox.text = mainText;
		
		// The first numButtons existing children are reused in order and the rest destroyed;
		// Destroy takes effect at frame end, so the child list does not shift during this loop.
		int i = 0;
		foreach(Transform button in _buttonAnchor.transform){
			if (i < numButtons){
				// buttonActions must be at least as long as buttonText, or indexing throws.
				UpdateButton(i, button, buttonText[i], buttonActions[i], padding);
			}else{
				// Destroy current button if there's no need for it
				Destroy(button.gameObject);
			}
			++i;
		}// End foreach

		
		// Create Popup Buttons if needed
		for (; i < numButtons; ++i){
			CreateButton(i, buttonText[i], buttonActions[i], padding);
		}
		
    }	// End UpdatePopup method

	void CreateButton(int index, string text, Action action, float padding){
		Transform button = ((GameObject) Instantiate(prefabButton,
		                            Vector3.zero, Quaternion.identity)).transform;
		button.parent = _buttonAnchor.transform;
		
		UpdateButton(index, button, text, action, padding);
	}// End CreateButton

	void UpdateButton(int index, Transform button, string text, Action action, float padding){
		ArPopupButtons popupButton = button.GetComponent<ArPopupButtons>();
		button.Find("Label").GetComponent<UILabel>().text = text;
		popupButton.popupAction = action;
		
		// Reparenting keeps the world scale, so the local scale is reset to one here.
		button.localScale = Vector3.one;
		// Buttons are placed by their centres: index 0 sits at half a button plus one gap, each
		// later one a button width plus a gap further along. With three buttons the centres are
		// 206.25, 510 and 813.75, so the middle one lands at half the background width.
		float xPos = (POPUP_BUTTON_WIDTH/2f) + padding + index * (POPUP_BUTTON_WIDTH + padding);
		button.localPosition = new Vector3(xPos, 0f,0f);

		// With a null action only generic-type buttons show the blackout, and a click does nothing
		// because ArPopupButtons ignores clicks without an action.
		if (action == null){
			popupButton.TriggerBlackout();
		}
	}// End UpdateButton

	
	/// <summary>
	/// Unlike UpdatePopup, this instantiates every button without reusing or removing existing
	/// anchor children.
	/// </summary>
	public void CreateInputPopup(string introText, string[] buttons, Action[] onButtons){
		
		_textBox.text = introText;
		_textInput.text = introText;
		
		float padding = (POPUP_BACKGROUND_WIDTH - buttons.Length * POPUP_BUTTON_WIDTH) /
			(buttons.Length + 1);
		
		// Create Popup Buttons if needed
		for (int i = 0; i < buttons.Length; ++i){
			GameObject newButton = Instantiate(prefabButton,  Vector3.zero,
											    Quaternion.identity) as GameObject;
			
			ArPopupButtons newButtonComponent = newButton.GetComponent<ArPopupButtons>();
			Transform component = newButton.transform;
			
			component.Find("Label").GetComponent<UILabel>().text = buttons[i];
			newButtonComponent.popupAction = onButtons[i];
			
			component.parent = _buttonAnchor.transform;
			component.localScale = Vector3.one;
			float xPos = (POPUP_BUTTON_WIDTH/2f) + padding + i * (POPUP_BUTTON_WIDTH + padding);
			component.localPosition = new Vector3(xPos, 0f,0f);

			if (onButtons[i] == null){
				newButtonComponent.TriggerBlackout();
			}
			
			if (ArManagerReferences.pauseManager != null){
				ArManagerReferences.pauseManager.Pause(ArPauseManager.PauseSource.POPUP);
			}
			
			
		}	// End for loop for buttons
		
		// Enabling the input lets ReturnPopupInput return the typed text; DestroyButtons disables
		// it again.
		_textInput.enabled = true;
		
		genericPieces.SetActive(true);
		if (ArManagerReferences.dragDropControls != null){
			ArManagerReferences.dragDropControls.canDragDrop = false;
		}
		
		if (ArEventManager.Popup.PopupOpened != null){
			ArEventManager.Popup.PopupOpened();
		}
	}	// End method


	/// <summary>
	/// Returns null whenever the input component is disabled, as it is after any HidePopup or
	/// DestroyButtons call.
	/// </summary>
	public string ReturnPopupInput(){
		if (_textInput.enabled){
			Debug.Log("Text " + _textInput.text);
			return (_textInput.text);
		}
		Debug.Log("NO TEXT");
		return null;

		
	}
	
	
	/// <summary>
	/// Only the generic panel is closed; the unpause names the same popup source that the Create
	/// methods pause under.
	/// </summary>
	public void HidePopup(){
		genericPieces.SetActive(false);
	
		DestroyButtons();
		
		if (ArManagerReferences.pauseManager != null){
			ArManagerReferences.pauseManager.Unpause(ArPauseManager.PauseSource.POPUP, false);
		}
		
		if (ArEventManager.Popup.PopupClosed != null){
			ArEventManager.Popup.PopupClosed();
		}
	}	// End HidePopup method


	public void DestroyButtons(){
		foreach (Transform button in _buttonAnchor.transform){
			Destroy(button.gameObject);
		}
		
		// Once this is disabled, ReturnPopupInput returns null until the next input popup.
		_textInput.enabled = false;
	}	// End DestroyButtons

	
	/****************************************
	* TELEPORTER POPUP
	*/
	public void CreateTeleporterPopup(Action[] teleButtons){
		// Actions map by index onto the three buttons; an array longer than three throws, and a
		// shorter one leaves the remaining buttons with their previous actions.
		for (int i = 0; i < teleButtons.Length; ++i){
			_teleporterButtons[i].popupAction = teleButtons[i];
		}
		
		if (ArManagerReferences.pauseManager != null){
			ArManagerReferences.pauseManager.Pause(ArPauseManager.PauseSource.POPUP);
		}
		// Teleporter and Wreckursion popups share teleporterPieces and differ only in which grid
		// is switched on.
		_wreckursionButtonGrid.SetActive(false);
		_teleporterButtonGrid.SetActive(true);
		teleporterPieces.SetActive(true);
		
		if (ArManagerReferences.dragDropControls != null){
			ArManagerReferences.dragDropControls.canDragDrop = false;
		}
		
		if (ArEventManager.Popup.PopupOpened != null){
			ArEventManager.Popup.PopupOpened();
		}
	}	// End CreateTeleporterPopup method

	
	/****************************************
	* CREATES WRECKURSION POPUP
	*/
	public void CreateWreckursionPopup(Action[] wreckursionButtons){
		for (int i = 0; i < wreckursionButtons.Length; ++i){
			_wreckursionButtons[i].popupAction = wreckursionButtons[i];
		}
		// At depth 15 the return description is replaced; at other depths the label keeps whatever
		// text it already has.
		if (ArWhiteBoard.session.depth == 15){
			_wreckursionEndLabel.text = "with Wreckursion defeated, what next?";
		}
		
		if (ArManagerReferences.pauseManager != null){
			ArManagerReferences.pauseManager.Pause(ArPauseManager.PauseSource.POPUP);
		}
		_teleporterButtonGrid.SetActive(false);
		_wreckursionButtonGrid.SetActive(true);
		teleporterPieces.SetActive(true);
		
		if (ArManagerReferences.dragDropControls != null){
			ArManagerReferences.dragDropControls.canDragDrop = false;
		}
		
		if (ArEventManager.Popup.PopupOpened != null){
			ArEventManager.Popup.PopupOpened();
		}
	}	// End CreateWreckursionPopup method
	
	

	
	/* CREATE PROGRESSION POPUP */
	public void CreateProgressionPopup(ArEquipment unlockedEquip){
		// The rarity indicator sits on the same object as the equipment holder.
		ArRarityIndicator rarity = _progressionEquip.GetComponent<ArRarityIndicator>();
		
		if (unlockedEquip.equipmentType == ArEquipment.EquipmentType.MODULE){
			_progressionEquip.type = ArEquipment.EquipmentType.MODULE;
			_progressionEquip.equipment = unlockedEquip;
			_progressionEquip.moduleIcon.SetIcon(unlockedEquip);
			
			// The type is read back from the holder after its equipment is set, and its int value
			// indexes the header and text tables.
			ArModule.Type type = _progressionEquip.module.moduleType;
			_progressionHeader.text = ArTypes.Popup.Progression.MODULE_HEADERS[(int) type];
			_progressionText.text = ArTypes.Popup.Progression.MODULE_TEXTS[(int) type];
			rarity.ShowRarityBorders(true);
		}else{
			_progressionEquip.type = ArEquipment.EquipmentType.PLUGIN;
			_progressionEquip.equipment = unlockedEquip;
			_progressionEquip.pluginIcon.SetIcon(unlockedEquip);
			_progressionHeader.text = "PLUGIN";
			_progressionText.text = "Plugins provide a passive bonus to your "
							  + "other abilities! Some plugins will even "
							  + "summon some extra help for you.";
			// Rarity borders are shown for modules and hidden for plugins.
			rarity.ShowRarityBorders(false);
		}
		
		if (ArManagerReferences.pauseManager != null){
			ArManagerReferences.pauseManager.Pause(ArPauseManager.PauseSource.POPUP);
		}
		
		// A non-null no-op is assigned because ArPopupButtons ignores clicks with a null action;
		// the click, for a PROGRESSION-type button, is what hides this panel and re-enables drag
		// and drop.
		_progressionButton.popupAction = ArTypes.Popup.Generic.DoNothing;
		
		progressionPieces.SetActive(true);
		if (ArManagerReferences.dragDropControls != null){
			ArManagerReferences.dragDropControls.canDragDrop = false;
		}
		
		if (ArEventManager.Popup.PopupOpened != null){
			ArEventManager.Popup.PopupOpened();
		}
	}	// End CreateProgressionPopup method
	
}	
