/*
 * Handles equipment dropped on the trash. The drop is held with WAIT while a popup asks the
 * player, and the chosen popup action later finishes it through ContinueDrop. The last module and
 * unique items get only an OK popup that returns the item. Anything else gets a yes/no popup whose
 * actions delete or return it. With no popup manager the drop is released at once.
 */
using UnityEngine;
using static BelviVex.ArTypes;

/// <summary>
/// Asks for confirmation and deletes equipment dropped onto the trash
/// </summary>
[RequireComponent( typeof( ArDropSpot ) )]
public class ArTrashDropSpot : MonoBehaviour
{
    private const string DELETE_MESSAGE_1 = "Delete ";
    private const string DELETE_MESSAGE_2 = " from your inventory? This cannot be undone.";
    private const string UNIQUE_MESSAGE = " is the only one of its kind in "
                                          + "the galaxy! You cannot delete it." ;
    private const string LAST_MODULE_MESSAGE = " is your last Module! You'll need it to defeat Wreckursion.";

    private ArDropSpot _dropSpot;
    private ArEquipmentDraggable _equipDrag;
    System.Action[] _popupActions;

    private void Awake()
    {
        _dropSpot = GetComponent<ArDropSpot>();
        // Built once; the order is delete then return, used for the yes/no popup.
        _popupActions = new System.Action[] { DeleteEquipment, ReturnEquipment };
    }

    private void OnEnable()
    {
        _dropSpot.OnDraggableReceived += OnDraggableReceived;
    }

    private void OnDisable()
    {
        _dropSpot.OnDraggableReceived -= OnDraggableReceived;
    }

    private ArDropSpot.DropResult OnDraggableReceived( ArDraggable draggable )
    {
        var equipDrag = draggable as ArEquipmentDraggable;

        // Only equipment draggables are handled; anything else is left to other drop spots.
        if ( equipDrag == null ) { return ArDropSpot.DropResult.IGNORED; }

        // Kept because the answer comes later from the popup; a new drop before then replaces it.
        _equipDrag = equipDrag;

        //Warning can be null on certain attempts to delete an equipment
        if ( ArManagerReferences.popupManager != null )
        {
            // Checked first, so a last module is refused even when it is also unique; plugins have
            // no such count check.
            if ( _equipDrag.source.type == ArEquipment.EquipmentType.MODULE
                 && ArWhiteBoard.moduleStash.Count <= 1 )
            {
                ArManagerReferences.popupManager.CreatePopup( _equipDrag.source.equipment.name + LAST_MODULE_MESSAGE,
                    Popup.Generic.OK_STRING, new System.Action[1] { ReturnEquipment } );
            }
            else if ( _equipDrag.source.equipment.rarity == ArEquipment.Rarity.UNIQUE )
            {
                ArManagerReferences.popupManager.CreatePopup( _equipDrag.source.equipment.name + UNIQUE_MESSAGE,
                    Popup.Generic.OK_STRING, new System.Action[1] { ReturnEquipment } );
            }
            else
            {
                ArManagerReferences.popupManager.CreatePopup( DELETE_MESSAGE_1 + _equipDrag.source.equipment.name + DELETE_MESSAGE_2,
                    Popup.Generic.YES_NO_STRINGS, _popupActions );
            }
        }
        else
        {
            return ArDropSpot.DropResult.USED_RELEASED;
        }

        return ArDropSpot.DropResult.WAIT;
    }

    private void DeleteEquipment()
    {
        if ( _equipDrag != null )
        {
            // Consumed, then removed from stash and loadout and saved by the inventory manager.
            _equipDrag.ContinueDrop( ArDropSpot.DropResult.USED_CONSUMED );
        }

        if ( ArManagerReferences.inventoryManager != null )
        {
            ArManagerReferences.inventoryManager.Delete( _equipDrag.source.equipment );
        }

        ArManagerReferences.popupManager.HidePopup();
    }

    private void ReturnEquipment()
    {
        if ( _equipDrag != null )
        {
            // Released, so the item goes back to where it was dragged from.
            _equipDrag.ContinueDrop( ArDropSpot.DropResult.USED_RELEASED );
        }

        ArManagerReferences.popupManager.HidePopup();
    }
}
