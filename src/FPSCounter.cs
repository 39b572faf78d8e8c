using UnityEngine;
using UnityEngine.UI;

public class FPSCounter : MonoBehaviour
{

	public Text uiText;
	public static bool active = true;
 
	private float _accumulatedFpsOverInterval = 0;  // accumalated
											  // FPS
	private int _framesOverInterval = 0;  // frames drawn
									// over the
									// interval
	private float _nextInterval = 0;     // the next
								   // interval
								   // to end
	private float _updateInterval = 0.5f;    // the update 
								   // interval
	
	void Start()
	{
		// A counter hidden by DebugMenuEnableButton, or one with no text, deactivates itself at
		// start.
		if ( ! active || uiText == null )
		{
			gameObject.SetActive( false );
			return;
		}

		_nextInterval = _updateInterval;
	}
 
	void Update()
	{
		_nextInterval -= Time.deltaTime;

		// Averages per-frame fps rather than frames over elapsed time, and multiplying by
		// timeScale scales the figure when the game is slowed; a zero deltaTime gives infinity.
		_accumulatedFpsOverInterval += Time.timeScale / Time.deltaTime;
		
		++_framesOverInterval;
		// if we have reached the interval
		if (_nextInterval <= 0)
		{
			// The text refreshes about every 0.5 seconds, with the average rounded to a whole
			// number.
			uiText.text = ( _accumulatedFpsOverInterval / _framesOverInterval).ToString("f0");
			
			// set the next interval
			_nextInterval = _updateInterval;

			// reset the running FPS total
			_accumulatedFpsOverInterval = 0;
			// reset the number of frames
			_framesOverInterval = 0;
		}
	}
}
