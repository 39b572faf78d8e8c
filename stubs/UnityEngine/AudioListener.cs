// Stand-in for the Unity engine (not Unity's code): the listener's global volume and pause (plain state; no output device).
namespace UnityEngine
{
	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;

		// Sources stop advancing while paused, unless they ignore the listener's pause.
		public static bool pause { get; set; }

		// For Host.Reset: a fresh world starts at full volume, unpaused.
		internal static void ResetState()
		{
			volume = 1f;
			pause = false;
		}
	}
}
