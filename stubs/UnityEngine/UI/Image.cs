// Stand-in for the Unity engine (not Unity's code): a UI image (plain state; nothing is drawn).
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
	}
}
