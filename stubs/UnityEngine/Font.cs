// Stand-in for the Unity engine (not Unity's code): a font asset, a name only.
namespace UnityEngine
{
	public sealed class Font : Object
	{
	}
}
