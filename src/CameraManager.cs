/*
 * Holds a main and a GUI camera, turns off their mouse-event layers on setup, and lets other code
 * replace the main camera or reattach it under a new parent.
 */
using UnityEngine;

// handles all things camera

[System.Serializable]
public class CameraManager : SubComponent
{
	public Camera mainCamera;
	public Camera guiCamera;
	
	public override void Setup()
	{
		if(guiCamera != null)
		{
			guiCamera.eventMask = 0;
		}
		if(mainCamera != null)
			mainCamera.eventMask = 0;
	}
	
	public void SetMainCamera(Camera cam)
	{
		mainCamera = cam;
	}
	
	public void SetMainCameraParent(Transform parent)
	{
		mainCamera.transform.parent = parent;
		mainCamera.transform.localPosition = Vector3.zero;
		mainCamera.transform.localRotation = Quaternion.identity;
		mainCamera.transform.localScale = Vector3.one;
	}
}
