/*
 * Colours the two side borders of an equipment slot by the rarity of the module it holds,
 * refreshing whenever the loadout changes. ShowRarityBorders switches all four border objects and
 * remembers the choice, which OnEnable re-applies.
 */
using UnityEngine;



public class ArRarityIndicator : MonoBehaviour {
	
	private const string						FIND_LEFT_BORDER_COLOR		 	= "Left Border/Left Border (Color)";
	private const string						FIND_RIGHT_BORDER_COLOR		 	= "Right Border/Right Border (Color)";
	
	private const string						FIND_LEFT_BORDER_SPRITE		 	= "Left Border/Left Border (Sprite)";
	private const string						FIND_RIGHT_BORDER_SPRITE	 	= "Right Border/Right Border (Sprite)";
	
	private Transform 							rootTransform;
	
	private UISlicedSprite						_leftBorderColor;
	private UISprite							_leftBorderSprite;
	private UISlicedSprite						_rightBorderColor;
	private UISprite							_rightBorderSprite;
	
	
	private ArEquipmentHolder					_moduleHolder;
	private ArEquipment.Rarity					_rarity;
	
	private bool								_show							= true;
	
	
	private void Awake () {
		rootTransform 							= transform;
		
		_leftBorderColor 						= rootTransform.Find(FIND_LEFT_BORDER_COLOR).GetComponent<UISlicedSprite>();
		_rightBorderColor 						= rootTransform.Find(FIND_RIGHT_BORDER_COLOR).GetComponent<UISlicedSprite>();
		_leftBorderSprite 						= rootTransform.Find(FIND_LEFT_BORDER_SPRITE).GetComponent<UISprite>();
		_rightBorderSprite 						= rootTransform.Find(FIND_RIGHT_BORDER_SPRITE).GetComponent<UISprite>();
	}
	
	
	private void Start () {
		UpdateRarityBorders();
	}
	
	
	private void OnEnable () {
		ArEventManager.Loadout.OnChanged 		+= UpdateRarityBorders;
		
		ShowRarityBorders(_show);
	}

	
	private void OnDisable () {
		ArEventManager.Loadout.OnChanged 		-= UpdateRarityBorders;
	}
	
	
	public void UpdateRarityBorders () {
		// The holder is fetched lazily because OnEnable, through ShowRarityBorders, can call this
		// before Start.
		if (_moduleHolder == null) {
			_moduleHolder 						= GetComponent<ArEquipmentHolder>();
		}
		
		// _rarity keeps its previous value when the slot is not a module or is empty; the colour
		// borders are then hidden below instead.
		if (_moduleHolder.type 					== ArEquipment.EquipmentType.MODULE && _moduleHolder.module != null) {
			_rarity								= _moduleHolder.module.rarity;
		}
		
		if (_leftBorderColor != null && _rightBorderColor != null) {
			if (_moduleHolder.type 				== ArEquipment.EquipmentType.MODULE && _moduleHolder.module != null) {
				// Rarity's integer value indexes the colour table, so each Rarity member needs an
				// entry there.
				_leftBorderColor.color			= ArTypes.Colors.MODULE_ICON_RARITY_COLORS[(int)_rarity];
				_rightBorderColor.color			= ArTypes.Colors.MODULE_ICON_RARITY_COLORS[(int)_rarity];
				
				_leftBorderColor.gameObject.SetActive(true);
				_rightBorderColor.gameObject.SetActive(true);
			} else {
				_leftBorderColor.gameObject.SetActive(false);
				_rightBorderColor.gameObject.SetActive(false);
			}
		}
	}
	
	
	public void ShowRarityBorders(bool show) {
		_show 									= show;
		
		if (_leftBorderColor != null 
		     && _leftBorderSprite != null 
		     && _rightBorderColor != null 
		     && _rightBorderSprite != null) {
			
			_leftBorderColor.gameObject.SetActive(show);
			_rightBorderColor.gameObject.SetActive(show);
			_leftBorderSprite.gameObject.SetActive(show);
			_rightBorderSprite.gameObject.SetActive(show);
		}
		
		// After showing, the refresh hides the colour borders again for a non-module or empty
		// slot, so only the sprite frames stay visible.
		if (show) {
			UpdateRarityBorders();
		}
	}
}
