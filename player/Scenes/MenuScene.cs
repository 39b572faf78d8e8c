using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Level 1, the main menu: MainMenuManager with its parts, the start screen (logo, start button,
// SDK corner) above the character select (four polaroid cards with a character each, the thrown
// cards, the back and random buttons, the card locks), the two cameras and the debug tools.
//
// Screen layout at the default 1024x768: the start button at (512, 200), the polaroid area along
// the bottom edge (y below 90) on the start screen; in character select the cards' centres at
// x 200, 408, 616, 823 and y 384, the locks of cards 1-3 over them at x 408, 616, 824 (a tap on a
// lock, a uGUI Button the EventSystem clicks, asks for a rewarded ad), the back button at (90, 690),
// the random button at (934, 77); the debug menu button in the top right corner at (1000, 750),
// the FPS counter at (40, 750). On another screen anchors keep these as far from the edges (the
// back button and the FPS counter from the top left corner, the random button from the bottom
// right, the debug button from the top right, the polaroid area from the bottom centre); a lock
// rides on its card, below the screen with it on the start screen, spread out with it when wider.
public static class MenuScene
{
	// The cards sit 5 in front of the main camera, 0.254 apart. A card's frame is scaled down to
	// 0.125 so a character (2 units tall) fits on it: 1.6 x 2 in the frame, 0.2 x 0.25 in the world.
	const float CardSpacing = 0.254f;
	const float CardScale = 0.125f;
	static readonly Vector3 CardSize = new Vector3(1.6f, 2f, 0.2f);
	static readonly Vector2 PhotoSize = new Vector2(1.4f, 1.4f);

	public static void Build()
	{
		// Awake runs once the build has returned, in the order the parts are made here: the device
		// filters before MainMenuManager.Init makes SharedGameState, and the cards before the
		// LockController looks them up.
		Camera mainCamera = MainCamera();
		Camera guiCamera = GuiCamera();
		Filters();
		SimplyTouch touch = new GameObject("SimplyTouch").AddComponent<SimplyTouch>();
		touch.MainCamera = mainCamera;
		new GameObject("SimplyAudio").AddComponent<SimplyAudio>();
		ParameterTweaker tweaker = new GameObject("ParameterTweaker").AddComponent<ParameterTweaker>();
		tweaker.skin = ScriptableObject.CreateInstance<GUISkin>();

		GameObject rotationGroup = new GameObject("RotationGroup");
		PolaroidPicture[] polaroids = new PolaroidPicture[4];
		ThrownPolaroidPicture[] thrownPolaroids = new ThrownPolaroidPicture[4];
		for (int i = 0; i < polaroids.Length; i++) {
			polaroids[i] = Card(i, rotationGroup.transform);
			thrownPolaroids[i] = ThrownCard(i, rotationGroup.transform);
		}
		Transform throwInOrigin = Child("CardsThrowInOrigin", rotationGroup.transform, new Vector3(0f, -0.8f, -0.3f)).transform;

		MainMenuGUIManager gui = Gui(guiCamera.transform);
		Locks(guiCamera.transform, polaroids);
		new GameObject("EventSystem").AddComponent<EventSystem>();
		CameraMainMenuMovement cameraMovement = CameraMovement();
		BuildLogo();

		AudioMixer mixer = new AudioMixer();
		mixer.name = "MainMenuMixer";
		MainMenuAudioManager audio = new MainMenuAudioManager();
		audio.mixer = mixer.AddGroup("Music");
		audio.startScreenSnapshot = mixer.AddSnapshot("StartScreen");
		audio.characterSelectSnapshot = mixer.AddSnapshot("CharacterSelect");
		audio.startScreenSongSelector = MusicSelector();
		audio.titleAppearSound = CharacterBuilder.Sound("TitleAppear", 1f);

		GameObject managerObject = new GameObject("MainMenuManager");
		MainMenuManager manager = managerObject.AddComponent<MainMenuManager>();
		manager.rotationGroup = rotationGroup.transform;
		manager.cameraManager = new CameraManager();
		manager.cameraManager.mainCamera = mainCamera;
		manager.cameraManager.guiCamera = guiCamera;
		manager.aspectManager = new ScreenAspectManager();
		manager.guiManager = gui;
		manager.cameraMovement = cameraMovement;
		manager.audioManager = audio;
		manager.hairTexture = new Texture2D(4, 4);
		manager.hairTexture.name = "HairTexture";
		manager.hairTypeManager = HairTypes(managerObject.transform);
		manager.curveManager = managerObject.AddComponent<AnimationCurveManager>();
		// Disabled: its Update is the salon's, after Game has set it up; here it only answers the
		// characters' accessories.
		manager.accessoryManager = managerObject.AddComponent<AccessoryManager>();
		manager.accessoryManager.enabled = false;
		manager.accessoryManager.accessorySounds = new AccessorySounds[0];
		manager.accessoryManager.attachingPriorities = new AccessoryTypeAttachingPriority[0];

		MainMenuCharacterLoader loader = new MainMenuCharacterLoader();
		loader.characterVariationsToLoad = new CharacterVariationsToLoad[] {
			CharacterBuilder.MenuCharacter("Anton"), CharacterBuilder.MenuCharacter("Bella"), CharacterBuilder.MenuCharacter("Carl")
		};
		loader.polaroids = polaroids;
		loader.thrownPolaroids = thrownPolaroids;
		loader.cardsThrowInOrigin = throwInOrigin;
		loader.cardsThrowInMoveCurve = Linear();
		loader.cardsThrowInRotationCurve = Linear();
		loader.cardsRampFadeCurve = Linear();
		manager.characterLoader = loader;

		FPSCounter fpsCounter = Child("FPSCounter", guiCamera.transform, GuiPosition(40f, 750f)).AddComponent<FPSCounter>();
		fpsCounter.uiText = fpsCounter.gameObject.AddComponent<Text>();
		GameObject debugButton = Child("DebugMenuEnableButton", guiCamera.transform, GuiPosition(1000f, 750f));
		Box(debugButton, new Vector3(0.5f, 0.5f, 1f));
		debugButton.AddComponent<DebugMenuEnableButton>();
		Anchor3D(fpsCounter.gameObject, guiCamera, 0, 2);
		Anchor3D(debugButton, guiCamera, 2, 2);
		BuildLogViewer(guiCamera.transform);
		new GameObject("CharacterDebugLoader").AddComponent<CharacterDebugLoader>();
	}

	// The character select tip that MainMenuGUIManager loads from its asset bundle, kept under an
	// inactive holder that outlives the level, as the bundle's file does.
	public static void RegisterAssets()
	{
		GameObject holder = new GameObject("MenuAssets");
		holder.SetActive(false);
		Object.DontDestroyOnLoad(holder);
		GameObject tip = Child("btntip", holder.transform, Vector3.zero);
		GameObject canvas = Child("Canvas", tip.transform, Vector3.zero);
		Child("Text", canvas.transform, Vector3.zero).AddComponent<Text>().text = "Tap a picture!";
		AssetBundle bundle = new AssetBundle();
		bundle.AddAsset("btntip", tip);
		Host.RegisterAssetBundle(Application.dataPath + "!assets/btntip", bundle);
	}

	// Perspective, narrow: a 4:3 screen sees 2.5 units across at the ScreenAspectManager's depth
	// of 10, its smallest device width, and 16:9 the widest.
	static Camera MainCamera()
	{
		GameObject cameraObject = new GameObject("Main Camera");
		cameraObject.tag = "MainCamera";
		cameraObject.transform.position = new Vector3(0f, 0f, -5f);
		Camera camera = cameraObject.AddComponent<Camera>();
		camera.fieldOfView = 10.7f;
		camera.nearClipPlane = 0.3f;
		camera.farClipPlane = 20f;
		cameraObject.AddComponent<AudioListener>();
		return camera;
	}

	// Orthographic, 10 units high, far off the world's cards: the GUI is laid out in its space.
	static Camera GuiCamera()
	{
		GameObject cameraObject = new GameObject("GUI Camera");
		cameraObject.transform.position = new Vector3(0f, 100f, -10f);
		Camera camera = cameraObject.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 5f;
		camera.nearClipPlane = 0.3f;
		camera.farClipPlane = 20f;
		camera.depth = 1f;
		camera.clearFlags = CameraClearFlags.Depth;
		return camera;
	}

	// A card: PolaroidPicture on the part the aspect moves, its rotating frame with the photo's
	// background behind the character, the tint overlay in front of it and the touch collider
	// named Pos<i>-col.
	static PolaroidPicture Card(int index, Transform parent)
	{
		float x = (index - 1.5f) * CardSpacing;
		GameObject card = Child("Polaroid" + index, parent, new Vector3(x, 0f, 0f));
		PolaroidPicture polaroid = card.AddComponent<PolaroidPicture>();
		polaroid.aspectMoveTransform = card.transform;
		polaroid.aspectPositions = new MinMaxTransformPosition();
		polaroid.aspectPositions.min = Child("Polaroid" + index + "Min", parent, new Vector3(x, 0f, 0f)).transform;
		polaroid.aspectPositions.max = Child("Polaroid" + index + "Max", parent, new Vector3(x * 1.11f, 0f, 0f)).transform;

		GameObject frame = Child("Frame", card.transform, Vector3.zero);
		frame.transform.localScale = Vector3.one * CardScale;
		polaroid.parentTransform = frame.transform;
		polaroid.frameRenderer = Quad(Child("FrameGraphics", frame.transform, new Vector3(0f, 0f, 0.6f)), CardSize);
		GameObject background = Child("Background", frame.transform, new Vector3(0f, 0.15f, 0.5f));
		polaroid.backgroundRenderer = Quad(background, PhotoSize);
		polaroid.backgroundMeshFilter = background.GetComponent<MeshFilter>();
		polaroid.tintOverlayRenderer = Quad(Child("TintOverlay", frame.transform, new Vector3(0f, 0.15f, -0.5f)), PhotoSize);
		polaroid.touchCollider = Box(Child("Pos" + index + "-col", frame.transform, Vector3.zero), CardSize);
		return polaroid;
	}

	// A card thrown in from below; it lands on the card of its index (the loader sends it).
	static ThrownPolaroidPicture ThrownCard(int index, Transform parent)
	{
		GameObject card = Child("ThrownPolaroid" + index, parent, new Vector3(0f, -0.8f, 0f));
		card.transform.localScale = Vector3.one * CardScale;
		ThrownPolaroidPicture thrown = card.AddComponent<ThrownPolaroidPicture>();
		thrown.parentTransform = card.transform;
		thrown.frameRenderer = Quad(Child("FrameGraphics", card.transform, new Vector3(0f, 0f, -0.6f)), CardSize);
		thrown.overlayRenderer = Quad(Child("Overlay", card.transform, new Vector3(0f, 0.15f, -0.7f)), PhotoSize);
		GameObject shadow = Child("ThrownPolaroid" + index + "Shadow", parent, new Vector3(0f, -0.8f, 0.3f));
		shadow.transform.localScale = Vector3.one * CardScale;
		thrown.shadowRenderer = Quad(shadow, CardSize);
		return thrown;
	}

	// From the start screen (raised, the cards' tops at the bottom edge) down to the cards.
	static CameraMainMenuMovement CameraMovement()
	{
		GameObject movementObject = new GameObject("CameraMovement");
		CameraMainMenuMovement movement = movementObject.AddComponent<CameraMainMenuMovement>();
		movement.cameraFromTo = FromTo(movementObject.transform, "Camera", new Vector3(0f, 0.45f, -5f), new Vector3(0f, 0f, -5f));
		movement.lookAtFromTo = FromTo(movementObject.transform, "LookAt", new Vector3(0f, 0.45f, 0f), Vector3.zero);
		return movement;
	}

	static FromToPosition FromTo(Transform parent, string name, Vector3 startScreen, Vector3 characterSelect)
	{
		FromToPosition fromTo = new FromToPosition();
		fromTo.from = Child(name + "StartScreen", parent, startScreen).transform;
		fromTo.to = Child(name + "CharacterSelect", parent, characterSelect).transform;
		fromTo.timeCurve = Linear();
		return fromTo;
	}

	// The logo above the cards: "LightLogo" lights it up on a fresh launch and its event shows the
	// start screen GUI 1.5 s in; "LightIdle" is what a return from the salon plays.
	static void BuildLogo()
	{
		GameObject logoObject = new GameObject("Logo");
		logoObject.transform.position = new Vector3(0f, 0.6f, 0.5f);
		Renderer logoRenderer = Quad(logoObject, new Vector2(0.8f, 0.3f));
		Animator animator = logoObject.AddComponent<Animator>();
		animator.AddState("LightLogo", Clip("LightLogo", 2f, WrapMode.Once, (1.5f, "AppearGUI")));
		animator.AddState("LightIdle", Clip("LightIdle", 1f, WrapMode.Loop));
		Logo logo = logoObject.AddComponent<Logo>();
		logo.animator = animator;
		logo.activationMaterial = logoRenderer.sharedMaterial;
		logo.depthOverlayRenderer = Quad(Child("DepthOverlay", logoObject.transform, new Vector3(0f, 0f, -0.1f)), new Vector2(2f, 2f));
	}

	static MainMenuGUIManager Gui(Transform guiCamera)
	{
		GameObject guiObject = Child("MainMenuGUI", guiCamera, Vector3.zero);
		MainMenuGUIManager gui = guiObject.AddComponent<MainMenuGUIManager>();
		gui.guiCamera = guiCamera.GetComponent<Camera>();
		gui.startButton = Button<UiAnimationCurveButton>("StartButton", guiObject.transform, GuiPosition(512f, 200f), new Vector3(3f, 1.2f, 1f));
		// Both buttons are authored 1.1 higher: MainMenuGUIManager.Setup moves them down.
		gui.backButton = Button<UiAnimationCurveButton>("BackButton", guiObject.transform, GuiPosition(90f, 690f) + new Vector3(0f, 1.1f, 0f), new Vector3(1f, 1f, 1f));
		gui.randomButton = Button<UiAnimationCurveRotationButton>("RandomButton", guiObject.transform, GuiPosition(934f, 77f) + new Vector3(0f, 1.1f, 0f), new Vector3(1f, 1f, 1f));
		GameObject polaroidsButton = Child("PolaroidsButton", guiObject.transform, GuiPosition(512f, 45f));
		gui.polaroidsButton = Box(polaroidsButton, new Vector3(13.4f, 1.2f, 1f));
		Anchor(gui.backButton.gameObject, gui.guiCamera, 0, 2);
		Anchor(gui.randomButton.gameObject, gui.guiCamera, 2, 0);
		Anchor(polaroidsButton, gui.guiCamera, 1, 0);
		// The tip the random button carries; AppearCharacterSelectGUI replaces it with the bundle's.
		GameObject tip = Child("btntip", gui.randomButton.transform, Vector3.zero);
		tip.SetActive(false);
		gui.gameObject = tip;

		GameObject overlayObject = Child("Overlay", guiObject.transform, new Vector3(0f, 0f, 1f));
		Quad(overlayObject, new Vector2(10f * gui.guiCamera.aspect, 10f)).sharedMaterial.color = Color.white;
		gui.overlay = overlayObject.AddComponent<OverlayTransition>();

		GameObject stencilObject = Child("StencilOverlay", guiObject.transform, Vector3.zero);
		StencilOverlay stencil = stencilObject.AddComponent<StencilOverlay>();
		stencil.objects = new Transform[] {
			Quad(Child("StencilStar", stencilObject.transform, Vector3.zero), new Vector2(1f, 1f)).transform,
			Quad(Child("StencilHeart", stencilObject.transform, Vector3.zero), new Vector2(1f, 1f)).transform
		};
		stencil.scaleCurve = Linear();
		stencil.rotationCurve = Linear();
		gui.stencilOverlay = stencil;
		return gui;
	}

	// A button: its collider on the button object, its graphics in the first child.
	static T Button<T>(string name, Transform parent, Vector3 localPosition, Vector3 size) where T : UiButton
	{
		GameObject buttonObject = Child(name, parent, localPosition);
		GameObject graphics = Child("Graphics", buttonObject.transform, Vector3.zero);
		Quad(graphics, new Vector2(size.x, size.y));
		T button = buttonObject.AddComponent<T>();
		button.ccCollider = Box(buttonObject, size);
		UiAnimationCurveButton curveButton = button as UiAnimationCurveButton;
		if (curveButton != null) {
			curveButton.buttonTransform = graphics.transform;
			curveButton.scaleInCurve = Linear();
			curveButton.scaleOutCurve = Linear();
			curveButton.appearCurve = Linear();
			curveButton.removeCurve = Linear();
			curveButton.removeByPressCurve = Linear();
			curveButton.idlingCurve = new AnimationCurve();
			curveButton.pressSound = CharacterBuilder.Sound(name + "Press", 0.3f);
		}
		UiAnimationCurveRotationButton rotationButton = button as UiAnimationCurveRotationButton;
		if (rotationButton != null) {
			rotationButton.buttonTransform = graphics.transform;
			rotationButton.scaleInCurve = Linear();
			rotationButton.scaleOutCurve = Linear();
			rotationButton.rotationCurve = Linear();
			rotationButton.appearCurve = Linear();
			rotationButton.removeCurve = Linear();
		}
		return button;
	}

	// The unlock panel and a lock over each card but the first, lock<i> in front of card i in the
	// world, so it moves and grows with it; tapping a lock asks for a rewarded ad
	// (LockController.YesBtnClick).
	static void Locks(Transform guiCamera, PolaroidPicture[] cards)
	{
		GameObject locksObject = Child("LockController", guiCamera, Vector3.zero);
		LockController locks = locksObject.AddComponent<LockController>();
		locks.AllUnlockPanel = Child("AllUnlockPanel", locksObject.transform, GuiPosition(512f, 384f));
		locks.lockGameObject = new GameObject[3];
		for (int i = 1; i <= 3; i++) {
			GameObject lockObject = Child("lock" + i, cards[i].aspectMoveTransform, new Vector3(0f, 0f, -0.01f));
			Quad(lockObject, new Vector2(0.06f, 0.06f));
			int reward = i;
			lockObject.AddComponent<Button>().onClick.AddListener(() => locks.YesBtnClick(reward));
			locks.lockGameObject[i - 1] = lockObject;
		}
	}

	// The menu song comes from the music list of the app's content type; the base game's list is
	// there too.
	static AppContentSelector MusicSelector()
	{
		GameObject selectorObject = new GameObject("StartScreenSongSelector");
		AppContentSelector selector = selectorObject.AddComponent<AppContentSelector>();
		selector.contents = new AppContent[] {
			MusicList(selectorObject.transform, AppContentSelectorEnum.TELVELIX_HS3, "MenuSong"),
			MusicList(selectorObject.transform, AppContentSelectorEnum.TELVELIX_HS3_UPDATE, "MenuSongUpdate")
		};
		return selector;
	}

	static MusicListContent MusicList(Transform parent, AppContentSelectorEnum contentType, string songName)
	{
		MusicListContent list = Child(songName + "List", parent, Vector3.zero).AddComponent<MusicListContent>();
		list.contentType = contentType;
		RadioMusic song = new RadioMusic();
		song.clip = AudioClip.Create(songName, 44100 * 60, 2, 44100, false);
		song.bpm = 115f;
		list.music = new RadioMusic[] { song };
		return list;
	}

	static HairTypeManager HairTypes(Transform parent)
	{
		HairTypeManager manager = parent.gameObject.AddComponent<HairTypeManager>();
		System.Array values = System.Enum.GetValues(typeof(HairTypeEnum));
		manager.hairTypes = new HairType[values.Length];
		for (int i = 0; i < values.Length; i++) {
			HairType hairType = Child("HairType" + values.GetValue(i), parent, Vector3.zero).AddComponent<HairType>();
			hairType.hairType = (HairTypeEnum)values.GetValue(i);
			hairType.hairFallOffCurve = Linear();
			hairType.popInCurve = Linear();
			hairType.popOutCurve = Linear();
			manager.hairTypes[i] = hairType;
		}
		return manager;
	}

	// The console: an entry per log message under Content, opened by an error.
	static void BuildLogViewer(Transform guiCamera)
	{
		GameObject canvas = UiChild("LogViewer", guiCamera);
		LogViewer viewer = canvas.AddComponent<LogViewer>();
		viewer.canvas = canvas;
		viewer.toggleOpen = UiChild("ToggleOpen", canvas.transform).AddComponent<Toggle>();
		viewer.contentGroup = UiChild("ContentGroup", canvas.transform);
		viewer.contentGroup.SetActive(false);
		viewer.Content = UiChild("Content", viewer.contentGroup.transform).GetComponent<RectTransform>();
		viewer.Content.gameObject.AddComponent<ContentSizeFitter>();
		viewer.StackTraceText = UiChild("StackTrace", viewer.contentGroup.transform).AddComponent<Text>();
		viewer.Log = BlankSprite("Log");
		viewer.Warning = BlankSprite("Warning");
		viewer.Error = BlankSprite("Error");

		// The entry prefab, kept under an inactive holder: its copies are live.
		GameObject templates = UiChild("Templates", canvas.transform);
		templates.SetActive(false);
		GameObject entryObject = UiChild("LogEntry", templates.transform);
		LogEntry entry = entryObject.AddComponent<LogEntry>();
		entryObject.AddComponent<Outline>();
		entry.background = entryObject.AddComponent<Image>();
		entry.image = UiChild("Icon", entryObject.transform).AddComponent<Image>();
		entry.text = UiChild("Text", entryObject.transform).AddComponent<Text>();
		entry.errorColor = Color.red;
		viewer.LogEntryPrefab = entryObject;
	}

	static GameObject UiChild(string name, Transform parent)
	{
		GameObject gameObject = new GameObject(name, typeof(RectTransform));
		if (parent != null) {
			gameObject.transform.SetParent(parent, false);
		}
		return gameObject;
	}

	static Sprite BlankSprite(string name)
	{
		Sprite sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0f, 0f, 4f, 4f), new Vector2(0.5f, 0.5f));
		sprite.name = name;
		return sprite;
	}
}
