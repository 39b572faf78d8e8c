using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The clips a variation plays for a reaction instead of the character's own.
/// </summary>
[Serializable]
public class CharacterAnimationReplacer
{
	public CharacterReactionType reactionToReplace;
	public List<AnimationClip> animationClip;
}
