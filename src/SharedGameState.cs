/*
 * Game settings and state held in a lazily created singleton, plus static values for the loaded
 * level, hair geometry and device traits. The instance getter creates the object and applies
 * defaults, which set the target frame rate and take quality values from the lock filter manager.
 */
using UnityEngine;

public class SharedGameState
{
	public static int previousLoadedLevel = -1;
	private static int _loadedLevel;
	/// <summary>
	/// Updates previousLoadedLevel only when the level changes, so setting the same level twice
	/// keeps the earlier history.
	/// </summary>
	public static int loadedLevel {
		get { return _loadedLevel; }
		set {
			if (_loadedLevel != value) {
				previousLoadedLevel = _loadedLevel;
				_loadedLevel = value;
			}
		}
	}
	
	public ActiveTool _activeTool = ActiveTool.kComb;
    public ActiveTool activeTool {
        get { return _activeTool; }
        set
		{
			// Subscribers receive the previous tool, not the new one, and the event fires even
			// when the value is unchanged.
			ActiveTool previousTool = _activeTool;
			_activeTool = value;
			if (changedActiveTool != null) {
               changedActiveTool(previousTool);
			}
        }
    }
    
    public delegate void ChangedToolEventHandler(ActiveTool tool);
    public event ChangedToolEventHandler changedActiveTool;
	
	public Color32 activeColor;
	public Color32 activeTipColor;
	public Color32 activeCenterColor1;
	public Color32 activeCenterColor2;
	public Color activeCanColor;
	public Gradient activeColorGradient;
	public Color outdoorColor;
	
	public static int numberOfPointsPerHair = 18;
	public int numberOfCutoffs = 15;
	public static int subdivisionLevels = 2;
	
	public float fpsMultiplier;
	
	public string currentBackgroundName;
	
	public string levelToLoad;
	
	public bool didShowStartScreen = false;
	
	public int testModel;
	
	public string currentHaircut = "anton1";
	public string currentModel = "Anton";
	public string currentCharacterName = "Anton";
	
	private bool forceLowPolyHaircuts = false;
	public static bool facialHair = false;
	
	public static float deviceAspectMultiplier;
	public static float deviceAspectNormalized;
	
	public static bool hasAndroidAdrenoProblems = false;
		
	/// <summary>
	/// A second construction leaves the existing instance in place, and the new object is not
	/// registered.
	/// </summary>
	public SharedGameState()
	{
		if (instance != null) {
			return;
		}
		else {
			instance = this;
		}
	}
		
	private static SharedGameState instance;
	public static SharedGameState Instance
	{
		get {
			if (instance == null) {
				new SharedGameState();
				instance.setDefaultValues();
			}
			return instance;
		}
	}
	
	private void setDefaultValues()
	{
		fpsMultiplier = 1.0f;
		// With multiplier 1.0 this targets 60 frames per second.
		Application.targetFrameRate = (int) (60 * fpsMultiplier);
		setQualitySettings();
	}
	
	public void setQualitySettings()
	{
		
		QualitySettings.antiAliasing = HS3LockFilterManager.Instance.finalAntialiasing;
		
		if (shouldUseLowPolyCharacters()) {
			numberOfCutoffs = 1;
		}
		
		hasAndroidAdrenoProblems = HS3LockFilterManager.Instance.hasAdrenoProblems;
    }
	
	public void setCharacterName(string characterName)
	{
		currentCharacterName = characterName;
		if (shouldUseLowPolyCharacters()) {
			// The low-poly model name gets a _low suffix while the stored character name stays
			// unchanged.
			characterName += "_low";
		}
		currentModel = characterName;
	}
	
	public bool shouldUseLowPolyCharacters()
	{
		return false;
	}
	
	public void forceHighFPS(bool forced)
	{
		if (forced) {
			Application.targetFrameRate = 60;
		}
		else {
			setDefaultValues();
		}
	}
}
