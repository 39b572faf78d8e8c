/*
 * Plays the title-screen song on its own AudioSource, created in LateSetup, with the clip and
 * tempo taken in Setup from the first entry of startScreenSongSelector. Tick drives the time-based
 * volume fades started by PlaySong, StopSong and SetTargetVolume, stops the song once a stop fade
 * reaches zero, and advances a smoothed song clock used by GetBeat. The stop position is kept in a
 * static field so a later PlaySong resumes near it.
 */
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// General managing class for sounds and music in the main menu scene. Mainly manages
/// the background theme and its fading based on the current muting setting.
/// </summary>
[System.Serializable]
public class MainMenuAudioManager : SubComponent
{
	[System.NonSerialized]
	public AudioClip startScreenSong;

	AudioSource _songSource;

	public AppContentSelector startScreenSongSelector;

	public AudioMixerGroup mixer;

	public AudioMixerSnapshot startScreenSnapshot;

	public AudioMixerSnapshot characterSelectSnapshot;

	public SAEffect titleAppearSound;
	float _volumeOnStartFade;
	float _targetVolume;
	float _fadeTime;
	float _timeCalledFade;
	float _songBPM = 115.0f;
	float _songMaxVolume = 0.9f;
	float _waitForPlayStartTime = 1.2f;
	float _timeEntered;
	bool _cameFromIntro = true;
	float _smoothSongTime;
	bool _musicEnabled;
	bool _stopSong;
	bool _fade;

	/// <summary>
	/// Static, so it outlives this instance and carries the song position into the next PlaySong.
	/// </summary>
	[SerializeField]
	static float _timeInClip;

	public override void Setup()
	{
		_timeEntered = Time.time;

		RadioMusic startScreenData = startScreenSongSelector.content<MusicListContent>().music[0];

		startScreenSong = startScreenData.clip;
		_songBPM = startScreenData.bpm;
	}

	public override void LateSetup()
	{
		_musicEnabled = MusicManager.CheckMusicEnabled();

		// True when the previous level index is lower than the current one. In that case the title
		// sound plays and the song starts at full volume after a 1.2 second wait; otherwise it
		// fades in over one second.
		_cameFromIntro = SharedGameState.previousLoadedLevel < Application.loadedLevel;

		_songSource = new GameObject("MusicSource", typeof(AudioSource)).GetComponent<AudioSource>();

		_songSource.clip = startScreenSong;

		_songSource.loop = true;

		_songSource.spatialBlend = 0.0f;

		_songSource.outputAudioMixerGroup = mixer;

		_songSource.playOnAwake = false;

		_songSource.volume = _cameFromIntro ? _songMaxVolume : 0.0f;

		if (_musicEnabled && !_cameFromIntro) {
			PlaySong(1.0f);
		}

		if (_cameFromIntro) {
			AudioManager.PlayEffect(titleAppearSound);
		}
	}

	public override void Tick()
	{
		if (_musicEnabled && _cameFromIntro) {
			if (Time.time >= _timeEntered + _waitForPlayStartTime) {
				PlaySong(0.0f);

				_cameFromIntro = false;
			}
		}

		if (_fade) {
			// Progress runs from 0 at the fade call to 1 after _fadeTime; Clamp01 keeps the volume
			// in range.
			float newVolume = Mathf.Lerp(_volumeOnStartFade, _targetVolume, (Time.time - _timeCalledFade) / _fadeTime);

			_songSource.volume = Mathf.Clamp01(newVolume);

			// end fading when given target is reached
			if (Mathf.Approximately(_songSource.volume, _targetVolume)) {
				_fade = false;
			}
		}

		// Only a fade begun by StopSong stops playback, and only once the volume reaches its zero
		// target.
		if (_stopSong && Mathf.Approximately(_songSource.volume, _targetVolume)) {
			_timeInClip = _songSource.time;
			_songSource.Stop();
			_stopSong = false;
		}

		_smoothSongTime += Time.deltaTime;
	}

	public void OnPause(bool pauseState)
	{
		if (!Application.isPlaying) {
			return;
		}

		// Only on resume: a changed music setting fades the song in or out over 0.1 seconds.
		if (!pauseState) {
			if (_songSource == null)
				return;

			bool trackShouldBePlaying = MusicManager.CheckMusicEnabled();

			if (trackShouldBePlaying != _musicEnabled) {
				_musicEnabled = trackShouldBePlaying;

				if (_musicEnabled) {
					PlaySong(0.1f);
				}
				else {
					StopSong(0.1f);
				}
			}
		}
	}

	void PlaySong(float fadeInTime = 0.0f)
	{
		_targetVolume = _songMaxVolume;
		_timeCalledFade = Time.time;
		_fadeTime = fadeInTime;
		_volumeOnStartFade = _songSource.volume;

		if (!_songSource.isPlaying) {
			// We have to jump in the clip, this method will fix the position because of loops
			_songSource.time = _timeInClip % (startScreenSong.length - 3.0f);
			_songSource.Play();
		}

		_fade = fadeInTime > 0.0f;

		if (!_fade) {
			_songSource.volume = _songMaxVolume;
		}

		// Resyncs the beat clock to the real clip position; Tick then advances it by frame time.
		_smoothSongTime = _songSource.time;
	}

	public void StopSong(float fadeOutTime = 0.0f)
	{
		if (!_songSource.isPlaying) return;

		_timeCalledFade = Time.time;
		_volumeOnStartFade = _songSource.volume;
		_targetVolume = 0.0f;
		_fadeTime = fadeOutTime;

		_stopSong = true;
		_fade = true;
	}

	/// <summary>
	/// Starts a fade that uses the start time and volume recorded by the last PlaySong or StopSong;
	/// the target never exceeds the song's maximum.
	/// </summary>
	public void SetTargetVolume(float targetVolume)
	{
		_targetVolume = Mathf.Min(targetVolume, _songMaxVolume);
		_fade = true;
	}

	public float GetBPM()
	{
		return _songBPM;
	}

	public float GetBeat(float beatScale = 1.0f)
	{
		// At 115 BPM one beat is 60/115 ≈ 0.522 s, so with _smoothSongTime at 1.0 the result is
		// about 0.917; a beatScale of 2 measures in two-beat spans.
		float beatDuration = (1.0f / (_songBPM / 60.0f)) * beatScale;

		return (_smoothSongTime % beatDuration) / beatDuration;
	}

	public bool GetMusicEnabled()
	{
		return _musicEnabled;
	}

	public int GetTrack()
	{
		// Returns 0 while the target volume is non-zero and 1 once it is zero.
		return _targetVolume != 0 ? 0 : 1;
	}
}
