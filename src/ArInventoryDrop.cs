/*
 * Lets the inventory panel take equipment dragged out of the loadout. Its collider, which makes it
 * a drop target, is switched on only between the loadout's begin-drag and end-drag events. The
 * ArDropSpot on the same object hands each drop to OnDraggableReceived. An item of the panel's
 * current kind is released toward the holder showing it, and an item of the other kind is
 * consumed. Either way, its loadout or plugin slot is emptied, and both change events fire once
 * the dragged object is destroyed.
 */
using System;
using UnityEngine;

/// <summary>
/// Drop spot for modules dragged from the loadout
/// </summary>
public class ArInventoryDrop : MonoBehaviour
{
    private ArInventoryManager _manager;
    private Collider _collider;

    private void Awake()
    {
        var dropSpot = GetComponent<ArDropSpot>();
        // Subscribed in Awake with no matching removal, so drops still reach this handler while
        // the component is disabled.
        dropSpot.OnDraggableReceived += OnDraggableReceived;

        _manager = GetComponent<ArInventoryManager>();
        _collider = GetComponent<Collider>();
    }

    private void OnEnable()
    {
        ArEventManager.Loadout.BeginLoadoutDrag += LoadoutBeginDrag;
        ArEventManager.Loadout.EndLoadoutDrag += LoadoutEndDrag;
    }

    private void OnDisable()
    {
        ArEventManager.Loadout.BeginLoadoutDrag -= LoadoutBeginDrag;
        ArEventManager.Loadout.EndLoadoutDrag -= LoadoutEndDrag;
    }

    private void LoadoutBeginDrag()
    {
        // The panel is a drop target only while a loadout item is being dragged.
        _collider.enabled = true;
    }

    private void LoadoutEndDrag()
    {
        _collider.enabled = false;
    }

    private ArDropSpot.DropResult OnDraggableReceived( ArDraggable draggable )
    {
        ArDropSpot.DropResult result = ArDropSpot.DropResult.IGNORED;

        //get source and put back
        ArEquipmentDraggable moduleDraggable = draggable.GetComponent<ArEquipmentDraggable>();
        if ( moduleDraggable != null )
        {
            var source = moduleDraggable.source;
            var type = source.type;

            // Same kind as the panel shows: the item's stash index picks the holder to fly back
            // to, since DrawEquipment sets each holder's slotId from the same IndexOf.
            if ( _manager.equipType == type )
            {
                var equip = source.equipment;

                // Stays -1 for any kind other than MODULE or PLUGIN.
                int idx = -1;
                switch ( type )
                {
                    case ArEquipment.EquipmentType.MODULE:
                        idx = ArWhiteBoard.moduleStash.IndexOf( (ArModule)equip );
                        break;
                    case ArEquipment.EquipmentType.PLUGIN:
                        idx = ArWhiteBoard.pluginStash.IndexOf( (ArPlugin)equip );
                        break;
                }

                var pos = _manager.HolderAt( idx ).transform.position;

                draggable.flyBackPos = pos;

                result = ArDropSpot.DropResult.USED_RELEASED;
            }
            else
            {
                // Other kind: no visible holder matches it, so the drag object is consumed.
                result = ArDropSpot.DropResult.USED_CONSUMED;
            }

            // Slot clearing waits until the drag object is destroyed; source and type are captured
            // here because the callback runs later.
            draggable.OnDestroy += () =>
                {
                    int sourceSlot = source.slotId;

                    switch ( type )
                    {
                        case ArEquipment.EquipmentType.MODULE:
                            ArWhiteBoard.loadout[ sourceSlot ] = null;
                            break;
                        case ArEquipment.EquipmentType.PLUGIN:
                            ArWhiteBoard.plugins[sourceSlot] = null;
                            break;
                    }

                    ArEventManager.Loadout.OnChanged();
                    ArEventManager.Inventory.OnChanged();
                };
        }

        return result;
    }
}
