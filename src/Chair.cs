/*
 * Moves and rotates a chair every late frame. It lowers the chair with a curve while the current
 * station is a shower and raises it when the station changes, and otherwise bobs it with the
 * station's drag velocity. While the character's entry animation runs, it turns the chair toward
 * its sit-down rotation as the character nears, then follows the character's vertical drop. It
 * then slides the chair onto the character's x and parents it to the character root. Setup must
 * run before LateTick because it caches every reference LateTick reads and registers the chair on
 * the character.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class Chair : MasterBehaviour
{
	private StationManager _stationManager;
	public Transform _chair;

	private Character _character;
	private bool _inShower;
	private bool _characterEntering = true;
	private float _prevCharacterY;
	private bool _doingCharacterSitDown;
	private bool _correctingChairDisplacement;
	private Quaternion _chairSitDownRotation;
	private Quaternion _chairStartRotation;

	private float _animationTime;
	private AnimationCurve _animationCurve;
	private float _animationDuration;
	private float _startAnimationDelay;
	private Vector3 _startingPosition;
	private Vector3 _finalPosition;
	private Vector3 _raisedPosition;
	private Vector3 _loweredPosition;

	[NonSerialized] private AudioHub _audioHub;

	private float _chairSoundDelayTime;
	private ChairSoundState _chairSoundState;
	private SAEffect _chairSound;
	
	public override void Setup()
	{
		_stationManager = Game.Instance.stationManager;

		_raisedPosition = transform.localPosition;
		// The lowered rest position is 0.3 units below the raised one.
		_loweredPosition = _raisedPosition - Vector3.up * 0.3f;
		_character = Game.Instance.characterManager.characterInstance;
		_audioHub = Game.Instance.audioManager.audioHub;

		_chairSitDownRotation = _chair.transform.rotation;
		// The chair starts turned a random 20 to 40 degrees off its sit-down rotation around up,
		// and LateTick turns it back as the character approaches.
		_chairStartRotation = _chairSitDownRotation * Quaternion.AngleAxis(Random.Range(-20f, -40f), Vector3.up);
		_chair.transform.rotation = _chairStartRotation;

		_character.chair = this;
	}

	private float _vel;

	public void LateTick()
	{
		var stationInfo = _stationManager.station;
		var lowerChair = stationInfo.type == StationType.Shower;

		// A shower station does not count as arrived while a drag is in progress and its relative
		// position is below 0.999999.
		if (lowerChair && _stationManager.stationDragging.IsDragging() && _stationManager.stationDragging.GetStationRelativePosition() < 0.999999f)
		{
			lowerChair = false;
		}

		if (lowerChair)
		{
			// Animation, curve and sound are set up only on the transition into the shower, not on
			// every frame spent there.
			if (!_inShower)
			{
				_startingPosition = trans.localPosition;
				_finalPosition = _loweredPosition;
				_animationCurve = Game.Instance.curveManager.lowerChair;

				_animationTime = 0;
				// The animation lasts until the time of the curve's last key.
				_animationDuration = _animationCurve.keys[_animationCurve.length - 1].time;
				_startAnimationDelay = Random.Range(0.2f, 0.5f); 
				
				_chairSoundState = ChairSoundState.Play;
				_chairSound = _audioHub.chairLowered;
				// The sound delay equals the start delay but is compared against animation time,
				// which only starts after the delay. For example, a 0.3 s delay plays the sound
				// 0.3 s into the animation.
				_chairSoundDelayTime = _startAnimationDelay;

				_inShower = true;
			}
		}
		else
		{
			if (_inShower)
			{
				_startingPosition = trans.localPosition;
				_finalPosition = _raisedPosition;
				_animationCurve = Game.Instance.curveManager.raiseChair;

				_animationTime = 0;
				_startAnimationDelay = 0;
				_animationDuration = _animationCurve.keys[_animationCurve.length - 1].time;

				_chairSoundState = ChairSoundState.Play;
				_chairSound = _audioHub.chairRaised;
				_chairSoundDelayTime = 0;

				_inShower = false;
			}
		}

		// During the start delay the animation time does not advance, so the chair holds its
		// position.
		if (_startAnimationDelay > 0)
		{
			_startAnimationDelay -= Time.deltaTime;
		}
		else if (_inShower || _animationTime < _animationDuration)
		{
			// Zeroing _vel makes the rolling volume at the end zero, so no rolling sound plays
			// during the raise or lower animation.
			_vel = 0;
			

			_animationTime += Time.deltaTime;
			if (_animationTime < _animationDuration)
			{
				transform.localPosition = Vector3.LerpUnclamped(_startingPosition, _finalPosition,
					_animationCurve.Evaluate(_animationTime));

				if (_chairSoundState == ChairSoundState.Play && _animationTime >= _chairSoundDelayTime)
				{
					AudioManager.PlayEffect(_chairSound);
					_chairSoundState = ChairSoundState.DidPlay;
				}
			}
			else
			{
				transform.localPosition = _finalPosition;
			}
		}
		else
		{
			// The per-frame drag velocity is divided by delta time and smoothed toward min(vel /
			// 10, 2). The moveChair curve maps the result to a drop between 0 and -0.07. For
			// example, vel 5 gives a target of 0.5.
			var vel = _stationManager.stationDragging.velocity / Time.deltaTime;
			_vel = Mathf.Lerp(_vel, Mathf.Min(vel / 10, 2), Time.deltaTime * 8);
			transform.localPosition = _raisedPosition + Vector3.up * Mathf.LerpUnclamped(0, -0.07f, Game.Instance.curveManager.moveChair.Evaluate(_vel));
		}

		// Entry handling waits until half a second after level load.
		if (_characterEntering && Time.timeSinceLevelLoad > 0.5f)
		{
			if (!_character.characterAnimation.isEntering)
			{
				_characterEntering = false;
			}
			else
			{
				var characterLocalPosition = _character.characterAnimation.root.transform.localPosition;
				var characterY = characterLocalPosition.y;

				var chairPosition = _chair.transform.position;
				var characterPosition = _character.characterAnimation.root.transform.position;
				var distX = Mathf.Abs(chairPosition.x - characterPosition.x);

				if (distX < 1f)
				{
					// The blend factor is (distX - 0.2) / 0.4, and Quaternion.Lerp clamps it. At
					// distX 0.2 or less the chair is fully at the sit-down rotation, at 0.6 or
					// more at the start rotation, and at 0.4 halfway between.
					_chair.transform.rotation = Quaternion.Lerp(_chairSitDownRotation, _chairStartRotation, (distX - 0.2f) / 0.4f);
				}

				if (!_doingCharacterSitDown && characterY <= 0f && distX < 0.1f)
				{
					_doingCharacterSitDown = true;
					_correctingChairDisplacement = true;
					// _prevCharacterY starts at 0, so the first step moves the chair by the
					// character's full current y.
					_prevCharacterY = 0;
				}

				if (_doingCharacterSitDown)
				{
					// Each frame the chair's world y shifts by the change in the character's local
					// y, so it follows the sit-down motion.
					_chair.transform.position += Vector3.up * (characterY - _prevCharacterY);
					_prevCharacterY = characterY;
				}
			}
		}

		if (_correctingChairDisplacement)
		{
			var tPos = _chair.transform.position;
			var characterX = _character.characterAnimation.root.position.x;
			// The chair's x closes on the character's x at 10 units per second.
			tPos.x = Mathf.MoveTowards(tPos.x, characterX, Time.deltaTime * 10);
			_chair.transform.position = tPos;

			// Exact equality is reached because MoveTowards returns the target once it is within
			// one step. The chair is parented only after entering ends, and its local x is zeroed
			// so it stays centred under the root.
			if (tPos.x == characterX && !_characterEntering)
			{
				_correctingChairDisplacement = false;
				_chair.transform.parent = _character.characterAnimation.root;
				tPos = _chair.transform.localPosition;
				tPos.x = 0;
				_chair.transform.localPosition = tPos;
			}
		}

		// The rolling sound scales with _vel. For example, _vel 0.1 gives volume 0.6 and pitch
		// 1.04.
		var maxVolume = Mathf.Clamp01(_vel * 6);
		if (!Mathf.Approximately(maxVolume, 0))
		{
			var pitch = 1 + Mathf.Clamp01(_vel) * 0.4f;
			_audioHub.PlayChairRolling(maxVolume, pitch);
		}
	}

	private enum ChairSoundState
	{
		WaitForQueue,
		Play,
		DidPlay
	}
}
