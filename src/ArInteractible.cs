/*
 * Base class for objects the player walks to and then activates. Interact places the move cursor
 * at the object's position plus _cursorOffset, sends the player there, and starts a coroutine that
 * waits until the player is within triggerThreshold; the subclass's Trigger then runs. Any tap,
 * received through ArTouchInput.OnTap while the object is enabled, sets _stopWaiting and cancels
 * the pending trigger.
 */
using UnityEngine;
using System.Collections;

public abstract class ArInteractible : MonoBehaviour {
    public bool activated;
    public bool used;
    public float triggerThreshold = 5;
    
    protected Vector3 _cursorOffset;
    protected ArPosition _position;
    protected ArPlayerController _player;
    protected Transform _transform;
    
    private bool _stopWaiting;

    #region MonoBehaviour

    protected virtual void Awake() {
        activated = true;
        used = false;

        _position = GetComponent<ArPosition>();
        _cursorOffset = new Vector3();
        _transform = gameObject.transform;
    }

    protected virtual void OnEnable() {
        ArTouchInput.OnTap += OnTap;
        // Starting true means no wait is pending; WaitForPlayer clears the flag when it begins
        // waiting.
        _stopWaiting = true;
    }

    protected virtual void OnDisable() {
        ArTouchInput.OnTap -= OnTap;
    }

    public virtual void Start() {
        GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
        if (playerObj != null) {
            _player = (ArPlayerController)playerObj.GetComponent<ArPlayerController>();
        }
    }

    #endregion

    private void OnTap(ref ArTouch touch) {
        _stopWaiting = true;
    }

    protected abstract void Trigger();

    public virtual bool Interact() {
        Vector3 interactionPosition = _position.position + _cursorOffset;
        ArManagerReferences.cursorManager.PositionMoveCursor(interactionPosition);
        
        bool enemyClear = false;

        if(ArManagerReferences.floorManager != null) {
            // StartMove receives true while the current room is not complete. Without a floor
            // manager the value stays false.
            enemyClear = !ArManagerReferences.floorManager.currRoom.complete;
        }
        
        _player.StartMove(interactionPosition, enemyClear, false);
        StartCoroutine(WaitForPlayer());
        return true;
    }

    #region Coroutines

    private IEnumerator WaitForPlayer() {
        float dist = Vector3.Distance(_transform.position, _player.transform.position);

        // The flag is cleared only after the end of the current frame, so a tap arriving during
        // this frame does not cancel the wait.
        yield return new WaitForEndOfFrame();
        
        _stopWaiting = false;

        // dist is measured before the frame wait, so a player already within range skips the loop
        // and triggers straight away.
        while (!_stopWaiting && dist > triggerThreshold) {
            dist = Vector3.Distance(_transform.position, _player.transform.position);
            yield return new WaitForEndOfFrame();
        }

        // Trigger runs only if no tap ended the wait.
        if (!_stopWaiting) {
            Trigger();
        }
    }
    #endregion

    public virtual bool DoubleTap() {
        return false;
    }
}
