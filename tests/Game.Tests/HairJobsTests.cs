using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The hair tools in the salon as the player builds it: a tool is picked from its station's
// tray with a tap, then a finger strokes across the character's hair. Tray buttons sit along y 108
// at x 195, 406, 618, 829; the dots along y 25 lead to the stations.
public class HairJobsTests
{
	static readonly float[] TrayX = { 195f, 406f, 618f, 829f };

	// The salon from the player's scene builders, the character in and settled in its chair.
	class Salon
	{
		public Game game;
		public Character character;
		public Hair[] hairs { get { return character.characterHairs.hairs; } }
		public Hair[] headHairs { get { return hairs.Where(hair => !hair.isBeard).ToArray(); } }
		public Hair[] beardHairs { get { return hairs.Where(hair => hair.isBeard).ToArray(); } }
		public List<string> exceptions = new List<string>();

		public Salon(int station = 0)
		{
			Host.Reset();
			Scenes.RegisterAll();
			Host.LoadFirstLevel();
			while (Application.loadedLevel == 0) {
				Host.RunFrame();
			}
			Application.LoadLevel(2);
			Host.RunFrames(240);
			game = RootBehaviour<Game>.Instance;
			character = game.characterManager.characterInstance;
			Application.logMessageReceived += (message, stack, type) => {
				if (type == LogType.Exception || type == LogType.Error) {
					exceptions.Add(message);
				}
			};
			GoTo(station);
		}

		// A dot tap slides toward its station; taps until there.
		public void GoTo(int station)
		{
			for (int i = 0; i < 4 && game.stationManager.station.arrayIndex != station; i++) {
				Tap(256f + station * 512f / 6f, 25f);
				Host.RunFrames(90);
			}
		}

		public void Tool(int trayIndex)
		{
			Tap(TrayX[trayIndex], 108f);
		}

		public Vector2 Screen(Hair hair, int point)
		{
			return game.cameraManager.mainCamera.WorldToScreenPoint(hair.trans.TransformPoint(hair.p[point]));
		}

		public Vector2 Screen(Vector3 world)
		{
			return game.cameraManager.mainCamera.WorldToScreenPoint(world);
		}

		// A stroke from left to right across the point, dx pixels each way.
		public void StrokeAcross(Vector2 point, float dx = 60f, int frames = 10)
		{
			Drag(point + new Vector2(-dx, 0f), point + new Vector2(dx, 0f), frames);
		}

		public static void Drag(Vector2 from, Vector2 to, int frames = 10)
		{
			Press(from, to, frames);
			Release(to);
		}

		// The finger down at from and moved to to over the frames, still held.
		public static void Press(Vector2 from, Vector2 to, int frames)
		{
			Host.SetTouches(new Touch { fingerId = 0, position = from, phase = TouchPhase.Began });
			Host.RunFrame();
			for (int i = 1; i <= frames; i++) {
				Vector2 position = Vector2.Lerp(from, to, (float)i / frames);
				Host.SetTouches(new Touch { fingerId = 0, position = position, phase = TouchPhase.Moved });
				Host.RunFrame();
			}
			// The last frame's hair job (the tool's step among it) may still run on its worker.
			CharacterHairs.WaitForHairJob();
		}

		public static void Release(Vector2 position)
		{
			Host.SetTouches(new Touch { fingerId = 0, position = position, phase = TouchPhase.Ended });
			Host.RunFrame();
			Host.SetTouches();
			Host.RunFrame();
			CharacterHairs.WaitForHairJob();
		}

		public static void Tap(float x, float y)
		{
			Drag(new Vector2(x, y), new Vector2(x, y), 1);
		}
	}

	static Vector2[] Tips(IEnumerable<Hair> hairs)
	{
		return hairs.Select(hair => hair.p[hair.hairPointsCount - 1]).ToArray();
	}

	// The head strand whose tip is highest on screen: it stands up from the top of the head.
	static Hair Top(Salon salon)
	{
		return salon.headHairs.OrderByDescending(hair => salon.Screen(hair, hair.hairPointsCount - 1).y).First();
	}

	// The comb takes the strands ahead of its stroke; they settle after it.
	[Fact]
	public void TheCombMovesTheStrandsAheadOfItsStrokeAndTheySettleBack()
	{
		var salon = new Salon();
		salon.Tool(0);
		Assert.Equal(ToolType.Comb, salon.game.toolManager.selectedToolType);
		Vector2[] head = Tips(salon.headHairs);
		Vector2[] beard = Tips(salon.beardHairs);

		Hair top = Top(salon);
		salon.StrokeAcross(salon.Screen(top, 2), 120f);
		Vector2[] combed = Tips(salon.headHairs);
		Assert.True(Enumerable.Range(0, head.Length).Count(i => Vector2.Distance(head[i], combed[i]) > 0.1f) >= 2);
		Assert.Equal(beard, Tips(salon.beardHairs));

		// The strands go on falling over the following frames, then rest.
		Host.RunFrames(40);
		CharacterHairs.WaitForHairJob();
		Vector2[] settled = Tips(salon.headHairs);
		Assert.NotEqual(combed, settled);
		Assert.All(salon.hairs, hair => Assert.Equal(0, hair.goDownFramesLeft));
		Host.RunFrames(3);
		CharacterHairs.WaitForHairJob();
		Assert.Equal(settled, Tips(salon.headHairs));
		Assert.Empty(salon.exceptions);
	}

	// The salon moves the hair on a worker thread; a comb stroke settles as it does with
	// the hair update on the main thread.
	[Fact]
	public void AStrokeSettlesAlikeWithTheHairUpdateThreadedOrNot()
	{
		Vector2[] mainThread = CombAndSettle(false), threaded = CombAndSettle(true);
		// Unity's == allows float rounding: two salons in one process differ in the last bits.
		Assert.True(Enumerable.Range(0, mainThread.Length).All(i => mainThread[i] == threaded[i]));
	}

	static Vector2[] CombAndSettle(bool multithreading)
	{
		var salon = new Salon();
		Assert.True(salon.game.updateManager.multithreading);
		salon.game.updateManager.multithreading = multithreading;
		salon.Tool(0);
		// The comb draws each strand's fall-back frames from its own generator: seeded alike.
		foreach (Hair hair in salon.hairs) {
			hair.rand = new System.Random(hair.hairId);
		}
		Hair top = Top(salon);
		salon.StrokeAcross(salon.Screen(top, 2), 120f, 30);
		Host.RunFrames(40);
		CharacterHairs.WaitForHairJob();
		Assert.Empty(salon.exceptions);
		return salon.hairs.SelectMany(hair => hair.p).ToArray();
	}

	// The brush at the colour station.
	[Fact]
	public void TheBrushDragsTheStrandsUnderIt()
	{
		var salon = new Salon(2);
		salon.Tool(3);
		Assert.Equal(ToolType.Brush, salon.game.toolManager.selectedToolType);
		Hair top = Top(salon);
		Vector2 before = top.p[top.hairPointsCount - 1];
		salon.StrokeAcross(salon.Screen(top, top.hairPointsCount - 1));
		Assert.True(Vector2.Distance(before, top.p[top.hairPointsCount - 1]) > 0.1f);
	}

	// The brush on an afro beard: the edge strand, with no neighbour on the side it pushes toward,
	// pushes those on its other side.
	[Fact]
	public void TheBrushOnAnAfroEdgeStrandPushesItsNeighbours()
	{
		var salon = new Salon(2);
		salon.Tool(3);
		foreach (Hair hair in salon.beardHairs) {
			hair.hairType = HairTypeEnum.Afro;
		}
		Host.RunFrames(60);
		CharacterHairs.WaitForHairJob();
		Hair edge = salon.beardHairs.First(hair => hair.leftHairInfo == null);
		Vector2[] before = Tips(salon.beardHairs);
		Vector3 at = edge.trans.TransformPoint(edge.p[2]) + Vector3.left * 0.03f;
		Salon.Press(salon.Screen(at), salon.Screen(at + Vector3.left * 0.02f), 1);
		Vector2[] after = Tips(salon.beardHairs);
		Assert.All(Enumerable.Range(2, 3), i => Assert.NotEqual(before[i], after[i]));
		Assert.Empty(salon.exceptions);
	}

	// The colours drawn at each strand's points (two vertices a point).
	static Color32[] Drawn(Hair hair)
	{
		CustomLineRenderer line = hair.customLineRenderer;
		return Enumerable.Range(0, line.vertexCount).Select(j => line.hairRenderer.colors[line.indexOffset + j * 2]).ToArray();
	}

	static float Distance(Color32 a, Color b)
	{
		return Mathf.Abs(a.r / 255f - b.r) + Mathf.Abs(a.g / 255f - b.g) + Mathf.Abs(a.b / 255f - b.b);
	}

	// A touch on the colour picker picks the colour; a can's stroke then sprays it on the
	// strands it passes, the Big can over a wider band than the Small one.
	[Fact]
	public void TheCansSprayThePickedColourOnTheStrandsTheyPass()
	{
		var salon = new Salon(2);
		Color start = SharedGameState.Instance.activeColorGradient.Evaluate(0.5f);
		Salon.Tap(TrayX[0] - 40f, 90f);
		Color colour = SharedGameState.Instance.activeColorGradient.Evaluate(0.5f);
		Assert.NotEqual(start, colour);

		salon.Tool(2);
		var paint = (ToolPaint)salon.game.toolManager.selectedTool;
		Assert.Equal(PaintSizeType.Small, paint.paintSize);
		Hair top = Top(salon);
		Vector2 middle = salon.Screen(top, 2);
		Color32[][] before = salon.hairs.Select(Drawn).ToArray();
		salon.StrokeAcross(middle, 60f, 20);
		Assert.True(top.isPainted);
		Color32[] was = before[System.Array.IndexOf(salon.hairs, top)], painted = Drawn(top);
		Assert.Contains(Enumerable.Range(0, painted.Length), j => Distance(painted[j], colour) < Distance(was[j], colour) - 0.05f);
		int small = salon.hairs.Count(hair => hair.isPainted);
		Assert.All(Enumerable.Range(0, before.Length).Where(i => !salon.hairs[i].isPainted), i => Assert.Equal(before[i], Drawn(salon.hairs[i])));

		salon.Tool(1);
		Assert.Equal(PaintSizeType.Big, paint.paintSize);
		salon.StrokeAcross(middle, 60f, 20);
		Assert.True(salon.hairs.Count(hair => hair.isPainted) > small, "small " + small);
		Assert.Empty(salon.exceptions);
	}

	[Fact]
	public void ScissorsCutTheStrandTheStrokeCrossesAndTheCutOffFallsBackIntoThePool()
	{
		var salon = new Salon();
		salon.Tool(1);
		Assert.Equal(ToolType.Cut, salon.game.toolManager.selectedToolType);
		Hair top = Top(salon);
		float length = top.length;
		salon.StrokeAcross(salon.Screen(top, 2), 12f, 2);

		Assert.True(top.length < length * 0.9f && top.length > 0.1f, "length " + top.length);
		HairCutoff falling = Object.FindObjectsOfType<HairCutoff>().First();
		float y = falling.transform.position.y;
		// Thrown up along the stroke, it falls under gravity.
		Host.RunFrames(40);
		Assert.True(falling.transform.position.y < y - 0.5f, "y " + y + " -> " + falling.transform.position.y);

		Host.RunFrames(120);
		Assert.False(falling.gameObject.activeSelf);
		Assert.Empty(Object.FindObjectsOfType<HairCutoff>());
		Assert.Empty(salon.exceptions);

		// With every cut-off out, the oldest, still falling, is handed out again freed.
		HairCutoff oldest = salon.game.hairTypeManager.GetHairCutoff();
		Transform pool = oldest.transform.parent;
		oldest.transform.parent = null;
		oldest.gameObject.SetActive(true);
		for (int i = 1; i < 80; i++) {
			salon.game.hairTypeManager.GetHairCutoff();
		}
		HairCutoff again = salon.game.hairTypeManager.GetHairCutoff();
		Assert.Same(oldest, again);
		Assert.False(again.gameObject.activeSelf);
		Assert.Same(pool, again.transform.parent);
	}

	// Grow brings a strand the scissors cut back toward its installed length, never past it.
	[Fact]
	public void GrowRegrowsACutStrandUpToItsMaxLength()
	{
		var salon = new Salon();
		salon.Tool(1);
		Hair top = Top(salon);
		salon.StrokeAcross(salon.Screen(top, 2), 12f, 2);
		float cut = top.length;
		Assert.True(cut < top.maxLength * 0.9f, "cut " + cut);

		salon.Tool(3);
		Assert.Equal(ToolType.Grow, salon.game.toolManager.selectedToolType);
		salon.StrokeAcross(salon.Screen(top, 1), 5f, 2);
		Host.RunFrames(30);
		Assert.True(top.length > cut, cut + " -> " + top.length);
		// Held far longer than the strand needs to reach its maxLength.
		salon.StrokeAcross(salon.Screen(top, 1), 5f, 300);
		Host.RunFrames(30);
		Assert.InRange(top.length, top.maxLength - 0.01f, top.maxLength + 0.0001f);
		Assert.Equal(0.15f, salon.beardHairs[0].length);
		Assert.Empty(salon.exceptions);
	}

	// The trimmer through the roots of the head shaves them to stubble.
	[Fact]
	public void TheTrimmerShavesTheStrandsWhoseRootsItPasses()
	{
		var salon = new Salon();
		salon.Tool(2);
		Assert.Equal(ToolType.Trimmer, salon.game.toolManager.selectedToolType);
		Hair top = Top(salon);
		salon.StrokeAcross(salon.Screen(top, 0), 40f, 20);

		Assert.True(top.isShaved);
		Assert.Equal(0.08f, top.length);
		Assert.False(salon.beardHairs.Any(hair => hair.isShaved));
		Host.RunFrames(120);
		Assert.Empty(Object.FindObjectsOfType<HairCutoff>());
		Assert.Empty(salon.exceptions);
	}

	// At the shower station, shampoo blobs stick to the strands, the shower
	// wets the hair under its handle and washes the blobs off, the towel dries it.
	[Fact]
	public void ShampooShowerAndTowelAtTheShowerStation()
	{
		var salon = new Salon(3);
		Hair top = Top(salon);
		Vector2 middle = salon.Screen(top, 2);

		salon.Tool(1);
		Assert.Equal(ToolType.Shampoo, salon.game.toolManager.selectedToolType);
		salon.StrokeAcross(middle, 40f, 20);
		Assert.NotEmpty(top.attachedParticles);

		salon.Tool(0);
		Assert.Equal(ToolType.Shower, salon.game.toolManager.selectedToolType);
		salon.StrokeAcross(middle, 10f, 60);
		Assert.True(top.wetFactor > 0f);
		Assert.Empty(top.attachedParticles);
		Assert.True(salon.headHairs.Count(hair => hair.wetFactor > 0f) < salon.headHairs.Length);

		float wet = top.wetFactor;
		salon.Tool(2);
		Assert.Equal(ToolType.Towel, salon.game.toolManager.selectedToolType);
		salon.StrokeAcross(salon.Screen(top, 1), 40f, 20);
		Assert.True(top.wetFactor < wet, wet + " -> " + top.wetFactor);
		Assert.Empty(salon.exceptions);
	}

	// The blow-dryer dries the wet strands it blows at, the character in its blow-dry loop while it
	// does; over empty space it does nothing.
	[Fact]
	public void TheBlowdryerDriesTheStrandsItBlowsAt()
	{
		var salon = new Salon(3);
		Hair top = Top(salon);
		salon.Tool(0);
		salon.StrokeAcross(salon.Screen(top, 2), 10f, 60);
		float wet = top.wetFactor;
		Assert.True(wet > 0f);
		Vector2 middle = salon.Screen(top, 2);

		salon.Tool(3);
		Assert.Equal(ToolType.Blowdryier, salon.game.toolManager.selectedToolType);
		Vector2 empty = new Vector2(middle.x, 300f);
		Salon.Press(empty, empty, 20);
		Assert.Equal(CharacterLoopType.Idle, salon.character.characterAnimation.currentLoopType);
		Salon.Release(empty);
		Assert.Equal(wet, top.wetFactor);
		Salon.Press(middle, middle, 20);
		Assert.Equal(CharacterLoopType.Blowdry, salon.character.characterAnimation.currentLoopType);
		Assert.True(top.wetFactor < wet, wet + " -> " + top.wetFactor);
		Salon.Release(middle);
		Assert.Equal(CharacterLoopType.Idle, salon.character.characterAnimation.currentLoopType);
		Assert.Empty(salon.exceptions);
	}

	// The rules the cuts rest on: beard tools take only facial hair, small cut-offs are capped per
	// frame, and a cut whose cut-off cannot be built gives its pool entry back.
	[Fact]
	public void BeardScissorsLeaveHeadHairAndTheCutOffPoolCapsSmallCutsAndSurvivesFailures()
	{
		var salon = new Salon();
		Hair top = Top(salon);
		Vector3 a = top.trans.TransformPoint(top.p[2] + new Vector2(-0.05f, 0f));
		Vector3 b = top.trans.TransformPoint(top.p[2] + new Vector2(0.05f, 0f));
		var stroke = new Tool.ToolAction { touchWorldPos = b, prevTouchWorldPos = a, deltaTime = 1f / 60f, time = 10f };
		float length = top.length;
		salon.game.toolManager.ToolTypeToTool(ToolType.ToolCutBeard).Action(stroke);
		Assert.Equal(length, top.length);
		salon.game.toolManager.ToolTypeToTool(ToolType.Cut).Action(stroke);
		Assert.True(top.length < length);

		HairTypeManager manager = salon.game.hairTypeManager;
		int small = SharedGameState.numberOfPointsPerHair - 2;
		int allowed = (int)(SharedGameState.Instance.numberOfCutoffs * 0.4f) + 1;
		Hair hair = salon.headHairs[0];
		int given = Enumerable.Range(0, allowed + 3).Count(i => manager.GetHairCutoffInfo(hair, Vector3.up, small) != null);
		Assert.Equal(allowed, given);
		Assert.NotNull(manager.GetHairCutoffInfo(hair, Vector3.up, 0));
		manager.LateTick();
		Assert.NotNull(manager.GetHairCutoffInfo(hair, Vector3.up, small));

		CustomLineRenderer lineRenderer = hair.customLineRenderer;
		hair.customLineRenderer = null;
		Assert.Null(manager.GetHairCutoffInfo(hair, Vector3.up, 0));
		hair.customLineRenderer = lineRenderer;
		Assert.NotNull(manager.GetHairCutoffInfo(hair, Vector3.up, 0));
	}

	// LimitLength caps each segment at a quarter of the length; afro strands also stretch short
	// outer segments back out.
	[Fact]
	public void LimitLengthCapsSegmentsAndStretchesShortAfroOnes()
	{
		var salon = new Salon();
		Hair hair = Top(salon);
		float length = hair.length;
		hair.p[3] = hair.p[2] + new Vector2(length, 0f);
		hair.LimitLength();
		Assert.Equal(0.25f * length, Vector2.Distance(hair.p[2], hair.p[3]), 4);

		hair.hairType = HairTypeEnum.Afro;
		hair.p[3] = hair.p[2] + new Vector2(0f, 0.01f);
		hair.LimitLength();
		Assert.Equal(0.2f * length, Vector2.Distance(hair.p[2], hair.p[3]), 4);
	}

	// Held on a strand, each tool moves its type factor toward the tool's target and turns
	// the strand into the tool's type, curls popping out.
	[Fact]
	public void CurlStraightenAndFrizzTurnTheStrandTheyHold()
	{
		var salon = new Salon(1);
		Hair top = Top(salon);
		Vector2 tip = salon.Screen(top, top.hairPointsCount - 1);
		// A fresh start of the app: the frame an earlier test's pop sound held the next one back to
		// is gone.
		typeof(Hair).GetField("lastSoundPopFrame", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0);

		salon.Tool(0);
		Assert.Equal(ToolType.Curler, salon.game.toolManager.selectedToolType);
		Salon.Drag(tip, tip + Vector2.right, 50);
		Assert.Equal(HairTypeEnum.Curly, top.hairType);
		float curled = top.hairTypeFactor;
		Assert.True(curled > 0.3f, "curled " + curled);

		salon.Tool(1);
		Salon.Drag(tip, tip + Vector2.right, 5);
		Assert.Equal(HairTypeEnum.Curly, top.hairType);
		Assert.True(top.hairTypeFactor < curled);
		// Below the afro level the curls pop out with their sound, long before they could unwind (0.8
		// a second) to 0.
		Salon.Drag(tip, tip + Vector2.right, 20);
		Assert.Equal(HairTypeEnum.Straight, top.hairType);
		Assert.True(curled > 0.8f * 30f / 60f, "curled " + curled);
		Assert.Equal(0f, top.hairTypeFactor);
		Assert.Contains(SimplyAudio.Instance.GetComponentsInChildren<AudioSource>(), source => source.isPlaying && source.clip.name == "unPopHair");

		salon.Tool(2);
		Salon.Drag(tip, tip + Vector2.right, 30);
		Assert.Equal(HairTypeEnum.Afro, top.hairType);
		Assert.True(top.hairTypeFactor > 0.2f);
		Assert.Empty(salon.exceptions);
	}

	// The braider drags the strand it takes into a braid, done after a long enough hold.
	[Fact]
	public void TheBraiderBraidsTheStrandItTakesToTheEnd()
	{
		var salon = new Salon(1);
		salon.Tool(3);
		Assert.Equal(ToolType.Braider, salon.game.toolManager.selectedToolType);
		Hair top = Top(salon);
		Vector2 tip = salon.Screen(top, top.hairPointsCount - 1);
		Vector2 before = top.p[top.hairPointsCount - 1];
		Salon.Drag(tip, tip + new Vector2(20f, -20f), 110);

		Assert.Equal(HairTypeEnum.Braid, top.hairType);
		Assert.Equal(1f, top.hairTypeFactor);
		Assert.NotEqual(before, top.p[top.hairPointsCount - 1]);
		Assert.Equal(1, salon.hairs.Count(hair => hair.hairType == HairTypeEnum.Braid));
		Assert.False(top.braidHair);

		// A short stroke on a straight strand goes on braiding after release until done.
		Hair side = salon.headHairs.OrderBy(hair => salon.Screen(hair, 0).x).First();
		tip = salon.Screen(side, side.hairPointsCount - 1);
		Salon.Drag(tip, tip + new Vector2(-10f, -10f), 20);
		Assert.True(side.hairTypeFactor < 1f);
		Host.RunFrames(120);
		Assert.Equal(1f, side.hairTypeFactor);
		Assert.False(side.braidHair);
		Assert.Empty(salon.exceptions);
	}

	// At the beard station, shaving foam sticks to the beard, the beard trimmer clears it.
	[Fact]
	public void ShavingFoamSticksToTheBeardAndTheTrimmerClearsIt()
	{
		var salon = new Salon(4);
		salon.Tool(3);
		Assert.Equal(ToolType.ShavingFoam, salon.game.toolManager.selectedToolType);
		Hair beard = salon.beardHairs[2];
		Vector2 middle = salon.Screen(beard, 2);
		salon.StrokeAcross(middle, 30f, 20);
		Assert.NotEmpty(beard.attachedParticles);
		Assert.All(salon.headHairs, hair => Assert.Empty(hair.attachedParticles));

		salon.Tool(2);
		Assert.Equal(ToolType.ToolBeardTrimmer, salon.game.toolManager.selectedToolType);
		salon.StrokeAcross(middle, 30f, 20);
		salon.StrokeAcross(salon.Screen(beard, 0), 30f, 20);
		Assert.Empty(beard.attachedParticles);
		Assert.True(beard.isShaved);
		Assert.Empty(salon.exceptions);
	}

	// Past the particles' cap, over 475 the oldest are retired, only as many as go over,
	// and a freed particle's quad stays hidden.
	[Fact]
	public void PastTheCapTheOldestFoamIsRetiredAndFreedQuadsStayHidden()
	{
		var salon = new Salon(4);
		var foam = (ToolShavingFoam)salon.game.toolManager.ToolTypeToTool(ToolType.ShavingFoam);
		HairAttachedParticlesManager manager = salon.game.hairAttachedParticlesManager;
		Hair beard = salon.beardHairs[2];
		System.Action add = () => {
			beard.particleInfo = manager.GetParticleInfo(beard, 2, Vector4.zero, foam.particleDescriptor);
			beard.PlayParticle();
		};
		for (int i = 0; i < 490; i++) {
			add();
		}
		Assert.Equal(476, beard.attachedParticles.Count);
		// The 14 retired ones end their destroy animation and are pooled, their quads hidden.
		Host.RunFrames(120);
		var pool = (List<HairAttachedParticle>)typeof(HairAttachedParticlesManager).GetField("_particlesPool", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager);
		var renderer = (HairAttachedParticlesRenderer)typeof(HairAttachedParticlesManager).GetField("_particlesRenderer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager);
		Assert.Equal(14, pool.Count);
		Assert.All(pool, particle => Assert.True(float.IsInfinity(renderer.vertices[particle.renderIndexOffset].x)));

		add();
		Assert.Equal(476, beard.attachedParticles.Count);
		Assert.Empty(salon.exceptions);
	}

	// Without a visible beard the flap stays shut over the beard tools and the lotion is the
	// tool; the lotion grows the shaved beard back, then the flap opens and the scissors are picked.
	[Fact]
	public void TheLotionRegrowsAShavedBeardAndTheFlapOpens()
	{
		var salon = new Salon(4);
		salon.Tool(2);
		foreach (Hair hair in salon.beardHairs) {
			salon.StrokeAcross(salon.Screen(hair, 0), 30f, 20);
		}
		Assert.All(salon.beardHairs, hair => Assert.True(hair.isShaved));
		salon.GoTo(5);
		salon.GoTo(4);
		var station = (BeardStation)salon.game.stationManager.station;
		Assert.Equal(ToolType.BeardGrowingLotion, salon.game.toolManager.selectedToolType);
		salon.Tool(1);
		Assert.Equal(ToolType.BeardGrowingLotion, salon.game.toolManager.selectedToolType);
		Assert.False(station.toolFlap.IsPlaying("open"));

		Hair beard = salon.beardHairs[2];
		salon.StrokeAcross(salon.Screen(beard, 0), 10f, 30);
		Host.RunFrames(2);
		Assert.False(beard.isShaved);
		Assert.True(beard.length > 0.08f, "length " + beard.length);
		// Open: the flap's tools can be picked.
		salon.Tool(1);
		Assert.Equal(ToolType.ToolCutBeard, salon.game.toolManager.selectedToolType);
		Assert.Empty(salon.exceptions);
	}
}
