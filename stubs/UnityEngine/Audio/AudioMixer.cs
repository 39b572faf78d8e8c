// Stand-in for the Unity engine (not Unity's code): an audio mixer making named snapshots and groups; it remembers the snapshot last transitioned to.
namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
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
	}
}
