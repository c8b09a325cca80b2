/*
 * Spawns drifting clouds from a particle system that starts just off one side of the main camera.
 * Session depth sets their tint, speed, size and emission rate, and the system is pre-run so the
 * sky is already full on the first frame. Awake caches the components, then Start builds the wind
 * and turns on a lightning or sparkles child system for deeper levels. Each room-entered event
 * shifts every live particle a fixed distance according to the direction the room was entered
 * from.
 */
using UnityEngine;
[RequireComponent( typeof( ParticleSystem ) )]

public class ArCloudGenerator : MonoBehaviour {
	private const float BUFFER = 5;
	private const float MAX_ANGLE_FROM_HORIZON = 30;
	private const float MAX_EMISSION_RATE = 2;
	private const float PUSH_AMOUNT = 3;
	
	private static readonly Color[] tints = {new Color(1, 1, 1),new Color(.7f,.7f,.7f), new Color(.29f,.55f,.63f)};
	private static readonly float[] cloudSpeeds = {.9f, 1.2f, 1.5f};
	private static readonly float[] cloudSizes = {15, 14, 13, 12, 10};
	
	private ParticleSystem _system;
	public ParticleSystem lightning;
	public ParticleSystem sparkles;
	private Transform _transform;
	
	private static readonly Vector3[] PUSH_OFFSET_DIRECTIONS = { new Vector3(0, -1), new Vector3(0, 1),
																new Vector3(1, 0), new Vector3(-1, 0), new Vector3(0, 0)};
	
	public void OnEnable() {
		ArEventManager.Dungeon.OnRoomEntered += PushClouds;
	}
	
	public void OnDisable() {
		ArEventManager.Dungeon.OnRoomEntered -= PushClouds;
	}
	
	public void Awake() {
		_system = GetComponent<ParticleSystem>();
		_transform = transform;
	}
	
	public void Start() {
		SetUpWind();
		SetUpSub();
	}
	
	private void SetUpSub() {
		// Depth above 10 enables lightning, depth 6 to 10 enables sparkles, and depth 5 or less
		// enables neither.
		if (ArWhiteBoard.session.depth > 10) {
			lightning.gameObject.SetActive(true);
		} else if (ArWhiteBoard.session.depth > 5 && ArWhiteBoard.session.depth <= 10) {
			sparkles.gameObject.SetActive(true);
		}
	}
	
	public void SetUpWind() {
		// Random.value * 120 - 60 gives -60 to 60. A non-negative angle becomes 60 to 120 and
		// starts the clouds off the left edge; a negative one becomes 240 to 300 and starts them
		// off the right. For example, 0.75 gives 30, which becomes 90, with x = -(orthographicSize
		// * aspect) - 5.
		float angle = (Random.value * 4 * MAX_ANGLE_FROM_HORIZON) - 60;
		var pos = Vector3.zero;
		var main = Camera.main;
		if (angle >= 0) {
			angle += 60;
			pos.x = -main.orthographicSize * main.aspect - BUFFER;
		} else {
			angle += 300;
			pos.x = main.orthographicSize * main.aspect + BUFFER;
		}
		_transform.Rotate(new Vector3(0,1,0),angle,Space.Self);
		// Height follows the cosine of the final angle, so at 90 or 270 degrees the clouds start
		// at y 0.
		pos.y = -Mathf.Cos(Mathf.Deg2Rad * angle) * main.orthographicSize;
		_transform.position += pos;
		// (depth - 1) / 5 picks entry 0 for depths 1 to 5, 1 for 6 to 10 and 2 for 11 to 15. Speed
		// uses the same index.
		_system.startColor = tints[(ArWhiteBoard.session.depth - 1) / 5];
		_system.startSpeed = cloudSpeeds[(ArWhiteBoard.session.depth - 1) / 5];
		// Size cycles every five depths: depth 1 gives 15, depth 5 gives 10, and depth 6 is back
		// to 15.
		_system.startSize = cloudSizes[(ArWhiteBoard.session.depth - 1) % 5];
		// Depth 1 gives x 5 and rate 2. Depth 5 gives x 1 and rate about 0.89. Depth 7 gives x 3
		// and rate about 1.55.
		float x = Mathf.Abs(5 - ArWhiteBoard.session.depth) % 5 + 1;
		_system.emissionRate = Mathf.Sqrt(x / 5) * MAX_EMISSION_RATE;
		// Fast-forwards 100 seconds before Play so clouds already fill the view.
		_system.Simulate(100);
		_system.Play();
	}
	
	public void PushClouds(ArRoomData room) {
		ParticleSystem.Particle[] particles = new ParticleSystem.Particle[_system.particleCount];
		 var numParticles = _system.GetParticles(particles);
		// directionEntered is cast to an index into PUSH_OFFSET_DIRECTIONS, whose last entry is
		// zero. The offset is turned into the system's own frame before it is added to particle
		// positions.
		var inverseDirection = _transform.InverseTransformDirection( PUSH_OFFSET_DIRECTIONS[(int) room.gameRoom.directionEntered]) * PUSH_AMOUNT;
		for (int i = 0; i < numParticles; i++) {
			particles[i].position += inverseDirection;
		}
		_system.SetParticles(particles, numParticles);
	}
	
}
