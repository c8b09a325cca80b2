/*
 * Draws the player's module or plugin stash into a grid of reusable holders. One popup list picks
 * the equipment kind and another picks the subtype filter. Each stash or filter change runs
 * OnInventoryChanged, which gathers the stash, then VisualizeModules filters and sorts it, fills
 * holders through DrawEquipment and records the last page index that the paging buttons read
 * through pages. Holders are created on demand and hidden rather than destroyed here. Open and
 * close events track whether the panel is out, which decides whether the trash can replaces the
 * open text during an equipment drag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Manages visualization of the player's module stash
/// </summary>
public class ArInventoryManager : MonoBehaviour
{
    //needed by ArInventoryMovementButtons
    public const int HOLDERS_PER_PAGE = 24; //inventory size

    public GameObject inventoryModulePrefab; //prefab for represening modules in the inventory
    /// <summary>
    /// Part of the panel visual component that needs some additional data.
    /// </summary>
    public UIGrid uiGrid;
    /// <summary>
    /// Its selection text is parsed as an EquipmentType name, so its items must match those names.
    /// </summary>
    public UIPopupList showOptions;
    /// <summary>
    /// Lists the subtype filters for the current kind in title case, with "All" standing for NONE.
    /// </summary>
    public UIPopupList typeOptions;

    public GameObject openText;
    public GameObject trashCan;
    public ArDraggable moduleDragPrefab;
    public ArDraggable pluginDragPrefab;

    /// <summary>
    /// Each kind keeps its own filter, so switching kinds and back restores the earlier filter;
    /// NONE means no filtering.
    /// </summary>
    private ArEquipment.EquipmentType _equipType;
    private ArModule.Type _moduleFilter = ArModule.Type.NONE;
    private ArPlugin.Type _pluginFilter = ArPlugin.Type.NONE;

    private bool _inventoryOpen = false;

    /// <summary>
    /// Index is display position in the sorted list, while each holder's slotId is the stash index.
    /// </summary>
    private List<ArEquipmentHolder> _holders = new List<ArEquipmentHolder>();
    /// <summary>
    /// Zero-based index of the last page, set by integer division in VisualizeModules. For example,
    /// 30 items gives 29 / 24 = 1, so pages reports 2.
    /// </summary>
    private float _maxPage = 0;

    public ArEquipment.EquipmentType equipType { get { return _equipType; } }
    public float pages { get { return _maxPage + 1 ; } }

    private void Awake()
    {
        _inventoryOpen = false;
        // Registers itself so ArInventoryMovementButtons and ArTrashDropSpot can reach it.
        ArManagerReferences.inventoryManager = this;
    }

    private void OnEnable()
    {
        typeOptions.onSelectionChange += TypeSelectionChanged;
        showOptions.onSelectionChange += ShowSelectionChanged;

        ArEventManager.Inventory.OnChanged += OnInventoryChanged;
        ArEventManager.Inventory.Opened += Opened;
        ArEventManager.Inventory.Closed += Closed;

        ArEventManager.Loadout.OnEquipmentDragStart += OnEquipmentDragStart;
        ArEventManager.Loadout.OnEquipmentDragEnd += OnEquipmentDragEnd;
    }

    private void OnDisable()
    {
        typeOptions.onSelectionChange -= TypeSelectionChanged;
        showOptions.onSelectionChange -= ShowSelectionChanged;

        ArEventManager.Inventory.OnChanged -= OnInventoryChanged;
        ArEventManager.Inventory.Opened -= Opened;
        ArEventManager.Inventory.Closed -= Closed;

        ArEventManager.Loadout.OnEquipmentDragStart -= OnEquipmentDragStart;
        ArEventManager.Loadout.OnEquipmentDragEnd -= OnEquipmentDragEnd;
    }

    private void Start()
    {
        //Set current equip type from the show options selection
        string type = showOptions.selection;
        // Enum.Parse is case-sensitive here, so the selection must spell the enum name exactly,
        // for example "MODULE", or it throws.
        _equipType = (ArEquipment.EquipmentType)Enum.Parse(typeof(ArEquipment.EquipmentType),type);
        UpdateTypeOptions();
    }

    private void ShowSelectionChanged(string text)
    {
        // The filter list is rebuilt for the new kind and the grid is redrawn before listeners are
        // told, so paging resets against the new page count.
        _equipType = (ArEquipment.EquipmentType)Enum.Parse( typeof( ArEquipment.EquipmentType ), text );
        UpdateTypeOptions();
        OnInventoryChanged();

        if ( ArEventManager.Inventory.OnFiltersChanged != null )
        {
            ArEventManager.Inventory.OnFiltersChanged();
        }
    }

    private void TypeSelectionChanged( string text )
    {
        // For example, "Drone" becomes "DRONE", and "All" becomes "NONE" so the parse yields no
        // filter.
        string upperText = text.ToUpper();

        if ( upperText.Equals( "ALL" ) )
        {
            upperText =  "NONE" ;
        }
        // Only the filter of the kind now shown changes.
        switch ( _equipType )
        {
            case ArEquipment.EquipmentType.MODULE:
                _moduleFilter = (ArModule.Type)Enum.Parse( typeof( ArModule.Type ), upperText );
                break;
            case ArEquipment.EquipmentType.PLUGIN:
                _pluginFilter = (ArPlugin.Type)Enum.Parse( typeof( ArPlugin.Type ), upperText );
                break;
        }

        // Raised before the redraw, but the page label is written at frame end, so it still reads
        // the new page count.
        if ( ArEventManager.Inventory.OnFiltersChanged != null )
        {
            ArEventManager.Inventory.OnFiltersChanged();
        }

        OnInventoryChanged();
    }

    private void UpdateTypeOptions()
    {
        string[] options;
        string def;

        switch ( _equipType )
        {
            case ArEquipment.EquipmentType.MODULE:
                options = Enum.GetNames( typeof( ArModule.Type ) );
                def = _moduleFilter.ToString();
                break;
            case ArEquipment.EquipmentType.PLUGIN:
                options = Enum.GetNames( typeof( ArPlugin.Type ) );
                def = _pluginFilter.ToString();
                break;
            // Any other kind leaves the list empty apart from "All".
            default:
                options = new string[0];
                def = "ERROR";
                break;
        }

        var items = new List<string>();

        foreach (string option in options)
        {
            // DRONE and EXPLOSION modules never appear as filter choices.
            if (_equipType == ArEquipment.EquipmentType.MODULE
                && (option == ArModule.Type.DRONE.ToString() || option == ArModule.Type.EXPLOSION.ToString()))
            {
                continue;
            }

            var name = option;
            name = ToTitleCase( name );

            items.Add( name );
        }

        // NONE title-cased is "None", which is swapped for "All" at the top of the list.
        items.Remove( "None" );
        items.Insert( 0, "All" );

        typeOptions.items = items;

        // For example, a stored NONE gives "All" and DRONE gives "Drone", matching the list
        // entries built above.
        def = string.Compare( def, "NONE", true ) == 0 ? "ALL" : def;
        typeOptions.selection = ToTitleCase( def );
    }

    private static string ToTitleCase( string text )
    {
        // Needs at least one character; only the first is uppercased and the rest lowercased, so
        // "DRONE" becomes "Drone".
        return char.ToUpper( text[0] ) + text.Substring( 1 ).ToLower();
    }

    /// <summary>
    /// Updates the modules in the inventory panel
    /// </summary>
    private void OnInventoryChanged()
    {
        Transform moduleContainer = uiGrid.transform;

        var equipList = new List<ArEquipment>();

        switch ( _equipType )
        {
            case ArEquipment.EquipmentType.MODULE:

                // Walks backwards so RemoveAt does not shift entries not yet visited; null modules
                // are purged from the stash itself, not only from the view.
                for ( int i = ArWhiteBoard.moduleStash.Count - 1; i >= 0; i-- )
                {
                    var module = ArWhiteBoard.moduleStash[i];
                    if ( module == null )
                    {
                        ArWhiteBoard.moduleStash.RemoveAt( i );
                    }
                    else
                    {
                        equipList.Add( module );
                    }
                }
                break;
            case ArEquipment.EquipmentType.PLUGIN:
                // Plugins are copied as they are, without the null purge modules get.
                foreach ( var ability in ArWhiteBoard.pluginStash )
                {
                    equipList.Add( ability );
                }
                break;
        }

        VisualizeModules( equipList, moduleContainer );

        // Lays the grid out again after holders were activated or hidden.
        uiGrid.Reposition();
    }

    private void VisualizeModules( List<ArEquipment> stash, Transform container )
    {
        List<ArEquipment> visualList;

        bool filter = false;
        switch ( _equipType )
        {
            case ArEquipment.EquipmentType.MODULE:
                filter = _moduleFilter != ArModule.Type.NONE;
                break;
            case ArEquipment.EquipmentType.PLUGIN:
                filter = _pluginFilter != ArPlugin.Type.NONE;
                break;
        }

        if ( filter )
        {
            visualList = new List<ArEquipment>();

            switch ( _equipType )
            {
                case ArEquipment.EquipmentType.MODULE:
                    // The casts hold because OnInventoryChanged built the stash for this same
                    // kind.
                    foreach ( ArModule module in stash )
                    {
                        if ( module.moduleType == _moduleFilter )
                        {
                            visualList.Add( module );
                        }
                    }
                    break;
                case ArEquipment.EquipmentType.PLUGIN:
                    foreach ( ArPlugin ability in stash )
                    {
                        if ( ability.pluginType == _pluginFilter )
                        {
                            visualList.Add( ability );
                        }
                    }
                    break;
            }
        }
        else
        {
            // A copy, so sorting never reorders the caller's list.
            visualList = new List<ArEquipment>( stash );
        }

        // Higher rank first, then higher rarity, then subtype name in alphabetical order. For
        // example, two rank-2 items of equal rarity are ordered by comparing their type names.
        visualList.Sort( ( x, y ) =>
            {
                int compare = y.rank.CompareTo( x.rank );
                if ( compare == 0 )
                {
                    compare = y.rarity.CompareTo( x.rarity );
                }
                if ( compare == 0 )
                {
                    switch ( _equipType )
                    {
                        case ArEquipment.EquipmentType.MODULE:
                            var m1 = (ArModule)x;
                            var m2 = (ArModule)y;
                            compare = m1.moduleType.ToString()
                                .CompareTo( m2.moduleType.ToString() );
                            break;
                        case ArEquipment.EquipmentType.PLUGIN:
                            var a1 = (ArPlugin)x;
                            var a2 = (ArPlugin)y;
                            compare = a1.pluginType.ToString()
                                .CompareTo( a2.pluginType.ToString() );
                            break;
                    }
                    
                }

                return compare;
            } );

        // Display position i always uses holder i.
        for ( int i = 0; i < visualList.Count; i++ )
        {
            var equipment = visualList[i];
            DrawEquipment( equipment, i, container );
        }

        // Hides surplus holders from the end. For example, 30 holders and 10 items hide holders 10
        // to 29.
        int holderCount = _holders.Count;
        while ( holderCount > visualList.Count )
        {
            holderCount--;
            _holders[holderCount].gameObject.SetActive( false );
        }

        // Integer division. Zero items gives -1 / 24 = 0, which is still one page, and 24 items fill
        // exactly one.
        _maxPage = ( visualList.Count - 1 ) / HOLDERS_PER_PAGE;
    }

    /// <summary>
    /// Reuses the holder at this display position, or appends a new one when the list has grown
    /// past all earlier draws.
    /// </summary>
    private void DrawEquipment( ArEquipment equipment, int moduleId, Transform container )
    {
        ArEquipmentHolder holder;
        if ( moduleId < _holders.Count )
        {
            holder = _holders[moduleId];
            if ( !holder.gameObject.activeSelf )
            {
                holder.gameObject.SetActive( true );
            }
        }
        else
        {
            var holderObj = Instantiate( inventoryModulePrefab ) as GameObject;
            // Parented to the grid with position and scale reset, so the grid's Reposition decides
            // where it goes.
            holderObj.transform.parent = container;
            holderObj.transform.localPosition = Vector3.zero;
            holderObj.transform.localScale = Vector3.one;
            holder = holderObj.GetComponent<ArEquipmentHolder>();
            _holders.Add( holder );
        }

        var holderDrag = holder.GetComponent<ArDragSource>();

        switch ( _equipType )
        {
            case ArEquipment.EquipmentType.MODULE:
                holder.SetType( ArEquipment.EquipmentType.MODULE );

                // slotId is the stash index, not the display position; HolderAt and
                // ArInventoryDrop rely on this.
                holder.slotId = ArWhiteBoard.moduleStash.IndexOf( equipment as ArModule );

                holderDrag.dragObjectPrefab = moduleDragPrefab;

                break;
            case ArEquipment.EquipmentType.PLUGIN:
                holder.SetType( ArEquipment.EquipmentType.PLUGIN );

                holder.slotId = ArWhiteBoard.pluginStash.IndexOf( equipment as ArPlugin );

                holderDrag.dragObjectPrefab = pluginDragPrefab;

                break;
        }

        holder.RefreshIcon();

        Color tint;
        bool canDrag;
        // An item already in the loadout is tinted and cannot be dragged out of the inventory
        // again.
        if ( ArLoadout.LoadoutContains( equipment ) )
        {
            tint = ArTypes.Colors.INVENTORY_EQUIPPED_TINT;
            canDrag = false;
        }
        else
        {
            tint = Color.white;
            canDrag = true;
        }

        holder.SetDraggable( canDrag );

        holder.icon.SetComponentTints( tint );
    }

    /// <summary>
    /// Linear search by stash index, returning null on no match. Hidden holders keep their last
    /// slotId, so a match can be a hidden holder.
    /// </summary>
    public ArEquipmentHolder HolderAt( int index )
    {
        foreach ( var holder in _holders )
        {
            if ( holder.slotId == index ) { return holder; }
        }
        return null;
    }

    /// <summary>
    /// Removes the item from its stash and saves it, drops it from the loadout and saves that too
    /// if it was equipped, then redraws.
    /// </summary>
    public void Delete( ArEquipment equipment )
    {
        switch ( equipment.equipmentType )
        {
            case ArEquipment.EquipmentType.MODULE:

                ArWhiteBoard.moduleStash.Remove( (ArModule)equipment );

                ArInventory.SaveModules( ArWhiteBoard.moduleStash );

                break;

            case ArEquipment.EquipmentType.PLUGIN:

                ArWhiteBoard.pluginStash.Remove( (ArPlugin)equipment );

                ArInventory.SavePlugins( ArWhiteBoard.pluginStash );

                break;
        }

        //check if loadout contains module, and delete from loadout
        if ( ArLoadout.LoadoutContains( equipment ) )
        {
            ArLoadout.Remove( equipment );
            ArLoadout.Save();
        }

        OnInventoryChanged();
    }

    private void Opened()
    {
        _inventoryOpen = true;
    }

    private void Closed()
    {
        _inventoryOpen = false;
    }

    /// <summary>
    /// The trash can is swapped in only while the inventory is open.
    /// </summary>
    private void OnEquipmentDragStart( ArEquipment equipment )
    {
        if ( _inventoryOpen )
        {
            openText.SetActive( false );
            trashCan.SetActive( true );
        }
    }

    private void OnEquipmentDragEnd( ArEquipment equipment )
    {
        // Runs whether or not the inventory is open, so the open text comes back after every drag
        // end.
        StartCoroutine( RunEquipmentDragEnd() );
    }

    private IEnumerator RunEquipmentDragEnd()
    {
        yield return null; //Nothing should be drawn over it.

        openText.SetActive( true );
        trashCan.gameObject.SetActive( false );
    }
}
