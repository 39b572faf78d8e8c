/// <summary>
/// Seven visual effect kinds, from hair dripping through haircut effects to poof smoke.
/// </summary>
public enum EffectType
{
    HairDripping = 0,
    ShampooBubble = 1,
    AfroHairCut = 2,
    StraightHairCut = 3,
    CurlHairCut = 4,
    WavyHairCut = 5,
    PoofSmoke = 6,
}
