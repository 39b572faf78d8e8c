using System.Collections.Generic;
using UnityEngine;

// Level 2, the salon: Game with every manager its fields and Init reach, the stations in a row with
// their tool trays, the slider that carries the main camera, the character and the chair from one
// station to the next, the GUI (back button, overlay, dots) before the GUI camera, the radio, the
// wall clock, the street with its car lanes behind the window, and GameStateLoader.
//
// Both cameras look along -z, so the world's -x is the screen's right: the stations are sorted by
// descending x, the first (Cutting, x 0) is on the left and the next ones follow to the right,
// StationSpacing apart: close enough that the drag area (the first station's, widened 50 by
// StationDragging) reaches the last one. The parts (SalonScene.Parts.cs) are built with the helpers of
// SalonScene.Util.cs.
//
// Screen layout at the default 1024x768, at any station: the tray's buttons along y 108 at x 195,
// 406, 618 and 829 (in tray order; Cutting's fourth is Grow, Shower's the blow-dryer, Beard's
// first the lotion), the drag area below y 165 (taps above y 248 go to the tool), the dots along
// y 25 from x 256 to 768, the back button at (90, 690); at the Cutting station the
// radio at (783, 595) and the wall clock at (241, 625); at the Colour station the first button is the
// colour picker, its palette's 12 columns from x 129 to 261, its rows y 108 to 161 and 55 to 108; at
// the Accessories station the box of the selected button shows its items beside the character: the
// first button's (selected as the station starts) the hat (153, 500), glasses (153, 375), hair clip
// (871, 500) and necklace (871, 375), the second's the jacket (153, 251) and dress (871, 251).
// On another screen anchors keep the back button as far from the top left corner and the dots
// from the bottom centre.
public static partial class SalonScene
{
	public const float StationSpacing = 4f;

	// The stations from left to right, each with its tray (ToolType, in button order). The Colour
	// station's None is the colour picker and its two Paint buttons the Big and the Small spray can.
	static readonly (StationType station, ToolType[] tray)[] Stations = {
		(StationType.Cutting, new[] { ToolType.Comb, ToolType.Cut, ToolType.Trimmer, ToolType.Grow }),
		(StationType.Curling, new[] { ToolType.Curler, ToolType.Straightener, ToolType.Frizzer, ToolType.Braider }),
		(StationType.Colour, new[] { ToolType.None, ToolType.Paint, ToolType.Paint, ToolType.Brush }),
		(StationType.Shower, new[] { ToolType.Shower, ToolType.Shampoo, ToolType.Towel, ToolType.Blowdryier }),
		(StationType.Beard, new[] { ToolType.BeardGrowingLotion, ToolType.ToolCutBeard, ToolType.ToolBeardTrimmer, ToolType.ShavingFoam }),
		(StationType.Accessories, new[] { ToolType.AccessoriesPlacer, ToolType.ClothChanger }),
		(StationType.Photo, new[] { ToolType.Photo, ToolType.PhotoFaceChanger, ToolType.PhotoBackgroundSelector }),
	};

	public static void Build()
	{
		// Awake runs once the build has returned, in the order the parts are made here: the device
		// filters, touch and audio before Game, whose Awake inits and sets up every manager, and
		// GameStateLoader after it.
		Filters();
		Transform prefabs = new GameObject("Prefabs").transform;
		prefabs.gameObject.SetActive(false);

		GameObject slider = new GameObject("StationSlider");
		Camera mainCamera = MainCamera(slider.transform);
		Camera guiCamera = GuiCamera();
		SimplyTouch touch = new GameObject("SimplyTouch").AddComponent<SimplyTouch>();
		touch.MainCamera = mainCamera;
		new GameObject("SimplyAudio").AddComponent<SimplyAudio>();

		Transform spawn = Child("CharacterSpawn", slider.transform, Vector3.zero).transform;
		Chair(slider.transform);
		Station[] stations = new Station[Stations.Length];
		List<ToolType> toolTypes = new List<ToolType> { ToolType.None };
		Transform stationsRoot = new GameObject("Stations").transform;
		for (int i = 0; i < Stations.Length; i++) {
			stations[i] = Station(Stations[i].station, Stations[i].tray, stationsRoot, new Vector3(-i * StationSpacing, 0f, 0f));
			foreach (ToolType type in Stations[i].tray) {
				if (!toolTypes.Contains(type)) {
					toolTypes.Add(type);
				}
			}
		}

		GameObject gameObject = new GameObject("Game");
		Game game = gameObject.AddComponent<Game>();
		game.guiManager = Gui(guiCamera.transform);
		game.cameraManager = new CameraManager();
		game.cameraManager.mainCamera = mainCamera;
		game.cameraManager.guiCamera = guiCamera;
		game.characterManager = new CharacterManager();
		game.characterManager.defaultCharacterToLoad = CharacterBuilder.Prefab("Anton");
		game.characterManager.characterSpawnTransform = spawn;
		game.toolManager = new ToolManager();
		game.toolManager.tools = Tools(toolTypes, gameObject.transform, prefabs);
		game.backgroundManager = Background();
		game.timeOfDayManager = TimeOfDays(gameObject);
		game.curveManager = Curves(gameObject.AddComponent<AnimationCurveManager>());
		game.colorManager = Colours();
		game.lightManager = new LightManager();
		game.lightManager.lightTrans = Child("Light", null, new Vector3(0f, 5f, 5f)).transform;
		game.deviceLockFilterManager = new DeviceLockFilterManager();
		game.deviceLockFilterManager.hairSway = MemoryFilter("HairSwayFilter", 1100);
		game.updateManager = gameObject.AddComponent<MultithreadedUpdateManager>();
		game.updateManager.multithreading = true;
		game.stationManager = new StationManager();
		game.stationManager.stations = stations;
		game.stationManager.stationDragging = new StationDragging();
		game.stationManager.stationDragging.slidingPivotTransform = slider.transform;
		game.hairTypeManager = HairTypes(gameObject, prefabs);
		game.audioManager = new AudioManager();
		game.audioManager.audioHub = Sounds(new GameObject("AudioHub").AddComponent<AudioHub>());
		game.musicManager = Music();
		game.accessoryManager = Accessories(gameObject, spawn);
		game.clothManager = Clothes(gameObject, prefabs);
		game.salonEnterManager = new SalonEnterManager();
		game.hairAttachedParticlesManager = new HairAttachedParticlesManager();
		game.hairAttachedParticlesManager.particleMaterial = BlankMaterial("HairAttachedParticles");
		game.particleEffectsManager = ParticleEffects(gameObject, prefabs);

		Radio(new Vector3(-1.8f, 2.4f, -1f));
		Clock(new Vector3(1.8f, 2.6f, -1f));
		Cars(prefabs);
		new GameObject("GameStateLoader").AddComponent<GameStateLoader>();

		// What TimeOfDayManager loads from Resources once the salon has set up.
		foreach (TimeOfDayContent timeOfDay in game.timeOfDayManager.timeOfDays) {
			Host.RegisterAsset(game.timeOfDayManager.resourcesFolderName + timeOfDay.name, TimeOfDayAsset(timeOfDay.name));
		}
		foreach (WeatherContent weather in game.timeOfDayManager.weathers) {
			Host.RegisterAsset(game.timeOfDayManager.resourcesFolderName + weather.name, WeatherAsset(weather.name));
		}
	}

	// Perspective, on the slider 6 in front of the stations' plane, looking back along -z.
	static Camera MainCamera(Transform slider)
	{
		GameObject cameraObject = Child("Main Camera", slider, new Vector3(0f, 1f, 6f));
		cameraObject.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
		cameraObject.tag = "MainCamera";
		Camera camera = cameraObject.AddComponent<Camera>();
		camera.fieldOfView = 40f;
		camera.nearClipPlane = 0.3f;
		camera.farClipPlane = 50f;
		cameraObject.AddComponent<AudioListener>();
		return camera;
	}

	// Orthographic, 10 units high, far off the salon, looking along -z as the main camera does.
	static Camera GuiCamera()
	{
		GameObject cameraObject = new GameObject("GUI Camera");
		cameraObject.transform.position = new Vector3(0f, 100f, 10f);
		cameraObject.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		Camera camera = cameraObject.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 5f;
		camera.nearClipPlane = 0.3f;
		camera.farClipPlane = 20f;
		camera.depth = 1f;
		camera.clearFlags = CameraClearFlags.Depth;
		return camera;
	}

	// The back button in the top left corner, the overlay over everything, the dots at the bottom.
	static GUIManager Gui(Transform guiCamera)
	{
		GameObject guiObject = Child("GUI", guiCamera, Vector3.zero);
		GUIManager gui = guiObject.AddComponent<GUIManager>();
		// Authored 1.1 higher: GUIManager.Setup moves it down.
		gui.backButton = BackButton(guiObject.transform, GuiPosition(90f, 690f) + new Vector3(0f, 1.1f, 0f));
		Anchor(gui.backButton.gameObject, guiCamera.GetComponent<Camera>(), 0, 2);

		GameObject overlayObject = Child("Overlay", guiObject.transform, new Vector3(0f, 0f, 1f));
		Quad(overlayObject, new Vector2(10f * guiCamera.GetComponent<Camera>().aspect, 10f)).sharedMaterial.color = Color.black;
		gui.overlay = overlayObject.AddComponent<OverlayTransition>();

		// The dots' row is half the screen wide; their collider spans it (DotManager widens it).
		GameObject dotsObject = Child("Dots", guiObject.transform, GuiPosition(512f, 25f));
		DotManager dots = dotsObject.AddComponent<DotManager>();
		dots.touchCollider = Box(dotsObject, new Vector3(512f / 76.8f, 0.5f, 1f));
		Anchor3D(dotsObject, guiCamera.GetComponent<Camera>(), 1, 0);
		GameObject dot = Child("Dot", dotsObject.transform, Vector3.zero);
		dot.transform.localScale = Vector3.one * 0.25f;
		Quad(dot, Vector2.one);
		dots.dotPrefab = dot.transform;
		dots.movingDotColor = new Color(1f, 0.8f, 0.2f, 1f);
		gui.dots = dots;
		return gui;
	}

	static UiAnimationCurveButton BackButton(Transform parent, Vector3 localPosition)
	{
		GameObject buttonObject = Child("BackButton", parent, localPosition);
		GameObject graphics = Child("Graphics", buttonObject.transform, Vector3.zero);
		Quad(graphics, Vector2.one);
		UiAnimationCurveButton button = buttonObject.AddComponent<UiAnimationCurveButton>();
		button.ccCollider = Box(buttonObject, Vector3.one);
		button.buttonTransform = graphics.transform;
		button.scaleInCurve = Linear();
		button.scaleOutCurve = Linear();
		button.appearCurve = Linear();
		button.removeCurve = Linear();
		button.removeByPressCurve = Linear();
		button.idlingCurve = new AnimationCurve();
		button.pressSound = CharacterBuilder.Sound("BackButtonPress", 0.3f);
		return button;
	}

	// The slider carries the chair: its seat turns to the client as they walk in.
	static Chair Chair(Transform slider)
	{
		GameObject chairObject = Child("Chair", slider, Vector3.zero);
		GameObject seat = Child("Seat", chairObject.transform, new Vector3(0f, 0.5f, -0.2f));
		Box(seat, new Vector3(0.8f, 0.2f, 0.8f));
		Chair chair = chairObject.AddComponent<Chair>();
		chair._chair = seat.transform;
		return chair;
	}
}
