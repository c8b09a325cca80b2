/*
 * Collectible scrap worth value, which is added to the session's scrap when it is picked up. On
 * enable it joins the current room's contents and subscribes to bounce, room-entered and
 * player-death events; OnDisable removes those subscriptions. One end of frame later it randomizes
 * its facing and sprite, tints by value and sets a spin that Update decays and each bounce halves.
 * Entering a room shifts it one screen opposite the entry direction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent (typeof (ArBouncy))]
public class ArScrap: ArCollectible {
	/// <summary>
	/// These values match the 1, 5 and 25 tint cases in InitializeVisuals.
	/// </summary>
	public static readonly int[] SCRAP_DENOMINATIONS = new int[] { 1, 5, 25 };
	public static readonly int[] COMBO_DENOMINATIONS = new int[] { 0, 10, 30 }; //This is a denomination list to patch combo loot in
				
	const float INITIAL_TORQUE = 1200.0f;
	ArPosition _pos;
	Transform _transform;
	ArBouncy _bounce;
	public int value = 0;
	float _curTorque;
	public ParticleSystem scrapPickupParticles;
	string[] _scrapSpriteNames = new string[] { "scrap_1", "scrap_2", "scrap_3", "scrap_4", "scrap_5", "scrap_6", "scrap_7", "scrap_8", "scrap_9", "scrap_10", "scrap_11", "scrap_12", "scrap_13", "scrap_14", "scrap_15", "scrap_16", "scrap_17" };
	tk2dSprite _scrapSprite;
	
	public float rollDirection = 1f;
	
	protected override void Awake() {
		base.Awake();
		_scrapSprite = GetComponent<tk2dSprite>();
		_pos = GetComponent<ArPosition>();
		_transform = transform;
		_bounce = GetComponent<ArBouncy>();
		value = 0;
	}
	
	public void OnEnable() {
		_bounce.OnBounce += OnBounceEvent;
		ArEventManager.Dungeon.OnRoomEntered += Shove;
		if(ArManagerReferences.floorManager != null) {
			var room = ArManagerReferences.floorManager.currRoom;
			// The Contains check keeps a re-enabled scrap from being listed in the room twice.
			if(room != null && !room.gameRoom.contents.Contains(_pos)) {
				room.gameRoom.contents.Add(_pos);
			}
		}
		ArEventManager.Player.OnDeath += OnPlayerDeath;
		StartCoroutine(InitializeVisuals());
	}
	/// <summary>
	/// Initializes the visuals on the next frame, so that the value is properly stored in the scrap before visuals change.
	/// </summary>
	private IEnumerator InitializeVisuals() {
		yield return new WaitForEndOfFrame();
		
		//Randomizes the facing of the scrap object
		int randomFlip = (int)Mathf.Round(UnityEngine.Random.value);
		if(randomFlip == 1) {
			_transform.Rotate(0f, 180f, 0f);
		}
		
		//Randomizes the sprite
		int randomSprite = (int)UnityEngine.Random.Range(0f, (float)(_scrapSpriteNames.Length - 1));
		tk2dSpriteCollectionData collection = _scrapSprite.collection;
		_scrapSprite.spriteId = collection.GetSpriteIdByName(_scrapSpriteNames[randomSprite]);
		
		// Any value other than 1, 5 or 25 is tinted black.
		switch(value) {
			case 1: //yellow
				_scrapSprite.color = ArTypes.Colors.SCRAP_TINT_COLORS[0];
				break;
			case 5: //blue
				_scrapSprite.color = ArTypes.Colors.SCRAP_TINT_COLORS[1];
				break;
			case 25: //red
				_scrapSprite.color = ArTypes.Colors.SCRAP_TINT_COLORS[2];
				break;
			default:
				_scrapSprite.color = Color.black;
				break;
		}
		
		//Set the spin direction
		_curTorque = INITIAL_TORQUE * rollDirection;

	}
	
	void OnDisable() {
		_bounce.OnBounce -= OnBounceEvent;
		ArEventManager.Dungeon.OnRoomEntered -= Shove;
		ArEventManager.Player.OnDeath -= OnPlayerDeath;
	}
	
	void Update() {
		// Multiplying by rollDirection lets one test serve both spin directions. With
		// rollDirection -1 the torque starts at -1200, the product is positive, and the decay adds
		// 9 per second toward zero.
		if(_curTorque * rollDirection > 0) {
			_pos.Rotate(_curTorque * Time.deltaTime);
			_curTorque -= 9 * rollDirection * Time.deltaTime;
		}
	}
	
	public override void PickUp() {
		CashIn();
		base.PickUp();
	}
	
	void CashIn() {
		ArWhiteBoard.session.currentScrap += value;
		ArManagerReferences.soundManager.PlayOneShot(ArManagerReferences.soundManager.utilityClips.scrapPickup);
		var pos = GameObject.FindGameObjectWithTag("Player").GetComponent<ArPosition>();
		// Particles spawn 3 units above and 3 units lower in z than the player's center.
		var particlePosition = new Vector3(pos.center.x, pos.center.y + 3f, pos.center.z - 3f);
		//Add the particle to the current position of the player and make it a child of the player
		var particleInstance = (ArPoolManager.instance.Activate(scrapPickupParticles.gameObject, particlePosition, scrapPickupParticles.transform.rotation) as GameObject);
		var particleTr = particleInstance.GetComponent<Transform>();
		particleTr.parent = pos.GetComponent<Transform>();
		var boneAnimation = pos.GetComponent<ArBoneAnimation>() as ArBoneAnimation;
		boneAnimation.childTransforms.Add(particleTr);
		// The HUD event is null when nothing has subscribed to it.
		if (ArEventManager.HUD.UpdateScrapHUD != null) {
			ArEventManager.HUD.UpdateScrapHUD();
		}
	}
	
	public void Shove(ArRoomData room) {
		// Shoves opposite the entry direction by one screen: height (2 × orthographicSize) along
		// z, or width (times aspect) along x. For example, orthographicSize 5 and aspect 1.6 give
		// 16 on x.
		var dirShoved = ArMath.opp(room.gameRoom.directionEntered);
		var offset = Vector3.zero;
		switch(dirShoved) {
			case ArDirection.NORTH:
				offset.z += Camera.main.orthographicSize * 2f;
				break;
			case ArDirection.SOUTH:
				offset.z -= Camera.main.orthographicSize * 2f;
				break;
			case ArDirection.EAST:
				offset.x += Camera.main.orthographicSize * 2f * Camera.main.aspect;
				break;
			case ArDirection.WEST:
				offset.x -= Camera.main.orthographicSize * 2f * Camera.main.aspect;
				break;
			default:
			break;
		}
		_pos.Translate(offset);
	}
	
	private void OnBounceEvent() {
		// Each bounce halves the spin, so it settles far sooner than the slow per-second decay in
		// Update.
		_curTorque *= .5f;
	}
	
	void OnPlayerDeath(GameObject playerObject) {
		_bounce.targetPosition = null;
	}
}
