/*
 * Camera button for the photo tool. Press records the touch and plays the touch-in animation. Each
 * station update raycasts that touch against the collider and cross-fades in/out as the finger
 * crosses the edge. A release over the button calls OnReleaseTouch, which registers OnTouch at
 * highest priority and plays "Capture". The protected methods marked as passive events capture the
 * screenshot, enable dismissal and finally remove the delegate. While the delegate is registered,
 * a release dismisses the photo once SetReadyForPutAwayPhoto has run.
 */
using UnityEngine;

public class ToolGUIPhoto : ToolGUI 
{
	public bool takingPhoto { get; private set; }
	public bool presentingPhoto { get; private set; }

	[SerializeField] private Camera _captureCamera;
	[SerializeField] private Camera _previewCamera;
	[SerializeField] private Material _photoMaterial;
	[SerializeField] private Texture2D _watermarkTexture;

	private ToolPhoto _photoTool;
	private bool _canPutPhotoAway;
	private Animator _animator;
	private STTouch _touch;
	private bool _touchOverGUI = false;

#region implemented abstract members of ToolGUI
	
	public override void Setup ()
	{
		base.Setup ();

		_photoTool = Game.Instance.toolManager.ToolTypeToTool(ToolType.Photo) as ToolPhoto;
		_animator = GetComponent<Animator>();

		takingPhoto = false;
		presentingPhoto = false;

		// Publishes this instance on Game.Instance.photoGUI.
		Game.Instance.photoGUI = this;
	}
	
#endregion
	
	//passive events reciving
	protected void TriggerCameraAnimation()
	{
		PlayAnimationIfExists(newToolAnimation, "takePhoto", AnimationPlayMode.PlayQueued);
		AudioManager.PlayEffect(_photoTool.printPolaroidSound);
		AudioManager.PlayEffect(_photoTool.polaroidBigAppearSound);
	}

	//passive events reciving
	protected void SetReadyForPutAwayPhoto()
	{
		_canPutPhotoAway = true;
	}

	protected void CapturePhoto()
	{
		_photoTool.CapturePhoto(_captureCamera, _watermarkTexture);
		// Must follow the capture so the material shows the new screenshot.
		_photoMaterial.mainTexture = _photoTool.Screenshot;
	}

	protected void AllowTouchesAgain()
	{
		// Undoes the registration made in OnReleaseTouch and clears both flags.
		SimplyTouch.Instance.RemoveTouchDelegate(OnTouch);
		presentingPhoto = false;
		takingPhoto = false;
	}

	public void DismissPhoto()
	{
		if(_canPutPhotoAway)
		{
			// Cleared first, so repeated calls play PutAway and its sound only once.
			_canPutPhotoAway = false;
			_animator.Play("PutAway");
			AudioManager.PlayEffect(_photoTool.polaroidBigRemoveSound);
		}
	}

	public void OnTouch(System.Collections.Generic.List<STTouch> touches)
	{
		if(_canPutPhotoAway)
		{
			var t =SimplyTouch.FilterTouch(STTouchState.Release, false);
			if(t != null)
				DismissPhoto();
		}

		// Empties the received list on every call, whether or not the photo is dismissed.
		touches.Clear();
	}

	public override void Press (STTouch touch)
	{
		if(touch != null)
		{
			_touch = touch;
			_touchOverGUI = true;
			
			takingPhoto = true;
			
			_animator.Play("OnTouchIn");
			AudioManager.PlayEffect(_photoTool.touchInSound);
		}

		base.Press(touch);
	}
		
	public override void OnStationEnd()
	{
		base.OnStationEnd();

		if(_touch != null)
		{
			_animator.Play("OnTouchOut");
			AudioManager.PlayEffect(_photoTool.touchOutSound);
			
			_touch = null;
			takingPhoto = false;
			presentingPhoto = false;
		}
	}
		
	public override void OnStationUpdate ()
	{
		base.OnStationUpdate ();
		
		if(_touch != null)
		{
			RaycastHit hit;
			// Hits count only within 10 units along the touch ray.
			bool boundToRay = collider.Raycast(_touch.ToRay(), out hit, 10f);
						
			if(_touch.State == STTouchState.Release)
			{
				_touch = null;
				
				if(boundToRay)
					OnReleaseTouch();
				else
					takingPhoto = false;
			}
			else if(boundToRay != _touchOverGUI)
			{
				_touchOverGUI = boundToRay;
				_animator.CrossFade(!_touchOverGUI ? "OnTouchOut" : "OnTouchIn", 0.3f);
				AudioManager.PlayEffect(!_touchOverGUI ? _photoTool.touchOutSound : _photoTool.touchInSound);
			}
		}
	}

	public void OnReleaseTouch()
	{
		// Guards against registering the delegate twice while a photo is already shown.
		if(!presentingPhoto)
		{
			_canPutPhotoAway = false;
			presentingPhoto = true;
			
			SimplyTouch.Instance.AddTouchDelegate(OnTouch, STTouchPriority.highestPriority);
			
			_animator.Play("Capture");
			AudioManager.PlayEffect(_photoTool.takePhotoSound);
		}
	}
}
