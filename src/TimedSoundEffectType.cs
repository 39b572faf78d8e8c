/// <summary>
/// Timed sound kinds: footstep, sit, jump and land, numbered zero to three.
/// </summary>
public enum TimedSoundEffectType
{
    Footstep = 0,
    Sit = 1,
    Jump = 2,
    Land = 3,
}
