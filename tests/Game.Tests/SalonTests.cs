using System;
using System.Linq;
using System.Reflection;
using MelreDor;
using UnityEngine;
using Xunit;

// The salon: the player's level 2, entered from the menu or
// directly, driven by touches, keys and pauses.
public class SalonTests
{
	class AppStart : Controller
	{
		public static void ClearQuitting() { IsQuitting = false; }
	}

	// The salon loaded directly with its default character, as from the menu (level 1) without a
	// pick; frames runs past its late set-up (the entrance has begun).
	static Game Salon(int frames = 3)
	{
		Host.Reset();
		AppStart.ClearQuitting();
		LogViewer.isEnabled = false;
		SharedGameState.loadedLevel = 1;
		CharacterManager.characterToLoadPrefab = null;
		CharacterManager.characterVariationToLoad = null;
		Scenes.RegisterAll();
		Application.LoadLevel(2);
		Host.RunFrames(1 + frames);
		Assert.Equal(2, Application.loadedLevel);
		return Game.Instance;
	}

	// The salon once its entrance is over (4 s) and the first station has started.
	static Game EnteredSalon()
	{
		Game game = Salon(250);
		Assert.True(game.stationManager.station.stationStarted);
		return game;
	}

	static Vector2 OnScreen(Camera camera, Transform target)
	{
		return camera.WorldToScreenPoint(target.position);
	}

	// One finger: down at from, moved to to over the frames, lifted there, then a frame without it.
	static void Drag(Vector2 from, Vector2 to, int frames)
	{
		Host.SetTouches(new Touch { fingerId = 0, position = from, phase = TouchPhase.Began });
		Host.RunFrame();
		for (int i = 1; i <= frames; i++) {
			Host.SetTouches(new Touch { fingerId = 0, position = Vector2.Lerp(from, to, (float)i / frames), phase = TouchPhase.Moved });
			Host.RunFrame();
		}
		Host.SetTouches(new Touch { fingerId = 0, position = to, phase = TouchPhase.Ended });
		Host.RunFrame();
		Host.SetTouches();
		Host.RunFrame();
	}

	static void Tap(Vector2 position)
	{
		Drag(position, position, 0);
	}

	static void Press(KeyCode key)
	{
		Host.SetKey(key, true);
		Host.RunFrame();
		Host.SetKey(key, false);
		Host.RunFrame();
	}

	// The camera pans in from one station away, the dots and back button appear, the
	// character slides in from the side, the chair's seat turns to it and then follows it, and the
	// first station (Cutting) starts with its first tool.
	[Fact]
	public void EntrancePansSlidesInAndStartsTheFirstStation()
	{
		Game game = Salon();
		Transform camera = game.cameraManager.mainCamera.transform;
		Character character = game.characterManager.characterInstance;
		Chair chair = character.chair;
		Assert.Equal(SalonScene.StationSpacing, camera.localPosition.x, 1);
		Assert.True(character.transform.localPosition.x < -1f);
		Assert.False(game.stationManager.station.stationStarted);
		Quaternion seatStart = chair._chair.rotation;

		Host.RunFrames(50);
		Assert.InRange(camera.localPosition.x, 0.5f, SalonScene.StationSpacing - 0.5f);
		Assert.True(character.transform.localPosition.x < -1f);
		Host.RunFrames(30);
		Assert.Equal(0f, character.transform.localPosition.x, 2);
		Assert.True(character.characterAnimation.isEntering);
		Assert.NotEqual(seatStart, chair._chair.rotation);

		Host.RunFrames(200);
		Assert.Equal(0f, camera.localPosition.x, 2);
		Assert.Equal(StationType.Cutting, game.stationManager.station.type);
		Assert.True(game.stationManager.station.stationStarted);
		Assert.Equal(ToolType.Comb, game.toolManager.selectedTool.type);
		Assert.Same(character.characterAnimation.root, chair._chair.parent);
		Assert.False(game.guiManager.overlay.IsFadedIn());

		// Hidden again at another scale, it parks at the same spot off the screen.
		character.HideCharacter();
		Vector3 hidden = character.transform.position;
		character.transform.localPosition = Vector3.zero;
		character.transform.localScale = Vector3.one * 2f;
		character.HideCharacter();
		Assert.Equal(hidden.x, character.transform.position.x, 3);
	}

	// A swipe to the left, a slow drag back and a tap on a dot each move one station; the
	// tool is put down as the slide starts and the new station starts with its own tool.
	[Fact]
	public void SwipeDragAndDotTapSlideBetweenStations()
	{
		Game game = EnteredSalon();
		StationManager stations = game.stationManager;
		Station cutting = stations.station;

		Drag(new Vector2(700f, 100f), new Vector2(400f, 100f), 5);
		Assert.False(cutting.stationStarted);
		Assert.Equal(ToolType.None, game.toolManager.selectedTool.type);
		Assert.Equal(StationType.Curling, stations.station.type);
		Host.RunFrames(60);
		Assert.True(stations.station.stationStarted);
		Assert.Equal(ToolType.Curler, game.toolManager.selectedTool.type);
		Assert.Equal(-SalonScene.StationSpacing, stations.stationDragging.slidingPivotTransform.position.x, 1);

		Drag(new Vector2(300f, 100f), new Vector2(700f, 100f), 40);
		Host.RunFrames(60);
		Assert.Same(cutting, stations.station);
		Assert.Equal(ToolType.Comb, game.toolManager.selectedTool.type);

		// The dots run from Cutting's on the left to Photo's on the right: a tap right of the moving
		// dot goes one station right.
		Tap(new Vector2(700f, 25f));
		Assert.Equal(StationType.Curling, stations.station.type);
		Host.RunFrames(60);
		Assert.True(stations.station.stationStarted);
	}

	// A drag from a tray button that asks for a longer move starts once it has moved that far.
	[Fact]
	public void AToolButtonWithReducedSensitivityStartsADragOnALongerMove()
	{
		Game game = EnteredSalon();
		StationManager stations = game.stationManager;
		stations.station.GetComponentsInChildren<ToolGUI>()[1].decreaseSensitivityToStartDrag = true;
		Host.SetTouches(new Touch { fingerId = 0, position = new Vector2(406f, 108f), phase = TouchPhase.Began });
		Host.RunFrame();
		for (int i = 1; i <= 8; i++) {
			Host.SetTouches(new Touch { fingerId = 0, position = new Vector2(406f - 300f * i / 8, 108f), phase = TouchPhase.Moved });
			Host.RunFrame();
		}
		Assert.True(stations.stationDragging.IsDragging());
		Drag(new Vector2(106f, 108f), new Vector2(106f, 108f), 15); // held there, lifted: no swipe
		Assert.Equal(StationType.Curling, stations.station.type);
	}

	// Stations are sorted right to left by x and numbered so; a step past either end stays there, and
	// a short drag falls back to the station it started from.
	[Fact]
	public void StationOrderAndDragLimits()
	{
		Game game = EnteredSalon();
		StationManager stations = game.stationManager;
		Assert.Equal(new[] { StationType.Cutting, StationType.Curling, StationType.Colour, StationType.Shower, StationType.Beard, StationType.Accessories, StationType.Photo },
			stations.stations.Select(station => station.type));
		Assert.Equal(Enumerable.Range(0, 7), stations.stations.Select(station => station.arrayIndex));

		Drag(new Vector2(400f, 100f), new Vector2(700f, 100f), 5);
		Assert.Equal(StationType.Cutting, stations.station.type);
		Drag(new Vector2(600f, 100f), new Vector2(560f, 100f), 30);
		Assert.Equal(StationType.Cutting, stations.station.type);
		Host.RunFrames(60);
		Assert.Equal(0f, stations.stationDragging.GetStationRelativePosition(), 3);

		stations.Select(StationType.Photo);
		Host.RunFrames(90);
		Drag(new Vector2(700f, 100f), new Vector2(400f, 100f), 5);
		Assert.Equal(StationType.Photo, stations.station.type);
		Host.RunFrames(60);
		Assert.Equal(1f, stations.stationDragging.GetStationRelativePosition(), 3);
	}

	// A tap on a tray button selects its tool; the button plays its select clip and the one
	// put down its unselect clip.
	[Fact]
	public void TappingATrayButtonSelectsItsTool()
	{
		Game game = EnteredSalon();
		ToolGUI[] tray = game.stationManager.station.GetComponentsInChildren<ToolGUI>();
		Tap(OnScreen(game.cameraManager.mainCamera, tray[1].transform));
		Assert.Equal(ToolType.Cut, game.toolManager.selectedTool.type);
		Assert.Same(tray[1], game.stationManager.station.selectedToolGUI);
		Assert.True(tray[1].newToolAnimation.IsPlaying("select"));
		Assert.True(tray[0].newToolAnimation.IsPlaying("unselect"));
	}

	// In the salon, the radio plays the current song; a tap goes to the next one, past the last to
	// silence (the music fades out) and from there to the first; it bobs to the song's beat.
	[Fact]
	public void RadioTapChangesTrackThroughTheSilentSlot()
	{
		Game game = EnteredSalon();
		MusicManager music = game.musicManager;
		Vector2 radio = OnScreen(game.cameraManager.mainCamera, UnityEngine.Object.FindObjectOfType<Radio>().transform);
		Assert.True(music.IsMusicPlaying());
		int tracks = music.GetTrackCount();
		for (int i = 0; i < tracks + 2 && music.GetCurrentTrack() != tracks - 1; i++) {
			Tap(radio);
		}
		Assert.Equal(tracks - 1, music.GetCurrentTrack());
		Animation animation = UnityEngine.Object.FindObjectOfType<Radio>().GetComponent<Animation>();
		// Once the track indicator has slid over, every other turn of the song's beat starts a down bob.
		Host.RunFrames(60);
		int beats = 0, downBeats = 0;
		for (int i = 0; i < 180; i++) {
			float beat = music.GetBeat();
			bool down = animation.IsPlaying("downBeat");
			Host.RunFrame();
			beats += music.GetBeat() < beat ? 1 : 0;
			downBeats += !down && animation.IsPlaying("downBeat") ? 1 : 0;
		}
		Assert.True(beats >= 6, "beats " + beats);
		Assert.InRange(downBeats, beats / 2 - 1, beats / 2 + 1);

		Tap(radio);
		Assert.True(animation.IsPlaying("switch"));
		Assert.True(music.IsSilentTrack());
		Host.RunFrames(90);
		Assert.False(music.IsMusicPlaying());
		Assert.Equal(0f, music.GetBeat());

		Tap(radio);
		Assert.Equal(0, music.GetCurrentTrack());
		Assert.True(music.IsMusicPlaying());

		// A tap while the music fades out into silence: the first song comes in and stays.
		while (!music.IsSilentTrack()) {
			Tap(radio);
		}
		Host.RunFrames(15);
		Tap(radio);
		Host.RunFrames(90);
		Assert.Equal(0, music.GetCurrentTrack());
		Assert.True(music.IsMusicPlaying() && music.CurrentSourceVolume > 0f);
	}

	// The hour picks the time of day (its tint on the wall, its sky), and the weather rolled
	// from its probabilities tints the wall further and the sky; night is dark.
	[Fact]
	public void TimeOfDayAndWeatherTintFromTheClock()
	{
		// Set once the last salon has gone (its Unsetup clears them), before this one's late set-up.
		Game game = Salon(0);
		TimeOfDayManager._hour = 22;
		TimeOfDayManager._day = 10;
		TimeOfDayManager._month = 7;
		game.timeOfDayManager.OnPause(false); // a fresh weather roll, not the last test's
		game.timeOfDayManager.weathers[0].probability = 0f; // no Sunny: in July the roll comes out Rainy
		Host.RunFrames(3);
		BackgroundManager background = game.backgroundManager;
		Assert.Equal("NightSky", background.skyMeshFilter.sharedMesh.name);
		Assert.True(TimeOfDayManager.darkDayTime);
		Assert.Equal(new Color(0.6f, 0.6f, 0.7f, 1f), background.skyTintMaterial.color);
		Assert.Equal(new Color(0.3f * 0.6f, 0.3f * 0.6f, 0.6f * 0.7f, 1f), background.tintMaterial.color);

		// Set up again after an unsetup, the salon keeps one sky and one weather, the new ones.
		GameObject sky = game.GetComponentInChildren<TimeOfDayDescriptor>().gameObject;
		GameObject rain = game.GetComponentInChildren<WeatherDescriptor>().gameObject;
		game.timeOfDayManager.Unsetup();
		game.timeOfDayManager.Setup(game.transform);
		Host.RunFrame();
		Assert.True(sky == null && rain == null);
		Assert.Single(game.GetComponentsInChildren<WeatherDescriptor>());
	}

	// The weather's rule: a modifier's date range replaces the base probability; the months count
	// from 1 (January) as DateTime's do.
	[Fact]
	public void WeatherProbabilityFollowsTheDate()
	{
		Game game = Salon(0);
		WeatherContent snow = game.timeOfDayManager.weathers.Single(weather => weather.name == "Snowy");
		Assert.Equal(0.5f, snow.GetProbability(12, 24, 10));
		Assert.Equal(0.5f, snow.GetProbability(1, 5, 10));
		Assert.Equal(0f, snow.GetProbability(7, 24, 10));
		Assert.Equal(0f, snow.GetProbability(3, 1, 10));
	}

	// 5 to 8 s in, a car sets off along its lane, drives it to the end and goes back to the
	// pool (inactive again), from which it sets off once more after the others.
	[Fact]
	public void ACarDrivesAlongItsLaneAndIsFreed()
	{
		Salon(0);
		Car car = null;
		for (int i = 0; i < 100 && car == null; i++) {
			Host.RunFrame(0.1f);
			car = UnityEngine.Object.FindObjectsOfType<Car>().FirstOrDefault(found => found.gameObject.activeSelf);
		}
		Assert.NotNull(car);
		Vector3 start = car.transform.position;
		Host.RunFrames(10, 0.1f);
		Assert.NotEqual(start, car.transform.position);
		Assert.Equal(start.z, car.transform.position.z, 3);
		for (int i = 0; i < 300 && car.gameObject.activeSelf; i++) {
			Host.RunFrame(0.1f);
		}
		Assert.False(car.gameObject.activeSelf);

		// Back in the pool behind the two cars parked there: the lanes send those off, then it.
		for (int i = 0; i < 600 && !car.gameObject.activeSelf; i++) {
			Host.RunFrame(0.1f);
		}
		Assert.True(car.gameObject.activeSelf);
	}

	// The wall clock's hands show the time of day. The minute hand eases over 1 s; run long
	// enough that a minute turning over during its first ease has settled too.
	[Fact]
	public void WallClockShowsTheTime()
	{
		Salon(150);
		Clock clock = UnityEngine.Object.FindObjectOfType<Clock>();
		DateTime now = DateTime.Now;
		Assert.True(Quaternion.Angle(Quaternion.Euler(-(float)now.TimeOfDay.TotalHours * 30f, 0f, 0f), clock.hoursTrans.localRotation) < 1f);
		Assert.True(Quaternion.Angle(Quaternion.Euler(-now.Minute * 6f, 0f, 0f), clock.minutesTrans.localRotation) < 7f);
	}

	// The back button leaves for the main menu, which comes back on character select; in
	// the salon again, Back first puts an open photo away and only then leaves.
	[Fact]
	public void BackButtonAndEscapeLeaveForTheMenu()
	{
		Game game = EnteredSalon();
		Tap(OnScreen(game.cameraManager.guiCamera, game.guiManager.backButton.transform));
		Assert.True(game.changingScene);
		Host.RunFrames(90);
		Assert.Equal(1, Application.loadedLevel);
		Host.RunFrames(10);
		Assert.False(MainMenuManager.Instance.IsInStartScreen());

		Application.LoadLevel(2);
		Host.RunFrames(250);
		game = Game.Instance;
		game.stationManager.Select(StationType.Photo);
		Host.RunFrames(90);
		Tap(OnScreen(game.cameraManager.mainCamera, game.photoGUI.transform));
		Host.RunFrames(100);
		Assert.True(game.photoGUI.presentingPhoto);
		Press(KeyCode.Escape);
		Host.RunFrames(40);
		Assert.False(game.photoGUI.presentingPhoto);
		Assert.False(game.changingScene);
		Press(KeyCode.Escape);
		Assert.True(game.changingScene);
		Host.RunFrames(90);
		Assert.Equal(1, Application.loadedLevel);
	}

	// On resume the music switch is read again (switched off, the song stops), the next set
	// up rolls the weather anew, and the SDK's corner stays hidden in the salon; on the start screen
	// a pause hides the corner and the resume shows it again.
	[Fact]
	public void PauseAndResumeRereadMusicSwitchAndWeather()
	{
		Game game = EnteredSalon();
		Controller sdk = Controller.Instance;
		FieldInfo lastRoll = typeof(TimeOfDayManager).GetField("lastWeatherUpdateTime", BindingFlags.Static | BindingFlags.NonPublic);
		PlayerPrefs.SetInt("music_enabled", 0);
		Host.Pause(true);
		Host.RunFrame();
		Host.Pause(false);
		Host.RunFrame();
		Assert.False(game.musicManager.IsMusicPlaying());
		Assert.False(Shown(sdk.Parents) || Shown(sdk.Promo));

		Press(KeyCode.Escape);
		Host.RunFrames(90);
		Press(KeyCode.Escape);
		Host.RunFrames(65);
		Assert.True(MainMenuManager.Instance.IsInStartScreen());
		Assert.True(Shown(sdk.Parents) && Shown(sdk.Promo));
		Host.Pause(true);
		Host.RunFrame();
		Assert.False(Shown(sdk.Parents) || Shown(sdk.Promo));
		Host.Pause(false);
		Host.RunFrame();
		Assert.True(Shown(sdk.Parents) && Shown(sdk.Promo));

		// Well within the 30 s that a weather is kept for.
		float loadedAt = Time.realtimeSinceStartup;
		Application.LoadLevel(2);
		Host.RunFrames(4);
		Assert.InRange((float)lastRoll.GetValue(null), loadedAt, Time.realtimeSinceStartup);
	}

	static bool Shown(Component part)
	{
		return part.transform.Find("Content").gameObject.activeSelf;
	}
}
