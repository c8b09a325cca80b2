/*
 * Slot widget that shows one module or plugin and can act as a drag source, a drop target and a
 * clickable item. The item is not stored locally for loadout and inventory slots. Instead, the
 * module and plugin properties read and write ArWhiteBoard arrays by slotId, while standalone
 * holders keep their own _equipment. Every write refreshes the icon and enables drag spawning only
 * when the slot holds something. Drag callbacks hide or tint the icon while a draggable is out.
 */
using UnityEngine;

public class ArEquipmentHolder : ArInteractible {
  public enum Source {
    LOADOUT,
    INVENTORY,
    STANDALONE
  }

  [HideInInspector]
  public ArEquipmentIcon icon;
  [HideInInspector]
  public ArModuleIcon moduleIcon;
  [HideInInspector]
  public ArPluginIcon pluginIcon;

  public Source source;
  public ArEquipment.EquipmentType type;
  /// <summary>
  /// Index into the whiteboard array chosen by source. -1 means unset and fails HasValidSlotId.
  /// </summary>
  public int slotId = -1;

  public bool droppable;
  public bool draggable = true;
  public bool clickable = true;

  /// <summary>
  /// Backing store used only when source is STANDALONE.
  /// </summary>
  private ArEquipment _equipment;

  [HideInInspector]
  public ArDragSource dragSource;
  [HideInInspector]
  public ArDropSpot dropSpot;

  /// <summary>
  /// Reads through module or plugin depending on the current type, and returns null for any other
  /// type.
  /// </summary>
  public ArEquipment equipment {
    get {
      if (type == ArEquipment.EquipmentType.MODULE) {
        return module;
      } else if (type == ArEquipment.EquipmentType.PLUGIN) {
        return plugin;
      } else {
        return null;
      }
    }
    set {
      if (value != null) {
        // Assigning a non-null item also switches the holder's type to match. Any item that is not
        // a MODULE is cast to ArPlugin.
        if (value.equipmentType == ArEquipment.EquipmentType.MODULE) {
          type = ArEquipment.EquipmentType.MODULE;
          module = (ArModule)value;
        } else {
          type = ArEquipment.EquipmentType.PLUGIN;
          plugin = (ArPlugin)value;
        }
      } else {
        // Assigning null clears only the slot for the current type.
        if (type == ArEquipment.EquipmentType.MODULE) {
          module = null;
        } else if (type == ArEquipment.EquipmentType.PLUGIN) {
          plugin = null;
        }
      }
    }
  }

  /// <summary>
  /// For LOADOUT and INVENTORY, the value lives in ArWhiteBoard.loadout or moduleStash at slotId,
  /// so those arrays must cover slotId.
  /// </summary>
  public ArModule module {
    get {
      if (source == Source.LOADOUT) {
        return ArWhiteBoard.loadout[slotId];
      } else if (source == Source.INVENTORY) {
        return ArWhiteBoard.moduleStash[slotId];
      } else if (source == Source.STANDALONE) {
        return (ArModule)_equipment;
      } else {
        return null;
      }
    }
    set {
      // An empty slot cannot spawn draggables, which prevents dragging nothing.
      if (dragSource != null) {
        dragSource.canSpawnDraggables = value != null;
      }
  
      if (source == Source.LOADOUT) {
        if (dragSource != null) {
          dragSource.canSpawnDraggables = value != null;
        }

        ArWhiteBoard.loadout[slotId] = value;
      }
      else if (source == Source.INVENTORY) {
        ArWhiteBoard.moduleStash[slotId] = value;
      }
      else if (source == Source.STANDALONE) {
        _equipment = value;
      }

      // Every assignment redraws, so the icon always follows the stored item.
      RefreshIcon();
    }
  }

  /// <summary>
  /// Same storage and drag rules as module, backed by ArWhiteBoard.plugins and pluginStash.
  /// </summary>
  public ArPlugin plugin {
    get {
      if (source == Source.LOADOUT) {
        return ArWhiteBoard.plugins[slotId];
      } else if (source == Source.INVENTORY) {
        return ArWhiteBoard.pluginStash[slotId];
      } else if (source == Source.STANDALONE) {
        return (ArPlugin)_equipment;
      } else {
        return null;
      }
    }
    set {
      if (dragSource != null) {
        dragSource.canSpawnDraggables = value != null;
      }
  
      if (source == Source.LOADOUT) {
        if (dragSource != null) {
          dragSource.canSpawnDraggables = value != null;
        }

        ArWhiteBoard.plugins[slotId] = value;
      }
      else if (source == Source.INVENTORY) {
        ArWhiteBoard.pluginStash[slotId] = value;
      }
      else if (source == Source.STANDALONE) {
        _equipment = value;
      }

      RefreshIcon();
    }
  }

  /// <summary>
  /// The drag and drop components are optional. The inspector flags are applied only when the
  /// matching component exists, because SetDraggable and SetDroppable dereference it.
  /// </summary>
  protected override void Awake() {
    base.Awake();
  
    dragSource = GetComponent<ArDragSource>();
    if (dragSource != null) {
      SetDraggable(draggable);
    }
    
    dropSpot = GetComponent<ArDropSpot>();
    if (dropSpot != null) {
      SetDroppable(droppable);
    }
  }

  // Callback registration for both drag/drop & interactible widget
  protected override void OnEnable() {
    base.OnEnable();
    
    // Subscribing assumes the matching component exists whenever its flag is true.
    if (droppable) {
      dropSpot.OnDraggableReceived += OnDraggableReceived;
    }
    
    if (draggable) {
      dragSource.OnDraggableCreated += OnDraggableCreated;
      dragSource.OnDraggableDestroyed += OnDraggableDestroyed;
    }
  }
  
  // Callback deregistration for both drag/drop & interactible widget
  protected override void OnDisable() {
    base.OnDisable();
    
    if (droppable) {
      dropSpot.OnDraggableReceived -= OnDraggableReceived;
    }
    
    if (draggable) {
      dragSource.OnDraggableCreated -= OnDraggableCreated;
      dragSource.OnDraggableDestroyed -= OnDraggableDestroyed;
    }
  }

  /// <summary>
  /// Chooses the icon for the current type and hides the other one. It then shows the icon with the
  /// item, or hides it when the slot is empty.
  /// </summary>
  public void RefreshIcon() {
    // clear icon
    if (type == ArEquipment.EquipmentType.MODULE) {
      icon = moduleIcon;
      if (pluginIcon != null) {
        pluginIcon.HideIcon();
      }
    }
    else if (type == ArEquipment.EquipmentType.PLUGIN) {
      icon = pluginIcon;
      if (moduleIcon != null) {
        moduleIcon.HideIcon();
      }
    }

    if (icon != null) {
      // if we have an equipment, render it!
      if (equipment != null) {
        icon.HideIcon(false);
        icon.SetIcon(equipment);
        if (source == Source.INVENTORY) {
          // Inventory slots colour the border by rarity, using the rarity's integer value as the
          // index into MODULE_ICON_RARITY_COLORS.
          icon.borderSprite.color = ArTypes.Colors.MODULE_ICON_RARITY_COLORS[(int)equipment.rarity];
        }
      }
      // otherwise, clear icon
      else {
        icon.HideIcon();
      }
    }
  }
  
  // Simple getters/setters
  public void SetDraggable(bool newDraggable) {
    draggable = newDraggable;
    dragSource.enabled = draggable;
  }
  
  public void SetDroppable(bool newDroppable) {
    droppable = newDroppable;
    dropSpot.enabled = droppable;
  }

  // Override for interactible widget interface
  public override bool Interact() {
    // The click is forwarded only for a valid slot. It returns true either way.
    if (clickable && HasValidSlotId()) {
      ArEventManager.Equipment.Interact(equipment, type, source);
    }
    return true;
  }

  /// <summary>
  /// Loadout modules accept slots 0 to 3, loadout plugins accept slots 0 to 1, inventory slots
  /// accept any non-negative index, and STANDALONE is always valid. For example, a loadout plugin
  /// with slotId 2 fails.
  /// </summary>
  private bool HasValidSlotId() {
    if (source == Source.LOADOUT) {
      if (type == ArEquipment.EquipmentType.MODULE) {
        return slotId != -1 && slotId >= 0 && slotId <= 3;
      }
      else {
        return slotId != -1 && slotId >= 0 && slotId <= 1;
      }
    }
    else if (source == Source.INVENTORY) {
      return slotId != -1 && slotId >= 0 && slotId <= int.MaxValue;
    }
    else {
      return true;
    }
  }

  // Callback implementation for both drag & drop & interactible widget
  private ArDropSpot.DropResult OnDraggableReceived(ArDraggable draggable) {
    ArEquipmentDraggable equipmentDraggable = draggable.GetComponent<ArEquipmentDraggable>();
    if (equipmentDraggable != null) {
      return ArDropSpot.DropResult.USED_CONSUMED;
    } else {
      return ArDropSpot.DropResult.IGNORED;
    }
  }

  /// <summary>
  /// Links the draggable back to this holder so its drop logic can move the item. Non-inventory
  /// slots hide their icon while dragging, because the item is leaving. Inventory slots keep the
  /// item and are tinted as equipped instead.
  /// </summary>
  private void OnDraggableCreated(ArDraggable draggable) {
    var equipmentDraggable = draggable.GetComponent<ArEquipmentDraggable>();
    equipmentDraggable.source = this;

    if (source == Source.LOADOUT) {
      if (ArEventManager.Loadout.BeginLoadoutDrag != null) {
        ArEventManager.Loadout.BeginLoadoutDrag();
      }
    }

    if (source != Source.INVENTORY) {
      icon.HideIcon();
    } else {
      icon.SetComponentTints(ArTypes.Colors.INVENTORY_EQUIPPED_TINT);
    }
  }

  private void OnDraggableDestroyed() {

    if (source == Source.LOADOUT) {
      if (ArEventManager.Loadout.EndLoadoutDrag != null) {
        ArEventManager.Loadout.EndLoadoutDrag();
      }
    }

    // The icon is shown again only if the slot still holds an item after the drop.
    icon.HideIcon(equipment == null);

    // The equipped tint stays on an inventory item that is now in the loadout. Otherwise the tint
    // is cleared to white.
    if (source == Source.INVENTORY && !ArLoadout.LoadoutContains(equipment)) {
	    icon.SetComponentTints(Color.white);
    }
  }
  
  protected override void Trigger() {
  }
  
  // When in STANDALONE, dynamically change the type of equipment holder
  public void SetType(ArEquipment.EquipmentType newType) {
    if (newType != type) {
      type = newType;
  
      // clear icon
      if (icon != null) {
        icon.HideIcon();
      }
  
      if (_equipment != null) {
        _equipment = null;
      }
  
      // grab new icon
      if (newType == ArEquipment.EquipmentType.MODULE) {
        icon = GetComponentInChildren<ArModuleIcon>();
      }
      else if (newType == ArEquipment.EquipmentType.PLUGIN) {
        icon = GetComponentInChildren<ArPluginIcon>();
      }
  
      // show new icon
      if (icon != null) {
        icon.HideIcon(false);
      }
    }
  }
}
