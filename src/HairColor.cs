/*
 * Holds a hair strand's colouring as a root colour, a root-to-tip gradient or explicit per-vertex
 * mesh colours. Clone works on the strand's slice of the shared hair renderer's colour array. It
 * either snapshots that slice or writes stored or gradient colours into it.
 */
using System;
using UnityEngine;

[Serializable]
public class HairColor
{
	public Gradient rootToTipGradient;

	public GradientColorKey[] rootToTipColorKeys;

	public SerializedGradientColorKey[] serializedRootToTipColorKeys;

	public Color32 rootColor;

	public Color32[] meshColors;

	public HairColor()
	{
	}

	public HairColor(Color32 hairRootColor, Gradient rootToTipGradient, float hairVariance)
	{
		rootColor = hairRootColor;
		this.rootToTipGradient = rootToTipGradient;
	}

	public HairColor Clone(Hair hair, bool serialize = false)
	{
		HairColor hairColor = new HairColor();
		// The strand covers two renderer vertices per line point, starting at indexOffset. For
		// example, 10 points at offset 40 span indices 40 to 59.
		int indexOffset = hair.customLineRenderer.indexOffset;
		int endIndex = indexOffset + hair.customLineRenderer.vertexCount * 2;
		// Serialize mode reads the renderer's colours into the copy and leaves the renderer
		// unchanged.
		if (serialize)
		{
			hairColor.meshColors = new Color32[endIndex - indexOffset];
			for (int i = 0; i < hairColor.meshColors.Length; i++)
			{
				hairColor.meshColors[i] = hair.customLineRenderer.hairRenderer.colors[indexOffset + i];
			}
		}
		else if (meshColors != null && meshColors.Length != 0)
		{
			// The first vertex pair takes the colours of the second pair before being written
			// back.
			meshColors[0] = meshColors[2];
			meshColors[1] = meshColors[3];
			for (int j = 0; j < meshColors.Length; j++)
			{
				hair.customLineRenderer.hairRenderer.colors[indexOffset + j] = meshColors[j];
			}
		}
		else
		{
			hairColor.rootToTipGradient = new Gradient();
			hairColor.rootToTipGradient.SetKeys(rootToTipGradient.colorKeys, rootToTipGradient.alphaKeys);
			int vertexCount = endIndex - indexOffset;
			for (int k = 0; k < vertexCount; k++)
			{
				// The gradient is sampled at k / count, so with 20 vertices the last vertex
				// samples at 0.95 and never reaches 1.
				hair.customLineRenderer.hairRenderer.colors[indexOffset + k] = rootToTipGradient.Evaluate((float)k / (float)vertexCount);
			}
		}
		hairColor.rootColor = rootColor;
		return hairColor;
	}
}
