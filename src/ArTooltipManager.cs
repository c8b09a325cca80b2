/*
 * Runs a single shared tooltip for equipment interactions. It has two modes: while the inventory
 * is open, the tooltip sits above the inventory anchor in place of the grid, and otherwise it
 * rides a drop-down tween that pauses play. _inventoryOpened picks the mode, _tooltipOpened tells
 * whether the next interaction opens, swaps or closes, and _equipment holds the item shown.
 * Opening the map drives the same drop-down tween and pause to show the map pieces.
 */
using UnityEngine;

public class ArTooltipManager : MonoBehaviour
{
	public ArTooltip tooltipPrefab;
	public Transform inventoryAnchor;
	public GameObject inventoryGrid;
	public Transform dropDownAnchor;
	public GameObject mapHUD;
	public GameObject gameplayHUD;
	public GameObject maximapPieces;
	
	public ArEquipment equipment { get { return _equipment; } }
	
	private bool _inventoryOpened;
	private bool _tooltipOpened;
	
	private ArEquipment _equipment;
	private ArTooltip _tooltip;
	
	private TweenPosition _tween;
	
	private GameObject _unsavedVisuals;
		
	void Awake()
	{
		// One tooltip instance is created and reused for every item. Its click closes it.
		_tooltip = Instantiate(tooltipPrefab) as ArTooltip;
		_tooltip.transform.parent = this.transform;
		_tooltip.onClickAction += OnTooltipClicked;
		
		_tween = dropDownAnchor.GetComponent<TweenPosition>();
		_unsavedVisuals = dropDownAnchor.Find("Tooltip Unsaved Divot").gameObject;
	}
	
	void OnEnable()
	{
		ArEventManager.Equipment.Interact += OnEquipmentInteract;
		ArEventManager.Inventory.Opened += OnInventoryOpened;
		ArEventManager.Inventory.Closed += OnInventoryClosed;
		ArEventManager.HUD.OpenMap += OnMapOpen;
		ArEventManager.HUD.CloseMap += OnMapClose;
	}
	
	void OnDisable()
	{
		ArEventManager.Equipment.Interact -= OnEquipmentInteract;
		ArEventManager.Inventory.Opened -= OnInventoryOpened;
		ArEventManager.Inventory.Closed -= OnInventoryClosed;
		ArEventManager.HUD.OpenMap -= OnMapOpen;
		ArEventManager.HUD.CloseMap -= OnMapClose;
	}
	
	private void OnInventoryOpened()
	{
		// Whichever tooltip is showing is closed in the current mode before the mode flag changes,
		// so the hiding path matches how it was opened.
		CloseTooltip();
		_inventoryOpened = true;
	}
	
	private void OnInventoryClosed()
	{
		CloseTooltip();
		_inventoryOpened = false;
	}
	
	private void OnTooltipClicked()
	{
		CloseTooltip();
	}
	
	private void OnMapOpen()
	{
		if (ArEventManager.Loadout.OnEquipmentDeselected != null)
			ArEventManager.Loadout.OnEquipmentDeselected();
	
		maximapPieces.SetActive(true);
		mapHUD.SetActive(true);
		gameplayHUD.SetActive(false);
		
		_tooltip.Hide();
		_unsavedVisuals.SetActive(false);
		
		_tween.Play(true);
		// Setting _tooltipOpened while the map is shown sends later equipment interactions down
		// the already-open branch.
		_tooltipOpened = true;
		
		if (ArManagerReferences.pauseManager != null)
			ArManagerReferences.pauseManager.Pause(ArPauseManager.PauseSource.TOOLTIP);
	}
	
	private void OnMapClose()
	{
		mapHUD.SetActive(false);
		gameplayHUD.SetActive(true);
		
		_tween.Play(false);
		_tooltipOpened = false;
		
		// The variable is declared before the delegate so the delegate can unsubscribe itself
		// after a single reverse finish.
		UITweener.OnFinished OnFinished = null;
		OnFinished = delegate(UITweener tweener)
		{
			// The map pieces are switched off only once the reverse tween ends, so they stay
			// visible while it slides away.
			maximapPieces.SetActive(false);
			_unsavedVisuals.SetActive(true);
			
			_tween.onFinished -= OnFinished;
		};
		_tween.onFinished += OnFinished;
		
		if (ArManagerReferences.pauseManager != null)
			ArManagerReferences.pauseManager.Unpause(ArPauseManager.PauseSource.TOOLTIP, false);
	}
	
	
	private void OnEquipmentInteract(ArEquipment equipment, ArEquipment.EquipmentType type, ArEquipmentHolder.Source source)
	{
		if (!_tooltipOpened)
		{
			SetEquipment(equipment, type);
			Transform isa = _tooltip.transform;
			
			if (_inventoryOpened)
			{
				isa.parent = inventoryAnchor;
				// In inventory mode the tooltip shows at 0.75 scale, 450 units above the anchor,
				// and hides the grid instead of pausing.
				isa.localPosition = new Vector3(0, 450, 0);
				isa.localScale = new Vector3(0.75f, 0.75f, 0.75f);
				inventoryGrid.SetActive(false);
			}
			
			else
			{
				isa.parent = dropDownAnchor;
				isa.localPosition = Vector3.zero;
				isa.localScale = Vector3.one;
				
				ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.utilityClips.itemDropdown);
				
				_tween.Play(true);
				
				if (source == ArEquipmentHolder.Source.STANDALONE && ArEventManager.Equipment.OnOpenStandalone != null)
					ArEventManager.Equipment.OnOpenStandalone(equipment);
				
				if (ArManagerReferences.pauseManager != null)
					ArManagerReferences.pauseManager.Pause(ArPauseManager.PauseSource.TOOLTIP);	
			}
		}
		
		else
		{
			// A different item swaps the content in place without replaying the tween. The same
			// item closes the tooltip, and so does any item when _equipment is null, such as while
			// the map is open.
			if (_equipment != null && _equipment.id != equipment.id)
			{
				SetEquipment(equipment, type);
				
				// OnCloseStandalone fires here with the new item when the new interaction is not
				// from a standalone source.
				if (source != ArEquipmentHolder.Source.STANDALONE && ArEventManager.Equipment.OnCloseStandalone != null)
					ArEventManager.Equipment.OnCloseStandalone(equipment);
			}
			
			else
			{
				ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.utilityClips.itemPullUp);
				CloseTooltip();
			}
		}
	}
	
	private void SetEquipment(ArEquipment equipment, ArEquipment.EquipmentType type)
	{
		_equipment = equipment;
		// The open flag is set here, so both the open branch and the swap branch leave the tooltip
		// marked open.
		_tooltipOpened = true;
		
		if (!_inventoryOpened && equipment != null)
		{
			// The unsaved divot shows for unstashed items, and only in drop-down mode.
			_unsavedVisuals.SetActive(!equipment.stashed);
		}
		
		
		// Types other than MODULE and PLUGIN leave the tooltip content unchanged.
		switch(type)
		{
		case ArEquipment.EquipmentType.MODULE:
			_tooltip.SetLoadoutModule((ArModule) equipment, -1);
			break;
			
		case ArEquipment.EquipmentType.PLUGIN:
			_tooltip.SetLoadoutPlugin((ArPlugin) equipment, -1);
			break;
		}
	}

	private void CloseTooltip()
	{
		if (_inventoryOpened)
		{
			_tooltip.Hide();
			inventoryGrid.SetActive(true);
		}
		
		else
		{
			// In drop-down mode the tooltip is hidden only after the reverse tween finishes,
			// through a handler that removes itself.
			_tween.Play(false);
			
			UITweener.OnFinished OnFinished = null;
			OnFinished = delegate(UITweener tweener)
			{
				_tooltip.Hide();
				
				_tween.onFinished -= OnFinished;
			};
			_tween.onFinished += OnFinished;
			
			if (ArEventManager.Equipment.OnCloseStandalone != null)
				ArEventManager.Equipment.OnCloseStandalone(equipment);
			
			if (ArManagerReferences.pauseManager != null)
				ArManagerReferences.pauseManager.Unpause(ArPauseManager.PauseSource.TOOLTIP, false);
		}
		
		// Both modes end with the state reset and the deselection event, whatever the mode.
		_tooltipOpened = false;
		_equipment = null;
		
		if (ArEventManager.Loadout.OnEquipmentDeselected != null)
			ArEventManager.Loadout.OnEquipmentDeselected();
	}
}
