/*
 * Sends analytics events through MelreDor.Facade.TrackEvent and keeps a session frame-rate log
 * whose summary is sent when the app pauses. The singleton instance starts logging in Start, after
 * a one second delay. Update then averages per-frame rates over half-second windows, appends each
 * rounded window value to _fpsLog and keeps the lowest. The static methods wrap event data into
 * dictionaries or forward to the instance for the FPS log.
 */
using UnityEngine;
using System.Collections.Generic;

public class MixpanelEventTracking : SingleBehaviour<MixpanelEventTracking> {

	bool _logFPS = false;
	float _timeCalledToStartLog = 0; 
	float _logWaitToStart = 1;

	float _FPSaccumulatedFpsOverInterval = 0;  // accumalated
											  // FPS
	int _FPSframesOverInterval = 0;  // frames drawn
									// over the
									// interval
	float _FPSnextInterval = 0;     // the next
									// interval
									// to end
	float _FPSupdateInterval = 0.5f;    // the update 
									   // interval

	List<int> _fpsLog = new List<int>();
	/// <summary>
	/// Starts at 60, so the reported lowest never goes above 60 even if every window is faster.
	/// </summary>
	int _lowestFPS = 60;

	public static void LogEvent( string eventName, Dictionary<string,object> data )
	{
		MelreDor.Facade.TrackEvent( eventName, data, true );
	}

	/// <summary>
	/// Wraps a single name and value in a one-entry dictionary.
	/// </summary>
	public static void LogEvent( string eventName, string dataName, object dataValue )
	{
		MelreDor.Facade.TrackEvent( eventName, new Dictionary<string, object>(){{ dataName, dataValue }}, true );
	}

	public static void LogCharacterSelected()
	{
		string name = CharacterManager.characterToLoadPrefab.name;
		// Sends "None" when the selected variation has no hair.
		string hairName = ( CharacterManager.characterVariationToLoad.hairVariation != null ) ? CharacterManager.characterVariationToLoad.hairVariation.name : "None";
		LogEvent( "Character Selected" , new Dictionary<string, object>(){{ "Character Name" , name}, {"Hair Name", hairName}} );
	}

	public static void LogPhotoTaken()
	{
		string characterName = CharacterManager.characterToLoadPrefab.name;
		ClothAccessory cloth = RootBehaviour<Game>.Instance.characterManager.characterInstance.characterClothes.GetCloth();
		string clothName = ( cloth != null ) ? cloth.name : "NullCloth";
		LogEvent( "Photo Taken" , new Dictionary<string, object>(){{ "Character Name" , characterName}, {"Clothes Name", clothName}} );
	}

	public static void LogMedianFPS()
	{
		LogEvent( "Performance-FPS-Median" , "Session Median FPS",  GetMedianFPS() );
	}

	public static void LogLowestFPS()
	{
		if ( RootBehaviour<Game>.Instance != null )
		{
			// The value is the lowest FPS, a space, and the selected tool's type name; nothing is
			// sent when no Game instance exists.
			LogEvent( "Performance-FPS-Lowest" , "Session Lowest FPS",  GetLowestFPS() + " " + RootBehaviour<Game>.Instance.toolManager.selectedTool.type.ToString() );
		}
	}

	public static void StartFPSLog ()
	{
		Instance._StartFPSLog();
	}

	public static void StopFPSLog ()
	{
		Instance._StopFPSLog();
	}

	public static int GetLowestFPS ()
	{
		return Instance._lowestFPS;
	}

	public static int GetMedianFPS ()
	{
		return Instance._GetMedianFPS();
	}

	/// <summary>
	/// Restarts the window countdown and delays sampling by waitToStartTime seconds from now;
	/// earlier samples in _fpsLog are kept.
	/// </summary>
	void _StartFPSLog ( float waitToStartTime = 1f )
	{
		_logWaitToStart = waitToStartTime;
		_timeCalledToStartLog = Time.time;
		_FPSnextInterval = _FPSupdateInterval;
		_logFPS = true;
	}

	void _StopFPSLog ()
	{
		_logFPS = false;
	}

	/// <summary>
	/// Returns the truncated integer mean of all logged window values, or 0 when none are logged;
	/// for 58, 60 and 45 it returns 54.
	/// </summary>
	int _GetMedianFPS()
	{
		if ( _fpsLog == null || _fpsLog.Count == 0 )
		{
			return 0;
		}

		int sum = 0;
		for ( int i = 0; i < _fpsLog.Count; i++ )
		{
			sum += _fpsLog[i];
		}

		return sum / _fpsLog.Count;
	}

	void Start()
	{
		_StartFPSLog();
	}
 
	void Update()
	{
		// Each frame adds timeScale/deltaTime, so a 0.02 s frame at normal time scale counts as
		// 50; once half a second has passed, the sum is divided by the frame count.
		if ( _logFPS && Time.time > _timeCalledToStartLog + _logWaitToStart )
		{
			_FPSnextInterval -= Time.deltaTime;

			_FPSaccumulatedFpsOverInterval += Time.timeScale / Time.deltaTime;
		
			++_FPSframesOverInterval;
			// if we have reached the interval
			if ( _FPSnextInterval <= 0 )
			{
				int currentFPS = Mathf.RoundToInt( ( _FPSaccumulatedFpsOverInterval / _FPSframesOverInterval ) );
				_fpsLog.Add( currentFPS );

				if ( currentFPS < _lowestFPS )
				{
					_lowestFPS = currentFPS;
				}
					
				// set the next interval
				_FPSnextInterval = _FPSupdateInterval;

				// reset the running FPS total
				_FPSaccumulatedFpsOverInterval = 0;

				// reset the number of frames
				_FPSframesOverInterval = 0;
			}
		}
	}

	void OnApplicationPause( bool pause )
	{
		// Only the move into pause sends the summary; resuming sends nothing.
		if ( ! pause ) return;

		MixpanelEventTracking.LogMedianFPS();
		MixpanelEventTracking.LogLowestFPS();
	}
}
