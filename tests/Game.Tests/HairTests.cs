using System.Collections.Generic;
using PlaygroundSplines;
using UnityEngine;
using Xunit;

// The character's hair: CharacterHairs set-up and settling, saving and loading a styled
// character and the trimmer's shave. The threaded hair update is a
// stroke in the salon (HairJobsTests).
public class HairTests
{
	// A salon reduced to what the hair reads: the Game root (its Awake, the whole salon's set-up, not
	// run), its hair types and update manager, the device filters, and a character with four head
	// hairs and two beard hairs on splines. SetupHair is called as CharacterManager calls it; the
	// character's own Start (Character.Setup) is kept off.
	class World
	{
		public Game game;
		public MultithreadedUpdateManager updateManager;
		public Character character;
		public CharacterHairs hairs { get { return character.characterHairs; } }

		public World(SerializedCharacter variation = null)
		{
			var filtersObject = new GameObject("HS3LockFilterManager");
			filtersObject.SetActive(false);
			var filters = filtersObject.AddComponent<HS3LockFilterManager>();
			filters.lowEndHairFilter = ScriptableObject.CreateInstance<DeviceLockFilter>();
			filters.antialiasingFilter = ScriptableObject.CreateInstance<DeviceLockFilter>();
			filters.loadLevelSynchronouslyFilter = ScriptableObject.CreateInstance<DeviceLockFilter>();
			filters.adrenoFilter = ScriptableObject.CreateInstance<DeviceLockFilterAndroidGraphicsDevice>();
			filters.tegraFilter = ScriptableObject.CreateInstance<DeviceLockFilterAndroidGraphicsDevice>();
			filters.hairMaterial = new Material(Shader.Find("Hair"));
			filtersObject.SetActive(true);

			game = ReducedSalon.HairRoot();
			game.characterManager = new CharacterManager();

			character = AddCharacter(variation);
			game.characterManager.characterInstance = character;
			updateManager = new GameObject("UpdateManager").AddComponent<MultithreadedUpdateManager>();
			game.updateManager = updateManager;
		}

		public Character AddCharacter(SerializedCharacter variation)
		{
			var characterObject = new GameObject("Character");
			var added = characterObject.AddComponent<Character>();
			added.enabled = false;
			added.hairVariation = variation;
			added.characterClothes = new CharacterClothes();
			added.characterAnimation = new CharacterAnimationSystem();
			added.characterAccessories.Init(added);
			AddRoots(characterObject, "HeadHair", HairLocationEnum.Head, 4, 1f);
			AddRoots(characterObject, "Beard", HairLocationEnum.Beard, 2, 0.5f);

			var rendererObject = new GameObject("HairRenderer");
			rendererObject.transform.parent = characterObject.transform;
			var hairRenderer = rendererObject.AddComponent<HairRenderer>();
			hairRenderer.skinnedMesh = rendererObject.GetComponent<SkinnedMeshRenderer>() ?? rendererObject.AddComponent<SkinnedMeshRenderer>();
			added.characterHairs.hairRenderer = hairRenderer;

			added.characterHairs.SetupHair(added);
			return added;
		}

		static void AddRoots(GameObject characterObject, string name, HairLocationEnum location, int count, float height)
		{
			var rootsObject = new GameObject(name);
			rootsObject.transform.parent = characterObject.transform;
			rootsObject.transform.localPosition = new Vector3(0f, height, 0f);
			var spline = rootsObject.AddComponent<PlaygroundSpline>();
			float halfWidth = 0.1f * count;
			spline.ctrlPoints = new List<Vector3> {
				new Vector3(-halfWidth, 0f, 0f), new Vector3(-halfWidth / 3f, 0f, 0f),
				new Vector3(halfWidth / 3f, 0f, 0f), new Vector3(halfWidth, 0f, 0f)
			};
			var gradient = new Gradient();
			gradient.SetKeys(
				new[] { new GradientColorKey(Color.black, 0f), new GradientColorKey(Color.yellow, 1f) },
				new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });

			var roots = rootsObject.AddComponent<HairRoots>();
			roots.spline = spline;
			roots.hairBasePrefab = new GameObject("HairRootPlacer").AddComponent<HairInfo>();
			roots.rootModifier = new RootModifier();
			roots.rootToTipGradient = gradient;
			roots.hairLocation = location;
			roots.rootAmount = count;
			roots.GenerateHairRoots();
		}

		// Pushes a strand over to its right and lets it go as a fast stroke would, then asks for
		// the hair updates a tool asks for.
		public void MoveAndRelease(Hair hair)
		{
			for (int i = 1; i < hair.hairPointsCount; i++) {
				hair.p[i] = new Vector2(i * 0.2f, i * 0.12f);
			}
			hair.LimitLength();
			hair.deltaLocalTouch = new Vector2(0.5f, 0f);
			hair.goDownTotalFrames = 12;
			hair.UpdatePositions();
			hairs.hairUpdates = 10;
		}

		public void RunFrames(int count)
		{
			Host.RunFrames(count);
		}
	}

	static int Slice(Hair hair, int point)
	{
		return hair.customLineRenderer.indexOffset + point * 2;
	}

	[Fact]
	public void SetupPutsAStrandOnEveryRootWithItsSliceOfTheMesh()
	{
		Host.Reset();
		var world = new World();
		var hairs = world.hairs;
		int points = SharedGameState.numberOfPointsPerHair;

		Assert.Equal(6, hairs.hairCount);
		Assert.Equal(6 * points * 2, hairs.hairRenderer.vertices.Length);
		for (int i = 0; i < hairs.hairCount; i++) {
			Assert.Equal(i, hairs.hairs[i].hairId);
			Assert.Equal(i * points * 2, hairs.hairs[i].customLineRenderer.indexOffset);
		}
		Assert.Equal(HairLocationType.FacialHair, hairs.hairs[4].locationType);
		Assert.True(hairs.hairs[4].isBeard);
		// Neighbours are found along each set of roots, and the two sets are not joined.
		Assert.Same(hairs.hairs[1], hairs.hairs[0].rightHairInfo.h);
		Assert.Same(hairs.hairs[0], hairs.hairs[1].leftHairInfo.h);
		Assert.Null(hairs.hairs[3].rightHairInfo);
		Assert.Null(hairs.hairs[4].leftHairInfo);
		// The first rasterisation was forced: each strand's tip is drawn above its root.
		Hair first = hairs.hairs[0];
		Assert.True(hairs.hairRenderer.vertices[Slice(first, points - 1)].y > 0.5f);
		Assert.False(hairs.WantsHairMeshUpdate());
	}

	[Fact]
	public void AMovedStrandFallsBackAndSettles()
	{
		Host.Reset();
		var world = new World();
		Hair hair = world.hairs.hairs[1];
		world.MoveAndRelease(hair);
		Vector2 movedTip = hair.p[hair.hairPointsCount - 1];
		Assert.True(world.hairs.WantsHairMeshUpdate());

		world.RunFrames(14);
		Vector2 settledTip = hair.p[hair.hairPointsCount - 1];
		Assert.True(settledTip.y < movedTip.y - 0.05f);
		Assert.Equal(0, hair.goDownFramesLeft);
		Assert.Equal(0, world.hairs.hairUpdates);

		world.RunFrames(3);
		Assert.Equal(settledTip, hair.p[hair.hairPointsCount - 1]);
		Assert.False(world.hairs.WantsHairMeshUpdate());
	}

	[Fact]
	public void ASavedStyleLoadsOntoANewCharacter()
	{
		Host.Reset();
		var world = new World();
		Hair[] styled = world.hairs.hairs;
		world.MoveAndRelease(styled[1]);
		world.RunFrames(14);
		styled[2].length = 0.4f;
		styled[2].ResetHair();
		styled[3].wetFactor = 0.3f;
		styled[3].UpdateColors();
		styled[5].isShaved = true;
		var saved = ScriptableObject.CreateInstance<SerializedCharacter>();
		saved.Save(world.character);

		Character loaded = world.AddCharacter(saved);
		Hair[] restored = loaded.characterHairs.hairs;
		for (int i = 0; i < styled.Length; i++) {
			Assert.Equal(styled[i].p, restored[i].p);
			Assert.Equal(styled[i].length, restored[i].length);
			Assert.Equal(styled[i].wetFactor, restored[i].wetFactor);
			Assert.Equal(styled[i].isShaved, restored[i].isShaved);
			int tip = Slice(styled[i], SharedGameState.numberOfPointsPerHair - 1);
			Assert.Equal(world.hairs.hairRenderer.colors[tip], loaded.characterHairs.hairRenderer.colors[tip]);
		}
		Assert.True(loaded.characterHairs.HasVisibleBeard());
		// A colour made from a gradient alone, with no stored mesh colours, colours the strand from it.
		var red = new Gradient();
		red.SetKeys(new[] { new GradientColorKey(Color.red, 0f), new GradientColorKey(Color.red, 1f) },
			new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });
		new HairColor(Color.black, red, 0f).Clone(styled[4]);
		Assert.Equal((Color32)Color.red, world.hairs.hairRenderer.colors[Slice(styled[4], 1)]);
	}

	// A strand snapped to its points (forced) leaves the next moved strand blending toward them;
	// a strand takes a new point count.
	[Fact]
	public void ASnappedStrandLeavesTheNextOneBlendingAndAStrandTakesANewPointCount()
	{
		Host.Reset();
		var world = new World();
		Hair moved = world.hairs.hairs[1];
		world.MoveAndRelease(moved);
		world.hairs.hairs[0].forceRasterisation = true;
		world.hairs.UpdateHairMeshData();
		int tip = moved.hairPointsCount - 1;
		Assert.NotEqual(moved.p[tip], moved.lerpedP[tip]);
		Assert.True(moved.hairIsDirty);

		Hair hair = world.hairs.hairs[2];
		int count = hair.hairPointsCount;
		hair.SetHairPoints(count / 2);
		Assert.Equal(count / 2, hair.p.Length);
		hair.SetHairPoints(count);
		Assert.Equal(count, hair.distances.Length);
	}

	[Fact]
	public void TheTrimmerShavesBeardStrandsFromTheRoot()
	{
		Host.Reset();
		var world = new World();
		var trimmer = new GameObject("Trimmer").AddComponent<ToolTrimmer>();
		trimmer.Setup(world.character);
		Assert.True(world.hairs.HasVisibleBeard());

		for (int i = 4; i < 6; i++) {
			Vector3 root = world.hairs.hairs[i].trans.position;
			trimmer.Action(new Tool.ToolAction {
				touchWorldPos = root,
				prevTouchWorldPos = root + Vector3.left * 0.01f,
				deltaTime = 1f / 60f,
				time = 1f,
			});
			Assert.True(world.hairs.hairs[i].isShaved);
			Assert.Equal(0.08f, world.hairs.hairs[i].length);
		}
		Assert.False(world.hairs.HasVisibleBeard());
		Assert.False(world.hairs.hairs[3].isShaved);
	}
}
