// Stand-in for the Unity engine (not Unity's code): a mixer snapshot; transitioning to it makes it its mixer's current snapshot.
namespace UnityEngine.Audio
{
	public class AudioMixerSnapshot : Object
	{
		internal AudioMixerSnapshot(AudioMixer mixer) { audioMixer = mixer; }

		public AudioMixer audioMixer { get; }

		public void TransitionTo(float timeToReach) => audioMixer.currentSnapshot = this;
	}
}
