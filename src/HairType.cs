/*
 * Holds per-hair-type settings: the cut effect, a fall-off curve, optional pop-in and pop-out
 * curves, and width ranges for short and long hair. Init caches each pop curve's duration.
 * GetHairWidthModifier blends the short-hair and long-hair values by a hair's length relative to
 * its maximum length.
 */
using UnityEngine;

public class HairType : MonoBehaviour
{
	public HairTypeEnum hairType;
	
	// Destroy on the crossing of the cutoff percentage
	public EffectType hairCutEffectType;
	public AnimationCurve hairFallOffCurve ;
	/// <summary>
	/// Blended width limits and multiplier for one hair, built by GetHairWidthModifier.
	/// </summary>
	public struct HairTypeWidthModifier
	{
		public float widthMin;
		public float widthMax;
		public float widthMultiplier;
	}
	
	[Header("==== TRANSITION MODIFIERS ====")]
	[Header("if popTransition we'll use the curves for the transition")]
	public bool popTransition;
	public AnimationCurve popInCurve;
	public AnimationCurve popOutCurve;
	[System.NonSerialized]
	public float popInDuration;
	[System.NonSerialized]
	public float popOutDuration;
	
	public static float afroFactorToTransitionAt = 0.3f;
	[Header("==== WIDTH MODIFIERS ====")]
	[Header("Head hair width modifier")]
	// X representing short hair and Y long hairs
	[Header("X representing short hair and Y long hairs")]
	public Vector2 headHairWidthMultiplier = Vector2.one;
	public Vector2 headHairWidthMin = Vector2.one;
	public Vector2 headHairWidthMax = Vector2.one;
	[Header("Beard Moustache width modifier")]
	public Vector2 beardMoustacheWidthMultiplier = Vector2.one;
	public Vector2 beardMoustacheWidthMin = Vector2.one;
	public Vector2 beardMoustacheWidthMax = Vector2.one;
	
	// Gets called by HairTypeManager
	public void Init ()
	{
		// Durations are set only for pop types and come from each curve's last key time, so both
		// curves need at least one key.
		if (popTransition)
		{
			popInDuration = popInCurve.keys[popInCurve.length - 1].time;
			popOutDuration = popOutCurve.keys[popOutCurve.length - 1].time;
		}
	}
	
	public HairTypeWidthModifier GetHairWidthModifier (Hair hair)
	{
		// t reaches 1 when length is 30% of maxLength, and Mathf.Lerp clamps t to [0,1], so any
		// longer hair uses the Y values; e.g. maxLength 10 and length 1.5 give t 0.5, halfway
		// between X and Y.
		float percentFactor = 0.3f * hair.maxLength;
		float t = hair.length / percentFactor;
		HairTypeWidthModifier hairModifier;
		// Beards and moustaches use the beard/moustache vectors; all other hair uses the head
		// vectors.
		if (hair.isBeard || hair.isMustache)
		{
			hairModifier.widthMultiplier = Mathf.Lerp(beardMoustacheWidthMultiplier.x, beardMoustacheWidthMultiplier.y, t);
			hairModifier.widthMin = Mathf.Lerp(beardMoustacheWidthMin.x, beardMoustacheWidthMin.y, t);
			hairModifier.widthMax = Mathf.Lerp(beardMoustacheWidthMax.x, beardMoustacheWidthMax.y, t);
		}
		else
		{
			hairModifier.widthMultiplier = Mathf.Lerp(headHairWidthMultiplier.x, headHairWidthMultiplier.y, t);
			hairModifier.widthMin = Mathf.Lerp(headHairWidthMin.x, headHairWidthMin.y, t);
			hairModifier.widthMax = Mathf.Lerp(headHairWidthMax.x, headHairWidthMax.y, t);
		}
		return hairModifier;
	}
}
