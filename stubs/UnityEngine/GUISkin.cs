// Stand-in for the Unity engine (not Unity's code): an immediate-mode GUI skin, the styles the game sizes (nothing is drawn).
namespace UnityEngine
{
	public sealed class GUISkin : ScriptableObject
	{
		public GUIStyle button { get; set; } = new GUIStyle();
		public GUIStyle toggle { get; set; } = new GUIStyle();
	}
}
