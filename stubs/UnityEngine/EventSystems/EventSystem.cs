// Stand-in for the Unity engine (not Unity's code): the UI event system; the enabled one is current, nothing is selected.
// Its input part takes touches only: a finger pressed and lifted on the same Button's object (its renderer's bounds
// on the ray through the touch, from any enabled camera, between its clip planes) clicks that Button.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }

		public GameObject currentSelectedGameObject { get; }

		readonly Dictionary<int, Button> m_Pressed = new Dictionary<int, Button>();

		void OnEnable() => current = this;

		void OnDisable()
		{
			if (current == this) current = null;
		}

		void Update()
		{
			foreach (Touch touch in Input.touches)
			{
				if (touch.phase == TouchPhase.Began)
					m_Pressed[touch.fingerId] = ButtonAt(touch.position);
				else if (touch.phase == TouchPhase.Ended && m_Pressed.Remove(touch.fingerId, out Button pressed) && pressed != null && ButtonAt(touch.position) == pressed)
					pressed.onClick.Invoke();
			}
		}

		static Button ButtonAt(Vector2 position)
		{
			Button[] buttons = FindObjectsOfType<Button>();
			foreach (Camera camera in FindObjectsOfType<Camera>())
				foreach (Button button in buttons)
				{
					Renderer renderer = button.GetComponent<Renderer>();
					if (camera.enabled && button.enabled && renderer != null && renderer.enabled
						&& renderer.bounds.IntersectRay(camera.ScreenPointToRay(position), out float distance) && distance <= camera.farClipPlane - camera.nearClipPlane)
						return button;
				}
			return null;
		}
	}
}
