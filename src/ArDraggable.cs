/*
 * Manages a dragged object after release. Drop runs a coroutine that notifies OnDropped listeners
 * and asks the drop spot for a DropResult, waiting while it is WAIT until ContinueDrop supplies
 * another. It then either destroys the object or sets _dropped, so Update moves it back to
 * flyBackPos at real-time speed and destroys it on arrival.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Collider), typeof(Rigidbody))]
public class ArDraggable : MonoBehaviour
{
    /// <summary>
    /// Compared against a squared distance, so arrival means within about 0.14 units.
    /// </summary>
    private const float FLYBACK_MIN_SQDIST = 0.02f;

    public Action<ArDropSpot> OnDropped;
    public Action<ArDropSpot> OnDropReceived;
    public Action OnDestroy;
    [HideInInspector]
    public Rigidbody dragRigidbody;

    private Transform _transform;
    private bool _dropped;
    protected ArDropSpot.DropResult _dropResult;

    public Vector3 flyBackPos;
    public bool flyBackToStart = true;
    public float flyBackRate = 6;

    public virtual void Awake()
    {
        dragRigidbody = GetComponent<Rigidbody>();
        _transform = GetComponent<Transform>();
        _dropResult = ArDropSpot.DropResult.NONE;
    }

    public virtual void Start()
    {
        flyBackPos = _transform.position;
    }

    public void Update()
    {
        if(_dropped)
        {
            Vector3 direction = (flyBackPos - _transform.position).normalized;
            Vector3 move = direction * ArTimeManager.deltaRealTime * flyBackRate;
            float sqrDist = Vector3.SqrMagnitude(_transform.position - flyBackPos);
            // Also ends when the next step is longer than the remaining distance, so the object
            // never overshoots. For example, a rate of 6 over 0.05 s gives a 0.3 step; at 0.25
            // away, the squared distance 0.0625 is below 0.09, so it is destroyed.
            if(sqrDist < FLYBACK_MIN_SQDIST || (sqrDist < Vector3.SqrMagnitude(move)))
            {
                DestroyDraggable();
            }
            else
            {
                _transform.position += move;
            }
        }
    }

    public void Drop(ArDropSpot dropSpot)
    {
        // A pending drop, such as one still in WAIT, is cancelled before the new one starts.
        if(_dropResult != ArDropSpot.DropResult.NONE)
        {
            _dropResult = ArDropSpot.DropResult.NONE;
            StopAllCoroutines();
        }
        StartCoroutine(RunDropping(dropSpot));
    }

    public void ContinueDrop(ArDropSpot.DropResult result)
    {
        _dropResult = result;
    }

    private IEnumerator RunDropping(ArDropSpot dropSpot)
    {
        bool destroy = false;
        if(OnDropped != null)
        {
            OnDropped(dropSpot);
        }
        if(dropSpot != null && dropSpot.OnDraggableReceived != null)
        {
            _dropResult = dropSpot.OnDraggableReceived(this);
            while(_dropResult == ArDropSpot.DropResult.WAIT)
            {
                yield return null;
            }
            // IGNORED skips OnDropReceived; USED_RELEASED notifies but keeps the object for the
            // fly-back.
            if(_dropResult != ArDropSpot.DropResult.IGNORED)
            {
                if(OnDropReceived != null)
                {
                    OnDropReceived(dropSpot);
                }
                if(_dropResult == ArDropSpot.DropResult.USED_CONSUMED)
                {
                    destroy = true;
                }
            }
        }
        if(!flyBackToStart)
        {
            destroy = true;
        }

        if(destroy)
        {
            DestroyDraggable();
        }
        _dropped = true;
        _dropResult = ArDropSpot.DropResult.NONE;
    }

    public void DestroyDraggable()
    {
        if(OnDestroy != null)
        {
            OnDestroy();
        }
        Destroy(gameObject);
    }
}
