using System.Linq;
using GameHost;
using UnityEngine;
using Xunit;

public class PickupsTests : GameTest {
	static ArFloorManager Floor { get { return ArManagerReferences.floorManager; } }

	/// A run as the menu starts it: a fresh session at depth, the starter loadout.
	void StartRun(int depth, int seed, int playerHealth = int.MaxValue) {
		ArWhiteBoard.session = new Session();
		ArWhiteBoard.session.depth = depth;
		ArWhiteBoard.session.playerHealth = playerHealth;
		ArWhiteBoard.loadout = new ArModule[4];
		ArWhiteBoard.plugins = new ArPlugin[2];
		runner = Runner.Start("GameplayScene", seed);
		runner.Run(1f);
	}

	void Tap(Collider target) {
		Vector3 at = Camera.main.WorldToScreenPoint(target.bounds.center);
		runner.Tap(at.x, at.y);
	}

	void WalkThrough(ArDirection dir) {
		Tap(Floor.doors[(int)dir].GetComponent<Collider>());
		runner.Run(3f);
	}

	static ArCharacter Player { get { return GameObject.FindGameObjectWithTag("Player").GetComponent<ArCharacter>(); } }

	// J18
	[Fact]
	public void TheNurseHealsAHurtPlayerAndLeaves() {
		StartRun(1, 20, 40);	// the nurse room lies south
		Assert.Equal(40f, Player.health);
		WalkThrough(ArDirection.SOUTH);
		ArNurse nurse = Object.FindObjectOfType<ArNurse>();

		Tap(nurse.GetComponent<Collider>());
		runner.Run(3f);

		Assert.Empty(Engine.Exceptions);
		Assert.Equal(Player.maxHealth, Player.health);
		Assert.Null(Object.FindObjectOfType<ArNurse>());
	}
}
