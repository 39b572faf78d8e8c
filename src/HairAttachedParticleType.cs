/// <summary>
/// Particles attached to hair: Foam at one and Shampoo at two; no member is zero.
/// </summary>
public enum HairAttachedParticleType
{
    Foam = 1,
    Shampoo = 2,
}
