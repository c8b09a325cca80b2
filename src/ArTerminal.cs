/*
 * Single-use terminal: a double tap raises OnUseTerminal and destroys it; cost is never read here.
 */
using UnityEngine;

public class ArTerminal : ArInteractible {
    public int cost = 1;

    protected override void Awake() {
        base.Awake();
    }

    public override bool DoubleTap() {
        ArEventManager.Special.OnUseTerminal();
        Destroy(gameObject);
        return true;
    }

    protected override void Trigger() {

    }
}
