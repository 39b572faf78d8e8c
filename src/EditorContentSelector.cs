/*
 * Holds one content type value set in the inspector. It has no behaviour.
 */
using UnityEngine;

public class EditorContentSelector : MonoBehaviour
{
	public AppContentSelectorEnum appType;
}
