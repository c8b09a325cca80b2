/*
 * Collider-bearing target whose OnDraggableReceived callback decides each drop by returning a
 * DropResult.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class ArDropSpot : MonoBehaviour
{
    public enum DropResult
    { NONE, USED_CONSUMED, USED_RELEASED, IGNORED, WAIT }

    public Func<ArDraggable, DropResult> OnDraggableReceived;

    public void Awake()
    {
    }
}
