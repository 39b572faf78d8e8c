/*
 * Root behaviour of the salon scene, owning each manager as a field and driving them through Init,
 * Setup, LateSetup, Tick, LateTick and Unsetup. Init wires the managers in a fixed order. Tick
 * caches the frame time into the static deltaTime and time fields that other code reads.
 * TransitionToMainMenu fades the overlay in and then loads the previous build index. Once leaving
 * starts, the changingScene flag blocks repeat transitions, back-button handling and salon
 * ambience.
 */
using UnityEngine;

public class Game : RootBehaviour<Game>
{
	public GUIManager guiManager;
	public CameraManager cameraManager;
	public CharacterManager characterManager;
	public ToolManager toolManager;
	public BackgroundManager backgroundManager;
	public TimeOfDayManager timeOfDayManager;
	public AnimationCurveManager curveManager;
	public ColorManager colorManager;
	public LightManager lightManager;
	public DeviceLockFilterManager deviceLockFilterManager;
	public MultithreadedUpdateManager updateManager;
	public StationManager stationManager;
	public HairTypeManager hairTypeManager;
	public AudioManager audioManager;
	public MusicManager musicManager;
	public AccessoryManager accessoryManager;
	public ClothManager clothManager;
	public SalonEnterManager salonEnterManager;
	public HairAttachedParticlesManager hairAttachedParticlesManager;
	public ParticleEffectsManager particleEffectsManager;
	
	[System.NonSerialized]
	public ToolGUIPhoto photoGUI;
	public static GameObject characterToLoadPrefab;
	public bool changingScene { get; private set; }
	public static float deltaTime;
	public static float time;

	// Called first
	public override void Init()
	{
		// Guarded by Application.isPlaying, so outside play mode the shared level index and
		// deltaTime are left untouched.
		if (Application.isPlaying) {
			SharedGameState.loadedLevel = Application.loadedLevel;
			deltaTime = Time.deltaTime;
		}
		// The accessory and cloth managers receive the root transform before any sub-component is
		// initialised.
		accessoryManager.Init(trans);
		clothManager.Init(trans);
		
		// Each field is passed by ref, so InitSubComponent can assign the field itself; the calls
		// run in the order listed.
		InitSubComponent(ref deviceLockFilterManager);
		InitSubComponent(ref cameraManager);
		InitSubComponent(ref characterManager);
		InitSubComponent(ref toolManager);
		InitSubComponent(ref colorManager);
		InitSubComponent(ref stationManager);
		InitSubComponent(ref lightManager);
		InitSubComponent(ref audioManager);
		InitSubComponent(ref musicManager);
		InitSubComponent(ref hairAttachedParticlesManager);
		InitSubComponent(ref backgroundManager);
		InitSubComponent(ref salonEnterManager);
		if (Application.isPlaying) {
			particleEffectsManager.Setup(transform);	
		}

		hairTypeManager.Init(trans);
	}
	
	// Called second
	public override void Setup()
	{
		// Caps the frame rate at 60 for the whole application from this point on.
		Application.targetFrameRate = 60;
	}

	public override void LateSetup()
	{
		accessoryManager.Setup();
		timeOfDayManager.Setup (transform);
	}

	public void TransitionToMainMenu ()
	{	
		// Ignored while a scene change is under way or while the overlay is already faded in, so
		// repeated presses start only one transition.
		if (!changingScene && !guiManager.overlay.IsFadedIn()) 
		{	
			changingScene = true;
			
			stationManager.ExitSalon ();
			
			SimplyTouch.Instance.Deactivate ();
			
			// LoadMainMenu is the fade-in callback, so the scene changes only once the screen is
			// covered.
			guiManager.overlay.FadeIn (LoadMainMenu);
			CharacterManager.IsDebugLoadingCharacter = false;
		}
	}

	public void LoadMainMenu()
	{
		if(HS3LockFilterManager.Instance.loadLevelSynchronously)
		{
			// The main menu is expected one build index before the salon;
			// MainMenuManager.LoadSalon goes the other way with +1.
			Application.LoadLevel(Application.loadedLevel-1);
		}
		else
		{
			Application.LoadLevelAsync(Application.loadedLevel-1);
		}
	}
	
	void OnApplicationPause (bool pauseStatus)
	{
		musicManager.OnPause (pauseStatus);	
		timeOfDayManager.OnPause (pauseStatus);
	}
	
	/// <summary>
	/// Escape is the Android back key. An open photo is dismissed first, and only otherwise does
	/// back leave for the main menu.
	/// </summary>
	void ProcessAndroidBackButton ()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if(photoGUI.presentingPhoto)
			{
				photoGUI.DismissPhoto();
			}
			else
			{
				TransitionToMainMenu();
			}
		}
	}
	
	// Called every frame
	public override void Tick()
	{	
		if (!changingScene) {
			ProcessAndroidBackButton ();
		}
		// The static timing values are refreshed every frame, even during a scene change.
		deltaTime = Time.deltaTime;
		time = Time.time;
		accessoryManager.Update ();

		if (!changingScene) {
			audioManager.audioHub.PlaySalonAmbience ();
		}
    }

	// Called at the end of every frame
	public override void LateTick ()
	{
		particleEffectsManager.LateTick ();
		hairTypeManager.LateTick ();
	}

	public override void Unsetup ()
	{
		timeOfDayManager.Unsetup ();
		hairAttachedParticlesManager.Unsetup ();
		musicManager.Unsetup ();
		particleEffectsManager.Unsetup ();
		accessoryManager.Unsetup ();
		hairTypeManager.Unsetup ();
		audioManager.audioHub.Unsetup ();
		toolManager.Unsetup ();
	}
}
