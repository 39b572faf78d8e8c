// Stand-in for the Unity engine (not Unity's code): the quality settings the game sets (plain state).
namespace UnityEngine
{
	public static class QualitySettings
	{
		public static int antiAliasing { get; set; }

		// For Host.Reset.
		internal static void ResetState() => antiAliasing = 0;
	}
}
