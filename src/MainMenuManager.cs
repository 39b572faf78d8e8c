/*
 * Root behaviour of the main menu scene, moving between a start screen and a character select view
 * and handing the chosen character to the salon through CharacterManager's static fields. Moves
 * are timed in Tick. GotoStartScreen and GotoCharacterSelect record the call time; half a second
 * later the audio snapshot switches, and after one second the new location is set and its GUI
 * shown. TransitionToSalon waits a tenth of a second, then fades to black and loads the next build
 * index. The opening location depends on whether the previous level index is lower than this one.
 */
using UnityEngine;

public class MainMenuManager : RootBehaviour<MainMenuManager>
{
	public MainMenuCharacterLoader characterLoader;
	public MainMenuAudioManager audioManager;
	public MainMenuGUIManager guiManager;
	public CameraManager cameraManager;
	public ScreenAspectManager aspectManager;
	public CameraMainMenuMovement cameraMovement;
	public HairTypeManager hairTypeManager;
	public AnimationCurveManager curveManager;
	public AccessoryManager accessoryManager;
	public Texture2D hairTexture;
	public Transform rotationGroup;

	/// <summary>
	/// _transitionDuration and _waitForSnapshotChangeTime are measured from
	/// _timeCalledForTransition; _waitForStartingTransitionToSalon is measured from
	/// _timeStartingTransitionToSalon.
	/// </summary>
	private float _timeCalledForTransition = 0.0f;
	private float _timeStartingTransitionToSalon = 0.0f;
	private float _transitionDuration = 1.0f;
	private float _waitForStartingTransitionToSalon = 0.1f;
	private float _waitForSnapshotChangeTime = 0.5f;

	private enum TransitionType
	{
		None,
		StartScreen,
		CharacterSelect,
		Salon
	}

	/// <summary>
	/// None means idle; any other value makes IsInTransition true and stops back-button handling.
	/// </summary>
	private TransitionType _transitionType = TransitionType.None;

	/// <summary>
	/// False while a move between start screen and character select is pending; the salon
	/// transition does not use it.
	/// </summary>
	private bool _transitionDone = true;
	private bool _isTransitioningToSalon = false;
	private bool _pendingToChangeSnapshot = false;

	private enum LocationType
	{
		StartScreen,
		CharacterSelect
	}

	private LocationType _locationType = LocationType.CharacterSelect;
	
	// Called first
	public override void Init()
	{
		// Hides the native Android splash screen before any other setup, so the menu is visible as
		// soon as this scene initialises. The Java class exists only on Android.
		if (Application.platform == RuntimePlatform.Android)
		{
			AndroidJavaClass nativeSplashPlugin = new AndroidJavaClass("com.falang.nativesplash.NativeSplashPlugin");
			Debug.Log("hideSplash");
			nativeSplashPlugin.CallStatic("hideSplash");
		}

		// Initialised first because the device aspect values stored below come from it; the
		// polaroid cards read them from SharedGameState.
		InitSubComponent(ref aspectManager);

		if (Application.isPlaying)
		{
			rotationGroup.rotation = Quaternion.identity;

			SharedGameState savedState = SharedGameState.Instance;
			SharedGameState.loadedLevel = Application.loadedLevel;

			SharedGameState.deviceAspectMultiplier = aspectManager.GetTotalViewportWidthMultiplier () ;
			SharedGameState.deviceAspectNormalized = aspectManager.GetTotalViewportWidthNormalized();

			// Arriving from a lower level index starts with a white overlay, otherwise black;
			// LateSetup picks the opening location by the same test.
			if (SharedGameState.previousLoadedLevel < Application.loadedLevel) {
				guiManager.overlay.SetColor(Color.white);
			} else {
				guiManager.overlay.SetColor(Color.black);
			}
		}
		// Sets the fixed-update interval to one second for as long as this value stays in place.
		Time.fixedDeltaTime = 1f;
		InitSubComponent(ref characterLoader);
		InitSubComponent(ref audioManager);
	}
	
	// Called second
	public override void LateSetup()
	{
		// The start screen path shows no GUI here, while character select shows its GUI at once;
		// both switch the audio snapshot instantly.
		if (SharedGameState.previousLoadedLevel < Application.loadedLevel) {
			SetAsStartScreen ();
		} else {
			SetAsCharacterSelect ();
		}
		guiManager.overlay.FadeOut ();
	}

	void ProcessAndroidBackButton ()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
			// Back is ignored while the overlay is faded in. On the start screen it quits the
			// application; from character select it returns to the start screen.
			if (guiManager.overlay.IsFadedIn () == false) {
				switch (_locationType) {
				case LocationType.StartScreen:
					Application.Quit ();
					break;
				case LocationType.CharacterSelect:
					GotoStartScreen ();
					break;
				}
			}
		}
	}
	
	// Called every frame
	public override void Tick()
	{
		if (IsInTransition () == false) {
			ProcessAndroidBackButton ();
		}
		// The salon load begins only once 0.1 seconds have passed since TransitionToSalon, and
		// _isTransitioningToSalon makes this block run once.
		if (_transitionType == TransitionType.Salon && Time.time > _timeStartingTransitionToSalon + _waitForStartingTransitionToSalon && _isTransitioningToSalon == false)
		{
			guiManager.overlay.SetColor (Color.black);
			guiManager.overlay.fadeInSpeed = 10.0f / 12.0f;
			guiManager.overlay.FadeIn (LoadSalon, true);
			guiManager.stencilOverlay.Transition ();
			_isTransitioningToSalon = true;
		}

		if (_transitionDone == false)
		{
			// Example: GotoStartScreen at t = 5.0 switches the snapshot after t = 5.5 and finishes
			// the move after t = 6.0.
			if (_pendingToChangeSnapshot && Time.time > _timeCalledForTransition + _waitForSnapshotChangeTime)
			{
				_pendingToChangeSnapshot = false;

				if (_transitionType == TransitionType.CharacterSelect) {
					audioManager.characterSelectSnapshot.TransitionTo (0.5f);
				} else {
					audioManager.startScreenSnapshot.TransitionTo (0.5f);
				}
			}

			if (Time.time > _timeCalledForTransition + _transitionDuration)
			{
				// Any type other than StartScreen lands on character select here.
				if (_transitionType == TransitionType.StartScreen) {
					_locationType = LocationType.StartScreen;
				} else {
					_locationType = LocationType.CharacterSelect;
				}
				
				_transitionType = TransitionType.None;

				if (_locationType == LocationType.StartScreen) {
					guiManager.AppearStartScreenGUI();
				} else {
					guiManager.AppearCharacterSelectGUI();
				}
				_transitionDone = true;
			}
		}
	}

	public void SetAsStartScreen ()
	{
		_locationType = LocationType.StartScreen;

		cameraMovement.SetToStartScreen();
		audioManager.startScreenSnapshot.TransitionTo (0.0f);
	}
	
	public void SetAsCharacterSelect ()
	{
		_locationType = LocationType.CharacterSelect;
		
		cameraMovement.SetToCharacterSelect ();
		guiManager.AppearCharacterSelectGUI ();
		audioManager.characterSelectSnapshot.TransitionTo (0.0f);
	}

	public void ShowStartScreenGUI ()
	{
		guiManager.AppearStartScreenGUI ();
	}

	public void GotoStartScreen (bool hideBackButton = true)
	{
		// The selection and all touches are released before the camera starts moving away.
		characterLoader.ReleaseSelectedCharacter ();
		SimplyTouch.Instance.ReleaseAll ();
		cameraMovement.GotoStartScreen ();

		if (hideBackButton) {
			guiManager.backButton.Remove ();
		}

		guiManager.randomButton.Remove ();

		_transitionType = TransitionType.StartScreen;

		_timeCalledForTransition = Time.time;
		
		_transitionDone = false;
		
		_pendingToChangeSnapshot = true;
	}

	public void GotoCharacterSelect ()
	{
		cameraMovement.GotoCharacterSelect ();
		
		_transitionType = TransitionType.CharacterSelect;
		
		_timeCalledForTransition = Time.time;
		
		_transitionDone = false;

		_pendingToChangeSnapshot = true;

		guiManager.RemoveStartScreenGUI ();
	}

	/// <summary>
	/// Static fields survive the scene load, and CharacterManager.Setup in the salon reads them to
	/// pick the prefab and variation.
	/// </summary>
	public void TransitionToSalon (Character characterToLoad, CharacterVariation characterVariationToLoad)
	{
		_transitionType = TransitionType.Salon;
		_timeStartingTransitionToSalon = Time.time;
		SimplyTouch.Instance.Deactivate ();
		guiManager.RemoveCharacterSelectGUI ();
		CharacterManager.characterToLoadPrefab = characterToLoad;
		CharacterManager.characterVariationToLoad = characterVariationToLoad;
		
		MixpanelEventTracking.LogCharacterSelected();
		audioManager.StopSong (1.0f);
	}

	public bool IsInTransition ()
	{
		return _transitionType != TransitionType.None;
	}

	public bool IsInStartScreen ()
	{
		return _locationType == LocationType.StartScreen;
	}

	void LoadSalon()
	{
		// The salon is expected at the next build index after the menu.
		if(HS3LockFilterManager.Instance.loadLevelSynchronously)
		{
			Application.LoadLevel(Application.loadedLevel+1);
		}
		else
		{
			Application.LoadLevelAsync(Application.loadedLevel+1);
		}
	}
	
	void OnApplicationPause (bool pauseStatus)
	{
		audioManager.OnPause (pauseStatus);
	}
}
