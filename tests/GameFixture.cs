using System;
using System.Collections.Generic;
using System.IO;
using GameHost;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Starts the host on a fresh data folder and keeps what the game logged.
public abstract class GameTest : IDisposable {
	protected readonly List<string> log = new List<string>();
	protected Runner runner;

	protected GameTest() {
		Engine.DataFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Engine.DataFolder);
		Engine.Log = line => log.Add(line);
	}

	protected void Start(string scene, bool obb = true) {
		runner = Runner.Start(scene, 7, obb);
	}

	public virtual void Dispose() {
		Engine.Reset();
		Engine.Log = Console.WriteLine;
		try { Directory.Delete(Engine.DataFolder, true); } catch (IOException) { }
		Engine.DataFolder = null;
	}
}
