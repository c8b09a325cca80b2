/*
 * Tutorial version of the teleporter. It lights up when a combat room is cleared and is active on
 * entering a complete room. A double tap or trigger skips the popup and goes straight to the
 * results scene, with the session marked as a victory. It starts no ambient loop of its own,
 * though the load step still stops that sound before the player teleports and the scene changes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(ArPosition))]
public class ArTutorialTeleporter : ArInteractible {
	public tk2dSprite teleporterSprite;
	public GameObject teleporterDustParticles;
	public GameObject teleporterRingParticles;
    private string[] _teleporterSpriteNames = {"TeleporterOff", "TeleporterOn"};
    protected string[] _redTeleporterSpriteNames = {"RedTeleporterOff", "RedTeleporterOn"};
    protected Action[] _teleportMenuActions;

	protected override void Awake() {
		base.Awake();
	}

	public override void Start() {
		base.Start();

		this.activated = false;

        // Holds two entries, which are handed to CreateTeleporterPopup by MakePopup.
        _teleportMenuActions = new Action[]
        {
            GoMainMenu,
            ArTypes.Popup.Generic.DoNothing
        };

        if (this.activated) this.Activate (null);
	}

	protected override void OnEnable() {
		base.OnEnable();
		ArEventManager.Combat.OnRoomCleared += this.Activate;
		ArEventManager.Dungeon.OnRoomEntered += OnRoomEntered;
	}

	protected override void OnDisable() {
		base.OnDisable();
		
		ArEventManager.Combat.OnRoomCleared -= this.Activate;
		ArEventManager.Dungeon.OnRoomEntered -= OnRoomEntered;
	}

	/// <summary>
	/// Unpauses, marks the session a victory and loads ResultsScene once the teleport delay has
	/// passed.
	/// </summary>
	protected void GoMainMenu() {
        if(ArManagerReferences.pauseManager != null) {
            ArManagerReferences.pauseManager.Unpause(ArPauseManager.PauseSource.NONE, true);
        }

        // Tell victory to other systems that may need this state
        ArWhiteBoard.session.victory = true;
        // Load the results screen
        StartCoroutine(LoadLevelCoroutine("ResultsScene"));
    }

    /// <summary>
    /// Only the activated flag follows the room; the lit sprite and particles change only in
    /// Activate.
    /// </summary>
    private void OnRoomEntered(ArRoomData room) {
        if (room.complete)
            this.activated = true;
        else
            this.activated = false;
    }

	/// <summary>
	/// Handler for OnRoomCleared; the room argument is not read, so Start can pass null.
	/// </summary>
	protected virtual void Activate(ArCombatRoom room) {
		this.activated = true;
        tk2dSpriteCollectionData curSpriteCollection = this.teleporterSprite.collection;
        this.teleporterSprite.spriteId = curSpriteCollection.GetSpriteIdByName(_teleporterSpriteNames[1]);

        teleporterDustParticles.SetActive(true);
        teleporterRingParticles.SetActive(true);
	}

	protected virtual void MakePopup() {
		ArManagerReferences.popupManager.CreateTeleporterPopup(_teleportMenuActions);
	}

    /// <summary>
    /// Returns true whether or not the teleport starts.
    /// </summary>
    public override bool DoubleTap() {
        if (activated && !used) {
            this.GoMainMenu();
        }
        return true;
    }

    protected override void Trigger() {
       if (activated && !used) {
            this.GoMainMenu();
        }
    }

    public override bool Interact() {
        Debug.Log("Interact with ArTeleporter");
        return base.Interact();
    }

    private IEnumerator LoadLevelCoroutine(string loadLevel) {
		ArManagerReferences.soundManager.StopSingletonSound(ArManagerReferences.soundManager.utilityClips.teleporterAmbient, this, false);

        // Takes the first object tagged Player; indexing throws if none is present.
        var playerObject = GameObject.FindGameObjectsWithTag("Player")[0];
        ArPlayerController playerController = playerObject.GetComponent<ArPlayerController>();
        playerController.PlayerTeleporting();

        yield return new WaitForSeconds(0.95f);
        ArApplication.LoadLevel(loadLevel, "LoadingScene");
    }
}
