/*
 * Serializable settings for root rotation, width and scatter, with a random source shared from
 * HairRoots. SetRandom must be called first, because Random draws from that generator.
 * EvaluateWidth returns baseWidth times the curve at t times a uniform factor, so base 0.04, curve
 * 1 and range (1,1) give 0.04.
 */
using System;
using UnityEngine;

[Serializable]
public class RootModifier
{
  public RootModifierType rotationModifierType;
  public Vector3 eulerRotationOffset = new Vector3(0.0f, -90f);
  [NonSerialized]
  public Vector3 rootUp = Vector3.up;
  public float baseWidth = 0.04f;
  public AnimationCurve splineWidthMultiplier = new AnimationCurve(new Keyframe(0.0f, 1f), new Keyframe(1f, 1f));
  [MinMaxRange(0.1f, 2f)]
  public Vector2 randomWidthMultiplierRange = new Vector2(1f, 1f);
  public bool applyScatter;
  public RootScatterType scatterModifierType;
  [MinMaxRange(-0.02f, 0.02f)]
  public Vector2 scatterAmount = Vector2.zero;
  public AnimationCurve splineScatterMultiplier = new AnimationCurve(new Keyframe(0.0f, 1f), new Keyframe(1f, 1f));
  private System.Random _random;

  public void SetRandom(ref System.Random randomRef)
  {
    _random = randomRef;
  }

  public float EvaluateWidth(float t)
  {
    var curveMultiplier = splineWidthMultiplier.Evaluate(t);
    var randomMultiplier = Random(randomWidthMultiplierRange.x, randomWidthMultiplierRange.y);
    return baseWidth * curveMultiplier * randomMultiplier;
  }

  public float Random(float min, float max)
  {
    // Maps NextDouble's [0,1) linearly onto [min,max).
    return min + (float) _random.NextDouble() * (max - min);
  }
}
