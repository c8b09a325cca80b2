using System.Linq;
using GameHost;
using UnityEngine;
using Xunit;

public class CombatTests : GameTest {
	/// A run as the menu starts it, with the given loadout (none: the starter modules).
	void StartRun(int seed, params ArModule.Type[] loadout) {
		ArWhiteBoard.session = new Session();
		ArWhiteBoard.session.depth = 1;
		ArWhiteBoard.loadout = new ArModule[4];
		ArWhiteBoard.plugins = new ArPlugin[2];
		if (loadout.Length > 0) Scenes.Loadout(loadout);
		runner = Runner.Start("GameplayScene", seed);
		runner.Run(1f);
	}

	static ArFloorManager Floor { get { return ArManagerReferences.floorManager; } }
	static GameObject Player { get { return GameObject.FindGameObjectWithTag("Player"); } }
	static ArEnemyController[] Enemies { get { return Object.FindObjectsOfType<ArEnemyController>(); } }

	void EnterCombatRoom() {
		runner.Click("Door(Clone)");
		runner.Run(3f);
	}

	Vector2 Screen(Vector3 world) {
		Vector3 at = Camera.main.WorldToScreenPoint(world);
		return new Vector2(at.x, at.y);
	}

	Vector2 ScreenOf(Component c) { return Screen(c.GetComponent<Collider>().bounds.center); }

	void Tap(Vector2 at) { runner.Tap(at.x, at.y); }

	/// A finger held still for secs, or moved from a to b in secs (a flick when short).
	void Drag(Vector2 a, Vector2 b, float secs) {
		HostInput.Down(0, a.x, a.y);
		runner.Step();
		for (float t = Engine.FrameStep; t < secs; t += Engine.FrameStep) {
			Vector2 p = Vector2.Lerp(a, b, t / secs);
			HostInput.Move(0, p.x, p.y);
			runner.Step();
		}
		HostInput.Move(0, b.x, b.y);
		HostInput.Up(0);
		runner.Step();
	}

	static bool Active(string deliveryPrefab) {
		return Object.FindObjectsOfType<ArAttackDelivery>().Any(d => d.name == deliveryPrefab + "(Clone)" && d.gameObject.activeInHierarchy);
	}

	// J15
	[Fact]
	public void GesturesMoveAndFireTheModulesOfTheirKind() {
		StartRun(1, ArModule.Type.CLOSEBURST, ArModule.Type.BOOMERANG, ArModule.Type.METEOR);
		Vector3 start = Player.transform.position;

		Tap(ScreenOf(Player.GetComponent<ArPlayerController>()));
		runner.Run(0.1f);
		Assert.True(Active("closeBurstDeliveryPrefab"));
		runner.Run(1f);

		Vector2 self = ScreenOf(Player.GetComponent<ArPlayerController>());
		Drag(self, self + new Vector2(200f, 0f), 0.2f);
		runner.Run(0.1f);
		Assert.True(Active("boomerangDeliveryPrefab"));
		runner.Run(2.5f);

		Drag(new Vector2(300f, 200f), new Vector2(300f, 200f), 0.7f);
		runner.Run(0.1f);
		Assert.True(Active("meteorDeliveryPrefab"));
		runner.Run(1f);

		Tap(new Vector2(300f, 200f));
		runner.Run(1f);
		Assert.True((Player.transform.position - start).magnitude > 5f);
		Assert.Empty(Engine.Exceptions);
	}
}
