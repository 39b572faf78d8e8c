using UnityEngine;

/// <summary>
/// A station or reaction loop: a start clip, the loop, and an end clip. Unused parts are null.
/// </summary>
public class AnimationLoopWithStartEnd
{
	public AnimationClip startAnimation;
	public AnimationClip loopAnimation;
	public AnimationClip endAnimation;
}
