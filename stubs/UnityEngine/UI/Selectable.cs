// Stand-in for the Unity engine (not Unity's code): the base of the UI controls.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
	}
}
