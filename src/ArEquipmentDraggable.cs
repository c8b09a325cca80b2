/*
 * Drag proxy for equipment that moves items between equipment holders. Start shows the source
 * holder's item and announces that the drag has begun. When the draggable is dropped,
 * OnDroppedDraggable swaps or copies the item into the target holder, resets module state when the
 * item crosses into or out of the loadout, raises change events, and finally announces that the
 * drag has ended. Subclasses override OnDroppedDraggable to change the drop rules.
 */
using UnityEngine;

public class ArEquipmentDraggable : ArDraggable {
	[HideInInspector]
  public ArEquipmentHolder source;
  public Material draggableOverrideMaterial;

  public override void Start() {
    base.Start();
    ArEquipmentIcon icon = GetComponentInChildren<ArEquipmentIcon>();
    icon.SetIcon(source.equipment);
    if (draggableOverrideMaterial != null) {
      icon.SetMaterial(draggableOverrideMaterial);
    }

    // notify that dragging has started
    if (ArEventManager.Loadout.OnEquipmentDragStart != null) {
      ArEventManager.Loadout.OnEquipmentDragStart(source.equipment);
    }
  }
  
  // Raw callback registration
  protected virtual void OnEnable() {
    OnDropped += OnDroppedDraggable;
  }

  protected virtual void OnDisable() {
    OnDropped -= OnDroppedDraggable;
  }
  
  // Raw callback implementation
  protected virtual void OnDroppedDraggable(ArDropSpot dropSpot) {
    if (dropSpot != null) {
      ArEquipmentHolder target = dropSpot.GetComponent<ArEquipmentHolder>();

      // If dropped in a valid target (not itself, and matches draggable type):
      if (target != null && source != null &&
      	target != source &&
      	target.type == source.type) {

        // dropped in inventory, do nothing (equip is one by one)
        if (target.source == ArEquipmentHolder.Source.INVENTORY) {
          return;
        }

        // Loadout and standalone sources swap items with the target. An inventory source keeps its
        // item, so dragging from the inventory onto a loadout slot equips a copy reference and
        // drops whatever that slot held.
        ArEquipment tempEquip = target.equipment;
        target.equipment = source.equipment;
        if (source.source != ArEquipmentHolder.Source.INVENTORY) {
          source.equipment = tempEquip;
        }

        if (source.type == ArEquipment.EquipmentType.MODULE) {
          // Uses and cooldown are reset only when the move involves a non-loadout holder. A swap
          // between two loadout slots keeps each module's current state. Both holders are read
          // after the swap, so this resets the modules now in place.
          if (source.source != ArEquipmentHolder.Source.LOADOUT || target.source != ArEquipmentHolder.Source.LOADOUT) {
            if (target.module != null) {
              target.module.ResetUsesAndCooldown();
            }
            if (source.module != null) {
              source.module.ResetUsesAndCooldown();
            }
          }
        }

        if (source.source == ArEquipmentHolder.Source.LOADOUT || target.source == ArEquipmentHolder.Source.LOADOUT) {
          ArEventManager.Loadout.OnChanged();
        }

        // report changes to event manager
        if (ArEventManager.Loadout.Equipped != null) {
          if (source.source == ArEquipmentHolder.Source.LOADOUT) {
            ArEventManager.Loadout.Equipped(source.equipment);
          }
          if (target.source == ArEquipmentHolder.Source.LOADOUT) {
            ArEventManager.Loadout.Equipped(target.equipment);
          }
        }

        if (source.source == ArEquipmentHolder.Source.INVENTORY || target.source == ArEquipmentHolder.Source.INVENTORY) {
          ArEventManager.Inventory.OnChanged();
        }
      } 
    }

    // notify InventoryLoadoutManager that dragging has ended
    if (ArEventManager.Loadout.OnEquipmentDragEnd != null) {
      ArEventManager.Loadout.OnEquipmentDragEnd(source.equipment);
    }
  }
}
