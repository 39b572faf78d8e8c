/*
 * Deactivates its GameObject on Awake unless the mask shares a bit with the current content type's
 * value.
 */
using UnityEngine;

public class AppContentSelectorGODisabler : MonoBehaviour
{
	[EnumMask(typeof(AppContentSelectorEnum))]
	public int contentWhenEnabled;

	public void Awake()
	{
		AppContentSelectorEnum appType = AppContentSelector.GetAppContentType();

		if ((this.contentWhenEnabled & (int)appType) == 0)
		{
			gameObject.SetActive(false);
		}
		return;
	}
}
