// Stand-in for the Unity engine (not Unity's code): sizes its RectTransform to its content; a fitted height is the sum of the children's heights.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ContentSizeFitter : UIBehaviour
	{
		public enum FitMode { Unconstrained, MinSize, PreferredSize }

		public FitMode verticalFit { get; set; }

		public void SetLayoutVertical()
		{
			var rect = GetComponent<RectTransform>();
			if (rect == null || verticalFit == FitMode.Unconstrained) return;
			float height = 0f;
			for (int i = 0; i < transform.childCount; i++)
			{
				var child = transform.GetChild(i).GetComponent<RectTransform>();
				if (child != null && child.gameObject.activeSelf) height += child.sizeDelta.y;
			}
			rect.sizeDelta = new Vector2(rect.sizeDelta.x, height);
		}
	}
}
