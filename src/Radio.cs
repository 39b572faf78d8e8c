/*
 * Radio prop that animates to the music beat, slides a track indicator along a rail and, in game,
 * switches tracks on a quick tap. In game it reads tracks, beat and BPM from the music manager and
 * registers a lowest-priority touch delegate. Without a Game instance it reads the main menu audio
 * manager and uses track 0 of 2. Update sets music volume and pan from the camera's distance along
 * x, animates the indicator after a track change, then alternates beat clips.
 */
using UnityEngine;

public class Radio : MonoBehaviour {
	
	private const float TapTime = 0.2f;
	/// <summary>
	/// The value is a squared distance, so volume reaches zero 20 units from the radio along x.
	/// </summary>
	private const float FallOffDistanceSq = 400;
	
	public SAEffect radioOnSound;
	public SAEffect radioOffSound;
	public SAEffect radioTuningSound;	
	
	[SerializeField] private Collider _touchCollider;
		
	[SerializeField] private Animation _animation;
	
	[SerializeField] private Renderer _trackIndicatorRenderer;
	private Material _trackIndicatorMaterial;
	public AnimationCurve trackIndicatorCurve;
	public AnimationCurve trackIndicatorBeatCurve;
	private float _trackAnimationDuration = 10;
	private float _trackAnimationTime;
	private int _trackTargetIt = -1;
	private Vector3 _trackAnimationStartPosition;
	private Vector3 _trackAnimationEndPosition;
	private int _intensityID;
	
	private float _radioBeatOffset;
	private float _prevBeat;
	
	private Game _game;
	private MainMenuManager _mainMenuManager;
	private MusicManager _musicManager;
	
	private AnimationState _upBeatAnimation;
	private AnimationState _downBeatAnimation;
	private float _animationBpm;
	
	[SerializeField] private Collider _trackRailCollider;
	private Bounds _trackRailBounds;
	
	private float _tapDownTime;
	
	void Start() {		
		_game = Game.Instance;
		if (_game != null) {
			_musicManager = _game.musicManager;			
			_musicManager.PlayCurrentTrack();
			
			SimplyTouch.Instance.AddTouchDelegate(OnTouch, STTouchPriority.lowestPriority);
		}
		else {
			_mainMenuManager = MainMenuManager.Instance;			
			
		}
		
		// The last key's time is the curve's length, so the indicator animation runs exactly that
		// long.
		_trackAnimationDuration = trackIndicatorCurve.keys[trackIndicatorCurve.length - 1].time;
		
		// Bounds are read before the collider is disabled, because a disabled collider reports
		// empty bounds.
		_trackRailBounds = _trackRailCollider.bounds;
		_trackRailCollider.enabled = false;
		
		_trackIndicatorMaterial = _trackIndicatorRenderer.material;
		
		_intensityID = Shader.PropertyToID("_Intensity");
		
		_upBeatAnimation = _animation["upBeat"];
		_downBeatAnimation = _animation["downBeat"];
		// The clip's own tempo, counting one upBeat clip length as one beat: a 0.5 second clip
		// gives 120 BPM, so music at 90 BPM sets speed 0.75.
		_animationBpm = (1.0f / _upBeatAnimation.length) * 60;
		
		float bpm = 0;
		if (_game == null) {
			bpm = _mainMenuManager.audioManager.GetBPM();
		}
		else {
			bpm = _game.musicManager.GetBPM();
		}
		_upBeatAnimation.speed = bpm / _animationBpm;
		_downBeatAnimation.speed = _upBeatAnimation.speed;
	}
	void Update() {
		
		if (_game != null && !_game.changingScene) {
			Vector3 cameraPosition = _game.cameraManager.mainCamera.transform.position;
			
			float camX = cameraPosition.x;
			float radioX = transform.position.x;
			float distToX = (camX - radioX) * (camX - radioX);
			// Example: a camera 10 units away gives 100/400 = 0.25, so volume is 0.75 * 0.35 ≈
			// 0.26 and pan is ±0.125.
			float distSqNormalized = distToX / FallOffDistanceSq;
			float fallOffEffect = Mathf.Clamp01(1.0f - distSqNormalized);
			
			float volume = fallOffEffect * 0.35f;
			float pan = (camX < radioX ? -distSqNormalized : distSqNormalized) * 0.5f;
			_musicManager.CurrentSourceVolume = volume;
			_musicManager.CurrentSourcePan = pan;
			
			if (!_musicManager.IsMusicPlaying() && !_animation.IsPlaying("switch")) {
				_animation.Stop();
			}
		}
		
		int currentTrack;
		int trackCount;
		bool isSilentTrack;
		float beat;
		
		if (_game != null) {
			currentTrack = _musicManager.GetCurrentTrack();
			trackCount = _musicManager.GetTrackCount();
			// An index equal to the track count marks the silent track, which places the indicator
			// at the far end of the rail.
			isSilentTrack = currentTrack == trackCount;
			beat = _musicManager.GetBeat();
		}
		else {
			MainMenuAudioManager musicManager = _mainMenuManager.audioManager;
			currentTrack = 0;
			trackCount = 2;
			isSilentTrack = false;
			beat = musicManager.GetBeat(1.0f);
		}
		
		if (_trackTargetIt != currentTrack) {
			_trackTargetIt = currentTrack;
			_trackAnimationTime = 0;
			_trackAnimationStartPosition = _trackIndicatorRenderer.transform.localPosition;
			_trackAnimationEndPosition = _trackAnimationStartPosition;
			// The indicator moves along local z in proportion to the track index: track 1 of 4 on
			// a 2-unit rail goes to z = -0.5.
			_trackAnimationEndPosition.z = -_trackRailBounds.size.x * ((float)_trackTargetIt / (float)trackCount);
		}
		
		if (_trackAnimationTime < _trackAnimationDuration) {
			_trackAnimationTime += Time.deltaTime;
			
			float trackPercent = trackIndicatorCurve.Evaluate(_trackAnimationTime);
			_trackIndicatorRenderer.transform.localPosition = Vector3.LerpUnclamped(_trackAnimationStartPosition, _trackAnimationEndPosition, trackPercent);
			
			float intensity = _trackIndicatorMaterial.GetFloat(_intensityID);		
			// Intensity eases toward 0.5 for silence or 2.0 for music.
			intensity = Mathf.Lerp(intensity, isSilentTrack ? 0.5f : 2.0f, trackPercent);
			_trackIndicatorMaterial.SetFloat(_intensityID, intensity);
		
			// Resetting to -1 makes the beat tracking start fresh once the indicator animation
			// ends.
			_prevBeat = -1;
		}
		else if (!isSilentTrack) {
			if (_prevBeat == -1) {
				_radioBeatOffset = 0;
				_prevBeat = beat;
			}
			else if (beat < _prevBeat) {
				_radioBeatOffset = 1.0f - _radioBeatOffset;
				if (!_animation.IsPlaying("switch")) {
					_animation.CrossFade(_radioBeatOffset == 0.0f ? "upBeat" : "downBeat", 0.1f);
				}
			}
			
			_prevBeat = beat;
		}
	}
	
	void OnDestroy() {
		if (SimplyTouch.Instance != null) {
			SimplyTouch.Instance.RemoveTouchDelegate(OnTouch);
		}
		Destroy(_trackIndicatorMaterial);
		_trackIndicatorMaterial = null;
	}
	
	bool IsTouchingRadio(STTouch touch) {
		RaycastHit hit;
		return touch != null && (Physics.Raycast(touch.ToRay(), out hit, 100)
			&& hit.collider == _touchCollider);
	}
		
	public void OnTouch(System.Collections.Generic.List<STTouch> touches)
	{
		// A release on the radio within TapTime of a press counts as a tap; otherwise a press on
		// the radio starts the tap timer.
		if (Time.time - _tapDownTime < TapTime) {
			STTouch releaseTouch = SimplyTouch.FilterTouch(STTouchState.Release);
			if  (IsTouchingRadio(releaseTouch)) {
				bool wasSilentTrack = _musicManager.IsSilentTrack();
				
				_musicManager.NextTrack();
				_animation.Play("switch");
				
				// The sound follows the transition: into silence plays off, music to music plays
				// tuning, and silence to music plays on.
				if (_musicManager.IsSilentTrack()) {
					AudioManager.PlayEffect(radioOffSound, AudioManager.GetPan(releaseTouch.Position.x));
				}
				else if (!wasSilentTrack) {
					AudioManager.PlayEffect(radioTuningSound, AudioManager.GetPan(releaseTouch.Position.x));
				}
				else {
					AudioManager.PlayEffect(radioOnSound, AudioManager.GetPan(releaseTouch.Position.x));
				}
				
				// Restarts the beat animation at the new track's tempo.
				if (!_musicManager.IsSilentTrack()) {
					_radioBeatOffset = 0;
					_upBeatAnimation.speed = _musicManager.GetBPM() / _animationBpm;
					_downBeatAnimation.speed = _upBeatAnimation.speed;
					_animation.CrossFadeQueued("upBeat", 0.1f);
				}
				
				releaseTouch.Used = true;
			}
		}
		else {
			STTouch pressTouch = SimplyTouch.FilterTouch(STTouchState.Press);
			if (IsTouchingRadio(pressTouch)) {
				_tapDownTime = Time.time;
			}
		}
    }
}
