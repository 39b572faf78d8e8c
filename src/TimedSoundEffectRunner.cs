using UnityEngine;

/// <summary>
/// Plays a character's timed entrance sounds. Run is called each frame while the entrance runs;
/// the first call starts the clock, and each effect plays once when its time has come. The sounds
/// are the salon's AudioHub ones for each TimedSoundEffectType.
/// </summary>
public class TimedSoundEffectRunner
{
	CharacterTimedSoundEffects _effects;
	bool[] _played;
	float _startTime = -1f;

	public TimedSoundEffectRunner(CharacterTimedSoundEffects effects)
	{
		_effects = effects;
		_played = new bool[effects.effects.Length];
	}

	public void Run()
	{
		if (_startTime < 0f) {
			_startTime = Time.time;
		}
		float elapsed = Time.time - _startTime;
		for (int i = 0; i < _played.Length; i++) {
			if (!_played[i] && elapsed >= _effects.effects[i].time) {
				_played[i] = true;
				AudioManager.PlayEffect(Sound(_effects.effects[i].type));
			}
		}
	}

	static SAEffect Sound(TimedSoundEffectType type)
	{
		AudioHub audioHub = RootBehaviour<Game>.Instance.audioManager.audioHub;
		switch (type) {
		case TimedSoundEffectType.Sit:
			return audioHub.sitSound;
		case TimedSoundEffectType.Jump:
			return audioHub.jumpSound;
		case TimedSoundEffectType.Land:
			return audioHub.landingSound;
		default:
			return audioHub.footstepSounds;
		}
	}
}
