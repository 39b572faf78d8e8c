// Stand-in for the Unity engine (not Unity's code): an immediate-mode GUI style (plain state).
namespace UnityEngine
{
	public sealed class GUIStyle
	{
		public int fontSize { get; set; }
	}
}
