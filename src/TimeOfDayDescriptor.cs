/*
 * Resource data for a time of day: sky mesh, background tint, darkness flag.
 */
using UnityEngine;

public class TimeOfDayDescriptor : MonoBehaviour
{

	public Mesh backgroundMesh;
	public Color tintColor;
	public bool dark;

}
