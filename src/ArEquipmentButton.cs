/*
 * Ties one equipment slot's button to its ArEquipmentHolder and keeps the icon in step with
 * loadout events. OnEnable and OnDisable pair up the subscriptions. Start caches the icon's
 * sprites and compare arrows, then runs LoadoutOnChanged once to set the initial empty state.
 * While another item is dragged or opened standalone, OnCompare tints the icon or shows a plus or
 * minus arrow, and OnCompareEnd resets them. _overlayColor holds the tint the icon falls back to
 * after comparisons and flashes, and selection events update it. SetEmpty hides the icon and
 * blocks drag spawning while the slot has no item.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ArEquipmentHolder))]
public class ArEquipmentButton : MonoBehaviour {

    #region Paths_and_Constants
    /// <summary>
    /// Child object names looked up under the icon's transform in SetIconReferences.
    /// </summary>
    private const string FIND_COMPARISON_PLUS_ARROW = "weapon_compare+";
    private const string FIND_COMPARISON_MINUS_ARROW = "weapon_compare-";

    #endregion

    #region Public_Properties
    protected static readonly Color DESELECTED_OVERLAY_TINT = new Color(0.1f, 0.1f, 0.1f, 0.6f);
    protected static readonly Color EMPTY_COMPARE_TINT = new Color(0.6f, 0.6f, 0.6f, 0.3f);
    protected static readonly Color USE_ICON_FLASH_COLOR = Color.white;

    /// <summary>
    /// Read straight from the holder, so it is null whenever the holder has no item.
    /// </summary>
    public ArEquipment equipment
    {
        get
        {
            return _equipmentHolder.equipment;
        }
    }

    #endregion

    #region Protected_Variables

    protected GameObject _comparePlus;
    protected GameObject _compareNegative;

    protected UIFilledSprite _backgroundSprite;
    protected UISprite _typeSprite;

    /// <summary>
    /// Baseline overlay tint, first captured from the icon in SetIconReferences and later replaced
    /// by selection events.
    /// </summary>
    protected Color _overlayColor;
    
    protected ArEquipmentHolder _equipmentHolder;
    protected ArDragSource _dragSource;

    /// <summary>
    /// Starts true, so the first OnEnable (before Start) skips RefreshUses until LoadoutOnChanged
    /// has judged the slot.
    /// </summary>
    protected bool _isEmpty = true;
    #endregion
    #region Event_Functions
    protected virtual void Awake()
    {
        _equipmentHolder = GetComponent<ArEquipmentHolder>();
        if(_equipmentHolder == null)
        {
            ArDebug.LogError("No ArEquipmentHolder component on " + gameObject.name);
        }

        _dragSource = GetComponent<ArDragSource>();

        _isEmpty = true;
    }

    protected virtual void OnEnable()
    {
        ArEventManager.Loadout.OnChanged += LoadoutOnChanged;

        ArEventManager.Loadout.OnEquipmentSelected += OnEquipmentSelected;
        ArEventManager.Loadout.OnEquipmentDeselected += OnEquipmentDeselected;

        ArEventManager.Loadout.OnEquipmentDragStart += OnCompare;
        ArEventManager.Loadout.OnEquipmentDragEnd += OnCompareEnd;

        ArEventManager.Equipment.OnOpenStandalone += OnCompare;
        ArEventManager.Equipment.OnCloseStandalone += OnCompareEnd;

        if (_dragSource != null)
        {
            _dragSource.OnDraggableCreated += OnDraggableCreated;
            _dragSource.OnDraggableDestroyed += OnDraggableDestroyed;
        }

        // Skipped on the first enable; on later re-enables it refreshes an occupied slot that may
        // have missed updates while disabled.
        if(!_isEmpty && _equipmentHolder.icon != null)
        {
            RefreshUses();
        }
    }

    protected virtual void OnDisable()
    {
        ArEventManager.Loadout.OnChanged -= LoadoutOnChanged;

        ArEventManager.Loadout.OnEquipmentSelected -= OnEquipmentSelected;
        ArEventManager.Loadout.OnEquipmentDeselected -= OnEquipmentDeselected;

        ArEventManager.Loadout.OnEquipmentDragStart -= OnCompare;
        ArEventManager.Loadout.OnEquipmentDragEnd -= OnCompareEnd;

        ArEventManager.Equipment.OnOpenStandalone -= OnCompare;
        ArEventManager.Equipment.OnCloseStandalone -= OnCompareEnd;
    }
    
    protected virtual void Start()
    {
        // A cached background sprite marks the references as already gathered, so a subclass that
        // set them earlier is not overwritten.
        if (!IconReferencesSet())
        {
            SetIconReferences();
        }

        LoadoutOnChanged();
    }

    #endregion

    #region Protected_Functions
    /// <summary>
    /// Emptiness is judged from the holder's equipment, and the icon is redrawn only if one exists.
    /// </summary>
    protected virtual void LoadoutOnChanged()
    {
        SetEmpty(equipment == null);

        if(_equipmentHolder.icon != null)
        {
            _equipmentHolder.RefreshIcon();
        }

        if(!_isEmpty)
        {
            RefreshUses();
        }
    }

    /// <summary>
    /// For an empty slot, a matching type gets the faint empty tint and the plus arrow, and any
    /// other type leaves the slot unchanged. For a filled slot, the same id is ignored, a matching
    /// type shows plus or minus from PowerComparison, and a different type is dimmed.
    /// </summary>
    protected void OnCompare(ArEquipment newEquip)
    {
        if (_equipmentHolder.equipment == null)
        {
            if (_equipmentHolder.type == newEquip.equipmentType)
            {
                _equipmentHolder.icon.overlaySprite.color = EMPTY_COMPARE_TINT;

                _comparePlus.SetActive(true);
            }
            else
            {
                return;
            }
        }
        else
        {
            if(newEquip.id == _equipmentHolder.equipment.id)
            {
                //do nothing
                return;
            }

            if (newEquip.equipmentType == _equipmentHolder.equipment.equipmentType)
            {
                //do comparison
                bool boolVal = newEquip.PowerComparison(_equipmentHolder.equipment);

                // Arrows are left unchanged while the game's time scale is zero.
                if(Time.timeScale != 0)
                {
                    _comparePlus.SetActive(boolVal);
                    
                    //the opposite
                    _compareNegative.SetActive(!boolVal);
                }
            }
            else
            {
                //dim
                _equipmentHolder.icon.overlaySprite.color = DESELECTED_OVERLAY_TINT;
            }
        }
    }

    /// <summary>
    /// Restores the remembered tint rather than a fixed colour, so a slot that was selected before
    /// the drag stays highlighted.
    /// </summary>
    protected void OnCompareEnd(ArEquipment newEquip)
    {
        _equipmentHolder.icon.overlaySprite.color = _overlayColor;
        _comparePlus.SetActive(false);
        _compareNegative.SetActive(false);
    }

    /// <summary>
    /// Only the item whose id and type both match stays clear, and every other slot is dimmed. The
    /// tint is stored so compares and flashes return to it.
    /// </summary>
    protected virtual void OnEquipmentSelected(int equipmentId, ArEquipment.EquipmentType type)
    {
        if (equipment != null && equipment.equipmentType == type && equipment.id == equipmentId)
        {
            _overlayColor = ArTypes.Colors.TRANSPARENT;
        }
        else
        {
            _overlayColor = DESELECTED_OVERLAY_TINT;
        }

        _equipmentHolder.icon.overlaySprite.color = _overlayColor;
    }

    protected virtual void OnEquipmentDeselected()
    {
        _overlayColor = ArTypes.Colors.TRANSPARENT;
        _equipmentHolder.icon.overlaySprite.color = _overlayColor;
    }

    /// <summary>
    /// An empty slot ignores the interaction, but the debug menu is blocked from opening on every
    /// click.
    /// </summary>
    protected virtual void OnClick()
    {
        if(!_isEmpty)
        {
            _equipmentHolder.Interact();
        }

        if(ArManagerReferences.hudManager != null)
        {
            ArManagerReferences.hudManager.canOpenDebugMenu = false;
        }
    }

    /// <summary>
    /// While its item is being dragged out, the slot acts as empty, so the icon hides and no second
    /// draggable spawns.
    /// </summary>
    protected virtual void OnDraggableCreated(ArDraggable draggable)
    {
        SetEmpty(true);
    }

    /// <summary>
    /// Once the draggable is gone, emptiness is recomputed from whatever equipment the holder now
    /// has.
    /// </summary>
    protected virtual void OnDraggableDestroyed()
    {
        SetEmpty(equipment == null);
    }

    protected virtual void RefreshUses()
    {
        //do nothing
    }

    /// <summary>
    /// When the slot is filled, uses are refreshed before the icon is shown, and only if an icon
    /// exists.
    /// </summary>
    protected virtual void SetEmpty(bool empty)
    {
        _isEmpty = empty;

        if(_isEmpty)
        {
            if(_equipmentHolder.icon != null)
            {
                _equipmentHolder.icon.HideIcon(true);
            }
            if (_dragSource != null)
            {
                _dragSource.canSpawnDraggables = false;
            }
        }
        else
        {
            if (_equipmentHolder.icon != null)
            {
                RefreshUses();
                _equipmentHolder.icon.HideIcon(false);
            }
            if (_dragSource != null)
            {
                _dragSource.canSpawnDraggables = true;
            }
        }
    }
    #endregion

    #region Private_Functions
    /// <summary>
    /// Coroutine that fades from color to _overlayColor over time seconds of
    /// ArTimeManager.deltaRealTime. For example, with time 0.5, at 0.25 elapsed the tint is
    /// halfway. A time of zero or less skips the loop and snaps straight to the baseline.
    /// </summary>
    protected IEnumerator FlashOverlay(Color color, float time)
    {
        float elapsedTime = 0f;

        while(elapsedTime < time)
        {
            _equipmentHolder.icon.overlaySprite.color = Color.Lerp(color, _overlayColor, elapsedTime / time);

            elapsedTime += ArTimeManager.deltaRealTime;

            yield return null;
        }

        _equipmentHolder.icon.overlaySprite.color = _overlayColor;
    }

    protected virtual bool IconReferencesSet()
    {
        return (_backgroundSprite != null);
    }

    protected virtual void SetIconReferences()
    {
        _backgroundSprite = _equipmentHolder.icon.backgroundSprite;
        _typeSprite = _equipmentHolder.icon.typeSprite;

        // The icon's starting overlay colour becomes the baseline that later compares restore.
        _overlayColor = _equipmentHolder.icon.overlaySprite.color;

        _comparePlus = _equipmentHolder.icon.transform.Find(FIND_COMPARISON_PLUS_ARROW).gameObject;
        _compareNegative = _equipmentHolder.icon.transform.Find(FIND_COMPARISON_MINUS_ARROW).gameObject;
    }
    #endregion
}
