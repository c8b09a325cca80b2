/*
 * Exit teleporter for a dungeon room. It lights up when a combat room is cleared, and it becomes
 * usable when the player enters a room that is already complete. Once active and unused, a double
 * tap or trigger opens a popup offering the ship, the next floor or nothing. Either travel choice
 * plays the teleport sound and the player's teleport, then after a short delay loads the target
 * scene through LoadingScene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(ArPosition))]
public class ArTeleporter : ArInteractible {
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

        // Actions are passed to CreateTeleporterPopup in this order.
        _teleportMenuActions = new Action[]
        {
            GoToShip,
            GoNextFloor,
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

        // The sound manager is checked before stopping the looping ambient, since it may already
        // be gone when this is disabled.
        if (ArManagerReferences.soundManager != null) {
		    ArManagerReferences.soundManager.StopSingletonSound(ArManagerReferences.soundManager.utilityClips.teleporterAmbient, this, false);
        }
		
		ArEventManager.Combat.OnRoomCleared -= this.Activate;
		ArEventManager.Dungeon.OnRoomEntered -= OnRoomEntered;
	}

	protected void GoToShip() {
        this.GoToShip(false);
	}

    /// <summary>
    /// Both cases mark the session as a victory; beatenGame only chooses the ending cutscene over
    /// the results screen.
    /// </summary>
    protected void GoToShip(bool beatenGame) {
        if(ArManagerReferences.pauseManager != null) {
            ArManagerReferences.pauseManager.Unpause(ArPauseManager.PauseSource.NONE, true);
        }

        //SFX
        ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.utilityClips.teleporterUp);

        // Tell victory to other systems that may need this state
        ArWhiteBoard.session.victory = true;

        // Load the results screen
        if(beatenGame) {
            StartCoroutine(LoadLevelCoroutine("EndingCutscene"));
        } else {
            StartCoroutine(LoadLevelCoroutine("ResultsScene"));
        }
    }

    /// <summary>
    /// How to get to the next floor
    /// </summary>
    private void GoNextFloor() {
        // Teleporter SFX
        ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.utilityClips.teleporterUp);

        ArWhiteBoard.session.depth += 1;

        ArManagerReferences.popupManager.HidePopup();

        StartCoroutine(LoadLevelCoroutine("GameplayScene"));

        // Setting used stops later taps and triggers from reopening the popup while the scene load
        // is pending.
        this.used = true;
    }

    /// <summary>
    /// Sets activated from the room's completion state and starts the ambient loop for complete
    /// rooms; the sprite and particles are left unchanged here.
    /// </summary>
    private void OnRoomEntered(ArRoomData room) {
        if (room.complete)
            this.activated = true;
        else
            this.activated = false;

        if (room.complete) {
            ArManagerReferences.soundManager.PlaySingletonSound(ArManagerReferences.soundManager.utilityClips.teleporterAmbient, this, true, true, -1);
        }
    }

	/// <summary>
	/// Handler for OnRoomCleared; the room argument is not read, so Start can pass null.
	/// </summary>
	protected virtual void Activate(ArCombatRoom room) {
		this.activated = true;
        ArManagerReferences.soundManager.PlaySingletonSound(ArManagerReferences.soundManager.utilityClips.teleporterAmbient, this, true, true, -1);
        tk2dSpriteCollectionData curSpriteCollection = this.teleporterSprite.collection;
        // Switches the sprite to the lit name at index 1 of the sprite name list.
        this.teleporterSprite.spriteId = curSpriteCollection.GetSpriteIdByName(_teleporterSpriteNames[1]);

        teleporterDustParticles.SetActive(true);
        teleporterRingParticles.SetActive(true);
	}

	protected virtual void MakePopup() {
        //SFX
        ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.utilityClips.teleporterActivate);

		ArManagerReferences.popupManager.CreateTeleporterPopup(_teleportMenuActions);
	}

    /// <summary>
    /// Always reports the double tap as handled, even when the teleporter is inactive or already
    /// used.
    /// </summary>
    public override bool DoubleTap() {
        if (activated && !used) {
            this.MakePopup();
        }
        return true;
    }

    protected override void Trigger() {
       if (activated && !used) {
            this.MakePopup();
        }
    }

    public override bool Interact() {
        return base.Interact();
    }

    private IEnumerator LoadLevelCoroutine(string loadLevel) {
		ArManagerReferences.soundManager.StopSingletonSound(ArManagerReferences.soundManager.utilityClips.teleporterAmbient, this, false);

        // Takes the first object tagged Player; indexing throws if none exists.
        var playerObject = GameObject.FindGameObjectsWithTag("Player")[0];
        ArPlayerController playerController = playerObject.GetComponent<ArPlayerController>();
        playerController.PlayerTeleporting();

        // Waits 0.95 s after starting the player's teleport before the level load begins.
        yield return new WaitForSeconds(0.95f);
        ArApplication.LoadLevel(loadLevel, "LoadingScene");
    }
}
