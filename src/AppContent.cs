/*
 * Component that tags its GameObject with one content type value.
 */
using UnityEngine;

public class AppContent : MonoBehaviour
{
	public AppContentSelectorEnum contentType;
}
