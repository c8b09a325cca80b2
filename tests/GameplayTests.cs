/*
 * Each test starts a fresh run through StartRun, which sets the session, loadout and seed before
 * the host loads GameplayScene. It then advances simulated time with runner.Run or Step, drives
 * the game with taps, clicks and key presses on HUD paths, and asserts on the floor manager, HUD
 * labels, Time.timeScale, saved checkpoints and the log GameTest collects. OneEnemyKind must run
 * before a fighting room is entered. Engine.Exceptions is checked last, so exceptions the game
 * swallowed still fail the test.
 */
using System.Linq;
using GameHost;
using UnityEngine;
using Xunit;

/// <summary>
/// Derives from GameTest, not PopupsSeenTest, so the popup flags are not set to seen here;
/// ShootEnemiesUntil closes any popup that shows while shooting.
/// </summary>
public class GameplayTests : GameTest {
	[Theory]
	[InlineData(1, "Sunset Falls, Floor 1")]
	[InlineData(6, "Glitch-light District, Floor 1")]
	public void AFloorIsGeneratedAndItsStartingRoomEntered(int depth, string floorName) {
		// A fixed seed keeps the layout the same from run to run; depth alone picks the district,
		// so depth 6 names a different district from depth 1.
		StartRun(depth, 4);

		Assert.Empty(Engine.Exceptions);
		Assert.Equal(depth, Floor.floor.depth);
		Assert.Same(Floor.floor.startingRoom, Floor.currRoom);
		Assert.NotNull(Floor.currRoom.gameRoom);
		Assert.Equal(floorName, Label("HUD/Gameplay HUD/Floor Indicator/Floor Indicator (Label)"));
	}

	[Theory]
	[InlineData(5, true)]
	[InlineData(6, false)]
	public void TheFarthestLeafIsTheBossRoomOnEveryFifthFloorElseASuperMiniboss(int depth, bool boss) {
		StartRun(depth, 4);

		ArRoomData[] rooms = AllRooms();
		ArRoomData last = rooms.Single(r => r.teleporter);
		Assert.Equal(boss, last.boss);
		Assert.Equal(!boss, last.superMiniboss);
		// Only the boss floor gets bonus rooms, so only at depth 5 must the count exceed
		// BASE_ROOM_NUM + 5 + 2.
		Assert.Equal(boss, rooms.Length > ArFloorGenerator.BASE_ROOM_NUM + depth + 2);	// the boss floor's bonus rooms
		// The teleporter room must carry the greatest weight among the dead ends (rooms with one
		// connection), leaving out the starting room.
		Assert.Equal(rooms.Where(r => r.getNumConnections() == 1 && r != Floor.floor.startingRoom).Max(r => r.weight), last.weight);
		Assert.Contains(rooms, r => r.special);
		// Every room must lie on the 10 by 8 grid.
		Assert.All(rooms, r => Assert.True(r.floorX >= 0 && r.floorX < 10 && r.floorY >= 0 && r.floorY < 8));
	}

	[Fact]
	public void ASquareFloorWiderThanTheMinimapShrinksIt() {
		StartRun(5, 7);	// a 5 by 5 floor

		Assert.Equal(5, Floor.floor.width);
		Assert.Equal(5, Floor.floor.height);
		// A 5 by 5 floor is wider than the minimap, so the minimap anchor is scaled to 0.8.
		Assert.Equal(0.8f, GameObject.Find("HUD/Gameplay HUD/Minimap Anchor").transform.localScale.x, 3);
	}

	[Fact]
	public void TheFloorsSideEdgesRunToTheVanishingPoint() {
		StartRun(1, 1);
		ArRoomMesh mesh = Floor.roomMesh;
		Vector3 p = mesh.transf.position;

		// The left edge's near and far corners; the far corner is shifted sideways by bendAmount.
		Vector2 near = new Vector2(-mesh.width + p.x, -mesh.length + p.z);
		Vector2 far = new Vector2(-mesh.width + mesh.bendAmount + p.x, mesh.length + p.z);
		Vector2 edge = far - near, toVanishing = ArRoomMesh.VANISHING_POINT - near;
		// The 2D cross product is zero only when the edge and the line to the vanishing point are
		// collinear, so the edge, extended, passes through that point.
		Assert.Equal(0f, edge.x * toVanishing.y - edge.y * toVanishing.x, 3);
	}

	[Fact]
	public void TheRoomsFloorTextureIsLaidRowByRowLikeItsVertices() {
		StartRun(1, 1);
		// A 15 by 15 mesh built with the room's rotation; its UVs must match the room mesh's UVs
		// element by element.
		Mesh made = ArMath.MakeMesh(Vector3.zero, Vector3.right, Vector3.forward, Vector3.one, 15, 15, Floor.currRoom.rotate);

		Assert.Equal(made.uv, Floor.roomMesh.GetComponent<MeshFilter>().sharedMesh.uv);
	}

	[Fact]
	public void EnteringTheFloorPostsItsRoomCountsToTheMetricsServer() {
		StartRun(1, 1);
		runner.Run(0.5f);

		string requests = System.IO.File.ReadAllText(System.IO.Path.Combine(Engine.DataFolder, "www-requests.log"));
		Assert.Contains("metrics.game.example/api/floor", requests);
		// The request body sits inside a JSON string in the log line, so its quotes come out
		// escaped once, as \"totalRooms\":4.
		Assert.Contains("\\\"totalRooms\\\":4", requests);
	}

	[Fact]
	public void TappingAnOpenDoorWalksThroughToTheNextRoom() {
		StartRun(1, 1);
		ArRoomData start = Floor.currRoom;
		// Single throws unless the starting room at this seed has exactly one active door.
		ArGameDoor door = Floor.doors.Single(d => d.gameObject.activeSelf);
		Assert.True(door.open);

		runner.Click("Door(Clone)");
		runner.Run(0.3f);
		Assert.True(ArManagerReferences.hudManager.transitionAnimation.IsPlaying);
		runner.Run(2f);

		// The neighbour is reached through the door in that direction, indexed by that same
		// direction.
		ArRoomData next = start.doors[(int)door.dir].rooms[(int)door.dir];
		Assert.Empty(Engine.Exceptions);
		Assert.Same(next, Floor.currRoom);
		Assert.NotNull(next.gameRoom);
		Assert.True(start.visited);
		Assert.Equal(2, Floor.exploredRooms.Count);
		// Two neighbouring rooms make a 1 by 2 explored box, so the product is 2.
		Assert.Equal(2, Floor.exploredWidth * Floor.exploredHeight);
		Assert.Equal(2, GameObject.Find("HUD/Gameplay HUD/Minimap Anchor").GetComponentsInChildren<ArMinimapScript>().Length);
	}

	[Fact]
	public void DoorsStayClosedWhileEnemiesLiveAndOpenWhenTheRoomIsCleared() {
		StartRun(1, 1);
		OneEnemyKind("Blade Scuttler");	// a room the hero clears, the same run to run
		runner.Click("Door(Clone)");
		runner.Run(3f);
		ArGameDoor[] doors = Floor.doors.Where(d => d.gameObject.activeSelf).ToArray();
		Assert.NotEmpty(Object.FindObjectsOfType<ArEnemyController>());
		Assert.All(doors, d => Assert.False(d.open));
		Assert.False(Floor.currRoom.complete);

		ShootTheEnemiesDown();

		Assert.Empty(Engine.Exceptions);
		Assert.Empty(Object.FindObjectsOfType<ArEnemyController>());
		Assert.True(Floor.currRoom.complete);
		Assert.All(doors, d => Assert.True(d.open));
	}

	/// <summary>
	/// Ends once no enemy controller is left, or after ShootEnemiesUntil's 80 shots.
	/// </summary>
	void ShootTheEnemiesDown() { ShootEnemiesUntil(() => Object.FindObjectsOfType<ArEnemyController>().Length == 0); }

	[Fact]
	public void AClearedRoomKeepsItsDoodadsAndGetsNoNewOnes() {
		StartRun(1, 8);	// one door, north
		OneEnemyKind("Gun Turret");
		WalkThrough(ArDirection.NORTH);
		ArRoomData room = Floor.currRoom;
		ArDoodadComponent crate = Object.FindObjectOfType<ArDoodadComponent>();
		Assert.NotNull(crate);
		ShootTheEnemiesDown();
		// Taken after the fight, so any health pack an enemy dropped is counted too; the later
		// comparison shows that returning adds nothing.
		ArDoodadComponent[] doodads = Object.FindObjectsOfType<ArDoodadComponent>();	// the crate, and any health pack an enemy dropped

		WalkThrough(ArDirection.SOUTH);
		Assert.Same(Floor.floor.startingRoom, Floor.currRoom);
		// The crate is only deactivated while the hero is away, so the same object is active again
		// on return.
		Assert.False(crate.gameObject.activeSelf);

		WalkThrough(ArDirection.NORTH);
		Assert.Same(room, Floor.currRoom);
		Assert.True(crate.gameObject.activeSelf);
		Assert.Equal(doodads, Object.FindObjectsOfType<ArDoodadComponent>());
		Assert.Contains(crate.GetComponent<ArPosition>(), room.gameRoom.contents);
		Assert.Empty(Object.FindObjectsOfType<ArEnemyController>());
		Assert.All(Floor.doors.Where(d => d.gameObject.activeSelf), d => Assert.True(d.open));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheMapButtonOpensTheMapAndPausesAndResumeClosesIt() {
		StartRun(1, 1);

		runner.Click("HUD/Gameplay HUD/Map Button");
		Assert.NotNull(GameObject.Find("HUD/Map HUD"));
		Assert.Null(GameObject.Find("HUD/Gameplay HUD"));
		// The open map stops game time.
		Assert.Equal(0f, Time.timeScale);

		runner.Click("HUD/Map HUD/Resume Button");
		Assert.NotNull(GameObject.Find("HUD/Gameplay HUD"));
		Assert.Null(GameObject.Find("HUD/Map HUD"));
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void ReturnToShipAsksAndThenLoadsTheMainMenuThroughTheLoadingScene() {
		StartRun(1, 1);

		// The first Escape opens the map and the second asks; each press needs a short run before
		// it takes effect.
		HostInput.PressKey(KeyCode.Escape);	// opens the map
		runner.Run(0.2f);
		HostInput.PressKey(KeyCode.Escape);	// asks
		runner.Run(0.2f);
		Assert.Equal("Would you like to return to the Ship?", Label("HUD/Popups/Generic Pieces/Popup Text"));
		Assert.True(ArManagerReferences.pauseManager.paused);

		runner.Click(Buttons + "/Popup Button(Clone)");	// Yes
		runner.Run(0.2f);

		Assert.Equal("MainMenuScene", ArWhiteBoard.levelToLoad);
		Assert.True(AskedFor("LoadingScene"));
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void DecliningClosesThePopupAndTheMapKeepsTheGamePaused() {
		StartRun(1, 1);

		runner.Click("HUD/Gameplay HUD/Map Button");
		runner.Click("HUD/Map HUD/Return To Ship Button");
		// The popup's second button is No; it is tapped through its collider.
		Transform no = GameObject.Find(Buttons).transform.GetChild(1);
		Assert.Equal("No", no.Find("Label").GetComponent<UILabel>().text);
		Tap(no.GetComponent<Collider>());
		runner.Run(0.2f);

		Assert.Null(GameObject.Find("HUD/Popups/Generic Pieces"));
		// Declining leaves the map open, so time stays stopped until Resume is clicked.
		Assert.Equal(0f, Time.timeScale);
		runner.Click("HUD/Map HUD/Resume Button");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("GameplayScene", Application.loadedLevelName);
	}

	[Fact]
	public void PausingTheAppSavesTheRunAndTheNextBootResumesIt() {
		ArProgress.playedTutorial = true;
		StartRun(6, 1);
		ArWhiteBoard.session.currentScrap = 42;

		Engine.Pause(true);
		// The world, session and loadout are wiped, so the values checked below can only come from
		// the data saved on pause.
		Engine.Reset();
		ArWhiteBoard.session = new Session();
		ArWhiteBoard.loadout = new ArModule[4];
		runner = Runner.Start("ResumeChecker", 1);
		runner.Run(0.2f);

		Assert.Equal(6, ArWhiteBoard.session.depth);
		Assert.Equal(42, ArWhiteBoard.session.currentScrap);
		Assert.Equal("Test BULLET", ArWhiteBoard.loadout[0].name);
		Assert.Equal("GameplayScene", ArWhiteBoard.levelToLoad);
		Assert.True(AskedFor("LoadingScene"));
		// Once resumed, no checkpoint is left to load.
		Assert.False(ArCheckpoint.Load());
	}

	[Fact]
	public void QuittingTheAppSavesTheCheckpointToo() {
		StartRun(1, 1);
		// Changed after the run started, so a 3 on load shows the checkpoint is written at quit
		// time.
		ArWhiteBoard.session.depth = 3;

		Engine.Quit();

		Assert.True(ArCheckpoint.Load());
		Assert.Equal(3, ArWhiteBoard.session.depth);
	}

	// only a campaign floor holds the checkpoint: the next boot resumes no tutorial or raid
	[Theory]
	[InlineData("TutorialScene")]
	[InlineData("RaidScene")]
	public void QuittingTheTutorialOrARaidSavesNoCheckpoint(string scene) {
		// Starts the scene directly, without StartRun's session setup.
		runner = Runner.Start(scene, 1);
		runner.Run(1f);

		Engine.Quit();

		Assert.False(ArCheckpoint.Load());
	}
}
