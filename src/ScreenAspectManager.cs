/*
 * Measures the world-space width of the main camera's view 10 units deep and turns it into a width
 * multiplier clamped between 1 and 1.11, plus that multiplier mapped onto 0 to 1.
 */
using UnityEngine;

// gets the viewport width of the camera frustum at a distance of 10
[System.Serializable]
public class ScreenAspectManager : SubComponent
{
	private float _leftmostCameraFrustum;
	private float _rightmostCameraFrustum;
	[System.NonSerialized]
	private CameraManager _cameraManager;
	
	private float _minAspectMultiplier = 1f;	
	private float _maxAspectMultiplier = 1.11f;
	
	private float _minDeviceWidth = 2.496248f;
	private float _maxdeviceWidth = 3.325422f;
	
	public override void Init()
	{
		if(!Application.isPlaying)
			return;
		
		// Uses the Game's camera manager when a Game exists, otherwise the main menu's.
		_cameraManager = RootBehaviour<Game>.Instance == null ? RootBehaviour<MainMenuManager>.Instance.cameraManager : RootBehaviour<Game>.Instance.cameraManager;
		SetTotalViewportWidth();		
	}
	
	public void SetTotalViewportWidth()
	{
		_leftmostCameraFrustum = _cameraManager.mainCamera.ViewportToWorldPoint(new Vector3(0f, 0f, 10f)).x;
		_rightmostCameraFrustum = _cameraManager.mainCamera.ViewportToWorldPoint(new Vector3(1f, 0f, 10f)).x;
	}
	
	public float GetTotalViewportWidthMultiplier()
	{
		return Mathf.Clamp((_rightmostCameraFrustum - _leftmostCameraFrustum)/_minDeviceWidth, _minAspectMultiplier, _maxAspectMultiplier);
	}
	
	public float GetTotalViewportWidthNormalized()
	{
		// A width 1.055 times the minimum gives multiplier 1.055 and normalized (1.055 - 1) / 0.11
		// = 0.5.
		return (GetTotalViewportWidthMultiplier() - _minAspectMultiplier)/(_maxAspectMultiplier - _minAspectMultiplier);
	}
}
