/*
 * Inspector-set hair data: location, root colour, gradient, variance, back and inner flags, and
 * hidden cached object and renderer references.
 */
using UnityEngine;

public class HairInfo : MonoBehaviour
{
	public HairLocationEnum hairLocation;

	public Color32 rootColor;

	public Gradient rootToTipGradient;

	public int hairVariance;

	public bool isBackHair;

	public bool isInnerHair;

	[HideInInspector]
	public GameObject thisGameObject;

	[HideInInspector]
	public Renderer thisRenderer;
}
