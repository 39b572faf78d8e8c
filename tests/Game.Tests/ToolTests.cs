using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The tools and their tray buttons: a touch turned into a tool's action, the tool
// manager's selection, the tray buttons, the scissors' cut and the spray can.
public class ToolTests
{
	// A salon reduced to what the tools read: the Game root (its Awake, the whole salon's set-up,
	// not run) with its hair types, curves, update manager and tool manager, a camera, the touch
	// input and a character from the player's builder. The character's own Start is kept off and
	// its hair and animation are set up as Character.Setup does.
	class Salon
	{
		public Game game;
		public Camera camera;
		public Character character;
		public ToolManager toolManager;

		public Salon()
		{
			new SharedGameState();

			game = ReducedSalon.HairRoot();
			// Full colour in the middle of the spray, none at its edge.
			game.curveManager.sprayColorAffectanceCurve = AnimationCurve.Linear(0f, 1f, 1f, 0f);
			game.updateManager = new GameObject("UpdateManager").AddComponent<MultithreadedUpdateManager>();

			camera = new GameObject("Main Camera").AddComponent<Camera>();
			camera.transform.position = new Vector3(0f, 1.5f, -4f);
			var simplyTouch = new GameObject("SimplyTouch").AddComponent<SimplyTouch>();
			simplyTouch.MainCamera = camera;

			character = Object.Instantiate(CharacterBuilder.Prefab("Tess"));
			character.enabled = false;
			character.hairVariation = null;
			character.characterAccessories.Init(character);
			character.characterHairs.SetupHair(character);
			character.characterAnimation.Initialize(character);
			game.characterManager = new CharacterManager();
			game.characterManager.characterInstance = character;
		}

		public T AddTool<T>(ToolType type) where T : Tool
		{
			T tool = new GameObject(type.ToString()).AddComponent<T>();
			tool.type = type;
			return tool;
		}

		public void SetupTools(params Tool[] tools)
		{
			toolManager = new ToolManager();
			toolManager.tools = tools;
			game.toolManager = toolManager;
			toolManager.Setup();
			// SimplyTouch starts taking touches two frames on.
			Host.RunFrames(3);
		}

		// One frame of the salon, with the ticks its root would give.
		public void RunFrame()
		{
			toolManager.Tick();
			foreach (MasterBehaviour master in Root.MasterBehaviours.ToArray()) {
				master._Tick();
			}
			Host.RunFrame();
		}

		public Vector2 ScreenPoint(Vector3 worldPosition)
		{
			return camera.WorldToScreenPoint(worldPosition);
		}

		public void Touch(TouchPhase phase, Vector3 worldPosition)
		{
			Host.SetTouches(new Touch { fingerId = 0, phase = phase, position = ScreenPoint(worldPosition) });
			RunFrame();
		}
	}

	// A tool that notes what the base class calls on it.
	class RecordingTool : Tool
	{
		public List<string> calls = new List<string>();
		public List<ToolAction> actions = new List<ToolAction>();

		public override void Select() { base.Select(); calls.Add("select"); }
		public override void Deselect() { base.Deselect(); calls.Add("deselect"); }
		public override void ActionStart(STTouch touch, float deltaTime) { calls.Add("start"); }
		public override void Action(ToolAction action) { calls.Add("action"); actions.Add(action); }
		public override void ActionEnd(STTouch touch, float deltaTime) { base.ActionEnd(touch, deltaTime); calls.Add("end"); }
	}

	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True(Vector3.Distance(expected, actual) < 0.001f, "expected " + expected + " but was " + actual);
	}

	[Fact]
	public void ATouchOnTheSelectedToolStartsActsEveryFrameOnTheCharactersPlaneAndEnds()
	{
		Host.Reset();
		var salon = new Salon();
		var comb = salon.AddTool<RecordingTool>(ToolType.Comb);
		salon.SetupTools(salon.AddTool<ToolEmpty>(ToolType.None), comb);
		salon.toolManager.SelectTool(ToolType.Comb);

		var a = new Vector3(-0.2f, 1.8f, 0f);
		var b = new Vector3(0f, 1.9f, 0f);
		var c = new Vector3(0.2f, 1.8f, 0f);
		salon.Touch(TouchPhase.Began, a);
		Assert.True(salon.toolManager.HasTouch());
		salon.Touch(TouchPhase.Moved, b);
		salon.Touch(TouchPhase.Moved, c);
		salon.Touch(TouchPhase.Ended, c);
		Host.SetTouches();
		salon.RunFrame();

		Assert.Equal(new[] { "select", "start", "action", "action", "action", "end" }, comb.calls);
		Assert.False(salon.toolManager.HasTouch());
		// The first frame starts where it is; each next one goes on from the last.
		Near(a, comb.actions[0].prevTouchWorldPos);
		Near(a, comb.actions[0].touchWorldPos);
		Near(a, comb.actions[1].prevTouchWorldPos);
		Near(b, comb.actions[1].touchWorldPos);
		Near(c, comb.actions[2].touchWorldPos);
		Assert.NotNull(comb.actions[2].touch);
		Assert.True(comb.actions[2].time > comb.actions[0].time);
	}

	[Fact]
	public void SelectingDeselectsTheOtherToolOnlyAndEndsItsTouch()
	{
		Host.Reset();
		var salon = new Salon();
		var comb = salon.AddTool<RecordingTool>(ToolType.Comb);
		var brush = salon.AddTool<RecordingTool>(ToolType.Brush);
		salon.SetupTools(salon.AddTool<ToolEmpty>(ToolType.None), comb, brush, salon.AddTool<ToolEmpty>(ToolType.Grow));

		Assert.Equal(ToolType.None, salon.toolManager.selectedToolType);
		Assert.Equal(new List<ToolType> { ToolType.None, ToolType.Grow }, salon.toolManager.GetUnimplementedToolTypes());

		salon.toolManager.SelectTool(ToolType.Comb);
		salon.Touch(TouchPhase.Began, new Vector3(0f, 1.8f, 0f));
		salon.Touch(TouchPhase.Moved, new Vector3(0.1f, 1.8f, 0f));
		// A switch mid-stroke ends the comb's stroke; the finger still down does not start the brush.
		salon.toolManager.SelectTool(ToolType.Brush);
		salon.Touch(TouchPhase.Moved, new Vector3(0.2f, 1.8f, 0f));
		Assert.Equal(new[] { "select", "start", "action", "action", "end", "deselect" }, comb.calls);
		Assert.False(comb.HasTouch());
		Assert.False(salon.toolManager.HasTouch());

		// The same tool again is selected again, not deselected.
		salon.toolManager.SelectTool(ToolType.Brush);
		Assert.Equal(new[] { "select", "select" }, brush.calls);

		// A type without a tool clears the selection without deselecting.
		salon.toolManager.SelectTool(ToolType.Braider);
		Assert.False(salon.toolManager.HasTool());
		Assert.Equal(new[] { "select", "select" }, brush.calls);
	}

	static ToolGUI TrayButton(string name, ToolType tool)
	{
		var gameObject = new GameObject(name);
		ToolGUI gui = gameObject.AddComponent<ToolGUI>();
		gui.tool = tool;
		gui.collider = gameObject.AddComponent<BoxCollider>();
		gui.newToolAnimation = gameObject.AddComponent<Animation>();
		foreach (string clipName in new[] { "select", "unselect" }) {
			var clip = new AnimationClip();
			clip.name = clipName;
			clip.legacy = true;
			clip.length = 1f;
			gui.newToolAnimation.AddClip(clip, clipName);
		}
		return gui;
	}

	[Fact]
	public void APressedButtonSelectsItsToolAndTheButtonsAnimateAsTheSelectionMoves()
	{
		Host.Reset();
		var salon = new Salon();
		salon.SetupTools(salon.AddTool<ToolEmpty>(ToolType.None), salon.AddTool<ToolBrush>(ToolType.Brush), salon.AddTool<ToolComb>(ToolType.Comb));
		ToolGUI brushButton = TrayButton("BrushButton", ToolType.Brush);
		ToolGUI combButton = TrayButton("CombButton", ToolType.Comb);
		salon.RunFrame();
		salon.RunFrame();
		Assert.False(brushButton.newToolAnimation.isPlaying);

		brushButton.Press();
		salon.RunFrame();
		Assert.Equal(ToolType.Brush, salon.toolManager.selectedToolType);
		Assert.True(brushButton.newToolAnimation.IsPlaying("select"));
		Assert.False(combButton.newToolAnimation.isPlaying);

		// Selected from elsewhere (as the beard station does), the buttons follow all the same.
		salon.toolManager.SelectTool(ToolType.Comb);
		salon.RunFrame();
		Assert.True(combButton.newToolAnimation.IsPlaying("select"));
		Assert.True(brushButton.newToolAnimation.IsPlaying("unselect"));
	}

	// The head strand reaching highest, one standing up from the top of the head.
	static Hair TopHeadHair(Character character)
	{
		Hair top = null;
		foreach (Hair hair in character.characterHairs.hairs) {
			if (!hair.isBeard && (top == null || hair.trans.TransformPoint(hair.p[hair.hairPointsCount - 1]).y > top.trans.TransformPoint(top.p[top.hairPointsCount - 1]).y)) {
				top = hair;
			}
		}
		return top;
	}

	// A stroke across the strand's local x at the given height, in world space.
	static (Vector3, Vector3) StrokeAcross(Hair hair, float localY)
	{
		return (hair.trans.TransformPoint(new Vector3(-0.05f, localY, 0f)), hair.trans.TransformPoint(new Vector3(0.05f, localY, 0f)));
	}

	[Fact]
	public void ScissorsShortenTheStrandTheStrokeCrossesAndLeaveOneItMisses()
	{
		Host.Reset();
		var salon = new Salon();
		Hair cut = TopHeadHair(salon.character);
		Hair missed = System.Array.Find(salon.character.characterHairs.hairs, hair => hair.isBeard);
		float length = cut.length;
		Vector2 tip = cut.p[cut.hairPointsCount - 1];
		Vector2 missedTip = missed.p[missed.hairPointsCount - 1];

		// Halfway along the drawn strand, whose points reach 3/4 of its length.
		var stroke = StrokeAcross(cut, length * 0.375f);
		ToolCut.cutoffs = 0;
		Assert.True(ToolCut.Cut(stroke.Item2, stroke.Item1, 1f / 60f, cut));
		Assert.False(ToolCut.Cut(stroke.Item2, stroke.Item1, 1f / 60f, missed));

		Assert.Equal(length * 0.5f, cut.length, 3);
		Assert.True(cut.p[cut.hairPointsCount - 1].y < tip.y * 0.6f);
		Assert.Equal(1, ToolCut.cutoffs);
		Assert.Equal(missedTip, missed.p[missed.hairPointsCount - 1]);

		// A stroke beyond the new tip no longer reaches it.
		var beyond = StrokeAcross(cut, length * 0.6f);
		Assert.False(ToolCut.Cut(beyond.Item2, beyond.Item1, 1f / 60f, cut));
	}

	[Fact]
	public void TheSprayCanColoursTheStrandsItReaches()
	{
		Host.Reset();
		var salon = new Salon();
		var gradient = new Gradient();
		gradient.SetKeys(
			new[] { new GradientColorKey(Color.blue, 0f), new GradientColorKey(Color.blue, 1f) },
			new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });
		new ColorManager().SelectColor(gradient);
		var paint = salon.AddTool<ToolPaint>(ToolType.Paint);
		salon.SetupTools(salon.AddTool<ToolEmpty>(ToolType.None), paint);
		salon.toolManager.SelectTool(ToolType.Paint);
		paint.SetPaintSize(PaintSizeType.Small);

		CharacterHairs hairs = salon.character.characterHairs;
		Hair sprayed = TopHeadHair(salon.character);
		Hair far = System.Array.Find(hairs.hairs, hair => hair.isBeard);
		Color32[] colors = hairs.hairRenderer.colors;
		int tipIndex = sprayed.customLineRenderer.indexOffset + (sprayed.customLineRenderer.vertexCount - 1) * 2;
		Color32 farTipBefore = colors[far.customLineRenderer.indexOffset + (far.customLineRenderer.vertexCount - 1) * 2];
		Vector3 tip = sprayed.trans.TransformPoint(sprayed.customLineRenderer.points[sprayed.customLineRenderer.vertexCount - 1].position);

		salon.Touch(TouchPhase.Began, tip);
		for (int i = 0; i < 30; i++) {
			salon.Touch(TouchPhase.Stationary, tip);
		}
		salon.Touch(TouchPhase.Ended, tip);

		Color32 sprayedTip = colors[tipIndex];
		Assert.True(sprayedTip.b > 200 && sprayedTip.r < 60, "tip colour " + sprayedTip);
		Assert.True(sprayed.isPainted);
		Assert.Equal(farTipBefore, colors[far.customLineRenderer.indexOffset + (far.customLineRenderer.vertexCount - 1) * 2]);
		Assert.False(far.isPainted);
	}
}
