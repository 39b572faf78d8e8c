// Stand-in for the Unity engine (not Unity's code): a UI label (its text is kept; nothing is drawn).
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		public string text { get; set; } = "";
	}
}
