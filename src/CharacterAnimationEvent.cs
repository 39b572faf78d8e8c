using System;
using UnityEngine;

/// <summary>
/// A clip the character plays for a reaction; a reaction may have several.
/// </summary>
[Serializable]
public class CharacterAnimationEvent
{
	public CharacterReactionType reactionType;
	public AnimationClip animationClip;
}
