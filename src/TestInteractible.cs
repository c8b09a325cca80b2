/*
 * Interactible stub that accepts interaction and double taps and ignores triggers.
 */
using UnityEngine;

public class TestInteractible : ArInteractible {
    public override bool Interact() {
        return true;
    }

    public override bool DoubleTap() {
        return true;
    }

    protected override void Trigger() {

    }
}
