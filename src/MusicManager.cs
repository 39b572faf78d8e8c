/*
 * Plays radio music from a list on two AudioSources added to the main camera, crossfading when the
 * clip changes and fading both out on request. Tracks 0 to Length-1 are songs, index Length is a
 * silent slot reached by fading out, and Length+1 wraps back to 0. The current track and each
 * track's sample position are static, so they carry over into the next instance. Fade state lives
 * in fadeStartTime, which is negative infinity when idle, and fadeOutDuration, which is positive
 * for a full fade-out and negative for a crossfade; Tick advances whichever fade is running. Init
 * fills the track list and must run before Setup.
 */
using UnityEngine;
using System;

[Serializable]
public class MusicManager : SubComponent
{
	public AppContentSelector radioMusicListSelector;

	RadioMusic[] _radioMusic;

	public float Pan;
	public float Volume;
	public float CrossfadeTime;

	/// <summary>
	/// source is the one heard now; fadeFrom holds the previous clip during a crossfade.
	/// </summary>
	AudioSource source, fadeFrom;

	bool musicEnabled;

	float fadeOutSourceStartVolume, fadeOutFadeFromStartVolume;

	float fadeStartTime = float.NegativeInfinity;

	float fadeOutDuration = -1f;

	static int currentTrack;

	static int[] currentTrackPosition;

	//==================================================================================================================
	//---------------------------------------
	// PUBLIC API

	public override void Init()
	{
		// The track list is only loaded in play mode.
		if (Application.isPlaying) {
			_radioMusic = radioMusicListSelector.content<MusicListContent>().music;
		}
	}

	/// <summary>
	/// Returns the index of the currently playing track.
	/// </summary>
	public int GetCurrentTrack()
	{
		return currentTrack;
	}

	public int GetTrackCount()
	{
		return _radioMusic.Length;
	}

	public void PlayCurrentTrack()
	{
		// Nothing plays on the silent slot.
		int lastSong = _radioMusic.Length;
		int silentSong = lastSong + 1;

		if (currentTrack != lastSong && currentTrack != silentSong) {
			PlayClip(_radioMusic[currentTrack].clip, currentTrackPosition[currentTrack]);
		}
	}

	public void RememberCurrentTrackPosition()
	{
		int lastSong = _radioMusic.Length;
		int silentSong = lastSong + 1;

		if (currentTrack != lastSong && currentTrack != silentSong) {
			// Allocated lazily so there is a slot per track even if Setup has not created the
			// array.
			if (currentTrackPosition == null) {
				currentTrackPosition = new int[_radioMusic.Length];
			}

			currentTrackPosition[currentTrack] = source.timeSamples;
		}
	}

	/// <summary>
	/// Returns a value from 0 to 1, indicating the current position in the beat. 
	/// </summary>
	public float GetBeat()
	{
		// At 120 BPM a beat is 0.5 s, so a source.time of 1.2 gives 0.4; the silent slot gives 0.
		if (currentTrack < _radioMusic.Length && currentTrack >= 0) {
			float beats = _radioMusic[currentTrack].bpm;
			float beatTime = 1 / (beats / 60.0f);
			return (source.time % beatTime) / beatTime;
		}
		return 0.0f;
	}

	public float GetBPM()
	{
		// The silent slot reports 0 BPM.
		if (currentTrack == _radioMusic.Length)
			return 0.0f;
		else
			return _radioMusic[currentTrack].bpm;
	}

	public void NextTrack()
	{
		int lastSong = _radioMusic.Length;
		int silentSong = lastSong + 1;

		if (currentTrack != lastSong && currentTrack != silentSong) {
			currentTrackPosition[currentTrack] = source.timeSamples;
		}

		// With 3 songs the order is 0, 1, 2, then 3, which fades out to silence; the next call
		// reaches 4, which wraps to 0.
		currentTrack++;

		// play the last, empty track and don't really change to next -- should fade out old one

		if (currentTrack == lastSong) {
			StartFadeOut(CrossfadeTime);
		}
		else {
			if (currentTrack == silentSong)
				currentTrack = 0;

			PlayClip(_radioMusic[currentTrack].clip, currentTrackPosition[currentTrack]);
		}
	}

	//==================================================================================================================
	//---------------------------------------
	// INTERNAL


	void SwapSources()
	{
		AudioSource swap = fadeFrom;
		fadeFrom = source;
		source = swap;
	}

	/// <summary>
	/// Swaps sources so the old one fades out and the new one starts silent; a running full
	/// fade-out gives way to this crossfade.
	/// </summary>
	void StartCrossfade()
	{
		// A full fade-out in progress is cancelled, which turns the fade state into a crossfade.
		if (DoingFadeOut()) {
			fadeOutDuration = -1f;
		}
		SwapSources();

		fadeStartTime = Time.time;

		// The newly current source starts silent; CrossFade raises it and lowers fadeFrom.
		source.volume = 0f;
	}

	bool DoingCrossfade()
	{
		return !float.IsNegativeInfinity(fadeStartTime) && fadeOutDuration < 0f;
	}

	bool DoingFadeOut()
	{
		return !float.IsNegativeInfinity(fadeStartTime) && fadeOutDuration > 0f;
	}

	bool CrossFade()
	{
		if (!DoingCrossfade()) {
			return false; // no transition, already done or never used at all
		}

		// With CrossfadeTime 2 and 1 s elapsed, progress is 0.5 and both sources sit at half of
		// Volume; past 0.99 it snaps to the end state and goes idle.
		float progress = (Time.time - fadeStartTime) / CrossfadeTime;

		if (progress > 0.99f) {
			fadeFrom.Stop();
			source.volume = Volume;
			fadeStartTime = float.NegativeInfinity;
		}
		else {
			fadeFrom.volume = Mathf.Lerp(Volume, 0f, progress);
			source.volume = Mathf.Lerp(0f, Volume, progress);
		}

		return true; // fading
	}

	bool FadeOut()
	{
		if (!DoingFadeOut()) {
			return false; // no transition, already done or never used at all
		}

		// Both sources fall to 0 from the volumes recorded in StartFadeOut and are stopped near
		// the end.
		float progress = (Time.time - fadeStartTime) / fadeOutDuration;

		if (progress > 0.99f) {
			source.Stop();
			fadeFrom.Stop();
			fadeStartTime = float.NegativeInfinity;
			fadeOutDuration = -1f;
		}
		else {
			fadeFrom.volume = Mathf.Lerp(fadeOutFadeFromStartVolume, 0f, progress);
			source.volume = Mathf.Lerp(fadeOutSourceStartVolume, 0f, progress);
		}

		return true; // fading
	}

	void PlayClip(AudioClip selectedMusic, int playFromSamplePosition = 0)
	{
		if (!musicEnabled) {
			return;
		}

		// The same clip is resumed where it is, ignoring playFromSamplePosition.
		if (selectedMusic == source.clip) {
			if (!source.isPlaying) {
				source.Play();
			}
			return;
		}


		// Play clip
		if (source.clip != null) {
			// No crossfade for the first clip, which starts at the volume set by InitSource.
			StartCrossfade();
		}

		source.clip = selectedMusic;
		source.timeSamples = playFromSamplePosition;
		source.Play();
	}

	void InitSource(AudioSource src)
	{
		src.volume = Volume;
		src.loop = true;
	}

	//==================================================================================================================
	//---------------------------------------
	// LIFECYCLE

	public override void Setup()
	{
		// Relies on Init having loaded _radioMusic; both sources loop at Volume.
		source = Game.Instance.cameraManager.mainCamera.gameObject.AddComponent<AudioSource>();
		fadeFrom = Game.Instance.cameraManager.mainCamera.gameObject.AddComponent<AudioSource>();
		InitSource(source);
		InitSource(fadeFrom);

		musicEnabled = MusicManager.CheckMusicEnabled();

		if (currentTrackPosition == null)
		{
			// On the first run only, track 0 starts at a random sample between 20% and 80% of its
			// length: a clip of 1,000,000 samples starts from 200,000 up to just below 800,000.
			currentTrackPosition = new int[_radioMusic.Length];

			// if we start fresh then randomize first audio position
			int startFrom = UnityEngine.Random.Range(Mathf.RoundToInt(_radioMusic[0].clip.samples * 0.2f), Mathf.RoundToInt(_radioMusic[0].clip.samples * 0.8f));
			currentTrackPosition[0] = startFrom;
		}
	}

	public static bool CheckMusicEnabled()
	{
		// A missing key counts as enabled; only a stored 0 mutes.
		bool audioMuted = PlayerPrefs.HasKey("music_enabled") && PlayerPrefs.GetInt("music_enabled") == 0;

        return !audioMuted;
	}

	public void OnPause(bool pauseStatus)
	{
		if (!pauseStatus) {
			// Check if music enabled status changed. If music got disabled, stop the current track.

			bool musicIsEnabled = CheckMusicEnabled();

			// Disabling stops playback at once; enabling does not restart a track here.
			if (musicEnabled && !musicIsEnabled) {
				Stop();
			}

			musicEnabled = musicIsEnabled;
		}
	}

	public bool IsMusicPlaying()
	{
		return musicEnabled && source != null && source.isPlaying;
	}

	public bool IsSilentTrack()
	{
		return (currentTrack >= _radioMusic.Length);
	}

	void Stop()
	{
		fadeOutDuration = -1;
		fadeStartTime = float.NegativeInfinity;

		source.Stop();
		fadeFrom.Stop();
	}

	public void StartFadeOut(float fadeOutDuration)
	{
		// A zero or negative duration is ignored and leaves playback as it is.
		if (fadeOutDuration <= 0f) {
			return;
		}

		this.fadeOutDuration = fadeOutDuration;
		fadeStartTime = Time.time;
		fadeOutSourceStartVolume = source.volume;
		fadeOutFadeFromStartVolume = fadeFrom.volume;
	}

	public override void Tick()
	{
		if (!musicEnabled) {
			return;
		}

		// A fade-out takes precedence; a crossfade only advances when no fade-out is running.
		if (FadeOut()) {
			return;
		}

		if (CrossFade()) {
			return;
		}
	}

	public void Unsetup()
	{
		// Removes only the two AudioSource components, not the camera object.
		UnityEngine.Object.Destroy(source);
		UnityEngine.Object.Destroy(fadeFrom);

		source = null;
		fadeFrom = null;
	}

	public float CurrentSourceVolume
	{
		get
		{
			return source != null ? source.volume : 0f;
		}
		set
		{
			// Ignored during a crossfade, because CrossFade sets the volume on every Tick.
			if (source != null && !DoingCrossfade()) {
				source.volume = value;
			}
		}
	}

	public float CurrentSourcePan
	{
		get
		{
			return source != null ? source.panStereo : 0f;
		}
		set
		{
			if (source != null) {
				source.panStereo = value;
			}
		}
	}
}
