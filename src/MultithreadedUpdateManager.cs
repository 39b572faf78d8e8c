/*
 * Runs the hair simulation and selected-tool updates once per LateUpdate, either on the custom
 * thread pool or inline. Each frame it first applies hair mesh data from the previous calculation,
 * signalled through the tool and sway flags, and then starts a new one. IsDoneThread reports false
 * from the start of that calculation until it finishes.
 */
using UnityEngine;

using System.Custom.ThreadPool;

public class MultithreadedUpdateManager : MonoBehaviour
{	
	public bool multithreading;
	private bool _isDoneThread = false;
	private bool _updateActiveTool;
	private bool _toolDidUpdateHair;
	private bool _swayDidUpdateHair;
	private System.Action threadedActionDelegate;

	private CharacterHairs _characterHairs;
	
	void OnEnable()
	{
		_isDoneThread = true;
	}

	void OnDisable()
	{
		CustomThreadPool.Dispose ();
	}

	public void UpdateActiveTool()
	{
		_updateActiveTool = true;
	}

	public bool IsDoneThread()
	{
		return _isDoneThread;
	}

	void LateUpdate()
	{
		if (_characterHairs == null || _characterHairs != RootBehaviour<Game>.Instance.characterManager.characterInstance.characterHairs) {
			_characterHairs = RootBehaviour<Game>.Instance.characterManager.characterInstance.characterHairs;
		}

		if (_characterHairs.WantsHairMeshUpdate () || _toolDidUpdateHair || _swayDidUpdateHair) {
			_characterHairs.UpdateHairMeshData ();
			_toolDidUpdateHair = false;
			_swayDidUpdateHair = false;
		}

		_isDoneThread = false;
		if (multithreading) {
			if (threadedActionDelegate == null) {
				// Cached so a new delegate is not allocated for every RunAsync call.
				threadedActionDelegate = ThreadedActionDelegate;
			}
			CustomThreadPool.RunAsync(threadedActionDelegate);
		} else {
			// Execute the non-multithreaded code
			ThreadedActionDelegate();
		}
	}

	private void ThreadedActionDelegate()
	{
		try {
			//Placed on the top so when the game changes even if it has to switch scenes it can shutdown the rest
			if (!RootBehaviour<Game>.Instance.changingScene) {
				// Skipped while changingScene is set, in which case IsDoneThread stays false.
				CalculationRoutine ();
			}
		} catch (System.Exception e) {
			// Any exception in the calculation is logged and the application is asked to quit.
			Debug.LogException(e);
			Debug.Log ("Terminating application due to exception in the asynchronous thread.");
			Application.Quit();
		} finally {

		}
	}

	void CalculationRoutine()
	{
		// Update the selected tool when requested.
		if (_updateActiveTool) {
			RootBehaviour<Game>.Instance.toolManager.selectedTool.ThreadedUpdateDelegate ();
			// Tells the next LateUpdate to rebuild the hair mesh data after the tool changed the
			// hair.
			_toolDidUpdateHair = true;
			_updateActiveTool = false;
		}

		// Apply hair simulation.
		_characterHairs.HairUpdate();
		_swayDidUpdateHair = true;

		// Finish calculation.
		_isDoneThread = true;
	}
}
