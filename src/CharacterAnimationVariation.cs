using UnityEngine;

/// <summary>
/// A character's animation variation: clips that replace its own for some reactions.
/// </summary>
public class CharacterAnimationVariation : ScriptableObject
{
	/// <summary>
	/// Character's emotion
	/// </summary>
	public CharacterEmotionType characterEmotionType;

	/// <summary>
	/// Each replaces the whole clip list of its reaction type.
	/// </summary>
	public CharacterAnimationReplacer[] animationReplacers;
}
