/// <summary>
/// Root modifier kinds: SplineVelocity at zero, the default, and Uniform at one.
/// </summary>
public enum RootModifierType
{
    SplineVelocity = 0,
    Uniform = 1,
}
