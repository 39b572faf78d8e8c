// Stand-in for the Unity engine (not Unity's code): the immediate-mode GUI's state (nothing is drawn).
namespace UnityEngine
{
	public static class GUI
	{
		static GUISkin _skin;

		// The built-in skin until one is set; setting null goes back to it.
		public static GUISkin skin
		{
			get => _skin ??= new GUISkin { name = "BuiltinSkin" };
			set => _skin = value;
		}

		public static Color backgroundColor { get; set; } = Color.white;
	}
}
