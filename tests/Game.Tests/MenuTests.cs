/*
 * Runs the main menu end to end on the test Host's simulated frames, touches, keys, screen and
 * device. FreshMenu resets the Host and the game statics the menu reads, loads the first level and
 * runs nine frames, after which level 1 must be loaded. StartScreen and CharacterSelect build on
 * FreshMenu by running the frame counts that the menu's timed steps need. Tap and Press turn a
 * screen point or a key into a down frame and an up frame, and a tap adds one empty frame after
 * them. Several tests read or set private fields by reflection to check what the menu chose.
 */
using System.Linq;
using System.Reflection;
using MelreDor;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

// The main menu: the player's level 1, reached through the intro
// and driven by touches and keys.
public class MenuTests
{
	// A fresh world is a fresh start of the app: a Quit in an earlier test leaves no quitting flag.
	class AppStart : Controller
	{
		/// <summary>
		/// Resets the static IsQuitting; FreshMenu calls it at every launch, and the quit test
		/// calls it again once the quit has been asserted.
		/// </summary>
		public static void ClearQuitting() { IsQuitting = false; }
	}

	// A fresh launch: the intro, then the menu until its late set-up has run and touch is on. The
	// game's statics start as in a new process.
	static MainMenuManager FreshMenu(System.Action device = null)
	{
		Host.Reset();
		AppStart.ClearQuitting();
		// Level 0 takes the launch path onto the start screen; the return-from-salon test sets 2
		// to take the other path.
		SharedGameState.loadedLevel = 0;
		LogViewer.isEnabled = false;
		FPSCounter.active = true;
		// Scenes are registered before the device action runs, so an action can replace a scene
		// with RegisterScene, as the collider test does for scene 1.
		Scenes.RegisterAll();
		// The action runs after the statics are reset and before the first level loads, so device,
		// screen and random seed are in place when the menu sets up.
		if (device != null)
			device();
		Host.LoadFirstLevel();
		// Nine frames take the intro through to the menu's late set-up; the assert confirms the
		// intro handed over to level 1.
		Host.RunFrames(9);
		Assert.Equal(1, Application.loadedLevel);
		return MainMenuManager.Instance;
	}

	// Until the logo's event (1.5 s into LightLogo) has shown the start button.
	static MainMenuManager StartScreen()
	{
		MainMenuManager menu = FreshMenu();
		// At the 60 frames a second the FPS counter reports, 100 frames is about 1.67 s, past the
		// logo's event at 1.5 s.
		Host.RunFrames(100);
		return menu;
	}

	static MainMenuManager CharacterSelect()
	{
		MainMenuManager menu = StartScreen();
		Tap(menu.guiManager.guiCamera, menu.guiManager.startButton.transform);
		// 65 frames is a little over the one-second camera move, so the menu has left its
		// transition when this returns.
		Host.RunFrames(65);
		return menu;
	}

	// A finger down on the target as the camera shows it, and up again on the next frame.
	static void Tap(Camera camera, Transform target)
	{
		// The target is projected through the camera given: GUI buttons use the GUI camera and
		// cards use the main camera.
		Tap(camera.WorldToScreenPoint(target.position));
	}

	static void Tap(Vector2 position)
	{
		// Each tap takes three frames: press, release, and then a frame with no touches, which
		// leaves the touch list empty for whatever the caller runs next.
		Host.SetTouches(new Touch { fingerId = 0, position = position, phase = TouchPhase.Began });
		Host.RunFrame();
		Host.SetTouches(new Touch { fingerId = 0, position = position, phase = TouchPhase.Ended });
		Host.RunFrame();
		Host.SetTouches();
		Host.RunFrame();
	}

	static void Press(KeyCode key)
	{
		// The key is down for exactly one frame, so each Press counts as one key press; the escape
		// test relies on this.
		Host.SetKey(key, true);
		Host.RunFrame();
		Host.SetKey(key, false);
		Host.RunFrame();
	}

	static Character[] CardCharacters(MainMenuManager menu)
	{
		// Each card maps to the Character under its parent transform, or to null where none is
		// loaded.
		return menu.characterLoader.polaroids.Select(card => card.parentTransform.GetComponentInChildren<Character>()).ToArray();
	}

	static bool SdkCornerShown()
	{
		// The SDK corner counts as shown when the Content child of the Controller's Parents object
		// is active.
		return Controller.Instance.Parents.transform.Find("Content").gameObject.activeSelf;
	}

	static void AssertNear(Vector3 expected, Vector3 actual)
	{
		// Positions match within 1e-4 world units, and a failure message prints both vectors.
		Assert.True(Vector3.Distance(expected, actual) < 1e-4f, expected + " != " + actual);
	}

	[Fact]
	public void OnAFreshLaunchTheLogosEventShowsTheStartButtonAndTheSdkCorner()
	{
		MainMenuManager menu = FreshMenu();
		Assert.True(menu.IsInStartScreen());
		// At launch the main camera sits at the from end of the move that a tap on Start will run.
		AssertNear(menu.cameraMovement.cameraFromTo.from.position, menu.cameraManager.mainCamera.transform.position);
		Assert.False(menu.guiManager.startButton.IsEnabled());
		Assert.False(SdkCornerShown());
		Assert.Equal(4, CardCharacters(menu).Count(character => character != null));

		// Together with FreshMenu's nine frames, this passes the logo event that enables both the
		// start button and the SDK corner.
		Host.RunFrames(90);
		Assert.True(menu.guiManager.startButton.IsEnabled());
		Assert.True(SdkCornerShown());
	}

	[Fact]
	public void TappingStartMovesTheCameraToTheCardsInOneSecond()
	{
		MainMenuManager menu = StartScreen();
		Tap(menu.guiManager.guiCamera, menu.guiManager.startButton.transform);
		// The transition starts within the tap's three frames, and the SDK corner is already
		// hidden.
		Assert.True(menu.IsInTransition());
		Assert.False(SdkCornerShown());

		Host.RunFrames(65);
		Assert.False(menu.IsInTransition() || menu.IsInStartScreen());
		AssertNear(menu.cameraMovement.cameraFromTo.to.position, menu.cameraManager.mainCamera.transform.position);
		Assert.True(menu.guiManager.backButton.IsEnabled() && menu.guiManager.randomButton.ccCollider.enabled);
		// The button tip's prefab is found by its Clone name once the cards are reached.
		Assert.NotNull(GameObject.Find("btntip(Clone)/Canvas/Text"));
	}

	[Fact]
	public void TheRandomButtonThrowsInANewSetOfCharacters()
	{
		MainMenuManager menu = CharacterSelect();
		MainMenuCharacterLoader loader = menu.characterLoader;
		Character[] before = CardCharacters(menu);
		Tap(menu.guiManager.guiCamera, menu.guiManager.randomButton.transform);
		ThrownPolaroidPicture[] thrown = loader.thrownPolaroids;
		Assert.True(thrown.All(card => card.IsMoving()));
		// _thrownCardEntries holds the indices into characterVariationsToLoad that the throw
		// picked; later the loaded characters are matched against them in order.
		int[] chosen = (int[])typeof(MainMenuCharacterLoader).GetField("_thrownCardEntries", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(loader);

		// 0.5 s a card, each 0.1 s after the one before; then its photo develops for 1 s.
		Host.RunFrames(55);
		Assert.False(thrown.Any(card => card.IsMoving()));
		Character[] after = CardCharacters(menu);
		// A destroyed Unity object converts to false, so this checks that every old character is
		// gone and that every card has a new one.
		Assert.True(before.All(character => !character) && after.All(character => character));
		// Unity names an instance after its prefab plus (Clone), so the names show that each card
		// loaded the prefab of the entry chosen for it.
		Assert.Equal(chosen.Select(entry => loader.characterVariationsToLoad[entry].characterPrefab.name + "(Clone)"), after.Select(character => character.name));
		// The last card's photo is still developing at 55 frames; 65 more frames pass its
		// one-second development, and then AlphaIsZero reads true.
		Assert.False(menu.characterLoader.polaroids[3].AlphaIsZero());
		Host.RunFrames(65);
		Assert.True(menu.characterLoader.polaroids[3].AlphaIsZero());
	}

	// Buttons set up with their collider left empty take the one on their object.
	[Fact]
	public void ButtonsWithTheirColliderLeftEmptyTakeTheOneOnTheirObject()
	{
		// The replacement scene builds the menu as usual and then clears both buttons' colliders
		// before the menu's frames run.
		MainMenuManager menu = FreshMenu(() => Host.RegisterScene(1, () => {
			MenuScene.Build();
			MainMenuGUIManager built = Object.FindObjectOfType<MainMenuGUIManager>();
			built.startButton.ccCollider = built.randomButton.ccCollider = null;
		}));
		Host.RunFrames(100);
		Tap(menu.guiManager.guiCamera, menu.guiManager.startButton.transform);
		Host.RunFrames(65);
		Tap(menu.guiManager.guiCamera, menu.guiManager.randomButton.transform);
		// Both taps registered, which shows that each button took the collider on its own object.
		Assert.True(menu.characterLoader.thrownPolaroids.All(card => card.IsMoving()));
	}

	[Fact]
	public void BackAndEscapeReturnToTheStartScreenWhereEscapeQuits()
	{
		MainMenuManager menu = CharacterSelect();
		// Back runs the camera move in reverse and enables the start button again.
		Tap(menu.guiManager.guiCamera, menu.guiManager.backButton.transform);
		Host.RunFrames(65);
		Assert.True(menu.IsInStartScreen());
		Assert.True(menu.guiManager.startButton.IsEnabled());

		Tap(menu.guiManager.guiCamera, menu.guiManager.startButton.transform);
		Host.RunFrames(65);
		// Escape on the cards acts like Back: it returns to the start screen without a quit
		// request.
		Press(KeyCode.Escape);
		Host.RunFrames(65);
		Assert.True(menu.IsInStartScreen());
		Assert.False(Host.QuitRequested);

		// Escape on the start screen asks to quit within the press's two frames.
		Press(KeyCode.Escape);
		Assert.True(Host.QuitRequested);
		// Cleared again so that no quit state outlives this test.
		AppStart.ClearQuitting();
	}

	[Fact]
	public void TappingTheFirstCardFadesOutAndLoadsTheSalonWithItsCharacter()
	{
		// A launch whose first card shows Bella, not the salon's default Anton, in her other hair.
		MainMenuManager menu = FreshMenu(() => Random.InitState(4));
		Host.RunFrames(100);
		Tap(menu.guiManager.guiCamera, menu.guiManager.startButton.transform);
		Host.RunFrames(65);
		MainMenuCharacterLoader loader = menu.characterLoader;
		Character onCard = CardCharacters(menu)[0];
		Assert.Equal("BellaHairDyed", onCard.hairVariation.name);
		// Cards live in the 3D scene, so their colliders are tapped through the main camera.
		Tap(menu.cameraManager.mainCamera, loader.polaroids[0].touchCollider.transform);
		Assert.Same(onCard, loader.selectedCharacter);
		// 20 frames in, the overlay is fading; 90 more carry the fade and the level load through
		// to level 2.
		Host.RunFrames(20);
		Assert.True(menu.guiManager.overlay.IsFading());

		Host.RunFrames(90);
		Assert.Equal(2, Application.loadedLevel);
		// The salon spawns what the menu chose: the same prefab name and the very same hair,
		// animation and voice assets.
		Character spawned = Game.Instance.characterManager.characterInstance;
		Assert.Equal(onCard.name, spawned.name);
		Assert.Same(onCard.hairVariation, spawned.hairVariation);
		Assert.Same(onCard.animationVariation, spawned.animationVariation);
		Assert.Same(onCard.voiceVariation, spawned.voiceVariation);
		// The choice is also sent to analytics as a Character Selected event whose Hair Name
		// property is the variation's name.
		Assert.Contains(Controller.Instance.Analytics.Events, e => e.Name == "Character Selected"
			&& (string)e.Properties["Hair Name"] == onCard.hairVariation.name);
	}

	[Fact]
	public void ALockedCardOpensOnlyWithTheRewardOfItsAd()
	{
		MainMenuManager menu = CharacterSelect();
		PolaroidPicture second = menu.characterLoader.polaroids[1];
		Tap(menu.cameraManager.mainCamera, second.touchCollider.transform);
		// A tap on a locked card starts no transition.
		Assert.False(menu.IsInTransition());

		// The ad's Java call does nothing here, so no reward comes back.
		LockController._ins.YesBtnClick(1);
		Host.RunFrames(5);
		// With no reward back, the card's collider stays off and its lock object stays in the
		// scene.
		Assert.False(second.touchCollider.enabled);
		Assert.NotNull(GameObject.Find("lock1"));

		// The reward with parameter 1 opens the second card at once, with no frames run, and
		// leaves the third card locked.
		LockController._ins.SuccessAeward("1");
		Assert.True(second.touchCollider.enabled);
		Assert.Null(GameObject.Find("lock1"));
		Assert.False(menu.characterLoader.polaroids[2].touchCollider.enabled);
		// The unlock-all reward after that opens the other locks too.
		LockController._ins.SuccessAeward("0");
		Assert.True(menu.characterLoader.polaroids.All(card => card.touchCollider.enabled));
		Assert.Null(GameObject.Find("lock2") ?? GameObject.Find("lock3"));
		// Once opened, the second card starts the transition and becomes the selected character,
		// as the first card does.
		Tap(menu.cameraManager.mainCamera, second.touchCollider.transform);
		Assert.True(menu.IsInTransition());
		Assert.Same(CardCharacters(menu)[1], menu.characterLoader.selectedCharacter);
	}

	[Fact]
	public void TheMenuSongStartsAndTheSnapshotFollowsTheScreen()
	{
		MainMenuManager menu = StartScreen();
		// Both snapshots belong to one mixer, whose currentSnapshot shows which one is active.
		AudioMixer mixer = menu.audioManager.startScreenSnapshot.audioMixer;
		AudioSource song = GameObject.Find("MusicSource").GetComponent<AudioSource>();
		Assert.True(song.isPlaying);
		Assert.Same(menu.audioManager.startScreenSnapshot, mixer.currentSnapshot);

		// Half a second into the camera move.
		Tap(menu.guiManager.guiCamera, menu.guiManager.startButton.transform);
		Host.RunFrames(25);
		// After the tap's three frames plus 25, the start-screen snapshot is still on; the switch
		// comes within the next ten frames, near the middle of the one-second move.
		Assert.Same(menu.audioManager.startScreenSnapshot, mixer.currentSnapshot);
		Host.RunFrames(10);
		Assert.Same(menu.audioManager.characterSelectSnapshot, mixer.currentSnapshot);
	}

	[Fact]
	public void ComingBackFromTheSalonLandsOnTheCardsWithTheSongFadingIn()
	{
		FreshMenu();
		// What the salon's Game sets before it loads the menu again.
		SharedGameState.loadedLevel = 2;
		Application.LoadLevel(1);
		// With loadedLevel at 2, the menu sets up on the cards in six frames and skips the start
		// screen.
		Host.RunFrames(6);
		MainMenuManager menu = MainMenuManager.Instance;
		Assert.False(menu.IsInStartScreen());
		AssertNear(menu.cameraMovement.cameraFromTo.to.position, menu.cameraManager.mainCamera.transform.position);
		Assert.True(menu.guiManager.randomButton.ccCollider.enabled);
		Assert.Same(menu.audioManager.characterSelectSnapshot, menu.audioManager.characterSelectSnapshot.audioMixer.currentSnapshot);
		AudioSource song = GameObject.Find("MusicSource").GetComponent<AudioSource>();
		// The song plays, but below full volume, so it is still fading in.
		Assert.True(song.isPlaying && song.volume > 0f && song.volume < 0.9f);

		// The logo idles: no start button.
		Host.RunFrames(120);
		// On this path the logo's event does not enable Start, even after 120 frames.
		Assert.False(menu.guiManager.startButton.IsEnabled());
	}

	[Fact]
	public void TheDebugButtonShowsTheFpsCounterAndAnErrorOpensTheLogViewer()
	{
		MainMenuManager menu = StartScreen();
		Transform gui = menu.guiManager.guiCamera.transform;
		// The FPS counter, the debug button and the log viewer are children of the GUI camera and
		// are found by name.
		GameObject fps = gui.Find("FPSCounter").gameObject;
		Transform debugButton = gui.Find("DebugMenuEnableButton");
		Assert.False(fps.activeSelf);

		Tap(menu.guiManager.guiCamera, debugButton);
		Host.RunFrames(35);
		Assert.True(fps.activeSelf && ParameterTweaker.enabled);
		Assert.Equal("60", fps.GetComponent<UnityEngine.UI.Text>().text);
		// A second tap on the same button turns both the counter and ParameterTweaker off again.
		Tap(menu.guiManager.guiCamera, debugButton);
		Assert.False(fps.activeSelf || ParameterTweaker.enabled);

		LogViewer viewer = gui.Find("LogViewer").GetComponent<LogViewer>();
		// One logged error opens the viewer, and its newest entry is the last child of the
		// content.
		Debug.LogError("boom");
		Host.RunFrame();
		Assert.True(viewer.contentGroup.activeSelf && LogViewer.isEnabled);
		Assert.Equal("boom", viewer.Content.GetChild(viewer.Content.childCount - 1).GetComponent<LogEntry>().text.text);
		// Hiding the content group clears the static isEnabled on the next frame.
		viewer.contentGroup.SetActive(false);
		Host.RunFrame();
		Assert.False(LogViewer.isEnabled);
	}

	[Fact]
	public void TheDebugOverlayLoadsTheCharacterChosenInIt()
	{
		MainMenuManager menu = StartScreen();
		// D opens the parameter overlay, and SimplyTouch stops running while it is open.
		Press(KeyCode.D);
		Assert.True(ParameterTweaker.Instance.showing);
		Assert.False(SimplyTouch.Instance.IsRunning);

		// Clicks on the overlay: the second character, then Load.
		ParameterTweaker.Instance.ClearParameters();
		ParameterTweaker.Instance.PaintParamter("Character", "", 1, 3);
		Host.RunFrame();
		ParameterTweaker.Instance.ClearParameters();
		ParameterTweaker.Instance.PaintParameter("Load", true);
		Host.RunFrame();
		CharacterVariations second = menu.characterLoader.characterVariationsToLoad[1].characterVariations;
		Assert.True(menu.IsInTransition());
		// Load passes the choice through CharacterManager's statics: the second entry's prefab,
		// its first hair, and the first voice of its first voice set.
		Assert.Same(menu.characterLoader.characterVariationsToLoad[1].characterPrefab, CharacterManager.characterToLoadPrefab);
		Assert.Same(second.hairVariations[0], CharacterManager.characterVariationToLoad.hairVariation);
		Assert.Same(second.voiceVariations.voiceSets[0].voices[0], CharacterManager.characterVariationToLoad.voiceVariation);
	}

	// A click on an overlay entry, as its button does it: the next value, round to its max.
	static void Click(string name)
	{
		// _tweakedValues is the overlay's private entry list; the named entry is cast to
		// IntParameter, so it must be an int entry.
		var entries = (System.Collections.Generic.List<Parameter>)typeof(ParameterTweaker).GetField("_tweakedValues", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ParameterTweaker.Instance);
		IntParameter entry = (IntParameter)entries.Single(p => p.name == name);
		// With max 3, a value of 2 becomes (2 + 1) % 3 = 0.
		entry.value = (entry.value + 1) % entry.max;
		Host.RunFrame();
	}

	// The overlay's voice entry follows the voice set of the animation chosen: after the third
	// voice of a set of three, an animation whose emotion has a set of one starts over on it.
	[Fact]
	public void TheDebugOverlaysVoiceFollowsTheChosenAnimationsVoiceSet()
	{
		MainMenuManager menu = StartScreen();
		CharacterVariationsToLoad first = menu.characterLoader.characterVariationsToLoad[0];
		CharacterAnimationVariation sad = ScriptableObject.CreateInstance<CharacterAnimationVariation>();
		sad.characterEmotionType = CharacterEmotionType.typeB;
		CharacterVoice[] voices = Enumerable.Range(0, 4).Select(i => ScriptableObject.CreateInstance<CharacterVoice>()).ToArray();
		// The first entry gets two animations, the original first and the typeB one, with three
		// typeA voices and one typeB voice.
		CharacterVariations variations = new CharacterVariations { hairVariations = first.characterVariations.hairVariations, animationVariations = new[] { first.characterVariations.animationVariations[0], sad } };
		variations.voiceVariations = new CharacterVoiceVariations { voiceSets = new[] {
			new CharacterVoiceSet { emotionType = CharacterEmotionType.typeA, voices = voices.Take(3).ToArray() },
			new CharacterVoiceSet { emotionType = CharacterEmotionType.typeB, voices = new[] { voices[3] } } } };
		menu.characterLoader.characterVariationsToLoad[0] = new CharacterVariationsToLoad { characterPrefab = first.characterPrefab, characterVariations = variations };
		Press(KeyCode.D);
		for (int i = 0; i < 3; i++) { // round the three characters to the first again
			Click("Character");
			Host.RunFrame();
		}

		// Two clicks move the voice from 0 to 2, the last of the typeA set; the typeB animation
		// then leaves a set of one, so the next click gives (0 + 1) % 1 = 0, which is voices[3].
		Click("VoiceVariation");
		Click("VoiceVariation");
		Click("AnimationVariation");
		Host.RunFrame();
		Click("VoiceVariation");
		ParameterTweaker.Instance.ClearParameters();
		ParameterTweaker.Instance.PaintParameter("Load", true);
		Host.RunFrame();
		Assert.Same(sad, CharacterManager.characterVariationToLoad.animationVariation);
		Assert.Same(voices[3], CharacterManager.characterVariationToLoad.voiceVariation);
	}

	[Fact]
	public void ALowEndAdrenoDeviceGetsTheLowEndSettingsAndLoadsSynchronously()
	{
		// The device is set before launch, so HS3LockFilterManager's filters see it when they
		// evaluate.
		FreshMenu(() => Host.SetDevice(DeviceType.Handheld, "Nexus One", "Adreno (TM) 205", 1024));
		HS3LockFilterManager filters = HS3LockFilterManager.Instance;
		Assert.True(filters.loadLevelSynchronously && filters.hasAdrenoProblems && !filters.hasTegraProblems);
		Assert.Same(filters.hairMaterialLowEnd, filters.finalHairMaterial);
		Assert.Same(filters.sprayCanMaterialAdreno, filters.finalSprayCanMaterial);
		Assert.Equal(filters.alphaCutOffInCharacterSelectLowEnd, filters.finalAlphaCutOffInCharacterSelect);
		// The final material, spray-can material and alpha cut-off take their low-end values, and
		// setQualitySettings pushes the low-end antialiasing into QualitySettings.
		SharedGameState.Instance.setQualitySettings();
		Assert.Equal(filters.antialiasingLowEnd, QualitySettings.antiAliasing);
	}

	[Fact]
	public void OnATegraDeviceTheCharactersAreFlatUntilTheCameraReachesThem()
	{
		MainMenuManager menu = FreshMenu(() => Host.SetDevice(DeviceType.Handheld, "Nexus 7", "NVIDIA Tegra 3", 4096));
		HS3LockFilterManager filters = HS3LockFilterManager.Instance;
		Assert.True(filters.hasTegraProblems && !filters.hasAdrenoProblems && !filters.loadLevelSynchronously);
		Assert.Same(filters.hairMaterial, filters.finalHairMaterial);
		Assert.Equal(filters.antialiasing, filters.finalAntialiasing);
		// Two frames after launch, the card characters are squashed to zero depth and the far clip
		// is 20; once the camera reaches the cards, depth returns to 1 and the far clip is 5.5.
		Host.RunFrames(2);
		Assert.Equal(0f, CardCharacters(menu)[0].transform.localScale.z);
		Assert.Equal(20f, menu.cameraManager.mainCamera.farClipPlane);

		Host.RunFrames(100);
		Tap(menu.guiManager.guiCamera, menu.guiManager.startButton.transform);
		Host.RunFrames(65);
		Assert.Equal(1f, CardCharacters(menu)[0].transform.localScale.z);
		Assert.Equal(5.5f, menu.cameraManager.mainCamera.farClipPlane);
	}

	[Theory]
	[InlineData(1024, 768, 1f, 0f)]
	[InlineData(1280, 720, 1.11f, 1f)]
	public void TheScreensAspectSpreadsAndScalesTheCardsAndTheAppsMusicListIsPlayed(int width, int height, float multiplier, float normalized)
	{
		MainMenuManager menu = FreshMenu(() => Host.SetScreen(width, height));
		// The multiplier is checked to two decimal places and the normalized aspect to one.
		Assert.Equal(multiplier, SharedGameState.deviceAspectMultiplier, 2);
		Assert.Equal(normalized, SharedGameState.deviceAspectNormalized, 1);
		PolaroidPicture last = menu.characterLoader.polaroids[3];
		// The last card sits at the normalized aspect between its min and max positions, and its x
		// scale equals the multiplier.
		AssertNear(Vector3.Lerp(last.aspectPositions.min.position, last.aspectPositions.max.position, SharedGameState.deviceAspectNormalized), last.aspectMoveTransform.position);
		Assert.Equal(SharedGameState.deviceAspectMultiplier, last.aspectMoveTransform.localScale.x, 4);
		Assert.Equal("MenuSongUpdate", menu.audioManager.startScreenSong.name);

		// A type no list has: both lists move out, and come back in their places.
		AppContentSelector selector = menu.audioManager.startScreenSongSelector;
		AppContent[] lists = selector.contents.ToArray();
		// NullifyContent returns the lists it moved out in their order, and RestoreContent puts
		// each back at its index.
		AppContent[] moved = selector.NullifyContent(AppContentSelectorEnum.TELVELIX_HS3_VALENTINE);
		Assert.Equal(lists, moved);
		Assert.All(selector.contents, Assert.Null);
		selector.RestoreContent(moved);
		Assert.Equal(lists, selector.contents);
	}

	// The same tap on lock2's place asks for nothing on the start screen, where the cards are below it.
	[Fact]
	public void TappingALockAsksForItsAdAndTheCardStaysLocked()
	{
		MainMenuManager menu = StartScreen();
		string asked = null;
		// Only log messages that start with RewardLog replace asked; any other message leaves it
		// as it was.
		Application.logMessageReceived += (message, stack, type) => asked = message.StartsWith("RewardLog") ? message : asked;
		// The same screen point lands on lock2 only once the camera is at the cards.
		Vector2 lock2 = new Vector2(616f, 384f);
		Tap(lock2);
		Assert.Null(asked);
		Tap(menu.guiManager.guiCamera, menu.guiManager.startButton.transform);
		Host.RunFrames(65);
		Tap(lock2);
		Host.RunFrames(5);
		// The request names SuccessAeward with parameter 2 as the call to make back; with no
		// reply, the third card stays locked.
		Assert.EndsWith("\"methodName\":\"SuccessAeward\",\"parameter\":\"2\"}", asked);
		Assert.False(menu.characterLoader.polaroids[2].touchCollider.enabled || menu.IsInTransition());
		Assert.NotNull(GameObject.Find("lock2"));
	}

	// 16:9: the corner buttons keep their distance from the edges, a lock stays over its card.
	[Fact]
	public void OnAWiderScreenTheCornerButtonsFollowTheEdgesAndTheLocksTheirCards()
	{
		MainMenuManager menu = FreshMenu(() => Host.SetScreen(1366, 768));
		Camera gui = menu.guiManager.guiCamera;
		// At 1366 wide, the back button stays 90 pixels from the left edge and the debug button 24
		// pixels from the right.
		Assert.Equal(90f, gui.WorldToScreenPoint(menu.guiManager.backButton.transform.position).x, 2);
		Assert.Equal(1366f - 24f, gui.WorldToScreenPoint(gui.transform.Find("DebugMenuEnableButton").position).x, 2);
		float card = menu.cameraManager.mainCamera.WorldToScreenPoint(menu.characterLoader.polaroids[3].touchCollider.transform.position).x;
		// The lock's screen x stays within one pixel of its card's.
		Assert.InRange(menu.cameraManager.mainCamera.WorldToScreenPoint(GameObject.Find("lock3").transform.position).x, card - 1f, card + 1f);
	}
}
