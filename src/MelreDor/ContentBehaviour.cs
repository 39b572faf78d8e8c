using UnityEngine;

namespace MelreDor
{
	/// <summary>
	/// A part of the SDK corner (parents, promo, settings) whose content is a child object named
	/// "Content", hidden until turned on. The phone reports taps on it to the Controller.
	/// </summary>
	public abstract class ContentBehaviour : MonoBehaviour
	{
		protected GameObject m_Content;

		protected virtual void Awake() {
			m_Content = new GameObject("Content");
			m_Content.transform.parent = transform;
			m_Content.SetActive(false);
		}

		/// <summary>
		/// Content appears and goes at once: animated changes nothing here.
		/// </summary>
		public void TurnContentOn(bool animated) {
			m_Content.SetActive(true);
		}

		public void TurnContentOff(bool animated) {
			m_Content.SetActive(false);
		}
	}
}
