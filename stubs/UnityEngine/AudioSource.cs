// Stand-in for the Unity engine (not Unity's code): a sound player whose time advances with Time while it plays (no output device).
using System;
using UnityEngine.Audio;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public float panStereo { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public AudioMixerGroup outputAudioMixerGroup { get; set; }
		public float spatialBlend { get; set; }
		public float spread { get; set; }
		public int priority { get; set; } = 128;
		public AudioRolloffMode rolloffMode { get; set; }
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public float dopplerLevel { get; set; } = 1f;
		public bool ignoreListenerPause { get; set; }

		[NonSerialized] bool _playing, _timeSet;
		[NonSerialized] float _time, _delay;

		public bool isPlaying => _playing && _delay <= 0f;

		public float time
		{
			get => _time;
			set { _time = value; _timeSet = true; }
		}

		public int timeSamples
		{
			get => clip != null ? (int)(_time * clip.frequency) : 0;
			set => time = clip != null && clip.frequency > 0 ? (float)value / clip.frequency : 0f;
		}

		// Starts from a time set beforehand; played again while playing it starts over.
		public void Play()
		{
			if (clip == null) return;
			if (_playing && !_timeSet) _time = 0f;
			_timeSet = false;
			_playing = true;
			_delay = 0f;
		}

		public void Stop()
		{
			_playing = false;
			_time = _delay = 0f;
		}

		void OnEnable()
		{
			if (playOnAwake && clip != null) Play();
		}

		protected internal override void EngineUpdate()
		{
			if (AudioListener.pause && !ignoreListenerPause) return;
			// Clip time moves with Time.deltaTime times pitch here, where Unity's playback follows
			// the audio clock.
			float dt = Time.deltaTime * pitch;
			if (!_playing) return;
			if (_delay > 0f)
			{
				_delay -= Time.deltaTime;
				return;
			}
			_time += dt;
			float len = clip != null ? clip.length : 0f;
			if (_time < len) return;
			if (loop && len > 0f) _time %= len;
			else
			{
				_playing = false;
				_time = 0f;
			}
		}
	}
}
