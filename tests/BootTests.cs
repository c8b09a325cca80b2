using System.Linq;
using UnityEngine;
using Xunit;

public class BootTests : GameTest {
	[Fact]
	public void WithoutExpansionFileTheRefusedDownloadLeavesTheScreenWaiting() {
		Start("ResumeChecker", obb: false);
		runner.Run(0.5f);
		Assert.Contains(GUI.DrawnThisFrame, d => d.Contains("Start Download"));

		// the button: x from 380 to 540, 250 to 310 down from the top of a 640 high screen
		runner.Tap(460, 640 - 280);
		runner.Run(3f);

		Assert.Contains(log, l => l.Contains("licence"));
		Assert.Equal("ResumeChecker", Application.loadedLevelName);
		Assert.Contains(GUI.DrawnThisFrame, d => d.Contains("Start Download"));
	}
}
