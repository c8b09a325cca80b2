/*
 * Spawns at most one ArDraggable at a time from a prefab and blocks further spawns until that
 * draggable's OnDestroy callback fires. It then restores the saved layer and notifies listeners.
 */
using System;
using UnityEngine;

public class ArDragSource : MonoBehaviour
{
    [HideInInspector]
    public bool canSpawnDraggables;
    private int layer;
    private ArDraggable _draggable;
    public ArDraggable dragObjectPrefab;
    public Action<ArDraggable> OnDraggableCreated;
    public Action OnDraggableDestroyed;

    private void Awake()
    {
        canSpawnDraggables = true;
        layer = gameObject.layer;
    }

    private void OnDestroy()
    {
        if(_draggable != null)
        {
            // Unsubscribes so a draggable that outlives this source does not call back into a
            // destroyed object.
            _draggable.OnDestroy -= DoDraggableDestroyed;
        }
    }

    public ArDraggable CreateDraggable(Vector3 spawnPos)
    {
        if(canSpawnDraggables)
        {
            _draggable = Instantiate(dragObjectPrefab, spawnPos, Quaternion.identity) as ArDraggable;
            _draggable.OnDestroy += DoDraggableDestroyed;
            // Cleared here and set again only in DoDraggableDestroyed, so later calls return null
            // in the meantime.
            canSpawnDraggables = false;
            if(OnDraggableCreated != null)
            {
                OnDraggableCreated(_draggable);
            }

            return _draggable;
        }
        return null;
    }

    private void DoDraggableDestroyed()
    {
        if(OnDraggableDestroyed != null)
        {
            OnDraggableDestroyed();
        }
        _draggable = null;
        canSpawnDraggables = true;
        gameObject.layer = layer;
    }
}
