/*
 * Teleporter variant that closes out a tier. On activation it tints its particles red and switches
 * to a red sprite, and its popup offers an action that records tier progress and returns to the
 * ship.
 */
using UnityEngine;

public class ArEndOfTierTeleporter : ArTeleporter {
    public ArEndOfTierTeleporter() : base() { }

    public void EndTier() {
		// A tier spans five depths: depth 12 gives tier 2, and if 2 is at or past the record, the
		// record becomes 3.
		int curTier = ArWhiteBoard.session.depth / 5;
		if (curTier >= ArProgress.farthestTeir) {
			ArProgress.farthestTeir = curTier + 1;
		}

		// Finishing tier 3 counts as beating the boss.
		bool bossBeaten = curTier == 3;
		GoToShip(bossBeaten);
    }

    protected override void Activate(ArCombatRoom room) {
        teleporterDustParticles.GetComponent<ParticleSystem>().startColor = WRECKURSION_COLOR;
        teleporterRingParticles.GetComponent<ParticleSystem>().startColor = WRECKURSION_COLOR;
        base.Activate(room);
        activated = true;

        tk2dSpriteCollectionData data = teleporterSprite.collection;
        teleporterSprite.spriteId = data.GetSpriteIdByName(_redTeleporterSpriteNames[1]);
    }

    protected override void MakePopup() {
        ArManagerReferences.popupManager.CreateWreckursionPopup(_teleportMenuActions);
	}

    public override void Start() {
        base.Start();
		// These are the three popup actions; the middle slot is left null.
		_teleportMenuActions = new System.Action[] {
            EndTier, null, ArTypes.Popup.Generic.DoNothing
        };
    }
    
    private static Color WRECKURSION_COLOR = new Color(1, 0 ,0);
}
