// Stand-in for the Unity engine (not Unity's code): a UI button; its onClick runs when code invokes it or the EventSystem clicks it.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }

		[field: System.NonSerialized]
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}
}
