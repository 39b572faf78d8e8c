using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CameraMainMenuMovement : MasterBehaviour
{
	public FromToPosition cameraFromTo;											// the to and from position the maincamera can lerp to
	public FromToPosition lookAtFromTo;											// the to and from position the maincamera can look at

	private MainMenuManager _mainMenuManager;
	private MainMenuCharacterLoader _characterLoader;
	private Camera _mainCam;																// the main camera
	private Transform _mainCamTransform;											// the traqnsform of the main camera
	private Vector3 _cameraPosition;												// the current position the camera should lerp to

	private Vector3 _lookAtPosition;												// the current position the camera be looking at
	
	private float _bobTime;
	public AnimationCurve xBobMoveCurve = new AnimationCurve(new List<Keyframe>(new Keyframe[] {new Keyframe(0f, 0f), new Keyframe(1f, 0f)}).ToArray()); 
	public AnimationCurve yBobMoveCurve = new AnimationCurve(new List<Keyframe>(new Keyframe[] {new Keyframe(0f, 0f), new Keyframe(1f, 0f)}).ToArray()); 
	public float bobTimeSpeed = 0.12f;
	public float bobAreaMultiplier = 0.02f;
	public float cameraMoveSpeed = 1f;
	
	/// <summary>
	/// 0 is the start screen and 1 is character select. Both ends feed FromToPosition.GetPosition,
	/// so the menu starts at character select unless SetToStartScreen is called.
	/// </summary>
	private float _moveTime = 1f;													// the progression between from to and position
	private float _moveTimeTarget = 1f;
	
	private float _bobWeight = 1f;
	
	public override void Setup()
	{
		_mainMenuManager = RootBehaviour<MainMenuManager>.Instance;
		_characterLoader = _mainMenuManager.characterLoader;
		
		_mainCam = _mainMenuManager.cameraManager.mainCamera;							// setup main camera
		_mainCamTransform = _mainCam.transform;
		
		_lookAtPosition = lookAtFromTo.GetPosition(_moveTime);							// get the position we should first look at
		_cameraPosition = cameraFromTo.GetPosition(_moveTime);							// get the position the camera should be looking
	}
	
	public override void Tick()
	{
		// Steps toward the target at cameraMoveSpeed per second and clamps to 0..1. At speed 1 a
		// full switch takes one second; an equal target leaves it alone.
		if (_moveTimeTarget > _moveTime)
		{
			_moveTime = Mathf.Min(_moveTime + Time.deltaTime * cameraMoveSpeed, 1f);
		}
		else if (_moveTimeTarget < _moveTime)
		{
			_moveTime = Mathf.Max(_moveTime - Time.deltaTime * cameraMoveSpeed, 0f);
		}
		
		// On this path the character's Z scale follows the move progress, and the far clip is cut
		// to 5.5 only once the camera has fully reached character select.
		if(SingleBehaviour<HS3LockFilterManager>.Instance.hasTegraProblems)
		{
			_characterLoader.SetCharacterScaleZ(_moveTime);
			if(Mathf.Approximately(_moveTime, 1f))
				_mainCam.farClipPlane = 5.5f;
			else
				_mainCam.farClipPlane = 20f;
		}

		_cameraPosition = cameraFromTo.GetPosition(_moveTime);						// get the position the camera should be lerped to
		_lookAtPosition = lookAtFromTo.GetPosition(_moveTime);						// get the position the camera should look at
		
		// Wraps into 0..1 because the bob curves are keyed over 0..1. At speed 0.12 one bob cycle
		// lasts about 8.3 seconds.
		_bobTime = (_bobTime + Time.deltaTime * bobTimeSpeed) % 1;					// do some time based bobbing on the lookat position
		Vector3 bobAdd = Vector3.zero;
		if(_bobWeight > 0f)
		{
			bobAdd.x = xBobMoveCurve.Evaluate(_bobTime) * bobAreaMultiplier * _bobWeight;
			bobAdd.y = yBobMoveCurve.Evaluate(_bobTime) * bobAreaMultiplier * _bobWeight;
		}
		
		// The bob only shifts the look-at target and never the camera position. With the default
		// flat curves the offset is zero.
		Vector3 direction = _lookAtPosition + bobAdd - _cameraPosition;
		
		// Up is blended between the two anchors, so the view can roll during the move. If
		// direction is zero, LookRotation has nothing to aim at.
		Quaternion lookAtRotation = Quaternion.LookRotation(direction, cameraFromTo.GetUpwards(_moveTime));
		_mainCamTransform.rotation = lookAtRotation;								// apply the rotation to the camera
		_mainCamTransform.position = _cameraPosition;								// apply the position to the camera
	}
	
	public void GotoStartScreen()
	{
		_moveTimeTarget = 0f;
	}
	
	public void GotoCharacterSelect()
	{
		_moveTimeTarget = 1f;
	}
	
	/// <summary>
	/// The SetTo methods snap without gliding. The Goto methods only change the target, and Tick
	/// glides toward it.
	/// </summary>
	public void SetToStartScreen()
	{
		_moveTime = 0f;
		_moveTimeTarget = 0f;
	}
	
	public void SetToCharacterSelect()
	{
		_moveTime = 1f;
		_moveTimeTarget = 1f;
	}
	
	
}

[System.Serializable]
public class FromToPosition
{
	public Transform from;																// the from position
	public Transform to;																// the to position
	/// <summary>
	/// Maps move time to the lerp factor. The default flat curve at 1 keeps the position at "to"
	/// for any time, so the curve must be edited to get any motion.
	/// </summary>
	public AnimationCurve timeCurve = new AnimationCurve(new List<Keyframe>(new Keyframe[] {new Keyframe(0f, 1f), new Keyframe(1f, 1f)}).ToArray()); 
																						// the time curve determining when time should be distributed from position to position
	
	public Vector3 GetPosition(float time)
	{
		return Vector3.Lerp(from.position, to.position, timeCurve.Evaluate(time));		// get the position between the from to position
	}
	
	public Vector3 GetUpwards(float time)
	{
		return Vector3.Lerp(from.up, to.up, timeCurve.Evaluate(time));					// get up direction between from to position
	}
}
