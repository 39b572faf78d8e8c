using UnityEngine;

// Level 2, the salon: a placeholder until the salon scene is built.
public static class SalonScene
{
	public static void Build()
	{
		Debug.Log("salon scene: empty");
	}
}
