/*
 * Pages the inventory scroll panel one page width at a time. One script serves both buttons, told
 * apart by GameObject name. The current page is derived from the SpringPanel's target x, and the
 * upper bound comes from ArInventoryManager.pages. A filter change springs the panel back to zero
 * and resets the label to page one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Handles the clicking and panel paging of the inventory panel
/// </summary>
public class ArInventoryMovementButtons : MonoBehaviour
{
    public SpringPanel inventoryPanel;
    public UILabel pageLabel;
    private ArInventoryManager _inventoryManager;

    private UIPanel _panel;
    private UIGrid _grid;

    /// <summary>
    /// Six grid cells per page; a cell width of 100 gives 600.
    /// </summary>
    private float pageWidth { get { return _grid.cellWidth * 6f; } }
    /// <summary>
    /// The panel moves left as pages advance. For example, target x -1200 with width 600 gives page
    /// 2, and the int cast truncates partial offsets.
    /// </summary>
    private int currPage { get { return (int)( -inventoryPanel.target.x / pageWidth ); } }

    private int _id;

    private void Awake()
    {
        _panel = inventoryPanel.GetComponent<UIPanel>();
        _grid = _panel.GetComponentInChildren<UIGrid>();

        // Any other name leaves _id at 0, so the button acts as Next.
        switch ( name )
        {
            case "Next":
                _id = 0;
                break;
            case "Back":
                _id = 1;
                break;
        }

        SetPageLabel( currPage );
    }

    private void Start()
    {
        if ( ArManagerReferences.inventoryManager != null )
        {
            _inventoryManager = ArManagerReferences.inventoryManager;
        }
    }

    private void OnEnable()
    {
        ArEventManager.Inventory.OnFiltersChanged += OnFiltersChanged;
    }

    private void OnDisable()
    {
        ArEventManager.Inventory.OnFiltersChanged -= OnFiltersChanged;
    }

    private void OnClick()
    {
        var pos = inventoryPanel.target;
        Vector3 move = Vector3.zero;

        if ( _id == 0 )
        {
            // pages is last index plus one, so with pages 2 Next works only from page 0.
            if ( currPage < _inventoryManager.pages - 1 )
            {
                // Only x is set, so y and z of the target become zero.
                move.x = pos.x - pageWidth;
                SetPageLabel( currPage + 1 );

                ArManagerReferences.soundManager.PlayOneShot( ArManagerReferences.soundManager.menuClips.Select );
            }
            else
            {
                ArManagerReferences.soundManager.PlayOneShot( ArManagerReferences.soundManager.utilityClips.errorSound );
                return;
            }
        }
        else if ( _id == 1 )
        {
            if ( currPage > 0 )
            {
                move.x = pos.x + pageWidth;
                SetPageLabel( currPage - 1 );

                ArManagerReferences.soundManager.PlayOneShot( ArManagerReferences.soundManager.menuClips.Select );
            }
            else
            {
                ArManagerReferences.soundManager.PlayOneShot( ArManagerReferences.soundManager.utilityClips.errorSound );
                return;
            }
        }

        MovePanel( move );
    }

    private void MovePanel( Vector3 newPos )
    {
        // No sound or spring when the target would not change, such as a filter reset while
        // already at page one.
        if ( newPos != inventoryPanel.target )
        {
            ArManagerReferences.soundManager.PlayOneShot( ArManagerReferences.soundManager.menuClips.genericSlide );
            SpringPanel.Begin( inventoryPanel.gameObject, newPos, 8.0f );
        }
    }

    private void OnFiltersChanged()
    {
        MovePanel( Vector3.zero );
        SetPageLabel( 0 );
    }

    private void SetPageLabel( int page )
    {
        StartCoroutine( RunSetPageLabel( page ) );
    }

    private IEnumerator RunSetPageLabel( int page )
    {
        yield return new WaitForEndOfFrame(); //Give Grid a chance to reposition

        if ( pageLabel != null )
        {
            pageLabel.text = ( page + 1 ) + "/" + _inventoryManager.pages;
        }
    }
}
