// Stand-in for the Unity engine (not Unity's code): the UI event system; the enabled one is current, nothing is selected, no pointer is over the UI.
namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }

		public GameObject currentSelectedGameObject { get; }

		void OnEnable() => current = this;

		void OnDisable()
		{
			if (current == this) current = null;
		}
	}
}
