/*
 * Store version of the equipment draggable, where dropping an item on a loadout slot buys it. If
 * ArStoreManager allows the purchase, the item moves from the store holder into the target, the
 * inventory arrays and store are updated, and change events fire. _canAfford records the outcome
 * so OnDropReceivedDraggable can mark a refused drop as released.
 */
using UnityEngine;

public class ArStoreDraggable : ArEquipmentDraggable {
  private ArStoreManager _storeManager;
  /// <summary>
  /// Starts false. It is set only by drops onto a loadout holder and read by
  /// OnDropReceivedDraggable.
  /// </summary>
  private bool _canAfford;

  public override void Start() {
    base.Start();
    _storeManager = (ArStoreManager)FindObjectOfType(typeof(ArStoreManager));
  }

  // Raw callback registration
  protected override void OnEnable() {
    base.OnEnable();
    OnDropReceived += OnDropReceivedDraggable;
  }

  // Raw callback deregistration
  protected override void OnDisable() {
    base.OnDisable();
    OnDropReceived -= OnDropReceivedDraggable;
  }

  // Raw callback implementation
  protected override void OnDroppedDraggable(ArDropSpot dropSpot) {
    if (dropSpot != null) {
      ArEquipmentHolder target = dropSpot.GetComponent<ArEquipmentHolder>();

      // only allow in loadout
      if (target.source == ArEquipmentHolder.Source.LOADOUT) {
        if (_storeManager.CanPurchase(source)) {
          ArEquipment tempEquip = source.equipment;
          // Unlike the base class, this moves the item rather than swapping it: the target
          // receives it and the store slot is emptied.
          target.equipment = tempEquip;

          source.equipment = null;

          // update inventory arrays
          switch (tempEquip.equipmentType) {
          	case ArEquipment.EquipmentType.MODULE:
          		ArInventory.UpdateModules(ArWhiteBoard.loadout);
          		break;
          	case ArEquipment.EquipmentType.PLUGIN:
          		ArInventory.UpdatePlugins(ArWhiteBoard.plugins);
          		break;
          }

          // Called after the store slot has been cleared, with the same holder that was passed to
          // CanPurchase.
          _storeManager.Purchase(source);

          // report changes to event manager
          if (ArEventManager.Loadout.Equipped != null) {
            if (source.source == ArEquipmentHolder.Source.LOADOUT) {
              ArEventManager.Loadout.Equipped(source.equipment);
            }
            if (target.source == ArEquipmentHolder.Source.LOADOUT) {
              ArEventManager.Loadout.Equipped(target.equipment);
            }
          }

          if (ArEventManager.Inventory.OnChanged != null) {
            ArEventManager.Inventory.OnChanged();
          }

          if (ArEventManager.Loadout.OnChanged != null) {
            ArEventManager.Loadout.OnChanged();
          }

          _canAfford = true;
        } else {
          _canAfford = false;
        }
      }
    }

    // notify InventoryLoadoutManager that dragging has ended
    if (ArEventManager.Loadout.OnEquipmentDragEnd != null) {
      ArEventManager.Loadout.OnEquipmentDragEnd(source.equipment);
    }
  }

  /// <summary>
  /// After a refused purchase, or before any loadout drop has happened, this sets the drop result
  /// to USED_RELEASED. Otherwise it leaves the base class's result unchanged.
  /// </summary>
  protected void OnDropReceivedDraggable(ArDropSpot dropSpot) {
    if (!_canAfford) {
      _dropResult = ArDropSpot.DropResult.USED_RELEASED;
    }
  }
}
