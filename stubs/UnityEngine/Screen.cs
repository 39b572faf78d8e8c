// Stand-in for the Unity engine (not Unity's code): Screen, the display's size and density as the host sets them.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; internal set; } = 1024;
		public static int height { get; internal set; } = 768;
		public static float dpi { get; internal set; } = 160f;
	}
}
