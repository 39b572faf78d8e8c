// Stand-in for the Unity engine (not Unity's code): an audio mixer as named snapshots, groups and exposed values; it remembers the snapshot last transitioned to.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly List<AudioMixerSnapshot> _snapshots = new List<AudioMixerSnapshot>();
		readonly List<AudioMixerGroup> _groups = new List<AudioMixerGroup>();
		readonly Dictionary<string, float> _values = new Dictionary<string, float>();

		public AudioMixerGroup outputAudioMixerGroup { get; set; }

		// Host extra: the snapshot most recently transitioned to (null before any).
		public AudioMixerSnapshot currentSnapshot { get; internal set; }

		// Host extras: a scene's mixer gets its snapshots and groups here.
		public AudioMixerSnapshot AddSnapshot(string name)
		{
			var snapshot = new AudioMixerSnapshot(this) { name = name };
			_snapshots.Add(snapshot);
			return snapshot;
		}

		public AudioMixerGroup AddGroup(string name)
		{
			var group = new AudioMixerGroup(this) { name = name };
			_groups.Add(group);
			return group;
		}

		public AudioMixerSnapshot FindSnapshot(string name) => _snapshots.Find(s => s.name == name);

		public AudioMixerGroup[] FindMatchingGroups(string subPath)
			=> _groups.FindAll(g => string.IsNullOrEmpty(subPath) || g.name.Contains(subPath)).ToArray();

		public bool SetFloat(string name, float value)
		{
			_values[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value) => _values.TryGetValue(name, out value);

		// The blend is not modelled: the most weighted snapshot becomes the current one.
		public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
		{
			int best = -1;
			for (int i = 0; i < snapshots.Length; i++)
				if (best < 0 || weights[i] > weights[best]) best = i;
			if (best >= 0) currentSnapshot = snapshots[best];
		}
	}
}
