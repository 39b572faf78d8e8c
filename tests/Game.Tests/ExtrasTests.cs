using System.Linq;
using UnityEngine;
using Xunit;

// Accessories, clothes, photo and the character's reactions in the salon: the player's level 2,
// driven by touches and keys as the player gives them.
public class ExtrasTests
{
	static Game Salon()
	{
		Host.Reset();
		SharedGameState.loadedLevel = 1;
		Scenes.RegisterAll();
		Application.LoadLevel(2);
		// Past the entrance.
		Host.RunFrames(230);
		return Game.Instance;
	}

	// Dot taps on the right, a station each, until the station shows.
	static Station ToStation(StationType type)
	{
		Game game = Game.Instance;
		for (int i = 0; i < 7 && game.stationManager.station.type != type; i++) {
			Tap(new Vector2(760f, 25f));
			Host.RunFrames(60);
		}
		Assert.Equal(type, game.stationManager.station.type);
		return game.stationManager.station;
	}

	static void Touches(params (Vector2 position, TouchPhase phase)[] touches)
	{
		Host.SetTouches(touches.Select((t, i) => new Touch { fingerId = i, position = t.position, phase = t.phase }).ToArray());
		Host.RunFrame();
	}

	static void Tap(Vector2 position)
	{
		Drag(position, position, 0);
	}

	// As the player's drag: down, moved evenly over the frames, up where it ended.
	static void Drag(Vector2 from, Vector2 to, int frames)
	{
		Touches((from, TouchPhase.Began));
		for (int i = 1; i <= frames; i++)
			Touches((Vector2.Lerp(from, to, (float)i / frames), TouchPhase.Moved));
		Touches((to, TouchPhase.Ended));
		Touches();
	}

	static Vector2 OnScreen(Vector3 world)
	{
		return Game.Instance.cameraManager.mainCamera.WorldToScreenPoint(world);
	}

	// The item of that name resting in the open box.
	static Accessory Item(string name)
	{
		return Object.FindObjectsOfType<Accessory>().Single(a => a.insideBox && a.name == name + "(Clone)");
	}

	// A press on the box's item: the accessory it takes out.
	static Accessory Press(Accessory item)
	{
		Accessory[] before = Object.FindObjectsOfType<Accessory>();
		Touches((OnScreen(item.transform.position), TouchPhase.Began));
		return Object.FindObjectsOfType<Accessory>().Single(a => !before.Contains(a));
	}

	// Taken from the box and dragged over the frames; the accessory taken.
	static Accessory Take(string name, Vector2 to, int frames)
	{
		Vector2 from = OnScreen(Item(name).transform.position);
		Accessory taken = Press(Item(name));
		for (int i = 1; i <= frames; i++)
			Touches((Vector2.Lerp(from, to, (float)i / frames), TouchPhase.Moved));
		Touches((to, TouchPhase.Ended));
		Touches();
		return taken;
	}

	// Taken slowly to where its centre shows the point: out of the box it rides 0.5 above the finger.
	static Accessory DropOn(string name, Vector3 world)
	{
		return Take(name, OnScreen(world - new Vector3(0f, 0.5f, 0f)), 60);
	}

	static bool Heard(string clip)
	{
		return SimplyAudio.Instance.GetComponentsInChildren<AudioSource>().Any(source => source.isPlaying && source.clip.name == clip);
	}

	static Hair TallestStrand(Character character)
	{
		return character.characterHairs.hairs.Where(hair => hair.locationType == HairLocationType.HeadHair)
			.OrderBy(hair => hair.transform.TransformPoint(hair.customLineRenderer.points[14].position).y).Last();
	}

	// Taken from the box and dropped slowly over the hair, the hat rides its strand with a
	// layer of its own, and so does a hair clip; the glasses thrown fast fall off the screen and are
	// gone; a cut below the hat drops it too.
	[Fact]
	public void AnAccessoryDroppedOnTheHairFollowsItsStrandAndAThrownOneFallsAway()
	{
		Game game = Salon();
		Character character = game.characterManager.characterInstance;
		ToStation(StationType.Accessories);
		Hair strand = TallestStrand(character);
		Accessory hat = DropOn("Hat", strand.transform.TransformPoint(strand.customLineRenderer.points[14].position));
		Assert.True(hat.placed);
		Assert.NotSame(hat, Item("Hat"));
		Assert.NotNull(hat.hairObjectToFollow);
		Assert.Contains(hat, character.characterAccessories.accessories);
		Host.RunFrames(30);
		Hair hair = hat.hairObjectToFollow;
		Vector3 follow = hair.customLineRenderer.transform.TransformPoint(hair.customLineRenderer.points[hat.pointIndex].position + hat.positionOffset);
		Assert.Equal(follow.x, hat.transform.position.x, 3);
		Assert.Equal(follow.y, hat.transform.position.y, 3);
		Assert.Equal(hat.layerOrder.renderZOffset, hat.transform.position.z, 3);
		Accessory clip = DropOn("HairClip", strand.transform.TransformPoint(strand.customLineRenderer.points[8].position));
		Assert.True(clip.placed);
		Assert.NotNull(clip.hairObjectToFollow);

		Accessory glasses = Take("Glasses", new Vector2(600f, 700f), 4);
		Assert.True(glasses.falling);
		Assert.False(glasses.placed);
		Host.RunFrames(120);
		Assert.True(glasses == null);

		// The strand cut between its root and the hat, once the last frame's hair job is done.
		CharacterHairs.WaitForHairJob();
		Vector3 root = hair.trans.TransformPoint(hair.p[0]), next = hair.trans.TransformPoint(hair.p[1]);
		Vector3 across = Vector3.Cross(next - root, Vector3.forward).normalized * 0.2f;
		Assert.True(ToolCut.Cut((root + next) * 0.5f + across, (root + next) * 0.5f - across, 1f / 60f, hair));
		Assert.True(hat.falling);
		Assert.DoesNotContain(hat, character.characterAccessories.accessories);
		Assert.Empty(hair.accessories);

		// Unset, the manager's frame (the engine's too, were it enabled) runs on empty lists.
		int errors = 0;
		Application.logMessageReceived += (message, stack, type) => errors += type == LogType.Exception ? 1 : 0;
		game.accessoryManager.Unsetup();
		game.accessoryManager.enabled = true;
		Host.RunFrames(2);
		Assert.Equal(0, errors);
	}

	// Out of the box, a second finger scales and turns the necklace; dropped on the body it
	// rides the bone.
	[Fact]
	public void TwoFingersScaleAndTurnTheNecklaceAndOnTheBodyItFollowsTheBone()
	{
		Game game = Salon();
		Character character = game.characterManager.characterInstance;
		ToStation(StationType.Accessories);
		Vector2 from = OnScreen(Item("Necklace").transform.position), at = new Vector2(700f, 450f);
		Accessory necklace = Press(Item("Necklace"));
		for (int i = 1; i <= 70; i++)
			Touches((Vector2.Lerp(from, at, i / 70f), TouchPhase.Moved));
		float scale = necklace.transform.localScale.x;
		Assert.Equal(Item("Necklace").transform.localScale.x, scale, 3);
		Touches((at, TouchPhase.Stationary), (at + new Vector2(-60f, 0f), TouchPhase.Began));
		for (int i = 1; i <= 20; i++)
			Touches((at, TouchPhase.Stationary), (at + (Vector2)(Quaternion.Euler(0f, 0f, -2f * i) * new Vector3(-60f - 3f * i, 0f, 0f)), TouchPhase.Moved));
		Assert.InRange(necklace.transform.localScale.x, scale * 1.3f, 1.5f);
		Assert.InRange(Mathf.DeltaAngle(0f, necklace.transform.eulerAngles.z), 80f, 120f);
		Touches((at, TouchPhase.Stationary), (at + new Vector2(0f, 120f), TouchPhase.Ended));

		Transform body = character.characterAccessories.bodyCollider.transform;
		Vector2 to = OnScreen(body.position - new Vector3(0f, 0.3f, 0f));
		for (int i = 1; i <= 60; i++)
			Touches((Vector2.Lerp(at, to, i / 60f), TouchPhase.Moved));
		Touches((to, TouchPhase.Ended));
		Touches();
		Assert.True(necklace.placed);
		Assert.Same(body, necklace.transform.parent);
		float x = necklace.transform.position.x;
		body.position += new Vector3(0.1f, 0f, 0f);
		Host.RunFrame();
		Assert.Equal(x + 0.1f, necklace.transform.position.x, 3);
	}

	// The clothes box opens from its tray button; a dress dropped away from the body falls and is
	// not worn; the jacket's draggable cloth follows it and swells over the body; dropped there it
	// goes on in place of the sweater, the character reacts, and the item and its cloth are gone.
	[Fact]
	public void AClothDroppedOnTheBodyIsPutOnInPlaceOfTheWornOne()
	{
		Game game = Salon();
		Character character = game.characterManager.characterInstance;
		ToStation(StationType.Accessories);
		Tap(new Vector2(406f, 108f));
		// In place of the accessories: the update's two clothes.
		Assert.Equal(2, Object.FindObjectsOfType<Accessory>().Count(a => a.insideBox));
		Accessory dress = Take("Dress", new Vector2(900f, 650f), 60);
		Assert.True(dress.falling && !dress.placed);
		Assert.Equal(ClothType.Sweater, character.characterClothes.GetCloth().clothType);
		Vector3 box = Item("Jacket").transform.position;
		float boxScale = Object.FindObjectsOfType<DraggableCloth>().Single(d => (d.transform.position - box).magnitude < 0.1f).transform.localScale.x;

		Transform body = character.characterAccessories.bodyCollider.transform;
		Vector2 from = OnScreen(box), to = OnScreen(body.position - new Vector3(0f, 0.5f, 0f));
		ClothAccessory jacket = (ClothAccessory)Press(Item("Jacket"));
		for (int i = 1; i <= 60; i++)
			Touches((Vector2.Lerp(from, to, i / 60f), TouchPhase.Moved));
		DraggableCloth cloth = Object.FindObjectsOfType<DraggableCloth>().Single(d => (d.transform.position - jacket.transform.position).magnitude < 0.1f);
		// Out of the box the grab lifts it to 1.3 times its box size; over the body it swells more.
		Assert.True(cloth.transform.localScale.x > boxScale * 1.5f);
		Touches((to, TouchPhase.Ended));
		Touches();
		Assert.True(jacket.placed && jacket.animatingAttachmentToBody);
		Assert.True(Heard(character.voiceVariation.name + "ReactionSmallStart") || Heard(character.voiceVariation.name + "ReactionBigStart"));

		Host.RunFrames(70);
		Assert.Equal(ClothType.Jacket, character.characterClothes.GetCloth().clothType);
		Assert.True(character.characterClothes.bodyMeshes.Single(m => m.clothType == ClothType.Jacket).meshRenderer[0].gameObject.activeSelf);
		Assert.False(character.characterClothes.bodyMeshes.Single(m => m.clothType == ClothType.Sweater).meshRenderer[0].gameObject.activeSelf);
		Assert.True(jacket == null && cloth == null);
	}

	// A tap on the camera takes the photo at the Capture clip's events and shows it on the
	// polaroid; a tap puts it away, and so does Escape, without leaving the salon.
	[Fact]
	public void TheCameraTakesAPhotoThatATapOrEscapePutsAway()
	{
		Game game = Salon();
		ToStation(StationType.Photo);
		ToolGUIPhoto photo = game.photoGUI;
		ToolPhoto tool = (ToolPhoto)game.toolManager.ToolTypeToTool(ToolType.Photo);
		Material polaroid = GameObject.Find("Polaroid").GetComponent<Renderer>().sharedMaterial;
		Tap(new Vector2(195f, 108f));
		Assert.True(photo.takingPhoto && photo.presentingPhoto);
		Host.RunFrames(12);
		Assert.NotNull(tool.Screenshot);
		Assert.Same(tool.Screenshot, polaroid.mainTexture);
		Assert.Equal(game.cameraManager.mainCamera.pixelWidth / 4, tool.Screenshot.width);

		// Touches are swallowed until the photo can go; then a tap puts it away.
		Tap(new Vector2(512f, 400f));
		Host.RunFrames(75);
		Assert.True(photo.presentingPhoto);
		Tap(new Vector2(512f, 400f));
		Host.RunFrames(30);
		Assert.False(photo.presentingPhoto || photo.takingPhoto);

		Tap(new Vector2(195f, 108f));
		Host.RunFrames(90);
		Host.SetKey(KeyCode.Escape, true);
		Host.RunFrame();
		Host.SetKey(KeyCode.Escape, false);
		Host.RunFrames(30);
		Assert.False(photo.presentingPhoto);
		Assert.False(game.changingScene);
	}

	// TextureBlitter.Blit: a source drawn partly off the destination's left and bottom
	// edges lands, blended, on the pixels it covers.
	[Fact]
	public void TheBlitterDrawsASourcePartlyOffTheEdges()
	{
		var blue = new Color32(0, 0, 255, 255);
		var destination = new Texture2D(4, 4);
		destination.SetPixels32(Enumerable.Repeat(new Color32(0, 255, 0, 255), 16).ToArray());
		destination.SetPixels32(0, 0, 1, 1, new[] { blue });
		Color32[] red = Enumerable.Repeat(new Color32(255, 0, 0, 255), 12).ToArray();
		red[3] = new Color32(255, 0, 0, 0);

		// 2x2 at (-1, -1): its clear top right pixel leaves the destination's own there.
		TextureBlitter.Blit(destination, red, 2, 2, -1, -1);
		Assert.Equal(blue, destination.GetPixels32()[0]);
		// Wider than the destination at (-1, 0): its pixels 1 to 4 of the bottom row.
		TextureBlitter.Blit(destination, red, 6, 2, -1, 0, false);
		Assert.Equal(new Color32(255, 0, 0, 255), destination.GetPixels32()[3]);
	}

	// Each tap on the selector moves the backdrop to the next mesh, wrapping; a tap within
	// 0.2 s of the last waits until then.
	[Fact]
	public void TheBackgroundSelectorCyclesTheBackdropsWithItsDebounce()
	{
		Salon();
		ToStation(StationType.Photo);
		MeshFilter backdrop = GameObject.Find("PhotoBackdrop").GetComponent<MeshFilter>();
		Assert.Equal("Beach", backdrop.mesh.name);
		Tap(new Vector2(618f, 108f));
		Assert.Equal("Space", backdrop.mesh.name);
		Tap(new Vector2(618f, 108f));
		Assert.Equal("Space", backdrop.mesh.name);
		Host.RunFrames(12);
		Assert.Equal("Jungle", backdrop.mesh.name);
		Host.RunFrames(12);
		Tap(new Vector2(618f, 108f));
		Assert.Equal("Beach", backdrop.mesh.name);
	}

	// At the photo station the character pulls photo faces; the face button steps to
	// another one at once, with its pose voice.
	[Fact]
	public void TheFaceButtonStepsThePhotoFaceWithItsVoice()
	{
		Game game = Salon();
		ToStation(StationType.Photo);
		Character character = game.characterManager.characterInstance;
		Animation animation = character.characterGameObject.GetComponent<Animation>();
		Assert.Equal(CharacterLoopType.Photofaces, character.characterAnimation.currentLoopType);
		Host.RunFrames(60);
		string before = Face(animation);
		Tap(new Vector2(406f, 108f));
		Host.RunFrames(25);
		string after = Face(animation);
		Assert.NotEqual(before, after);
		Assert.True(Heard(character.voiceVariation.name + "Pose" + after));
	}

	// The number of the photo face showing most.
	static string Face(Animation animation)
	{
		return animation.Cast<AnimationState>().Where(state => animation.IsPlaying(state.name) && state.name.StartsWith("photo_face_"))
			.OrderBy(state => state.weight).Last().name.Substring(11, 1);
	}

	// Left idle, the character breaks the idle within 20 s of the entrance's end, saying
	// its line; the trimmer through the hair makes it react with its voice, and so does an accessory
	// from the box put on (the props pose's reaction).
	[Fact]
	public void TheCharacterBreaksItsIdleAndReactsToTheTrimmer()
	{
		Game game = Salon();
		Character character = game.characterManager.characterInstance;
		Animation animation = character.characterGameObject.GetComponent<Animation>();
		string voice = character.voiceVariation.name;
		int frames = 0;
		while (!animation.IsPlaying("idle_breakup") && frames++ < 21 * 60)
			Host.RunFrame();
		Assert.True(Heard(voice + "IdleBreakup"));
		Host.RunFrames(5 * 60);

		Tap(new Vector2(618f, 108f));
		Assert.Equal(ToolType.Trimmer, game.toolManager.selectedTool.type);
		Drag(new Vector2(400f, 540f), new Vector2(620f, 540f), 20);
		Assert.True(animation.IsPlaying("reaction_small_start") || animation.IsPlaying("reaction_big_start"));
		Assert.True(Heard(voice + "ReactionSmallStart") || Heard(voice + "ReactionBigStart"));

		ToStation(StationType.Accessories);
		Host.RunFrames(60);
		Assert.True(DropOn("Necklace", character.characterAccessories.bodyCollider.transform.position).placed);
		Assert.True(animation.IsPlaying("props_reaction"));
		Assert.True(Heard(voice + "ReactionSmallStart"));
	}

	// The character leans against a slide and sits straight again where it stopped; its
	// eyes look towards a held touch and come back after it.
	[Fact]
	public void TheCharacterLeansWhileSlidingAndLooksAtTheTouch()
	{
		Game game = Salon();
		Character character = game.characterManager.characterInstance;
		Transform root = character.characterAnimation.root;
		Tap(new Vector2(760f, 25f));
		Host.RunFrames(5);
		Assert.True(root.position.x - character.transform.position.x > 0.05f);
		Host.RunFrames(120);
		Assert.Equal(character.transform.position.x, root.position.x, 2);

		Transform eye = character.characterAnimation.leftEye;
		Vector3 rest = eye.localPosition;
		Touches((new Vector2(900f, 450f), TouchPhase.Began));
		for (int i = 0; i < 20; i++)
			Touches((new Vector2(900f, 450f), TouchPhase.Stationary));
		Assert.True(eye.position.x < character.transform.TransformPoint(root.localPosition).x + rest.x - 0.005f);
		Touches((new Vector2(900f, 450f), TouchPhase.Ended));
		Touches();
		Host.RunFrames(240);
		Assert.Equal(rest.x, eye.localPosition.x, 3);
	}

	// The colliders an accessory tries, per type: those its priority names in order, the others
	// after, the hair last unless named; a type without a priority gets none.
	[Fact]
	public void AttachingPrioritiesOrderTheBodyCollidersPerType()
	{
		Game game = Salon();
		BodyCollider[] colliders = game.characterManager.characterInstance.characterAccessories.bodyColliders;
		var head = BodyCollider.BodyColliderType.Head;
		var face = BodyCollider.BodyColliderType.Face;
		var neck = BodyCollider.BodyColliderType.Neck;
		var body = BodyCollider.BodyColliderType.Body;
		var hair = BodyCollider.BodyColliderType.Hair;
		Assert.Equal(new[] { neck, body, head, face, hair },
			game.accessoryManager.CharacterCollidersToPrioritizedList(colliders, AccessoryType.Necklace).Select(c => c.colliderType));
		Assert.Equal(new[] { hair, head, face, neck, body },
			game.accessoryManager.CharacterCollidersToPrioritizedList(colliders, AccessoryType.Hat).Select(c => c.colliderType));
		Assert.All(game.accessoryManager.CharacterCollidersToPrioritizedList(colliders, AccessoryType.Clothing), Assert.Null);
	}

	// Past 50 placed accessories the oldest falls, frees its layer, and is gone once off screen.
	[Fact]
	public void TheFiftyFirstAccessoryDropsTheOldest()
	{
		Game game = Salon();
		CharacterAccessories accessories = game.characterManager.characterInstance.characterAccessories;
		ToStation(StationType.Accessories);
		Accessory prefab = Item("Necklace").accessoryPrefab;
		Accessory[] placed = new Accessory[CharacterAccessories.maxAccessories + 1];
		for (int i = 0; i < placed.Length; i++) {
			placed[i] = game.accessoryManager.InstantiateAccessory(prefab);
			placed[i].transform.position = accessories.bodyCollider.transform.position;
			Assert.True(game.accessoryManager.TryPlaceAccessoryOnCharacter(placed[i]));
		}
		Assert.Equal(CharacterAccessories.maxAccessories, accessories.accessoriesCount);
		Assert.Equal(CharacterAccessories.maxAccessories, game.characterManager.characterInstance.layeredRenderer.GetTopLayerCount());
		Assert.True(placed[0].falling);
		Assert.DoesNotContain(placed[0], accessories.accessories);
		Host.RunFrames(120);
		Assert.True(placed[0] == null);
		Assert.True(placed[1] != null && placed[1].placed);
	}
}
