/*
 * Starts loading the next scene asynchronously as soon as the intro starts, but holds its
 * activation. IntroLoader later calls LoadNextLevel to record the level index, warm shaders and
 * start the facade, then calls FinishLoadingScene to let the scene activate. Start also caps the
 * frame rate at 60, registers four Android toggle settings and routes error-level log messages to
 * crash reporting through the facade. PlayMovie is a coroutine that plays an intro clip and then
 * shows the loading animation.
 */
using MelreDor;
using UnityEngine;
using UnityEngine.Rendering;
using System.Collections;

public class IntroManager : SingleBehaviour<IntroManager>
{
	bool waitingForVideo = false;
	public ShaderVariantCollection variantsCollection;
	public GameObject loadingAnimation;
	[HideInInspector]
	public AsyncOperation loadingOperation;
	
	
	void Start()
	{
		Debug.Log ("IntroManager:" + Application.loadedLevel);
		// The target is the scene after this one in build order.
		loadingOperation = Application.LoadLevelAsync (Application.loadedLevel + 1);
		// The loaded level waits for the intro loader's FinishLoadingScene.
		loadingOperation.allowSceneActivation = false;
		// Every log message now reaches SendDetailsToCrashLytics, which filters by type.
		Application.logMessageReceived += this.SendDetailsToCrashLytics;
		Application.targetFrameRate = 60;
		if (loadingAnimation != null)
		{
			loadingAnimation.SetActive(false);
		}
		waitingForVideo = false;
		
		AndroidSettings.RegisterSetting(new AndroidSettings.ToggleSetting("save_snapshots_enabled", true));
		AndroidSettings.RegisterSetting(new AndroidSettings.ToggleSetting("music_enabled", true));
		AndroidSettings.RegisterSetting(new AndroidSettings.ToggleSetting(Parents.ParentsPrefsKey, true));
		AndroidSettings.RegisterSetting(new AndroidSettings.ToggleSetting(Promo.PromoPrefsKey, true));
		
		string introFilename = string.Empty;
		if (Screen.width >= 1080 && Screen.height >= 1920)
		{
			// IPHONE 5			-> INTRO1080x1920
		}
		else if (Screen.width >= 800 && Screen.height >= 1280)
		{
			// IPAD 3, XPERIA 	-> INTRO800x1280
		}
		else if (Screen.width >= 600)
		{
			// IPAD 		    -> INTRO600x1024
		}
		else
		{
			// ACER 			-> INTRO480x800
		}
	}
	
	IEnumerator PlayMovie (string clipName)
	{
		// Waits three frames before playing, then one frame plus 0.2 s before showing the loading
		// animation.
		yield return null;
		yield return null;
		yield return null;
		waitingForVideo = true;
		MelreDor.Facade.PlayIntroMovie(clipName);
		yield return null;
		yield return new WaitForSeconds(.2f);
		if(loadingAnimation != null)
		{
			loadingAnimation.SetActive(true);
		}
		yield return null;
	}
	
	public void LoadNextLevel()
	{
		// Stores the current level index in shared state before the next scene takes over.
		SharedGameState.loadedLevel = Application.loadedLevel;
		if (variantsCollection != null)
		{
			// WarmUp compiles the collection's shader variants now rather than on first use.
			variantsCollection.WarmUp ();
		}
		MelreDor.Facade.OnApplicationStart();
	}
	
	/// <summary>
	/// loadingOperation is the level load that Start began.
	/// </summary>
	public void FinishLoadingScene ()
	{
		// Once true, the scene becomes active as soon as the asynchronous load completes.
		loadingOperation.allowSceneActivation = true;
	}
	
	void SendDetailsToCrashLytics (string logString, string stackTrace, LogType type)
	{
		// Only errors, exceptions and asserts are sent, with the message and the stack trace as
		// two separate calls.
		if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert)
		{
			MelreDor.Facade.SendDetailsToCrashLytics (logString);
			MelreDor.Facade.SendDetailsToCrashLytics (stackTrace);
		}
	}
}
