// Stand-in for the Unity engine (not Unity's code): a mixer group a source can send to.
namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object
	{
		internal AudioMixerGroup(AudioMixer mixer) { audioMixer = mixer; }

		public AudioMixer audioMixer { get; }
	}
}
