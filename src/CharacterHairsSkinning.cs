using System;
using UnityEngine;

/// <summary>
/// Bones and weights for drawing the hair with Unity's skinning: four bones and four weights per
/// strand, grouped by hairId, so hairId * 4 is a strand's first slot. When doUnitySkinning is off,
/// HairRenderer makes each strand its own bone and this data is not read.
/// </summary>
[Serializable]
public class CharacterHairsSkinning
{
	public static bool doUnitySkinning = false;

	public Transform[] bones;
	public float[] boneWeights;
}
