// Stand-in for the Unity engine (not Unity's code): an event on an animation clip's timeline, sent as a message when a playing state passes its time.
namespace UnityEngine
{
	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
		public string stringParameter;
		public float floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
	}
}
