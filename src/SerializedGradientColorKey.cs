/*
 * Wraps a gradient colour key as a serializable class of colour and time. It converts from Unity's
 * GradientColorKey struct and back, and Clone returns an independent copy.
 */
using System;
using UnityEngine;

[Serializable]
public class SerializedGradientColorKey
{
	public Color color;

	public float time;

	public SerializedGradientColorKey(Color color, float time)
	{
		this.color = color;
		this.time = time;
	}

	public SerializedGradientColorKey(GradientColorKey gradientColorKey)
	{
		color = gradientColorKey.color;
		time = gradientColorKey.time;
	}

	public SerializedGradientColorKey Clone()
	{
		return new SerializedGradientColorKey(color, time);
	}

	public GradientColorKey CloneAsGradientColorKey()
	{
		return new GradientColorKey(color, time);
	}
}
