/// <summary>
/// Two animation groups: kAnimationGroupAlways at zero and kAnimationGroupBlowDry at one.
/// </summary>
public enum AnimationGroup
{
    kAnimationGroupAlways = 0,
    kAnimationGroupBlowDry = 1,
}
