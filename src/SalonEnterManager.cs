/*
 * Plays the salon entry sequence. Setup hides the character, and late setup records the camera's
 * final pose and a start pose offset from it. Each tick eases the camera from start to end along a
 * shared curve. Timed steps during the tick fade out the overlay, show the GUI dots and back
 * button, show the character and enter the salon stations, each firing once. The sequence stops
 * after the intro duration.
 */
using UnityEngine;

public class SalonEnterManager : SubComponent {
	
	private float _introDuration = 4;
	
	/// <summary>
	/// Seconds after the intro starts; each step time becomes Infinity once fired, so its check
	/// never passes again.
	/// </summary>
	private float _cameraFadeOutTime = 0.05f;
	private float _showBackButtonTime = 0.1f;
	private float _showMovingDotTime = 0.15f;
	private float _showDotsTime = 0.25f;
	private float _characterEnterTime = 1.0f;
	private float _enableStationsTime = 1.5f;
	
	private CharacterManager _characterManager;
	private StationManager _stationManager;
	private CameraManager _cameraManager;
	
	private bool _animatingEnter;
	private float _introAnimationTime;
	private AnimationCurve _introCameraAnimation;
	
	private Vector3 _cameraEndPosition;
	private Vector3 _cameraStartPosition;
	
	private Quaternion _cameraStartRotation;
	private Quaternion _cameraEndRotation;
	
	public override void Setup()
	{
		Game game = Game.Instance;
		_characterManager = game.characterManager;
		_stationManager = game.stationManager;
		_cameraManager = game.cameraManager;
		
		_introCameraAnimation = game.curveManager.enterSalonCameraPan;
		
		_characterManager.characterInstance.HideCharacter();
	}
	
	public override void LateSetup()
	{
		PlayEnter();
	}
	
	public override void Tick()
	{
		if (_animatingEnter) {
			Transform mainCameraTransform = _cameraManager.mainCamera.transform;
			
			float interval = Time.time - _introAnimationTime;
			// The curve output is the blend weight, and unclamped lerps pass any overshoot in the
			// curve on to the camera.
			float percent = _introCameraAnimation.Evaluate(interval);
			
			mainCameraTransform.localPosition = Vector3.LerpUnclamped(_cameraStartPosition, _cameraEndPosition, percent);
			mainCameraTransform.localRotation = Quaternion.LerpUnclamped(_cameraStartRotation, _cameraEndRotation, percent);
			
			if (interval > _cameraFadeOutTime) {
				Game.Instance.guiManager.overlay.FadeOut(null);
                _cameraFadeOutTime = Mathf.Infinity;
			}
			
			if (interval > _showMovingDotTime) {
				Game.Instance.guiManager.ShowMovingDot();
				_showMovingDotTime = Mathf.Infinity;
			}
			
            // The dots' camera weight falls as the camera blends in: percent 0.25 gives weight
            // 0.75.
            Game.Instance.guiManager.dots.SetCameraWeight(1.0f - percent);
            if (interval > _showDotsTime) {
				Game.Instance.guiManager.ShowDots();
				_showDotsTime = Mathf.Infinity;
			}
            
			if (interval > _showBackButtonTime) {
				Game.Instance.guiManager.ShowBackButton();
				_showBackButtonTime = Mathf.Infinity;
			}
			
			if (interval > _characterEnterTime) {
				_characterManager.characterInstance.ShowCharacter();
				_characterEnterTime = Mathf.Infinity;
			}
			
			if (interval > _enableStationsTime) {
				_stationManager.EnterSalon();
				_enableStationsTime = Mathf.Infinity;
			}
			
			if (interval > _introDuration) {
				_animatingEnter = false;
			}
		}
	}
	
	private void PlayEnter()
	{
		_animatingEnter = true;
		_introAnimationTime = Time.time;
		
		_cameraEndPosition = _cameraManager.mainCamera.transform.localPosition;
		_cameraEndRotation = _cameraManager.mainCamera.transform.localRotation;
		
		_cameraStartPosition = _cameraEndPosition;
		float direction = 1;
		// The camera starts one inter-station distance along positive x from its end position.
		_cameraStartPosition.x += direction * _stationManager.stationDragging.interStationDistance;
		
		// The start rotation adds a random yaw of 1 to 5 degrees in the negative direction about
		// the up axis.
		_cameraStartRotation = _cameraEndRotation * Quaternion.AngleAxis(Random.Range(-5f, -1f), Vector3.up);
	}
}
