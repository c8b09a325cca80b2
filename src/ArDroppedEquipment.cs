/*
 * Shows a dropped piece of equipment that is taken by dragging its holder, not by touching it.
 * While the current room is still uncompleted, the holder is hidden, can't be dragged or clicked,
 * and is shrunk. The room-cleared event then enables it and grows it back to its prefab scale. A
 * color sprite is tinted by the equipment's rarity, and the drop destroys itself once a drag
 * leaves its holder empty. The OnEnable event subscriptions are paired with removals in OnDisable
 * so pooled reuse doesn't stack handlers.
 */
using UnityEngine;
using System.Collections;
using System;
using Math = System.Math;

public class ArDroppedEquipment : ArCollectible
{
	private const string COLOR_SPRITE_NAME = "ColorSprite";
	private const float COLOR_BRIGHTENING_RATIO = 1.2f;
	
	private bool waitingForActivation = false;
	
	private Vector3 _prefabHolderScale;
	private Transform _holderTransform;
	private ArDragSource _holderDragSource;
	private tk2dSprite _colorSprite;
	
	public Vector3 startingHolderScale;
	
	public float scaleHolderTime;
	
	private ArEquipmentHolder _equipmentHolder;

	protected override void Awake() {
		base.Awake();

		_equipmentHolder = gameObject.GetComponentInChildren<ArEquipmentHolder>();
		_holderTransform = _equipmentHolder.GetComponent<Transform>();
		_holderDragSource = _equipmentHolder.GetComponent<ArDragSource>();

		Transform colorSpriteTransform = _equipmentHolder.transform.FindChild(COLOR_SPRITE_NAME);
		if (colorSpriteTransform != null) {
			_colorSprite = colorSpriteTransform.GetComponent<tk2dSprite>();
		}
		
		// Runs from Awake so equipment set later in the same frame, as the bonus chest does after
		// spawning a drop, is already assigned when the color is read.
		StartCoroutine(RunRecolorRarity());
	}
	
	protected void OnEnable()
	{
		_equipmentHolder.dragSource.OnDraggableCreated += OnDraggableCreated;
		
		ArEventManager.Combat.OnRoomCleared += this.OnRoomCleared;
		
		waitingForActivation = false;
		
		StartCoroutine(CombatCheck());	
	}
	
	protected void OnDisable()
	{
		_equipmentHolder.dragSource.OnDraggableCreated -= OnDraggableCreated;
		
		ArEventManager.Combat.OnRoomCleared -= this.OnRoomCleared;
	}

	public ArEquipment equipment {
		get	{
			return _equipmentHolder.equipment;
		}
		set {
			_equipmentHolder.equipment = value;		
		}
	}
	
	public ArEquipment.EquipmentType type {
		get {
			return _equipmentHolder.type;
		}
	}

	/// <summary>
	/// Touching the drop must not remove it; only dragging takes the equipment.
	/// </summary>
	public override void PickUp(ArCharacter character) {
		// do nothing, can't pick them up
	}

	void OnDraggableCreated(ArDraggable draggable) {
		// Each draggable spawned by the holder reports back here when it is dropped.
		draggable.OnDropReceived += OnDropReceived;
	}
	
	void OnDropReceived(ArDropSpot dropSpot) {
		// An empty holder means the equipment was taken, so the drop is removed; otherwise
		// something was swapped in and gets recolored.
		if (_equipmentHolder.equipment == null) {
			Destroy (gameObject);
		} else {
			StartCoroutine(RunRecolorRarity());
		}
	}
	
	private void OnRoomCleared(ArCombatRoom combatRoom)
	{
		// The holder is only grown back if CombatCheck hid it when the drop appeared.
		if (waitingForActivation)
		{
			StartCoroutine(ActivateHolder());
		}
	}
	
	#region Combatified Coroutines
	protected IEnumerator CombatCheck()
	{
		// Waiting to the end of the frame lets the floor manager and current room settle before
		// their state is read.
		yield return new WaitForEndOfFrame();
		
		if (ArManagerReferences.floorManager != null && !ArManagerReferences.floorManager.currRoom.complete)
		{
			waitingForActivation = true;
			_holderDragSource.canSpawnDraggables = false;
			_equipmentHolder.clickable = false;
			if (_equipmentHolder.icon == null) {
				// The icon may not exist yet this early, so the holder's setup is run by hand
				// before hiding it.
				_equipmentHolder.Start();
			}
			_equipmentHolder.icon.gameObject.SetActive(false);
			
			// The prefab scale is stored before shrinking so ActivateHolder knows what to grow
			// back to.
			_prefabHolderScale = _holderTransform.localScale;

			_holderTransform.localScale = startingHolderScale;
		}
	}
	
	IEnumerator ActivateHolder()
	{
		waitingForActivation = false;
		_equipmentHolder.clickable = true;
		_holderDragSource.canSpawnDraggables = true;
		_equipmentHolder.icon.gameObject.SetActive(true);
		
		float elapsedTime = 0;
		while (elapsedTime < scaleHolderTime)
		{
			elapsedTime += Time.deltaTime;
			// Lerping from the current scale with a growing fraction eases out faster than linear;
			// with scaleHolderTime 0 the loop is skipped and the line below snaps straight to the
			// final scale.
			_holderTransform.localScale = Vector3.Lerp (_holderTransform.localScale, _prefabHolderScale, elapsedTime/scaleHolderTime);
			yield return null;
		}
		
		_holderTransform.localScale = _prefabHolderScale;
	}

	private IEnumerator RunRecolorRarity() {
		yield return new WaitForEndOfFrame();
		if (_equipmentHolder.equipment != null) {
			if (_colorSprite != null) {
				// The rarity value indexes the color table, and the color is multiplied by 1.2 to
				// brighten it.
				_colorSprite.color = ArTypes.Colors.MODULE_ICON_RARITY_COLORS[(int)_equipmentHolder.equipment.rarity] * COLOR_BRIGHTENING_RATIO;
			}
		}
	}
	#endregion
}
