/*
 * Resource data for a weather: tint colour and a darkness flag.
 */
using UnityEngine;

public class WeatherDescriptor : MonoBehaviour
{

	public Color tintColor;
	public bool dark;

}
