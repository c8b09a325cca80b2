/*
 * Records the order in which ArTouchInput raises its gesture events for scripted touches. The
 * constructor starts a scene, adds the pump, subscribes one recorder per event and runs briefly.
 * Each recorder appends a name to a shared list, Play feeds a parsed input script through the
 * host, and each test compares the recorded list with the expected sequence. Dispose unsubscribes
 * every recorder, because the events are static and would otherwise keep handlers from earlier
 * tests.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// The gesture rules every control rests on, read from the touches the host feeds.
public class TouchInputTests : GameTest {
	private readonly List<string> _events = new List<string>();

	public TouchInputTests() {
		Start("ResumeChecker");
		// EventTest is the game's own component that pumps ArTouchInput every frame.
		new GameObject("Pump").AddComponent<EventTest>();
		ArTouchInput.OnTouchDown += Down;
		ArTouchInput.OnTap += Tap;
		ArTouchInput.OnDoubleTap += DoubleTap;
		ArTouchInput.OnPress += Press;
		ArTouchInput.OnFlick += Flick;
		ArTouchInput.OnMoveStart += MoveStart;
		ArTouchInput.OnTouchUp += Up;
		runner.Run(0.2f);
	}

	private void Down(ref ArTouch t) { _events.Add("down"); }
	private void Tap(ref ArTouch t) { _events.Add("tap"); }
	private void DoubleTap(ref ArTouch t) { _events.Add("double"); }
	private void Press(ref ArTouch t) { _events.Add("press"); }
	/// <summary>
	/// Records the sign of the swipe's vertical direction; an upward swipe from y 100 to y 300
	/// records "flick 1".
	/// </summary>
	private void Flick(ref ArTouch t) { _events.Add("flick " + (t.position - t.startPosition).normalized.y.ToString("0")); }
	private void MoveStart(ref ArTouch t) { _events.Add("movestart"); }
	private void Up(ref ArTouch t) { _events.Add("up"); }

	private void Play(params string[] lines) {
		GameHost.InputScript script = GameHost.InputScript.Parse(lines);
		// The run continues half a second past the script's end, so events raised after the last
		// scripted touch are still recorded.
		runner.Play(script, script.EndTime + 0.5f);
	}

	[Fact]
	public void ATapIsATapBeforeTheTouchEnds() {
		Play("0 tap 100 100");
		Assert.Equal(new[] { "down", "tap", "up" }, _events);
	}

	[Fact]
	public void TwoQuickTapsInOnePlaceMakeADoubleTap() {
		// Taps 0.15 seconds apart and 5 pixels apart count as one place.
		Play("0 tap 100 100", "0.15 tap 105 100");
		Assert.Equal(new[] { "down", "tap", "up", "down", "tap", "double", "up" }, _events);
	}

	[Fact]
	public void AQuickSwipeIsAFlickAndASlowOneIsNot() {
		Play("0 swipe 100 100 100 300 0.2");
		Assert.Equal(new[] { "down", "movestart", "flick 1", "up" }, _events);
		_events.Clear();
		// The same 200-pixel distance covered over 1.5 seconds raises a move but no flick.
		Play("0 swipe 100 300 100 100 1.5");
		Assert.Equal(new[] { "down", "movestart", "up" }, _events);
	}

	[Fact]
	public void AStillHoldIsAPressAndNoTap() {
		Play("0 hold 100 100 1");
		Assert.Equal(new[] { "down", "press", "up" }, _events);
	}

	public override void Dispose() {
		ArTouchInput.OnTouchDown -= Down;
		ArTouchInput.OnTap -= Tap;
		ArTouchInput.OnDoubleTap -= DoubleTap;
		ArTouchInput.OnPress -= Press;
		ArTouchInput.OnFlick -= Flick;
		ArTouchInput.OnMoveStart -= MoveStart;
		ArTouchInput.OnTouchUp -= Up;
		base.Dispose();
	}
}
