// Stand-in for the Unity engine (not Unity's code): an audio mixer with exposed values, making named snapshots and groups; it remembers the snapshot last transitioned to.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> _values = new Dictionary<string, float>();

		public AudioMixerGroup outputAudioMixerGroup { get; set; }

		// Host extra: the snapshot most recently transitioned to (null before any).
		public AudioMixerSnapshot currentSnapshot { get; internal set; }

		// Host extras: a scene's mixer gets its snapshots and groups here.
		public AudioMixerSnapshot AddSnapshot(string name)
		{
			return new AudioMixerSnapshot(this) { name = name };
		}

		public AudioMixerGroup AddGroup(string name)
		{
			return new AudioMixerGroup(this) { name = name };
		}

		public bool SetFloat(string name, float value)
		{
			_values[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value) => _values.TryGetValue(name, out value);
	}
}
