/*
 * Checks touch routing and the behaviour lifecycle, each test starting from a reset Host. The
 * touch tests build a SimplyTouch, run the frames it needs before it picks its proxy, and register
 * delegates with priorities. They then feed Host touches or mouse state and assert which calls
 * each delegate received, and in what order. The lifecycle test has a RootBehaviour, a
 * MasterBehaviour and the master's SubComponent log into one static list, so the order of their
 * Init, Setup, Tick and LateSetup over two frames can be compared.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Touch routing through SimplyTouch and its proxies, and the MasterBehaviour/RootBehaviour order.
public class LoopAndInputTests
{
	static SimplyTouch NewSimplyTouch()
	{
		var touch = new GameObject("SimplyTouch").AddComponent<SimplyTouch>();
		// SimplyTouch picks its proxy two end-of-frames after Start.
		Host.RunFrames(3);
		return touch;
	}

	[Fact]
	public void TouchesReachDelegatesByPriorityAndRemovedOnesNoMore()
	{
		Host.Reset();
		SimplyTouch simplyTouch = NewSimplyTouch();
		var calls = new List<string>();
		SimplyTouch.OnTouchDelegate low = touches => calls.Add("low");
		SimplyTouch.OnTouchDelegate high = touches => calls.Add("high");
		// mid logs the touch state, so the test sees a Began phase arrive as Press and an Ended
		// phase as Release.
		SimplyTouch.OnTouchDelegate mid = touches => calls.Add("mid:" + touches[0].State);
		simplyTouch.AddTouchDelegate(low, 1);
		simplyTouch.AddTouchDelegate(high, 10);
		simplyTouch.AddTouchDelegate(mid, 5);
		simplyTouch.AddTouchDelegate(mid, 20); // already there: ignored

		Host.SetTouches(new Touch { fingerId = 0, position = new Vector2(10, 10), phase = TouchPhase.Began });
		Host.RunFrame();
		// Delegates run from the highest priority down (10, 5, 1), and the repeated registration
		// at 20 did not move mid ahead of high.
		Assert.Equal(new[] { "high", "mid:Press", "low" }, calls);

		calls.Clear();
		// Removal reports whether the delegate was registered, so removing the same one twice
		// gives true and then false.
		Assert.True(simplyTouch.RemoveTouchDelegate(high));
		Assert.False(simplyTouch.RemoveTouchDelegate(high));
		Host.SetTouches(new Touch { fingerId = 0, position = new Vector2(10, 10), phase = TouchPhase.Ended });
		Host.RunFrame();
		Assert.Equal(new[] { "mid:Release", "low" }, calls);
	}

	// On a desktop, and on any other device but a handheld.
	[Theory]
	[InlineData(DeviceType.Desktop)]
	[InlineData(DeviceType.Console)]
	public void TheMouseBecomesATouchThatPressesHoldsAndReleases(DeviceType device)
	{
		Host.Reset();
		Host.SetDevice(device);
		SimplyTouch simplyTouch = NewSimplyTouch();
		var seen = new List<string>();
		// This is the only delegate, so the entries in seen follow the order of the frames.
		simplyTouch.AddTouchDelegate(touches => {
			foreach (STTouch touch in touches)
				seen.Add(touch.State + "@" + touch.Position.x);
		}, 0);

		// Held at x 100 gives Press, moving to 120 while held gives Hold at 120, and letting go
		// gives Release at the last position; the idle frame after that adds nothing, leaving
		// exactly three entries.
		Host.SetMouse(new Vector2(100, 50), true);
		Host.RunFrame();
		Host.SetMouse(new Vector2(120, 50), true);
		Host.RunFrame();
		Host.SetMouse(new Vector2(120, 50), false);
		Host.RunFrame();
		Host.RunFrame(); // idle: nothing more is sent
		Assert.Equal(new[] { "Press@100", "Hold@120", "Release@120" }, seen);
	}

	/// <summary>
	/// The nested behaviours log here without holding a reference to the test; the list is static,
	/// so the test that reads it clears it first.
	/// </summary>
	static readonly List<string> order = new List<string>();

	class Part : SubComponent
	{
		public override void Init() { order.Add("part Init"); }
		public override void Setup() { order.Add("part Setup"); }
		public override void LateSetup() { order.Add("part LateSetup"); }
		public override void Tick() { order.Add("part Tick"); }
	}

	class TestRoot : RootBehaviour<TestRoot>
	{
		public override void Init() { order.Add("root Init"); }
		public override void Setup() { order.Add("root Setup"); }
		public override void LateSetup() { order.Add("root LateSetup"); }
		public override void Tick() { order.Add("root Tick"); }
	}

	class TestMaster : MasterBehaviour
	{
		Part part;
		/// <summary>
		/// The master creates its part inside its own Init, which is why part Init comes straight
		/// after master Init in the recorded order.
		/// </summary>
		public override void Init() { order.Add("master Init"); InitSubComponent(ref part); }
		public override void Setup() { order.Add("master Setup"); }
		public override void LateSetup() { order.Add("master LateSetup"); }
		public override void Tick() { order.Add("master Tick"); }
	}

	[Fact]
	public void RootRunsInitSetupLateSetupThenTicksItselfBeforeItsMasters()
	{
		Host.Reset();
		order.Clear();
		var scene = new GameObject("Scene");
		scene.AddComponent<TestRoot>();
		scene.AddComponent<TestMaster>();
		// On the first frame the root's Init and Setup run before the master's, each part step
		// follows its master's, and then one tick runs in root, master, part order; the second
		// frame ticks once more before any LateSetup.
		Host.RunFrame();
		Host.RunFrame();
		Assert.Equal(new[] {
			"root Init", "root Setup",
			"master Init", "part Init", "master Setup", "part Setup",
			"root Tick", "master Tick", "part Tick",
			// LateSetup waits for the frame after Start, once every master has set up.
			"root Tick", "master Tick", "part Tick",
			"root LateSetup", "master LateSetup", "part LateSetup",
		}, order);
	}
}
